/*
 * Hides the gate at start and shows it on the level's first score update, then unsubscribes. When
 * an object carrying ControlInput enters its trigger, it asks the level to complete.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class ExitGate : MonoBehaviour
{
	GameLevel gameLevel;

	void Awake()
	{
		gameLevel = FindObjectOfType<GameLevel>();
	}

	void Start()
	{
		gameObject.SetActive(false);

		if (gameLevel != null)
			gameLevel.OnScoreUpdate += ActivateOnScore;
	}

	void ActivateOnScore(int score)
	{
		gameObject.SetActive(true);

		if (gameLevel != null)
			gameLevel.OnScoreUpdate -= ActivateOnScore;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<ControlInput>() != null)
		{
			if (gameLevel != null)
				gameLevel.LevelComplete();
		}
	}
}
