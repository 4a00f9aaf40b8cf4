/*
 * Implements the quiz power-ups over the answer buttons found as direct children at Start.
 * Revealing the answer disables every wrong button. Fifty-fifty disables up to two randomly chosen
 * wrong buttons that are still interactable. Remove-one disables one such button after
 * disableDelay seconds. The random source is static, so all instances share it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnswerScanner : MonoBehaviour {

    private static System.Random randomAnswer = new System.Random();

    public float disableDelay;

	/// <summary>
	/// Filled once in Start with the children present at that time; the power-ups need Start to
	/// have run.
	/// </summary>
	private GameObject[] answers;

    #region Unity Methods

    void Start()
	{
		answers = new GameObject[transform.childCount];
		
		int i = 0;
		foreach (Transform t in transform) 
		{
			answers [i] = t.gameObject;
			i++;
		}
	}

    #endregion

    #region Power Ups


    /// <summary>
    /// Shows the correct answer.
    /// </summary>
    public void RevealAnswer()
	{
		foreach (GameObject go in answers) 
		{
			if(go.GetComponent<AnswerReference>() != null)
			{
				if(!go.GetComponent<AnswerReference>().correct && go.GetComponent<UnityEngine.UI.Button>() != null)
				{
					go.GetComponent<UnityEngine.UI.Button>().interactable = false;
				}
			}	
		}
	}


    /// <summary>
    /// Turns off 50% of incorrect answers.
    /// </summary>
    public void FiftyFifty()
	{
		List<GameObject> wrongAnswers = new List<GameObject>();
		List<GameObject> chosenAnswers = new List<GameObject>();
		
		foreach (GameObject go in answers) 
		{
			if(go.GetComponent<AnswerReference>() != null)
			{ 		
				// Only wrong answers that are still interactable are candidates, so repeated use
				// never picks a button that is already turned off.
				if( !go.GetComponent<AnswerReference>().correct && go.GetComponent<UnityEngine.UI.Button>().interactable)
				{
					wrongAnswers.Add(go);					
				}	
			}
		}
		
		// Keeps drawing random wrong answers until two still-interactable ones are disabled, or
		// as many as are left; with none left it does nothing.
		while (chosenAnswers.Count < Mathf.Min(2, wrongAnswers.Count))
		{
			// For example, with three candidates it draws indexes 0 to 2 until two distinct
			// buttons are disabled; a repeated draw finds its button already off and draws again.
			int choice = randomAnswer.Next (wrongAnswers.Count);
			
			if (wrongAnswers[choice].GetComponent<UnityEngine.UI.Button>().interactable) {
				wrongAnswers [choice].GetComponent<UnityEngine.UI.Button>().interactable = false;
				chosenAnswers.Add (wrongAnswers [choice]);
			}
		}
		wrongAnswers.Clear();
		chosenAnswers.Clear();
	}


    /// <summary>
    /// Turns off one incorrect answer.
    /// </summary>
    public void RemoveOneWrong()
	{
		List<GameObject> wrongAnswers = new List<GameObject>();
		List<GameObject> chosenAnswers = new List<GameObject>();
		
		foreach (GameObject go in answers) 
		{
			if(go.GetComponent<AnswerReference>() != null)
			{ 		
				if( !go.GetComponent<AnswerReference>().correct && go.GetComponent<UnityEngine.UI.Button>().interactable)
				{
					wrongAnswers.Add(go);					
				}	
			}
		}

		// With no interactable wrong answer left it does nothing.
		while (chosenAnswers.Count < Mathf.Min(1, wrongAnswers.Count))
		{
			int choice = randomAnswer.Next (wrongAnswers.Count);
			
			if (wrongAnswers[choice].GetComponent<UnityEngine.UI.Button>().interactable) {
				// The delayed disable leaves the button interactable for now, but one draw still
				// ends the loop, since chosenAnswers then holds one entry.
				StartCoroutine("DelayedDisable", wrongAnswers[choice]);
				chosenAnswers.Add (wrongAnswers [choice]);
			}
		}
		wrongAnswers.Clear();
		chosenAnswers.Clear();
	}

    #endregion

    #region Private Methods

    /// <summary>
    /// Started by its name string, so it must keep this name.
    /// </summary>
    private IEnumerator DelayedDisable(GameObject go) {
		
		yield return new WaitForSeconds(disableDelay);
		
		go.GetComponent<UnityEngine.UI.Button>().interactable = false;
		
	}

    #endregion
}
