/*
 * Mirrors the object on X to face its horizontal movement, ignoring per-frame moves no larger than
 * threshold.
 */
using UnityEngine;

public class CharacterFlip : MonoBehaviour
{
	float lastPosition;
	public float threshold = 0.1f;

	void Update()
	{
		float delta = transform.position.x - lastPosition;
		if(Mathf.Abs(delta) > threshold)
		{
			// Face the direction of horizontal movement
			Vector3 scale = transform.localScale;
			scale.x = Mathf.Abs(scale.x) * Mathf.Sign(delta);
			transform.localScale = scale;
		}

		// Stored every frame, so delta is the movement over one frame.
		lastPosition = transform.position.x;
	}
}
