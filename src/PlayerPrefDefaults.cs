/*
 * Writes default values for game settings that are not yet stored and leaves stored ones alone.
 * The first instance to wake claims a static slot and does this; any later instance destroys its
 * own GameObject instead.
 */
using UnityEngine;

public class PlayerPrefDefaults : MonoBehaviour 
{
	#region private members
	
	/// <summary>
	/// Holds the first instance; Unity's object truth test makes it read false again once that
	/// instance is destroyed.
	/// </summary>
	static PlayerPrefDefaults m_instance;
	
	#endregion
	
	void Awake()
	{
		if(m_instance)
		{
			// Destroys the whole GameObject, not just this component, so any other components on a
			// duplicate go too.
			Destroy(gameObject);
		}
		
		else
		{
			m_instance = this;
			
			Debug.Log("PlayerPrefDefaults Start");
			
			// Settings
			if(!PlayerPrefs.HasKey("settingsSFX"))
			{
				// Each key is written only when absent, so choices the player already saved are
				// kept.
				PlayerPrefs.SetString("settingsSFX", "On");
			}
			
			if(!PlayerPrefs.HasKey("settingsSound"))
			{
				PlayerPrefs.SetString("settingsSound", "On");
			}
			
			if(!PlayerPrefs.HasKey("settingsMusic"))
			{
				PlayerPrefs.SetString("settingsMusic", "On");
			}
			
			if(!PlayerPrefs.HasKey("settingsKeyboardLayout"))
			{
				PlayerPrefs.SetString("settingsKeyboardLayout", "Alpha");
			}
			
			if(!PlayerPrefs.HasKey("settingsHangmanDifficulty"))
			{
				PlayerPrefs.SetString("settingsHangmanDifficulty", "Normal");
			}
			
			if(!PlayerPrefs.HasKey("settingsWordMixDifficulty"))
			{
				PlayerPrefs.SetString("settingsWordMixDifficulty", "Normal");
			}
			
			if(!PlayerPrefs.HasKey("settingsWordMatchDifficulty"))
			{
				PlayerPrefs.SetString("settingsWordMatchDifficulty", "Normal");
			}
			
			if(!PlayerPrefs.HasKey("settingsHangmanTutorial"))
			{
				PlayerPrefs.SetString("settingsHangmanTutorial", "On");
			}
			
			if(!PlayerPrefs.HasKey("settingsSearchTutorial"))
			{
				PlayerPrefs.SetString("settingsSearchTutorial", "On");
			}
			
			if(!PlayerPrefs.HasKey("settingsMixTutorial"))
			{
				PlayerPrefs.SetString("settingsMixTutorial", "On");
			}
			
			if(!PlayerPrefs.HasKey("settingsMatchTutorial"))
			{
				PlayerPrefs.SetString("settingsMatchTutorial", "On");
			}
			
			// Flushes all the writes above to storage in one call.
			PlayerPrefs.Save();
		}
	}

}
