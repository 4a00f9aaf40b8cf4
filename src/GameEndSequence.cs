/*
 * Plays the end-of-game scene. Start finds the stairway and the gate by tag and hides the
 * stairway. StartSequence then launches three coroutines that run side by side. After one second
 * the gate sprite swaps and an optional sound plays, while the stairway fades in over about a
 * second. After two seconds the heavenly canvas is made fully opaque and the UI is shown. Start
 * must have run before StartSequence, or the tagged objects are still null and the gate and
 * stairway steps do nothing.
 */
using System.Collections;
using UnityEngine;

public class GameEndSequence : MonoBehaviour {

    GameObject stairway;
    GameObject gate;

    UIDisplaySwitchNoSwitch uiDisplay;
	public CanvasFader heavenlyCanvas;

    void Start () {        
        stairway = GameObject.FindGameObjectWithTag ("Stairway");
        gate = GameObject.FindGameObjectWithTag ("HeavenlyGate");

        uiDisplay = GetComponent<UIDisplaySwitchNoSwitch>();

	    if (stairway != null)
            stairway.SetActive (false);
    }
	
	void Update () {
	
	}

    public void StartSequence () {

        Debug.Log("Start End Game Sequence");

        // All three coroutines start in the same frame, so their delays overlap instead of adding
        // up: the gate opens at 1s, the stairway fades from 1s to about 2s, and the canvas changes
        // at 2s.
        StartCoroutine ("OpenGate");
        StartCoroutine ("ShowStairway");
        StartCoroutine("FadeOut");
    }


    IEnumerator OpenGate () {
        yield return new WaitForSeconds (1.0f);
        // A missing gate only logs an error; the other two coroutines keep running.
        if (gate == null)
        {
            Debug.LogError("GameEndSequence cannot find front gate");
        }
        else
        {
            gate.GetComponent<SpriteSwapper>().UpdateImage(0);
            PlaySFX soundEffect = this.gameObject.GetComponent<PlaySFX>();
            if (soundEffect != null)
            {
                soundEffect.Play();
            }
        }
    }

    IEnumerator ShowStairway () {

        yield return new WaitForSeconds (1.0f);
        if (stairway == null)
            yield break;
        stairway.SetActive (true);

        float start = 0.0f, target = 1.0f;
        float fadeTime = 1.0f;
        // progress is passed to Lerp unscaled, which gives a 0 to 1 fade only because fadeTime is
        // 1.0.
        for (float progress = 0; progress < fadeTime; progress += Time.deltaTime)
        {
            stairway.SetActive (true);
            SetStairwayAlpha (Mathf.Lerp (start, target, progress));
            yield return null;
        }
        // The loop exits once progress reaches fadeTime, before alpha hits exactly 1, so the
        // target is set once more here.
        SetStairwayAlpha (target);
    }
    
    IEnumerator FadeOut() {
        yield return new WaitForSeconds (2.0f);
		heavenlyCanvas.CanvasApplyAlpha (1.0f);
        uiDisplay.ShowUI(0.0f);

    }

    void SetStairwayAlpha (float alpha) {
        // Reading Renderer.material gives the stairway its own material instance, so the alpha
        // change does not affect other objects using the same material.
        Color c = stairway.GetComponent<Renderer> ().material.color;
        c.a = alpha;
        stairway.GetComponent<Renderer> ().material.color = c;
    }
}
