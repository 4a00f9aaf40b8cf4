/*
 * Binds one quiz answer to a button. Setting Answer copies its text and correctness into the
 * serialized fields and the child text label, and SendAnswer reports the stored correctness to the
 * AnswerCheck on the object named ResultText.
 */
using UnityEngine;

public class AnswerReference : MonoBehaviour {
	
	#region Properties

	private QuizQuestion.Answer answer;
	
	public QuizQuestion.Answer Answer {
		get { return answer; }
		set
		{
			answer = value;
			
			// A null answer clears the text and marks the button as wrong.
			if (answer != null)
			{
				AnswerText = answer.Text;
				Correct = answer.IsCorrect;
			}
			else
			{
				AnswerText = null;
				Correct = false;
			}
		}
	}
	
	public bool Correct {
		get { return correct; }
		set { correct = value; }
	}
	
	public string AnswerText {
		get { return answerText; }
		set
		{
			answerText = value;
			
			// Before Awake has cached the label, the text is only stored.
			if (textDisplay != null) {
				textDisplay.text = answerText;
			}
		}
	}
	
	#endregion
	
	
	#region Editor fields
	
	public string answerText = "Answer";
	
	public bool correct = false;
	
	public int answerOrderNumber = 1;
	
	#endregion
	
	
	#region Component Cache
	
	private UnityEngine.UI.Text textDisplay;
	
	#endregion
	
	
	#region Unity Methods
	
	private void Awake()
	{
		textDisplay = GetComponentInChildren<UnityEngine.UI.Text>();
	}
	
	#endregion
	
	#region Public Methods

	public void SendAnswer()
	{
        GameObject resultText = GameObject.Find("ResultText");
        resultText.GetComponent<AnswerCheck>().DisplayResult(correct);
    }

    #endregion
}
