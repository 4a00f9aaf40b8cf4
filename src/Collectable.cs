/*
 * Shows an arrow, parented to the main camera, that points toward this collectable;
 * ActivateIndicators turns arrows on for every collectable in one set. The arrow is placed at the
 * object's viewport position, pinned to the screen edge when the object is off-screen. Update
 * eases it toward that spot each frame, and DeactivateIndicator destroys it.
 */
using System;
using System.Linq;

using UnityEngine;

public class Collectable : MonoBehaviour
{
	public int collectableSet = 0;
	public GameObject arrowPrefab;

	GameObject arrow;
	Camera camera;
	float zPos;

	#region Indicator code

	public static void ActivateIndicators(int set)
	{
		foreach(var c in FindObjectsOfType<Collectable>().Where(c => c.collectableSet == set))
		{
			c.ActivateIndicator();
		}
	}

	public void ActivateIndicator()
	{
		if(arrowPrefab != null)
		{
			camera = Camera.main;

			if(arrow == null)
			{
				arrow = (GameObject)Instantiate(arrowPrefab);
				arrow.transform.parent = camera.transform;
			}

			// Random.value lies in [0, 1], so each arrow sits between 1 and 2 units in front of
			// the camera.
			zPos = UnityEngine.Random.value + 1f;
			// A t of 1 snaps the arrow straight to its target instead of easing toward it.
			SetArrowPosition(1f);
		}
	}

	public void DeactivateIndicator()
	{
		if(arrow != null)
		{
			Destroy(arrow);
		}

		camera = null;
	}

	void SetArrowPosition(float t = 1.0f)
	{
		if(arrow != null && camera != null)
		{
			Vector3 viewportPos = camera.WorldToViewportPoint(transform.position);

			Vector3 halfCanvasPos = viewportPos;
			halfCanvasPos.z = zPos;

			// Off-screen, the arrow is pinned to the nearest screen edge; on-screen, it is raised
			// by 80 pixels, converted to a viewport fraction.
			if(halfCanvasPos.x < 0f ||
				halfCanvasPos.x > 1f ||
				halfCanvasPos.y < 0f ||
				halfCanvasPos.y > 1f)
			{
				halfCanvasPos.x = Mathf.Clamp01(halfCanvasPos.x);
				halfCanvasPos.y = Mathf.Clamp01(halfCanvasPos.y);
			}
			else
			{
				// Shift the object up by a fixed amount (try ot have it sit over things more
				halfCanvasPos.y += 80f / camera.pixelHeight;
			}

			// Becomes the vector from the arrow's spot to the object; for example, an object at
			// viewport (-0.5, 0.5) pins the arrow to (0, 0.5), giving (-0.5, 0), so Atan2 yields
			// 180 degrees and the arrow points left.
			viewportPos = viewportPos - halfCanvasPos;
		
			arrow.transform.position = Vector3.Lerp(arrow.transform.position, camera.ViewportToWorldPoint(halfCanvasPos), t);
			arrow.transform.localRotation = Quaternion.Lerp(arrow.transform.localRotation, Quaternion.Euler(0, 0, Mathf.Atan2(viewportPos.y, viewportPos.x) * Mathf.Rad2Deg), t);
		}
	}

	#endregion					// Indicator code

	void Update()
	{
		// At 60 fps the blend factor is about 0.33 per frame; Lerp clamps t to 1, so frames longer
		// than 0.05 s snap the arrow.
		SetArrowPosition(Time.deltaTime * 20.0f);
	}
}
