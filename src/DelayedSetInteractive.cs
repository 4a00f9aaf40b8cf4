using UnityEngine;
using System.Collections;

public class DelayedSetInteractive : MonoBehaviour
{

    #region Public Methods

    /// <summary>
    /// Sets selectable element interactable to true on a given delay.
    /// </summary>
    /// <param name="delayTime">Delay time.</param>
    public void InteractiveOnDelay(float delayTime)
    {
        StartCoroutine("DelayedInteractive", delayTime);
    }

    /// <summary>
    /// Sets selectable element interactable to false on a given delay.
    /// </summary>
    /// <param name="delayTime">Delay time.</param>
    public void NotInteractiveOnDelay(float delayTime)
    {
        StartCoroutine("DelayedNotInteractive", delayTime);
    }

    #endregion

    #region Coroutines

    private IEnumerator DelayedInteractive(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Objects without a Button are ignored after the wait.
        if(gameObject.GetComponent<UnityEngine.UI.Button>())
        gameObject.GetComponent<UnityEngine.UI.Button>().interactable = true;
    }
    private IEnumerator DelayedNotInteractive(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if (gameObject.GetComponent<UnityEngine.UI.Button>())
            gameObject.GetComponent<UnityEngine.UI.Button>().interactable = false;
    }

    #endregion
}
