/*
 * Keeps the camera at a fixed offset from the object it starts under, and clamps the followed
 * point on X and Z so the view stays inside the terrain. Start records the parent and its local
 * offset, unparents the camera, then shifts and shrinks the terrain's bounds using the camera's
 * orthographic size, aspect and tilt. Update clamps the target's position into those adjusted
 * bounds each frame before adding the offset back.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFollow : PauseBehaviour
{
	Transform target;
	Vector3 targetOffset;
	Bounds bounds;

	protected override void Start()
	{
		base.Start();

		// Detach from parent and find the bounds of the terrain
		target = transform.parent;
		// Read before unparenting, since afterwards localPosition would be a world position;
		// Update adds this back as a world offset.
		targetOffset = transform.localPosition;
		transform.parent = null;

		Terrain2D terrain = FindObjectOfType<Terrain2D>();
		bounds = terrain.Bounds;

		// Holds the camera's pitch (its X rotation) in radians, which the tilt trigonometry below
		// uses.
		float fixedY = transform.rotation.eulerAngles.x * Mathf.Deg2Rad;
		float adjustedZ = GetComponent<Camera>().orthographicSize / Mathf.Sin(fixedY);
		Vector3 adjustedCenter = bounds.center;
		adjustedCenter.z += Mathf.Abs(targetOffset.z) - targetOffset.y / Mathf.Tan(fixedY);
		adjustedCenter.z += adjustedZ / 3.0f;
		bounds.center = adjustedCenter;

		Vector3 adjustedExtents = bounds.extents;
		// Pulls X in by half the visible width (orthographic size times aspect), so the view's
		// edge, not its center, stops at the terrain edge.
		adjustedExtents.x -= GetComponent<Camera>().orthographicSize * GetComponent<Camera>().aspect;
		adjustedExtents.z -= adjustedZ * 2.0f / 3.0f;
		bounds.extents = adjustedExtents;
	}

	void Update()
	{
		Vector3 movedPos = target.position;
		movedPos.x = Mathf.Clamp(movedPos.x, bounds.min.x, bounds.max.x);
		movedPos.z = Mathf.Clamp(movedPos.z, bounds.min.z, bounds.max.z);
		transform.position = movedPos + targetOffset;
	}
}
