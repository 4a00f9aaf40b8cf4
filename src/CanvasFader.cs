using UnityEngine;
using System.Collections;

public class CanvasFader : MonoBehaviour
{
    #region Editor fields

    /// <summary>
    /// The fading time when applying a group alpha value.
    /// </summary>
    public float fadeDuration = 2f;

    #endregion

    #region Component Cache

    /// <summary>
    /// The canvas group component attached to this game object.
    /// </summary>
    private CanvasGroup canvasGroup;

    #endregion

    #region Unity Methods

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Fades the canvas group to match the target alpha value.
    /// </summary>
    /// <param name="target">The target canvas group alpha value.</param>
    public void CanvasApplyAlpha(float target)
    {
        StartCoroutine("FadeTo", target);
    }

    #endregion

    #region coroutines

    /// <summary>
    /// Linear fade from the current alpha; starting a new fade while one runs leaves both writing
    /// alpha each frame.
    /// </summary>
    private IEnumerator FadeTo(float target)
    {
        float start = canvasGroup.alpha;

        // Animate the fade.
        for (float timer = 0; timer < fadeDuration; timer += Time.deltaTime)
        {
            float progress = timer / fadeDuration;

            // Set the alpha for the canvas group.
            canvasGroup.alpha = Mathf.Lerp(start, target, progress);

            // Wait for a frame.
            yield return null;
        }

        // Set the final alpha value.
        canvasGroup.alpha = target;
    }
    #endregion
}
