/*
 * Moves a Rigidbody by dragging: the offset from where a touch or mouse press began becomes a
 * force on the X-Z plane. That force is scaled by the terrain the character stands on, and
 * velocity is capped after every physics step. A TileTracker's OnEnterTile event sets the terrain
 * multiplier. An optional Animator receives an "Input" flag and a playback speed tied to velocity.
 */
using System;

using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ControlInput : PauseBehaviour
{
	// Input scaling
	public float maxInputRadius = 100f;
	public float inputScale = 1f;
	public float maxVelocity = 10f;
	public float velocityMultiplier = 1f;

	#region Character terrain code

	public TileTracker tileTracker;

	public float grassMultiplier = 0.75f;
	public float waterMultiplier = 0.5f;
	public float pathMultiplier = 1.5f;
	public float charredMultiplier = 0.5f;

	float scaleMultiplier = 1f;

	public float animationSpeedScale = 1f;

	#endregion					// Character terrain code

	void Awake()
	{
		if(tileTracker != null)
		{
			// Subscribed here and removed in OnDestroy, so the tracker keeps no handler for a
			// destroyed object.
			tileTracker.OnEnterTile += UpdateTile;
		}

		animator = GetComponent<Animator>();
	}

	void OnDestroy()
	{
		if(tileTracker != null)
		{
			tileTracker.OnEnterTile -= UpdateTile;
		}
	}

	Vector2 startPosition;

	void UpdateInput(Vector2 input)
	{
		// A 90 degree turn about X maps screen X/Y onto world X/Z, so dragging upward pushes along
		// +Z.
		Vector3 currInput = Quaternion.Euler(90, 0, 0) * (input - startPosition);
		// Strength grows linearly with drag distance up to maxInputRadius pixels; with the default
		// radius of 100, a 50 px drag gives half strength before inputScale and the terrain
		// multiplier apply.
		GetComponent<Rigidbody>().AddForce(currInput.normalized * Mathf.Min(currInput.magnitude / maxInputRadius, 1.0f) * inputScale * scaleMultiplier);
	}

	void UpdateTile(Terrain.Tile tile)
	{
		if(tile != null)
		{
			// Grass, water and path each choose their own multiplier, and any other type resets it
			// to 1. A charred tile then scales that again: charred grass with the defaults gives
			// 0.75 × 0.5 = 0.375. A null tile keeps the previous multiplier.
			switch(tile.Type)
			{
			case Terrain.TerrainType.Grass:
				scaleMultiplier = grassMultiplier;
				break;
			case Terrain.TerrainType.Water:
				scaleMultiplier = waterMultiplier;
				break;
			case Terrain.TerrainType.Path:
				scaleMultiplier = pathMultiplier;
				break;
			default:
				scaleMultiplier = 1f;
			    break;
			}

			if(tile.Charred)
			{
				scaleMultiplier *= charredMultiplier;
			}
		}
	}

	Animator animator;
	
	void SetAnim(bool inputActive)
	{
		if(animator != null)
		{
			animator.SetBool("Input", inputActive);
		}
	}

	void FixedUpdate()
	{
		if(Input.touchCount > 0)
		{
			Touch fingerTouch = Input.GetTouch(0);

			switch(fingerTouch.phase)
			{
			case TouchPhase.Began:
				startPosition = fingerTouch.position;
				SetAnim(true);
				break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				UpdateInput(fingerTouch.position);
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				SetAnim(false);
				break;
			}
		}
		else if(Input.GetMouseButtonDown(0))
		{
			startPosition = Input.mousePosition;
			SetAnim(true);
		}
		else if(Input.GetMouseButton(0))
		{
			UpdateInput(Input.mousePosition);
		}
		else if(Input.GetMouseButtonUp(0))
		{
			SetAnim(false);
		}

		// Clamp the velocity to a max value...
		float maxVel = maxVelocity * velocityMultiplier;
		// Squared magnitudes avoid a square root; the velocity keeps its direction but is rescaled
		// to maxVel, on all three axes.
		if(GetComponent<Rigidbody>().velocity.sqrMagnitude > maxVel * maxVel)
		{
			GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * maxVel;
		}
	}

	void Update()
	{
		// A press or release shows for one frame only, and a frame may run no physics step, so
		// they are read here as well, where every frame runs.
		if(Input.touchCount > 0)
		{
			Touch fingerTouch = Input.GetTouch(0);

			if(fingerTouch.phase == TouchPhase.Began)
			{
				startPosition = fingerTouch.position;
				SetAnim(true);
			}
			else if(fingerTouch.phase == TouchPhase.Ended || fingerTouch.phase == TouchPhase.Canceled)
			{
				SetAnim(false);
			}
		}
		else if(Input.GetMouseButtonDown(0))
		{
			startPosition = Input.mousePosition;
			SetAnim(true);
		}
		else if(Input.GetMouseButtonUp(0))
		{
			SetAnim(false);
		}

		if(animator != null)
		{
			// Playback never drops below 0.75, even when the character stands still.
			animator.speed = Mathf.Max(0.75f, GetComponent<Rigidbody>().velocity.magnitude * animationSpeedScale);
		}
	}
}
