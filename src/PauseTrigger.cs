/*
 * Sets the shared static PauseBehaviour.GamePaused flag, either at once or after a delay in
 * seconds through coroutines started by name.
 */
using UnityEngine;
using System.Collections;

public class PauseTrigger : PauseBehaviour {


    #region Public Methods

    public void PauseLevel()
    {
        PauseBehaviour.GamePaused = true;
    }

    public void UnPauseLevel()
    {
        PauseBehaviour.GamePaused = false;
    }

    public void  PauseLevelOnDelay(float delay)
    {
        // Each call starts a separate coroutine and earlier pending ones are not cancelled, so the
        // last one to finish decides the flag.
        StartCoroutine("DelayedPause", delay);
    }
    public  void UnPauseLevelOnDelay(float delay)
    {
        StartCoroutine("DelayedUnPause", delay);
    }

    #endregion

    #region coroutines

    private IEnumerator DelayedPause(float delay)
    {
        yield return new WaitForSeconds(delay);

        PauseBehaviour.GamePaused = true;
    }
    private IEnumerator DelayedUnPause(float delay)
    {
        yield return new WaitForSeconds(delay);

        PauseBehaviour.GamePaused = false;
    }

    #endregion

}
