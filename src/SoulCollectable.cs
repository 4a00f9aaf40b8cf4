/*
 * Scene object for one soul. In Start it creates the Soul, hides its indicator once saved and
 * registers with every ISoulCounter in the scene. It records its current collector, counting as
 * following only when that collector is exactly a SoulAttractor.
 */
using System.Linq;
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class SoulCollectable : Collectable
{

	public Soul soul;
	public SoulCollector collector;
	public bool Following { get { return collector != null && collector.GetType() == typeof(SoulAttractor); } }
	int? previousLayer;

	void Start()
	{
		// The Soul exists only from Start onward; components that need it before then must wait.
		soul = new Soul();
		soul.OnStateChanged += (s) => 
		{
			if (s.CurrentState == SoulState.Saved)
				DeactivateIndicator();
		};

		var counters = FindObjectsOfType<MonoBehaviour>().OfType<ISoulCounter>();
		foreach (ISoulCounter counter in counters)
			counter.Register(this);
	}

	/// <summary>
	/// A layer switches the object to that layer and remembers the old one; null restores the
	/// remembered layer once and forgets it.
	/// </summary>
	public void SetPhysics(int? layer = null)
	{
		if (layer != null)
		{
			previousLayer = gameObject.layer;
			gameObject.layer = layer.Value;
		}
		else
		{
			if (previousLayer != null)
			{
				gameObject.layer = previousLayer.Value;
				previousLayer = null;
			}
		}
	}

}
