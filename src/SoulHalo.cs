/*
 * Scales a halo sprite toward a size chosen by its soul's state. The target is set once at start
 * and again on each state change, then eased frame by frame in Update.
 */
using UnityEngine;

[RequireComponent (typeof(SoulCollectable))]
public class SoulHalo: MonoBehaviour {

	/// <summary>
	/// Reference to game object that holds halo sprite
	/// </summary>
	public GameObject haloObject;
	float? targetSize;
	float savedHaloScale = 2f;
	float defaultHaloSize = 1f;
	float speed = 10f;

	void Start () {

		// Register callbacks with soul
		if (haloObject != null) {
			// The starting x scale becomes the neutral size. Without a halo object it stays 1.
			defaultHaloSize = haloObject.transform.localScale.x;
		}
		Soul soul = GetComponent<SoulCollectable>().soul;
		// Sets the initial target before subscribing, so later changes are handled too.
		UpdateHaloSize (soul);
		soul.OnStateChanged += UpdateHaloSize;
	}

	void UpdateHaloSize(Soul soul) {
		switch (soul.CurrentState) {
		case SoulState.Damned:
			targetSize = 0f;
			break;
		case SoulState.Neutral:
			targetSize = defaultHaloSize;
			break;
		case SoulState.Saved:
			Animator animator = GetComponent<Animator> ();
			if (animator != null) {
				animator.enabled = false;
			}
			// Saved shares the enlarged size of the default case after disabling the Animator.
			goto default;
		default:
			// With a default size of 1, this target is 2.
			targetSize = defaultHaloSize * savedHaloScale;
			break;
		}
	}

	void Update() {
		// Animate the size of the halo sprite
		if (haloObject != null && targetSize.HasValue) {
			float currentSize = haloObject.transform.localScale.x;
			// This moves a fraction deltaTime × 10 of the remaining gap, about 0.17 per frame at
			// 60 fps, so the size closes in gradually.
			currentSize = Mathf.Lerp (currentSize, targetSize.Value, Time.deltaTime * speed);
			haloObject.transform.localScale = Vector3.one * currentSize;
			if (Mathf.Approximately (currentSize, targetSize.Value)) {
				// Clearing the target stops further scaling until the state changes again.
				targetSize = null;
			}
		}
	}

}
