/*
 * Exposes the most recently awakened instance, and its world position, through static members.
 */
using UnityEngine;

public class ChurchSingleton : MonoBehaviour
{
	public static ChurchSingleton instance;

	public static Vector3 position
	{
		get { return instance.transform.position; }
	}

	void Awake()
	{
		instance = this;
	}
}
