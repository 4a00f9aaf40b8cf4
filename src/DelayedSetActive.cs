using UnityEngine;
using System.Collections;

public class DelayedSetActive : MonoBehaviour {

    #region Public Methods

    /// <summary>
    /// Activates this object on delay.
    /// </summary>
    /// <param name="delayTime">Delay time.</param>
    public void ActivateOnDelay(float delayTime)
    {
        // Coroutines stop on an inactive object, so activation must be started from an active
        // object or it never runs.
        StartCoroutine("DelayedActivate", delayTime);
    }

    /// <summary>
    /// Deactivates this object on delay
    /// </summary>
    /// <param name="delayTime">Delay time.</param>
    public void DeactiveOnDelay(float delayTime)
    {
        // Once deactivated, any coroutines still pending on this object stop.
        StartCoroutine("DelayedDeactivate", delayTime);
    }

    

    #endregion

    #region Private Methods

    private IEnumerator DelayedActivate(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        gameObject.SetActive(true);
    }
    private IEnumerator DelayedDeactivate(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        gameObject.SetActive(false);
    }

    #endregion
}
