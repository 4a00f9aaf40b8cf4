/*
 * Shows one quiz question. At Start it takes the profile's next question. Setting Question pushes
 * its text and Bible reference into their labels and hands each answer to the matching
 * AnswerReference in list order. A null question clears the labels and every answer.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestionReference : MonoBehaviour {

    #region Editor Fields

    public string questionText = "Question";
    public string bibleRef = "Acts 7:60";
    public List<AnswerReference> answers = new List<AnswerReference>();

    #endregion


    #region Question Management Properties

    private QuizQuestion question;

    public QuizQuestion Question {
        get { return question; }
        set
        {
            question = value;

            if (question != null)
            {
                QuestionText = question.Text;
                BibleRef = question.BibleRef;
                
                // Apply each answer to the question. Allow for differences in the question set quantity
                for (int i = 0; i < Mathf.Min(question.Answers.Length, answers.Count); i++)
                {
                    // Answers are paired by index: with four answers and three references the
                    // fourth answer is dropped, and with two answers the third reference keeps its
                    // earlier answer.
                    answers[i].Answer = question.Answers[i];
                }
            }
            else
            {
                QuestionText = null;
                BibleRef = null;
                
                foreach (AnswerReference reference in answers)
                {
                    reference.Answer = null;
                }
            }
        }
    }

    public string QuestionText {
        get { return questionText; }
        set
        {
            questionText = value;
            
            // The question label is cached in Awake; the Bible reference label comes from the
            // inspector and may be unset.
            if (textDisplay != null) {
                textDisplay.text = questionText;
            }
        }
    }
    public string BibleRef {
        get { return bibleRef; }
        set
        {
            bibleRef = value;
            
            if (bibleRefText != null) {
                bibleRefText.text = bibleRef;
            }
        }
    }

    #endregion


    #region UI References

    /// <summary>
    /// The question text display.
    /// </summary>
    private UnityEngine.UI.Text textDisplay;

    /// <summary>
    /// The question bible reference display.
    /// </summary>
    public UnityEngine.UI.Text bibleRefText;

    #endregion


    #region Unity Methods

    /// <summary>
    /// Use this for initialization.
    /// </summary> 

    private void Awake()
    {
        // Takes the first Text found on this object or its children, so that Text must be the
        // question label.
        textDisplay = GetComponentInChildren<UnityEngine.UI.Text>();
    }

    private void Start() {
        Question = UserProfile.Current.GetNextQuestion();
    }

    #endregion
}
