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
        // A coroutine can't start on an inactive object, but an invoke runs there too.
        Invoke("DelayedActivate", delayTime);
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

    private void DelayedActivate()
    {
        gameObject.SetActive(true);
    }
    private IEnumerator DelayedDeactivate(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        gameObject.SetActive(false);
    }

    #endregion
}
