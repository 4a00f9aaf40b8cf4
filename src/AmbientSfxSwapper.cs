/*
 * On enable, sets this object's AudioSource clip to the ambience whose level range contains the
 * current level id.
 */
using UnityEngine;

[System.Serializable]
public class LevelAmbience
{
    public string name = "Level x - y";
    public Vector2 levelRange;
    public AudioClip clip;
}

public class AmbientSfxSwapper : MonoBehaviour {


	public LevelAmbience[] ambience;
	
	void OnEnable()
	{
		
		LevelInfo level = UserProfile.Current.CurrentLevel;
		if (level != null)
				{
			AudioSource source = GetComponent<AudioSource>();
			int levelId = level.LevelId;
			foreach(LevelAmbience lAmb in ambience)
			{	
				// Both ends of the range count; if ranges overlap, the last matching entry wins,
				// and if none matches the clip is left unchanged.
				if( levelId >= lAmb.levelRange.x && levelId <= lAmb.levelRange.y)
				{
					source.clip = lAmb.clip;
				}
				
			}
				}

	}
	
}
