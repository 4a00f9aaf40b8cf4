/*
 * Keeps the map's anchored position in a static field, so that a new instance's Awake restores the
 * position SavePosition last stored.
 */
using UnityEngine;

public class MapLocator : MonoBehaviour
{
    static Vector3 mapPosition;
	// Use this for initialization
	void Awake () 
    {
        GetComponent<RectTransform>().anchoredPosition3D = mapPosition;
	}
	
	public void SavePosition () 
    {
        mapPosition = GetComponent<RectTransform>().anchoredPosition3D;
	}
}
