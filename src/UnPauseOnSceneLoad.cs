/*
 * Clears the inherited GamePaused flag when this component awakes, so the loaded scene starts
 * unpaused.
 */
using UnityEngine;

public class UnPauseOnSceneLoad : PauseBehaviour 
{
    void Awake()
    {
        if (GamePaused)
        {
            GamePaused = false;
        }
    }
}
