/*
 * Holds an inspector-filled prefab list that tiles spawn from by one-based index.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileObjectStore : MonoBehaviour {

    public string identifier;
    public List<GameObject> prefabs = new List<GameObject> ();
}
