/*
 * Gives every collectable item in the scene a stable index derived from its position, so collected
 * items can be recorded in the profile by number. The first item to wake becomes the shared
 * instance. Every item adds itself to that instance's set, and in Start the shared instance
 * numbers them all. Each item then hides itself if the profile already holds its index, or
 * otherwise animates and registers with the CollectablesCounter. Touching an item with
 * ControlInput collects it once and raises OnItemCollected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

#pragma warning disable 0414

public class ItemCollectable : Collectable
{
    static ItemCollectable sharedInstance = null;

    event System.Action<ItemCollectable> onItemCollected;
    public event System.Action<ItemCollectable> OnItemCollected
    {
        add { onItemCollected += value; }
        remove { onItemCollected -= value; }
    }

    /// <summary>
    /// Only the shared instance's set is filled; the sets of the other instances stay empty.
    /// </summary>
    HashSet<ItemCollectable> allCollectables = new HashSet<ItemCollectable>();
    int? index;
    public int? CollectableItemIndex
    {
        get { return index; }
    }

    void AllocateIndices()
    {
        int index = 0;
        List<ItemCollectable> allCollectables = this.allCollectables.ToList();
        allCollectables.Sort((x, y) =>
        {
            // Each position is rounded up to whole units, so items in the same column on x are
            // ordered by z; indices depend on positions, so moving an item can renumber saved items.
            int dx = Mathf.CeilToInt(x.transform.position.x) - Mathf.CeilToInt(y.transform.position.x);
            if (dx == 0)
                return Mathf.CeilToInt(x.transform.position.z) - Mathf.CeilToInt(y.transform.position.z);
            return dx;
        });
        foreach (ItemCollectable item in allCollectables)
        {
            item.index = index++;
        }
    }

	void Awake()
    {
        if (sharedInstance == null)
        {
            sharedInstance = this;
        }
        // All Awake calls finish before any Start, so the shared set is complete by the time
        // indices are allocated.
        sharedInstance.allCollectables.Add(this);

        OnItemCollected += (i) => 
        {
            DeactivateIndicator(); 
        };

    }

    IEnumerator Start()
    {
        if (this == sharedInstance)
        {
            AllocateIndices();
        }

        // The short wait lets the shared instance's Start assign indices before this item reads
        // its own.
        yield return new WaitForSeconds(Time.deltaTime);

        // An item without an index, or one the current level already records, becomes invisible
        // and disabled.
        if (index == null || (UserProfile.Current.CurrentLevel != null && UserProfile.Current.CurrentLevel.HasItem(index.Value)))
        {
            GetComponent<SpriteRenderer>().color = Vector4.zero;
            enabled = false;
        }
        else
        {
            GetComponent<Animator>().enabled = true;
            FindObjectOfType<CollectablesCounter>().CurrentCollectableActivator(this);
        }
    }

	void OnTriggerEnter(Collider other)
	{		
		// The enabled check, cleared at the end of this block, makes collection happen at most
		// once per item.
		if (enabled && index != null && other.GetComponent<ControlInput>() != null)
		{			
			GetComponent<Animator>().SetTrigger("Collision");
			FindObjectOfType<CollectablesCounter>().CurrentCollectedRegister(this);

			if (onItemCollected != null)
				onItemCollected(this);

			enabled = false;
		}
	}
}
