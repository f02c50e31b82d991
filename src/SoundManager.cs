/*
 * Keeps the mute setting in PlayerPrefs under "SoundsMuted" and applies it by pausing
 * AudioListener. The static instance's constructor reapplies a stored mute.
 */
using UnityEngine;

/**
 * Manages muting and unmuting sounds and music
 */

public class SoundManager
{
	public delegate void SoundManagerEventHandler();

	private SoundManager()
	{
		if(IsMuted) MuteSounds();
	}

	private static SoundManager _instance = new SoundManager();
	public static SoundManager Instance { 
		get { if(_instance == null) { _instance = new SoundManager();} return _instance; }
	}

	public void MuteSounds() {
		AudioListener.pause = true;
		PlayerPrefs.SetInt("SoundsMuted", 1);
	}
	
	public void UnmuteSounds() {
		AudioListener.pause = false;
		PlayerPrefs.SetInt("SoundsMuted", 0);
	}

	public void ToggleMute() {
		if(IsMuted) {
			UnmuteSounds();
		} else {
			MuteSounds();
		}
	}

	public bool IsMuted {
		// Read on every access, defaulting to unmuted, so the value reflects changes to
		// PlayerPrefs immediately.
		get { return PlayerPrefs.GetInt("SoundsMuted", 0) == 1; }
	}
}
