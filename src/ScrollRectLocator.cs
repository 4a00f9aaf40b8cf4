/*
 * Scrolls the map on load toward the button of the last completed level, or toward Level1Button
 * when there is no completed level or no button for it. Awake snaps the scroll rect to the centre
 * (0.5, 0.5) and converts the target button's anchored position into normalized coordinates. A
 * coroutine then lerps both axes there over moveDuration seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScrollRectLocator : MonoBehaviour {

    ScrollRect scrollArea;
    Vector2 startPos = new Vector2(0.5f, 0.5f);
    Vector2 endPos = new Vector2(1f, 1f);
    public float moveDuration = 0.5f;

    void Awake () {
        scrollArea = GetComponent<ScrollRect>();
        GetComponent<ScrollRect>().horizontalNormalizedPosition = startPos.x;
        GetComponent<ScrollRect>().verticalNormalizedPosition = startPos.y;

        GameObject target;

        if (GameLevel.LastLevelCompleted != null && GameObject.Find("Level" + GameLevel.LastLevelCompleted.LevelInfo.LevelId + "Button"))
        {
            target = GameObject.Find("Level" + GameLevel.LastLevelCompleted.LevelInfo.LevelId + "Button");
        }
        else
        {
            target = GameObject.Find("Level" + 1 + "Button");
        }


        // Anchored x is divided by 1920 and y by 1504; for example, a button at (960, 752) gives
        // (0.5, 0.5).
        endPos = new Vector2((target.GetComponent<RectTransform>().anchoredPosition.x / 1920), (target.GetComponent<RectTransform>().anchoredPosition.y / 1504));

        ScrollRectMove(endPos);
	}

    void Update()
    {
        Debug.Log(scrollArea.horizontalNormalizedPosition + ", " +scrollArea.verticalNormalizedPosition);
    }

    void ScrollRectMove(Vector2 target)
    {
        StartCoroutine("MoveTo", target);
    }

    /// <summary>
    /// The timer grows by frame time, so the lerp takes about moveDuration seconds; with a
    /// moveDuration of 0 or less the loop is skipped.
    /// </summary>
    IEnumerator MoveTo(Vector2 targetPos)
    {
        // Start position
        float xStart = startPos.x;
        float yStart = startPos.y;

        // Move the object over several frames
        for (float timer = 0; timer < moveDuration; timer += Time.deltaTime)
        {
            float progress = timer / moveDuration;
            scrollArea.horizontalNormalizedPosition = Mathf.Lerp(xStart, targetPos.x, progress);
            scrollArea.verticalNormalizedPosition = Mathf.Lerp(yStart, targetPos.y, progress);
            yield return null;
        }


        // The loop's last progress value is below 1, so these lines place the view exactly on the
        // target.
        scrollArea.horizontalNormalizedPosition = targetPos.x;
        scrollArea.verticalNormalizedPosition = targetPos.y;
    }
}
