using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Class that handles Soul's wander behaviour
/// </summary>
/// <seealso cref="UnityEngine.MonoBehaviour" />
/// Applies to all souls. Handles movement differently depending on whether the soul is following the player or not.
[RequireComponent(typeof (Rigidbody))]
public class SoulWander : PauseBehaviour {
	#region Members
	private NavMeshAgent agent;
	private Vector3 direction;
	private float moveTimeLimit;
	private SoulCollectable soul;
	#endregion

	#region Properties
	public float MaxVelocity {
		get {
			// The spawn boost decays by 1 per second in FixedUpdate. For example,
			// closenessVelocity 2 starts the speed at 2.6 and falls to 0.6 after 2 s.
			return maxVelocity + closenessVelocity; // Add closeness according to distance to church
		}
	}
	#endregion

	#region Public Fields
	public float maxVelocity = 0.6f; // Max Velocity of the soul, while within its behaviour
	public float maxTimeLimit = 1f; // Timelimit so soul has to change directions
	public float closenessVelocity; // How "faster" the soul should try to approach the church when spawned
	#endregion

	#region MonoBehaviour functions
	void Awake () {
		soul = GetComponent<SoulCollectable>();
		agent = GetComponent<NavMeshAgent>();
		if (agent == null) {
			agent = gameObject.AddComponent<NavMeshAgent>();
		}
		agent.speed = MaxVelocity;
		// Follow and stop checks run once a second, starting immediately, rather than every frame.
		InvokeRepeating("SlowUpdate", 0, 1);
	}

	void ResetTime() {
		// The wait before picking a new direction is random, between 0 and maxTimeLimit seconds.
		moveTimeLimit = maxTimeLimit * Random.value;
	}

	void ResetDirection () {
		// A random point within 4 units of the current position, reached by the agent's
		// pathfinding.
		direction = transform.position + Random.insideUnitSphere * 4;
		agent.SetDestination(direction);
	}

	void OnCollisionEnter (Collision col) {
	}

	void FixedUpdate() {
		closenessVelocity -= Time.fixedDeltaTime;
		if (closenessVelocity <= 0f) {
			closenessVelocity = 0f;
		}
		agent.speed = MaxVelocity;

		// Skip movement if following player
		if (soul == null || !soul.Following) {

			moveTimeLimit -= Time.fixedDeltaTime;
			if (moveTimeLimit <= 0) {
				ResetDirection();
				ResetTime();
				return;
			}

		}
	}

	void SlowUpdate() {
		agent.isStopped = GamePaused;
		// Following souls path to the church. Saved or damned ones are halted.
		if (soul.Following && !GamePaused) {
			if (soul.soul.CurrentState != SoulState.Saved && soul.soul.CurrentState != SoulState.Damned) {
				agent.SetDestination(ChurchSingleton.position);
			} else {
				agent.isStopped = true;
			}
		}
	}
	#endregion
}
