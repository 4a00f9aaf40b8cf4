/*
 * Plays the right-answer or wrong-answer clip through this object's AudioSource, chosen by the
 * sibling AnswerReference's correct field at the moment Play is called.
 */
using UnityEngine;

[RequireComponent(typeof(AnswerReference))]
[RequireComponent(typeof(AudioSource))]
public class PlayAnswerSfx : MonoBehaviour {
	
	public AudioClip rightAnswer;
	public AudioClip wrongAnswer;
	
	public void Play() {
		AnswerReference answerRef = GetComponent<AnswerReference>();
		AudioSource source = GetComponent<AudioSource>();
		
		if (answerRef.correct) {
			source.clip = rightAnswer;
		} else {
			source.clip = wrongAnswer;
		}
		
		source.Play();
	}
	
	
}
