// Stand-in for the engine's physics and navigation, plain: rigidbodies integrate force, drag and
// velocity (no gravity); sphere and box colliders only report overlaps as trigger messages (no
// bounce, no blocking); a navigation agent walks straight to its destination, height kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		[NonSerialized] Vector3 force;

		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }

		public void AddForce(Vector3 value) { force += value; }

		/// <summary>
		/// Unlike Unity, where a Rigidbody falls under gravity by default, only the accumulated
		/// force moves the body here, and nothing stops it on contact.
		/// </summary>
		internal void Integrate(float dt)
		{
			velocity += force / mass * dt;
			force = Vector3.zero;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			transform.position += velocity * dt;
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;

		internal Vector3 WorldCenter(Vector3 center) { return transform.TransformPoint(center); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal float WorldRadius
		{
			get
			{
				Vector3 s = Renderer.Abs(transform.lossyScale);
				return radius * Math.Max(s.x, Math.Max(s.y, s.z));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal Bounds WorldBounds { get { return new Bounds(WorldCenter(center), Renderer.Abs(Vector3.Scale(size, transform.lossyScale))); } }
	}

	/// <summary>Exists for message signatures; collisions are never reported.</summary>
	public class Collision { }

	static class PhysicsWorld
	{
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		internal static void Step(float dt)
		{
			foreach (var body in Engine.Find<Rigidbody>().ToArray())
				body.Integrate(dt);

			foreach (var agent in Engine.Find<AI.NavMeshAgent>().ToArray())
				agent.Step(dt);

			var colliders = Engine.Find<Collider>().Where(c => c.enabled).ToArray();
			var touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Unity sends trigger messages only when one collider of the pair is a trigger
					// and a Rigidbody is involved. Here every overlapping pair of enabled
					// colliders on different objects gets them.
					if (!ReferenceEquals(a.gameObject, b.gameObject) && Overlap(a, b))
					{
						var pair = (a, b);
						touching.Add(pair);
						Notify(pair, contacts.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
					}
				}
			}

			foreach (var pair in contacts)
			{
				if (!touching.Contains(pair) && !pair.Item1.destroyed && !pair.Item2.destroyed)
					Notify(pair, "OnTriggerExit");
			}
			contacts = touching;
		}

		static void Notify((Collider, Collider) pair, string message)
		{
			Send(pair.Item1, pair.Item2, message);
			Send(pair.Item2, pair.Item1, message);
		}

		static void Send(Collider to, Collider other, string message)
		{
			foreach (var behaviour in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
			{
				if (behaviour.awoken && behaviour.enabled && !behaviour.destroyed && to.gameObject.activeInHierarchy && Engine.Handles(behaviour, message, 1))
					Engine.Send(behaviour, message, other);
			}
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider sa && b is SphereCollider sb)
			{
				float reach = sa.WorldRadius + sb.WorldRadius;
				return (sa.WorldCenter(sa.center) - sb.WorldCenter(sb.center)).sqrMagnitude <= reach * reach;
			}
			if (a is BoxCollider ba && b is BoxCollider bb)
			{
				Bounds x = ba.WorldBounds, y = bb.WorldBounds;
				return x.min.x <= y.max.x && y.min.x <= x.max.x && x.min.y <= y.max.y && y.min.y <= x.max.y && x.min.z <= y.max.z && y.min.z <= x.max.z;
			}
			var sphere = a as SphereCollider ?? (SphereCollider)b;
			var box = a as BoxCollider ?? (BoxCollider)b;
			Bounds bounds = box.WorldBounds;
			Vector3 c = sphere.WorldCenter(sphere.center);
			var closest = new Vector3(Mathf.Clamp(c.x, bounds.min.x, bounds.max.x), Mathf.Clamp(c.y, bounds.min.y, bounds.max.y), Mathf.Clamp(c.z, bounds.min.z, bounds.max.z));
			return (closest - c).sqrMagnitude <= sphere.WorldRadius * sphere.WorldRadius;
		}
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		[NonSerialized] Vector3? destination;

		public float speed = 3.5f;
		public bool isStopped { get; set; }

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return true;
		}

		/// <summary>
		/// Unity's agent follows a path over the baked NavMesh with acceleration. This one moves
		/// straight at full speed in x and z, keeping its height.
		/// </summary>
		internal void Step(float dt)
		{
			if (!enabled || isStopped || !destination.HasValue)
				return;

			Vector3 position = transform.position;
			var target = new Vector3(destination.Value.x, position.y, destination.Value.z);
			Vector3 delta = target - position;
			float distance = delta.magnitude, step = speed * dt;
			transform.position = distance <= step ? target : position + delta / distance * step;
		}
	}

	public class NavMeshObstacle : Behaviour
	{
		public bool carving { get; set; }
	}

	public class NavMeshSurface : Behaviour
	{
		/// <summary>Whether BuildNavMesh has run.</summary>
		public bool built { get; private set; }

		public void BuildNavMesh() { built = true; }
	}
}
