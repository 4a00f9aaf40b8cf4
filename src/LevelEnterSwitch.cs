/*
 * Stores the chosen LevelInfo on LoadLevel and loads build index levelBuildNumber, either at once
 * or after a 1.6 second coroutine wait. loadLevel is found in Start, so neither load call works
 * before Start has run.
 */
using UnityEngine;
using System.Collections;

public class LevelEnterSwitch : MonoBehaviour
{
    public LevelInfo levelInfo;

    LoadLevel loadLevel;
    float transitionDelay = 1.6f;
    public int levelBuildNumber = 2;

    void Start()
    {
        loadLevel = FindObjectOfType<LoadLevel>();
    }

    public void LoadSelectedLevel()
    {
        LoadLevel.SetSelectedLevel(levelInfo);
        loadLevel.Load(levelBuildNumber);
    }

    public void LoadSelectedLevelOnDelay()
    {
        StartCoroutine("DelayedLoad");
    }

    IEnumerator DelayedLoad()
    {
        yield return new WaitForSeconds(transitionDelay);
        LoadLevel.SetSelectedLevel(levelInfo);
        loadLevel.Load(levelBuildNumber);
    }

}
