using System;
using UnityEngine;

public class RandomBibleVerse : MonoBehaviour {
	
	UnityEngine.UI.Text text;
	
	[SerializeField]
	private TextAsset bibleVerseTextFile; //Referenced in the inspector
	
	// Use this for initialization
	void Start () {
		text = GetComponent<UnityEngine.UI.Text>();
		
		text.text = GetRandomVerse();
		
        // The verse object removes itself after 10 seconds.
        Destroy(gameObject, 10);
	}
	
	string GetRandomVerse() 
	{
		string verse = String.Empty;
		string[] lineArray; //used to seperate lines
		
		// Splits on both line ends and drops empty lines, so CRLF files and a trailing newline give
		// whole verses only.
		lineArray = bibleVerseTextFile.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries); //Creates array of strings, one per line of your text document
		verse = lineArray[UnityEngine.Random.Range(0, lineArray.Length)];
		return verse;
	}
}
