/*
 * Holds quiz questions parsed from the "quiz" text resource into a static list, loaded on the
 * first Get or Count. Each line is pipe-separated: question text, then answers, with a reference
 * as the last field. A line starting with SECTION moves the category to the next enum value.
 * Answers are shuffled once at parse time, so their order stays fixed for the session.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class QuizQuestion
{
	public class Answer
	{
		public readonly string Text;
		public readonly bool IsCorrect;

		public Answer(string text, bool isCorrect)
		{
			Text = text;
			IsCorrect = isCorrect;
		}
	}

	public enum CategoryType
	{
		General,
		LifeOfJesus,
		GenesisExodus,
		DisciplesProphets,
		KingsJudgesWarriors
	};

	public readonly CategoryType Category;
	public readonly string Text;
	public readonly Answer[] Answers;
	public readonly string BibleRef;

	private QuizQuestion(string raw, CategoryType category)
	{
		Category = category;

		// For example, "Q|A|B|C|Ref" gives the correct answer A, wrong answers B and C, and
		// reference "Ref"; "Q|A|Ref" fills both wrong slots with "Wrong Answer".
		var rawSplit = raw.Split('|');
		Text = rawSplit[0];

		int totalAnswers = 3;

		// The first answer in the array is always the correct one...
		List<Answer> allAnswers = new List<Answer>();
		allAnswers.Add(new Answer(rawSplit[1], true));

		// Fill in any remaining wrong answers
		for(int i = 0; i < totalAnswers-1; ++i)
		{
			int index = i + 2;
			// The last field is left out because it is the reference.
			string rawWrongAnswer = (index < rawSplit.Length-1) ? rawSplit[index] : "Wrong Answer";
			allAnswers.Add(new Answer(rawWrongAnswer, false));
		}

		// Shuffle the answers into the final array
		Answers = new Answer[totalAnswers];
		for(int i = 0; i < totalAnswers; ++i)
		{
			// Each pass takes a random remaining answer and removes it, so every one of the three
			// answers is placed exactly once.
			int index = UnityEngine.Random.Range(0, allAnswers.Count);

			Answers[i] = allAnswers[index];
			allAnswers.RemoveAt(index);
		}

		BibleRef = rawSplit[rawSplit.Length-1];
	}

	public static List<QuizQuestion> allQuestions = new List<QuizQuestion>();

	public static void Load()
	{
		CategoryType currType = CategoryType.General;
		TextAsset text = Resources.Load<TextAsset>("quiz");
		// If the resource is missing, the list stays empty and every Get or Count tries the load
		// again.
		if(text != null)
		{
			var lines = text.text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

			foreach(var line in lines)
			{
				if(line.StartsWith("SECTION"))
				{
					// Lines before the first marker are General; the first marker moves to
					// LifeOfJesus, and each later marker moves to the next value.
					++currType;
				}
				else
				{
					var question = new QuizQuestion(line, currType);
					allQuestions.Add(question);
				}
			}
		}
	}

	/// <summary>
	/// Gets the question data at the specified index.
	/// </summary>
	/// <returns>The question.</returns>
	/// <param name="index">Index.</param>
	public static QuizQuestion Get(int index)
	{
		if(allQuestions.Count == 0)
		{
			Load();
		}

		if(index >= 0 && index < allQuestions.Count)
		{
			return allQuestions[index];
		}

		return null;
	}

	public static int Count
	{
		get
		{
			if(allQuestions.Count == 0)
			{
				Load();
			}

			return allQuestions.Count;
		}
	}

}
