/*
 * Steps a ScrollRect on the same object up or down by a fraction of its vertical normalized
 * position, clamping the result to the 0 to 1 range.
 */
using UnityEngine;

public class ScrollRectSteppedMovement : MonoBehaviour 
{
    private UnityEngine.UI.ScrollRect scrollRect;
    /// <summary>
    /// The ScrollRect is cached here, so ScrollUp or ScrollDown called before Start runs would use
    /// a null field.
    /// </summary>
    private void Start()
    {
        scrollRect = GetComponent<UnityEngine.UI.ScrollRect>();
    }

    public void ScrollUp(float scrollFraction = 0.1f)
    {
        // At 0.95 with the default 0.1, adding would pass 1, so the position snaps to 1.0 instead.
        if (scrollRect.verticalNormalizedPosition < 1.0f - scrollFraction)
        {
            scrollRect.verticalNormalizedPosition += scrollFraction;
        }
        else
        {
            scrollRect.verticalNormalizedPosition = 1.0f;
        }
    }

    public void ScrollDown(float scrollFraction = 0.1f)
    {
        if (scrollRect.verticalNormalizedPosition > scrollFraction)
        {
            scrollRect.verticalNormalizedPosition -= scrollFraction;
        }
        else
        {
            scrollRect.verticalNormalizedPosition = 0f;
        }
    }
}
