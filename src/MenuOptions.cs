using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Handles the video and audio option entries; the public methods are called by name from MenuEntry
/// via SendMessage.
/// </summary>
public class MenuOptions : MonoBehaviour
{
	public Music.AudioClipType musicToPlay = Music.AudioClipType.Menu;
	
	private int currentResolutionIndex;
	private List<Vector2> resolutions = new List<Vector2>();

	[Header("Videos Settings")]
	public TextMesh textFullscreenValue;									// the text mesh displaying the fullscreen setting
	public TextMesh[] textFullscreenValueShadow;							// the array of text meshes for the shadow of the fullscreen text mesh
	public TextMesh textResolutionValue;                                    // the text mesh displaying the selected resolution
	public TextMesh[] textResolutionValueShadow;							// the array of text meshes for the shadow of the selected resolution text mesh
	public TextMesh textVSyncValue;                                    		// the text mesh displaying the vync setting
	public TextMesh[] textVSyncValueShadow;                                 // the array of text meshes for the shadow of the vync text mesh

	[Header("Audio Settings")]
	public TextMesh textSoundsValue;										// the text mesh displaying the sounds setting
	public TextMesh[] textSoundsValueShadow;								// the array of text meshes for the shadow of the sounds text mesh
	public TextMesh textMusicValue;											// the text mesh displaying the music setting
	public TextMesh[] textMusicValueShadow;									// the array of text meshes for the shadow of the music text mesh
	
	private string localizedStringOn;
	private string localizedStringOff;
	
	void Awake()
	{
		// list of forced resolutions
		resolutions.Add(new Vector2(456, 256));
		resolutions.Add(new Vector2(912, 512));
		
		// list of available resolutions
		foreach (Resolution resolution in Screen.resolutions)
		{
			if (!resolutions.Contains(new Vector2(resolution.width, resolution.height)))
				resolutions.Add(new Vector2(resolution.width, resolution.height));
		}
		
		// get localized strings
		localizedStringOn = StringLocalization.GetLocalizedString("[ON]", StringLocalization.CharacterCasing.Normal);
		localizedStringOff = StringLocalization.GetLocalizedString("[OFF]", StringLocalization.CharacterCasing.Normal);
	}

	void Start()
	{
		// determine current resolution
		for (int i = 0; i < resolutions.Count; i++)
		{
			// If the current screen size is not in the list, the index stays at 0 while the label
			// still shows the real size.
			if (Screen.width == resolutions[i].x && Screen.height == resolutions[i].y)
				currentResolutionIndex = i;
		}

		// settings
		Utils.SetTextValue(textFullscreenValue, textFullscreenValueShadow, Screen.fullScreen ? localizedStringOn : localizedStringOff);
		// Labels are written as "<WxH>", and MenuEntryChangeResolution parses them by dropping the
		// first and last characters and splitting at 'x'.
		Utils.SetTextValue(textResolutionValue, textResolutionValueShadow, "<" + Screen.width + "x" + Screen.height + ">");
		Utils.SetTextValue(textVSyncValue, textVSyncValueShadow, QualitySettings.vSyncCount == 0 ? localizedStringOff : localizedStringOn);
		Utils.SetTextValue(textSoundsValue, textSoundsValueShadow, Sound.soundsEnabled ? localizedStringOn : localizedStringOff);
		Utils.SetTextValue(textMusicValue, textMusicValueShadow, Music.musicEnabled ? localizedStringOn : localizedStringOff);
		
		if (Music.instance)
		{
			if (!Music.instance.IsPlaying() || Music.instance.audioClipType != musicToPlay)
				Music.instance.Play(musicToPlay, true);
		}
	}

	void Update()
	{
		if (!Globals.fading)
		{
			// escape
			if (Input.GetKeyDown(KeyCode.Escape) || InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Back))
			{
				Back();
			}
		}
	}
	
	public void MenuEntryToggleFullscreen()
	{
		Screen.fullScreen = !Screen.fullScreen;
		// The text uses the opposite of the new value, since the Screen.fullScreen change is
		// applied later in the frame and reading it back here can still return the old value.
		Utils.SetTextValue(textFullscreenValue, textFullscreenValueShadow, Screen.fullScreen ? localizedStringOff : localizedStringOn);
	}

	public void SelectPreviousResolution()
	{
		if (currentResolutionIndex > 0)
			currentResolutionIndex--;
		else
			currentResolutionIndex = resolutions.Count - 1;
		
		Utils.SetTextValue(textResolutionValue, textResolutionValueShadow, "<" + resolutions[currentResolutionIndex].x + "x" + resolutions[currentResolutionIndex].y + ">");
	}

	public void SelectNextResolution()
	{
		if (currentResolutionIndex < resolutions.Count - 1)
			currentResolutionIndex++;
		else
			currentResolutionIndex = 0;
		
		Utils.SetTextValue(textResolutionValue, textResolutionValueShadow, "<" + resolutions[currentResolutionIndex].x + "x" + resolutions[currentResolutionIndex].y + ">");
	}
	
	public void MenuEntryChangeResolution()
	{
		string tempResolution = textResolutionValue.text;
		// Reads the size from the label rather than from currentResolutionIndex; e.g. "<912x512>"
		// gives 912 and 512.
		tempResolution = tempResolution.Substring(1, tempResolution.Length-2);
		string[] tempResolutionArray = tempResolution.Split('x');

		Screen.SetResolution(int.Parse(tempResolutionArray[0]), int.Parse(tempResolutionArray[1]), Screen.fullScreen);
		Utils.SetTextValue(textResolutionValue, textResolutionValueShadow, "<" + tempResolutionArray[0] + "x" + tempResolutionArray[1] + ">");
	}

	/// <summary>
	/// Puts the label back to the real screen size when the player changed the choice without
	/// applying it.
	/// </summary>
	public void MenuEntryCheckResolution()
	{
		// check current resolution
		string tempResolution = textResolutionValue.text;
		tempResolution = tempResolution.Substring(1, tempResolution.Length - 2);
		string[] tempResolutionArray = tempResolution.Split('x');

		// change resolution back appropriately if it has been changed by the player
		if (Screen.width != int.Parse(tempResolutionArray[0]) || Screen.height != int.Parse(tempResolutionArray[1]))
		{
			Utils.SetTextValue(textResolutionValue, textResolutionValueShadow, "<" + Screen.width + "x" + Screen.height + ">");
		}
	}
	
	public void MenuEntryToggleVSync()
	{
		QualitySettings.vSyncCount = QualitySettings.vSyncCount == 0 ? 1 : 0;
		// Saved to PlayerPrefs so the setting is kept between runs; sounds and music are saved the
		// same way below.
		PlayerPrefs.SetInt("vSyncCount", QualitySettings.vSyncCount);
		Utils.SetTextValue(textVSyncValue, textVSyncValueShadow, QualitySettings.vSyncCount == 0 ? localizedStringOff : localizedStringOn);
	}
	
	public void MenuEntryToggleSounds()
	{
		bool soundsEnabled = Sound.soundsEnabled;
		soundsEnabled = !soundsEnabled;
		Sound.soundsEnabled = soundsEnabled;
		
		PlayerPrefs.SetInt("soundsEnabled", soundsEnabled ? 1 : 0);
		Utils.SetTextValue(textSoundsValue, textSoundsValueShadow, soundsEnabled ? localizedStringOn : localizedStringOff);
	}
	
	public void MenuEntryToggleMusic()
	{
		bool musicEnabled = Music.musicEnabled;
		musicEnabled = !musicEnabled;
		Music.musicEnabled = musicEnabled;
		
		PlayerPrefs.SetInt("musicEnabled", musicEnabled ? 1 : 0);
		Utils.SetTextValue(textMusicValue, textMusicValueShadow, musicEnabled ? localizedStringOn : localizedStringOff);
		
		if (Music.instance)
		{
			// Restarts the current track so the new music setting takes effect at once.
			Music.instance.Play(Music.instance.audioClipType, true);
		}
	}
	
	public void MenuEntrySetKeyboard()
	{
		LoadScene(Globals.SceneName.Scene_0006_Options_SetKeyboard.ToString());
	}
	
	public void MenuEntrySetJoystick()
	{
		LoadScene(Globals.SceneName.Scene_0007_Options_SetJoystick.ToString());
	}

	public void Back()
	{
		LoadScene(Globals.SceneName.Scene_0002_TitleScreen.ToString());
	}
	
	private void LoadScene(string sceneName)
	{
		if (UserInterface.instance)
		{
			// The fade path is used when a UserInterface is present; without one the scene loads
			// at once.
			UserInterface.instance.FadeOut(sceneName, true, false, false, 0.5f);
		}
		else
		{
			SceneManager.LoadScene(sceneName);
		}
	}
}
