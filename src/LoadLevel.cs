using UnityEngine;
using System.Collections;

public class LoadLevel : PauseBehaviour {

    #region Settings

    private float transitionDelay = 1.6f;

    #endregion

    #region Static Level Controller

    /// <summary>
    /// Sets the selected level.
    /// </summary>
    /// <param name="level">Level.</param>
    public static void SetSelectedLevel(LevelInfo level)
	{
		// A null level leaves the current level and map unchanged.
		if (level != null) {
			UserProfile.Current.SetCurrentLevel (level.LevelId);
			Terrain2D.SetLevelMap( level.LevelData.MapImage );
		}
	}

    #endregion

    #region Public Methods

    /// <summary>
    /// Loads a destinated level in the build order.
    /// </summary>
    /// <param name="level">Level.</param>
    public void Load(int level)
    {
        // Loading the already-loaded scene is skipped; use LoadCurrent to restart.
        if (level != Application.loadedLevel)
            Application.LoadLevel(level);
    }

    /// <summary>
    /// Loads the level on delay.
    /// </summary>
    /// <param name="level">Level.</param>
    public void LoadOnDelay(int level)
    {
        StartCoroutine("DelayedLoad", level);
    }

    /// <summary>
    /// Loads the current scene (restart);
    /// </summary>
    public void LoadCurrent()
    {
        Application.LoadLevel(Application.loadedLevel);
        // Unpauses after requesting the reload so the restarted scene is not paused.
        if (PauseBehaviour.GamePaused)
            PauseBehaviour.GamePaused = false;
    }

    /// <summary>
    /// Loads the current on delay.
    /// </summary>
    /// <param name="level">Level.</param>
    public void LoadCurrentOnDelay(int level)
    {
        // The level argument is ignored; the currently loaded scene is reloaded.
        StartCoroutine("DelayedLoadCurrent", level);
    }

    #endregion

    #region coroutines

    private IEnumerator DelayedLoad(int level)
    {
        yield return new WaitForSeconds(transitionDelay);

        if (level != Application.loadedLevel)
            Application.LoadLevel(level);
    }

    private IEnumerator DelayedLoadCurrent(int level)
    {
        yield return new WaitForSeconds(transitionDelay);

        Application.LoadLevel(Application.loadedLevel);
        if (PauseBehaviour.GamePaused)
            PauseBehaviour.GamePaused = false;
    }

    #endregion
}
