/*
 * Wires the power-up buttons to their in-game effects and applies the powers equipped in the user
 * profile. Start finds the player, the soul tracker, the level and the sanctification radius, and
 * registers one callback per button. It then walks the equipped bitmask, calling EnablePowerup for
 * each set bit. Passive powers change values immediately, while button powers are only activated
 * there and take effect when pressed.
 */
using UnityEngine;
using System.Linq;

public class PowerUpManager : MonoBehaviour
{
	public OneTimeButton jumpButton;
	public OneTimeButton peopleMagnetButton;
	public OneTimeButton clockBoostButton;
	public OneTimeButton devilPauseButton;
	public OneTimeButton soulTransferButton;
	public OneTimeButton invisibilityButton;

	// Sandal Multipliers
	public float ruggedSandalMultiplier = 2f;
	public float runningSandalMultiplier = 4f;

	SanctificationRadius sanctification;
	ControlInput input;
	SoulCollector challengerCollector;
	float devilPause = 0f;

	void Start()
	{		
		input = FindObjectOfType<ControlInput>();
		sanctification = FindObjectOfType<SanctificationRadius>();

		var gameLevel = FindObjectOfType<GameLevel>();
		var soulTracker = FindObjectOfType<SoulTracker>();

		var player = input.GetComponentInChildren<SoulAttractor>();
		// The church is the last SoulAttractor whose state is Saved; the soul transfer button
		// moves the player's souls to it.
		var church = FindObjectsOfType<SoulAttractor>().Where(a => a.State == SoulState.Saved).LastOrDefault();

		challengerCollector = soulTracker.GetComponentInChildren<SoulCollector>();

		jumpButton.RegisterCallback(() => 
		{
			input.transform.position = soulTracker.HomePosition;
		});

		peopleMagnetButton.RegisterCallback(() => 
		{
			sanctification.addRadius += 5;
		});

		clockBoostButton.RegisterCallback(() => 
		{
			gameLevel.timeRemaining += 20;
		});

		devilPauseButton.RegisterCallback(() =>
		{
			// devilPause is read when the button is pressed, not when it is registered, so the
			// value set by EnablePowerup applies.
			soulTracker.holdForSeconds += devilPause;
		});

		soulTransferButton.RegisterCallback(() =>
		{
			player.TransferTo(church);
		});

		invisibilityButton.RegisterCallback(() =>
		{
			soulTracker.SkipCollectedSoulsForSeconds(10);
		});

		var equippedMask = UserProfile.Current.EquippedMask;
		// Bit i of the mask enables definition i. For example, mask 19 (binary 10011) enables
		// indices 0, 1 and 4: jump, people magnet and a 5 s devil pause.
		for (int i=0; i<Specials.Definitions.Count; i++)
		{
			if ((equippedMask & (1 << i)) != 0)
				EnablePowerup(i);
		}
	}

	// Map index to Specials.Definitions index
	public void EnablePowerup(int index)
	{
		// Indices without a case (13–15 and anything above 18) do nothing. Cases 4–6 share one
		// button and overwrite devilPause, so with the ascending loop the highest equipped one
		// wins.
		switch(index)
		{
			case 0:
				jumpButton.Activate();
				break;
			case 1:
				peopleMagnetButton.Activate();
				break;
			case 2:
				clockBoostButton.Activate();
				break;
			case 3:
				if (sanctification != null)
					sanctification.Radius += 10;
				break;
			case 4:
				// Boost Devil Pause 5s
				devilPause = 5;
				devilPauseButton.Activate();
				break;
			case 5:
				// Boost Devil Pause 10s
				devilPause = 10;
				devilPauseButton.Activate();
				break;
			case 6:
				// Boost Devil Pause 15s
				devilPause = 15;
				devilPauseButton.Activate();
				break;
			case 7:
				// Boost Challenge Devil Pause
				if (challengerCollector != null)
					challengerCollector.collectionDelay = 10f;				
				break;
			case 8:
				// Show indicators on destinations
				Collectable.ActivateIndicators(1);
				break;
			case 9:
				// Rugged Sandals
				if (input != null)
					input.velocityMultiplier = Mathf.Max(input.velocityMultiplier, ruggedSandalMultiplier);
				break;
			case 10:
				// Super Maneuvering Sandals 1
				if (input != null)
					input.velocityMultiplier = Mathf.Max(input.velocityMultiplier, runningSandalMultiplier);
				break;
			case 11:
				// Super Maneuvering Sandals 2
				input.gameObject.layer = LayerMask.NameToLayer("SuperSandals");
				var coll = input.GetComponentInChildren<SoulCollector>();
				if (coll != null)
					coll.followLayer = LayerMask.NameToLayer("SuperSandalsFollow");
				break;
			case 12:
				// Divine Sandals
				if (sanctification != null)
					sanctification.charredGroundModPerSecond = 0;
				break;
			case 16:
				soulTransferButton.Activate();
				break;
			case 17:
				invisibilityButton.Activate();
				break;
			case 18:
				// Show indicators on souls
				Collectable.ActivateIndicators(0);
				break;
		}
	}
	
}
