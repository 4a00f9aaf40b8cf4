using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SoulTracker : PauseBehaviour, ISoulCounter {
	#region Property and member references

	// Currently tracked Soul gameObject
	public SoulCollectable trackedSoul;

	// Fallback position - the church
	public Vector3 HomePosition { get { return homePosition; } }

	// Configuration of the Tracker
	public float speed = 10f; // Velocity at which tracker moves towards target
	public float homeDistance = 8f; // Distance in "soul travel" that will make the Tracker go home
	
	private float homeDistanceCounter = 0f; // Current distance "traveled" while tracking souls. If it goes to 0, the tracker will go home
	private Vector3 homePosition;
	public float holdForSeconds = 0;
	#endregion

	private HashSet<SoulCollectable> souls = new HashSet<SoulCollectable>();
	private bool skipCollectedSouls;
	private float skipCollectedDelay;

	private bool SkipCollectedSouls {
		get {
			return skipCollectedSouls;
		}
		set {
			// Only a real change retargets, so setting the same value again keeps the tracked
			// soul.
			if (skipCollectedSouls != value) {
				skipCollectedSouls = value;
				TrackNearest ();
			}
		}
	}

	public void SkipCollectedSoulsForSeconds(float seconds) {
		skipCollectedDelay = seconds;
		// Restarts the timer even if skipping is already on.
		SkipCollectedSouls = true;
	}

	public void Register(SoulCollectable soul) {
		// Subscribes only once per soul, but a repeated Register still retargets.
		if (souls.Add (soul)) {
			soul.soul.OnStateChanged += UpdateTracker;
		}
		TrackNearest ();
	}

	public int TotalActiveSouls {
		get {
			return souls.Count;
		}
	}

	public int CountForState(SoulState state) { return 0; }

	public void UpdateTracker(Soul soul) {
		// Called from any Soul OnStateChanged event

		// Unsubscribe and remove in case of success
		if (soul.CurrentState == SoulState.Saved) {
			// Saved souls leave the set. Damned ones stay registered and are filtered out by
			// SoulIsTrackable.
			soul.OnStateChanged -= UpdateTracker;
			souls.RemoveWhere (s => (s.soul == soul));
		}

		// React only to the tracked soul, or to any soul when nothing is tracked.
		if (trackedSoul == null || soul == trackedSoul.soul) {
			// Go towards home if soul was saved or track next soul if it was damned
			switch (soul.CurrentState) {
			case SoulState.Saved:
				GoTowardHome ();
				break;
			case SoulState.Damned:
				TrackNearest ();
                break;
            default:
                break;
            }
		}
	}

	/// <summary>
	/// Clears the tracked soul and resets the traveled distance
	/// </summary>
	void GoTowardHome() {
		trackedSoul = null;
		homeDistanceCounter = homeDistance;
	}

	bool SoulIsTrackable(SoulCollectable soulObj) {
		// Neutral souls are always candidates. Collected ones are candidates only while not
		// skipping.
		return soulObj.soul.CurrentState == SoulState.Neutral || (!skipCollectedSouls && soulObj.soul.CurrentState == SoulState.Collected);
	}

	void TrackNearest(float delay = 0) {
		// Picks the nearest soul by squared distance. With no candidate it is null, so FixedUpdate
		// steers home and retries every step once the counter is spent.
		trackedSoul = souls.Where (SoulIsTrackable).OrderBy (s => (s.transform.position - transform.position).sqrMagnitude).FirstOrDefault ();
	}

	void Awake() {
		// Cache home position
		homePosition = transform.position;
	}

	void FixedUpdate() {
		// Nothing moves with no registered souls or while holding.
		if (TotalActiveSouls > 0 && holdForSeconds <= 0) {
			Vector3 target = trackedSoul != null ? trackedSoul.transform.position : homePosition;
			Vector3 direction = target - transform.position;
			GetComponent<Rigidbody>().AddForce (direction.normalized * speed);

			// If we're going home, decrement traveled distance counter and
			// start tracking again when it's 0.
			if (trackedSoul == null) {
				// With speed 10, homeDistance 8 and a 0.02 s step, this takes 40 steps (0.8 s)
				// before retargeting.
				homeDistanceCounter -= speed * Time.fixedDeltaTime;
				if (homeDistanceCounter <= 0f) {
					TrackNearest ();
				}
			}
		}
	}

	void Update() {
		if (holdForSeconds > 0) {
			holdForSeconds -= Time.deltaTime;
		}
		// Only a positive delay ends the skip. SkipCollectedSoulsForSeconds(0) leaves skipping on.
		if (SkipCollectedSouls && skipCollectedDelay > 0) {
			skipCollectedDelay -= Time.deltaTime;
			if (skipCollectedDelay <= 0) {
				SkipCollectedSouls = false;
			}
		}
	}
}
