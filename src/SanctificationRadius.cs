/*
 * Grows and shrinks the sanctification area around the player. Soul state changes and charred
 * ground add to a pending amount, addRadius. Update moves the actual radius toward it at
 * changeRate units per second and scales the transform to match. It takes ISoulCounter only to
 * receive Register calls, and its counts are always 0.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class SanctificationRadius : PauseBehaviour, ISoulCounter
{
	public TileTracker tileTracker;

	float baseRadius;
	public float addRadius = 0;

	public float changeRate = 1;

	public float soulSavedMod = 5;
	public float soulLostMod = -2;

	public float charredGroundModPerSecond = -1;
	
	bool onCharredGround = false;

	float radius = 0f;
	public float Radius 
	{
		get { return radius; }
		set 
		{
			// The radius never drops below the initial scale captured in Awake.
			radius = Mathf.Max(baseRadius, value);
			transform.localScale = Vector3.one * Radius;
		}
	}

	public void Register(SoulCollectable soul)
	{
		soul.soul.OnStateChanged += UpdateRadius;
	}

	public int TotalActiveSouls
	{
		get { return 0; }
	}

	public int CountForState(SoulState state)
	{
		return 0;
	}

	void Awake()
	{
		radius = transform.localScale.x;
		baseRadius = Radius;
		if (tileTracker != null)
			tileTracker.OnEnterTile += UpdateTile;
	}

	void OnDestroy()
	{
		if (tileTracker != null)
			tileTracker.OnEnterTile -= UpdateTile;
	}

	void UpdateTile(Terrain.Tile tile)
	{
		if (tile != null)
			onCharredGround = tile.Charred;
	}

	void UpdateRadius(Soul soul)
    {		
		switch(soul.CurrentState)
        {
	        // Collected and saved souls both add soulSavedMod; damned souls add soulLostMod.
	        case SoulState.Collected:
			case SoulState.Saved:
				addRadius += soulSavedMod;
				break;
			case SoulState.Damned:
				addRadius += soulLostMod;
				break;
		}
    }
	
	void Update()
	{		
		if (onCharredGround)
			addRadius += charredGroundModPerSecond * Time.deltaTime;

		// Example: with addRadius 5, changeRate 1 and a 0.02 s frame, the step is 0.02. A pending
		// 0.01 is applied fully, and the sign lets the radius shrink as well.
		var dx = Mathf.Min(Mathf.Abs(addRadius), Time.deltaTime * changeRate) * Mathf.Sign(addRadius);

		Radius += dx;
		addRadius -= dx;
	}
}
