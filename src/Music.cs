/*
 * Plays one background track at a time through a single AudioSource, kept alive across scene loads
 * as a static singleton. Play picks the clip and its volume from the AudioClipType, while Pause,
 * UnPause and Stop pass straight through to the source. FadeOut only sets a flag, and Update then
 * lowers the volume each frame until the source stops. The static musicEnabled flag, loaded from
 * PlayerPrefs in Awake, decides whether Play and UnPause make any sound.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every caller; Awake overwrites it from PlayerPrefs, so this
	/// default only holds until an instance wakes.
	/// </summary>
	public static bool musicEnabled = true;

	public static Music instance = null;

	[Header("AudioSource Settings")]
	public AudioSource audioSource;

	[Header("Track: Prologue")]
	public AudioClip audioClipPrologue;

	[Header("Track: Menu")]
	public AudioClip audioClipMenu;

	[Header("Track: Stage 01")]
	public AudioClip audioClipStage01;

	[Header("Track: Stage 02")]
	public AudioClip audioClipStage02;

	[Header("Track: Stage 03")]
	public AudioClip audioClipStage03;

	[Header("Track: Stage 04")]
	public AudioClip audioClipStage04;

	[Header("Track: Stage 05")]
	public AudioClip audioClipStage05;

	[Header("Track: Stage 06")]
	public AudioClip audioClipStage06;

	[Header("Track: Stage 07")]
	public AudioClip audioClipStage07;

	[Header("Track: Boss Fight")]
	public AudioClip audioClipBossFight;

	[Header("Track: Epilogue")]
	public AudioClip audioClipEpilogue;

	[Range(0f, 1f)]
	public float masterVolume = 1f;

	[Range(0f, 1f)]
	public float volumePrologue = 1f;

	[Range(0f, 1f)]
	public float volumeMenu = 1f;

	[Range(0f, 1f)]
	public float volumeStage01 = 1f;

	[Range(0f, 1f)]
	public float volumeStage02 = 1f;

	[Range(0f, 1f)]
	public float volumeStage03 = 1f;

	[Range(0f, 1f)]
	public float volumeStage04 = 1f;

	[Range(0f, 1f)]
	public float volumeStage05 = 1f;

	[Range(0f, 1f)]
	public float volumeStage06 = 1f;

	[Range(0f, 1f)]
	public float volumeStage07 = 1f;

	[Range(0f, 1f)]
	public float volumeBossFight = 1f;

	[Range(0f, 1f)]
	public float volumeEpilogue = 1f;

	/// <summary>
	/// Last track chosen by Play; it is written only when the switch finds a matching case.
	/// </summary>
	public AudioClipType audioClipType;

	private bool fadingOut = false;
	private float fadeOutTime = 0;
	/// <summary>
	/// Volume at the moment FadeOut was called, so the fade takes fadeOutTime seconds whatever the
	/// starting level was.
	/// </summary>
	private float relativeVolume;

	private void Awake ()
	{
		// Singleton
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}

		DontDestroyOnLoad(gameObject);

		// A missing key reads as 1, so music starts enabled on a first run.
		musicEnabled = PlayerPrefs.GetInt("musicEnabled", 1) == 1;
	}

	void Update ()
	{
		if (fadingOut == true)
		{
			// The volume drops by relativeVolume every fadeOutTime seconds; from 0.8 with time 0.5
			// it falls 1.6 per second and reaches 0 after 0.5 seconds.
			audioSource.volume -= Time.deltaTime / fadeOutTime * relativeVolume;

			if (audioSource.volume <= 0 )
			{
				// Clearing the flag at zero lets IsPlaying report the source's real state again.
				audioSource.Stop();
				fadingOut = false;
			}
		}
		
	}

	public void Play (AudioClipType _audioClipType, bool loop = true)
	{
		// Starting a track cancels any fade in progress, so Update does not fade the new clip
		// down.
		fadingOut = false;

		switch (_audioClipType)
		{
			case AudioClipType.Prologue:
				audioClipType = _audioClipType;
				audioSource.clip = audioClipPrologue;
				audioSource.volume = volumePrologue * masterVolume;
				audioSource.loop = loop;
				break;
			
			case AudioClipType.Menu:
				audioClipType = _audioClipType;
				audioSource.clip = audioClipMenu;
				audioSource.volume = volumeMenu * masterVolume;
				audioSource.loop = loop;
				break;

			case AudioClipType.Stage01:
				audioClipType = _audioClipType;
				audioSource.clip = audioClipStage01;
				audioSource.volume = volumeStage01 * masterVolume;
				audioSource.loop = loop;
				break;

			case AudioClipType.Stage02:
				audioClipType = _audioClipType;
				audioSource.clip = audioClipStage02;
				audioSource.volume = volumeStage02 * masterVolume;
				audioSource.loop = loop;
				break;

			case AudioClipType.Stage03:
				audioClipType = _audioClipType;
				audioSource.clip = audioClipStage03;
				audioSource.volume = volumeStage03 * masterVolume;
				audioSource.loop = loop;
				break;

			case AudioClipType.Stage04:
				audioClipType = _audioClipType;
				audioSource.clip = audioClipStage04;
				audioSource.volume = volumeStage04 * masterVolume;
				audioSource.loop = loop;
				break;

			case AudioClipType.Stage05:
				audioClipType = _audioClipType;
				audioSource.clip = audioClipStage05;
				audioSource.volume = volumeStage05 * masterVolume;
				audioSource.loop = loop;
				break;

			case AudioClipType.Stage06:
				audioClipType = _audioClipType;
				audioSource.clip = audioClipStage06;
				audioSource.volume = volumeStage06 * masterVolume;
				audioSource.loop = loop;
				break;

			case AudioClipType.Stage07:
				audioClipType = _audioClipType;
				audioSource.clip = audioClipStage07;
				audioSource.volume = volumeStage07 * masterVolume;
				audioSource.loop = loop;
				break;

			case AudioClipType.BossFight:
				audioClipType = _audioClipType;
				audioSource.clip = audioClipBossFight;
				audioSource.volume = volumeBossFight * masterVolume;
				audioSource.loop = loop;
				break;

			case AudioClipType.Epilogue:
				audioClipType = _audioClipType;
				audioSource.clip = audioClipEpilogue;
				audioSource.volume = volumeEpilogue * masterVolume;
				audioSource.loop = loop;
				break;
		}

		// Clip, volume and loop are assigned even when music is disabled, and Stop then also
		// silences whatever was already playing.
		if (musicEnabled == true)
		{
			audioSource.Play();
		}
		else
		{
			audioSource.Stop();
		}
	}

	public void Pause ()
	{
		if (audioSource.isPlaying == true)
		{
			audioSource.Pause();
		}
	}

	public void UnPause ()
	{
		// Resumes only if the source is not already playing and music is enabled, so UnPause stays
		// silent while music is switched off.
		if (audioSource.isPlaying == false && musicEnabled == true)
		{
			audioSource.UnPause();
		}
	}

	public void Stop ()
	{
		audioSource.Stop();
	}

	public bool IsPlaying ()
	{
		// A fading track counts as stopped, so callers can start the next track without waiting
		// for the fade to end.
		if (fadingOut == true)
		{
			return false;
		}

		// else
		if (audioSource.isPlaying == true)
		{
			return true;
		}

		// else
		return false;
	}

	public void FadeOut (float time = 0.5f)
	{
		fadingOut = true;
		fadeOutTime = time;
		// The current volume sets the size of Update's per-frame step.
		relativeVolume = audioSource.volume;
	}

	public bool IsFadingOut ()
	{
		return fadingOut;
	}

	public enum AudioClipType
	{
		Prologue, Menu, Stage01, Stage02, Stage03, Stage04, Stage05, Stage06, Stage07, BossFight, Epilogue
	}
}
