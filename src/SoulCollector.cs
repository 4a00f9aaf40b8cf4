/*
 * Claims souls that enter its trigger and assigns them this collector's state. Neutral souls are
 * taken at once. Souls in the Collected or Damned state must spend collectionDelay seconds of
 * accumulated time inside the trigger. Leaving pauses that countdown and re-entering resumes it.
 * Collecting first releases the soul from its previous collector, then fires the soul's state
 * change and applies the follow layer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoulCollector : PauseBehaviour
{	
    /// <summary>
    /// When null, collecting restores a soul's remembered layer instead of setting a new one.
    /// </summary>
    public int? followLayer = null;
    public float collectionDelay = 0f;
    public SoulState soulState;

	public SoulState State
	{
		get { return soulState; }
	}

    protected HashSet<SoulCollectable> collectedSouls = new HashSet<SoulCollectable>();
    private Dictionary<SoulCollectable, CollectionCounter> collectingSouls = new Dictionary<SoulCollectable, CollectionCounter>();
    
	void Collect(SoulCollectable soul)
	{		
		// Releasing from the old collector first keeps a soul in only one collector's set.
		if (soul.collector != null)
			soul.collector.Release(soul);

		Release(soul);

		// Setting the state raises OnStateChanged, which drives scoring, sounds and radius changes
		// elsewhere.
		soul.soul.CurrentState = State;
		collectedSouls.Add(soul);

        soul.collector = this;

        soul.SetPhysics(followLayer);
	}

	void Release(SoulCollectable soul)
	{
		if (collectedSouls.Contains(soul))
			collectedSouls.Remove(soul);

		if (collectingSouls.ContainsKey(soul))
			collectingSouls.Remove(soul);
	}

	void StartCollecting(Collider other)
	{
        var soulCollectable = other.GetComponent<SoulCollectable>();
                
        if (soulCollectable != null)
        {
            if (collectingSouls.ContainsKey(soulCollectable))
            {
                collectingSouls[soulCollectable].pause = false;
            }
            else
			{
				// Saved souls match no case, so they can never be taken from a Saved collector.
				switch(soulCollectable.soul.CurrentState)
				{
					case SoulState.Collected:
                    case SoulState.Damned:
						var counter = new CollectionCounter(collectionDelay);
						collectingSouls.Add(soulCollectable, counter);
						break;
					case SoulState.Neutral:
						Collect(soulCollectable);
						break;
				}
			}
        }
	}

	void PauseCollecting(Collider other)
	{
		var soulCollectable = other.GetComponent<SoulCollectable>();
		if (soulCollectable != null && collectingSouls.ContainsKey(soulCollectable))
		{
			collectingSouls[soulCollectable].pause = true;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		StartCollecting(other);
	}

	void OnTriggerExit(Collider other)
	{
		PauseCollecting(other);
	}

	void Update()
    {
		// Iterates a copy, because Collect removes entries from the dictionary during the loop.
		foreach (var soul in collectingSouls.Keys.ToArray())
		{
			var counter = collectingSouls[soul];
			if (!counter.pause)
			{
				counter.delay -= Time.deltaTime;

				// Example: a 2 s delay, 1.5 s inside, then an exit and 0.5 s more after
				// re-entering completes collection.
				if (counter.delay <= 0)
				{
					Collect(soul);
				}
			}
		}
    }

    /// <summary>
    /// Only moves positions: each held soul goes to a random point within the target's sphere
    /// radius on the x–z plane and keeps its height. Ownership and state are unchanged here.
    /// </summary>
    public void TransferTo(SoulCollector collector)
    {
        var collS = collector.GetComponent<SphereCollider>();
        var rad = collS != null ? collS.radius : 1f;
        foreach (SoulCollectable soul in collectedSouls)            
        {
            var rnd = Random.insideUnitCircle * rad;
            var pos = collector.transform.position;
            pos.x += rnd.x;
            pos.y = soul.transform.position.y;
            pos.z += rnd.y;
            soul.transform.position = pos;
        }

    }

	class CollectionCounter
	{
		public float delay;
		public bool pause;

		public CollectionCounter(float delay)
		{
			this.delay = delay;
		}
	}

}
