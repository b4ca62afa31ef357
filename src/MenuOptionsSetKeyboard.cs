/*
 * Lets the player rebind left, right, down, grenade, fire and jump to keyboard keys. Each KeyCode
 * name is saved to PlayerPrefs and shown on a TextMesh label and its shadows. A MenuEntryMapKey
 * method shows a prompt and calls MapKey, which turns off the Menu component and starts capture.
 * Update then polls every KeyCode each frame: it saves a non-joystick key, or restores the old
 * label on Escape. After capture, Menu returns only once every key is released. Outside capture,
 * Escape or joystick Back loads the options scene.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuOptionsSetKeyboard : MonoBehaviour
{
	/// <summary>
	/// True from MapKey until Update takes a non-joystick key or Escape. While it is set, Update
	/// does no menu re-enabling and no Back check.
	/// </summary>
	private bool readingInput;
	/// <summary>
	/// Set when capture ends. Update clears it and re-enables Menu on the first frame when
	/// Input.anyKey is false, so the key that ended capture is released before Menu acts again.
	/// </summary>
	private bool pendingMenuReenable;
	private MappingKey mappingKey = MappingKey.None;

	[Header("Movement Settings")]
	public TextMesh textArrowLeftValue;
	public TextMesh[] textArrowLeftValueShadow;
	public TextMesh textArrowRightValue;
	public TextMesh[] textArrowRightValueShadow;
	public TextMesh textArrowDownValue;
	public TextMesh[] textArrowDownValueShadow;

	[Header("Action Settings")]
	public TextMesh textGrenadeValue;
	public TextMesh[] textGrenadeValueShadow;
	public TextMesh textFireValue;
	public TextMesh[] textFireValueShadow;
	public TextMesh textJumpValue;
	public TextMesh[] textJumpValueShadow;

	public Music.AudioClipType musicToPlay = Music.AudioClipType.Menu;
	private Menu menu;

	/// <summary>
	/// Picks which PlayerPrefs key and which label a captured key goes to. It is None between
	/// captures.
	/// </summary>
	private enum MappingKey
	{
		None,
		Left,
		Right,
		Down,
		Grenade,
		Fire,
		Jump,
	}

	/// <summary>
	/// Labels go through Regex.Replace, which puts a space before each capital letter: "LeftArrow"
	/// shows as " Left Arrow" and "Z" as " Z", leading space included.
	/// </summary>
	void Start ()
	{
		// Initialize values
		Utils.SetTextValue(textArrowLeftValue, textArrowLeftValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.arrowLeft", "LeftArrow"), "[A-Z]", " $0"));
		Utils.SetTextValue(textArrowRightValue, textArrowRightValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.arrowRight", "RightArrow"), "[A-Z]", " $0"));
		Utils.SetTextValue(textArrowDownValue, textArrowDownValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.arrowDown", "DownArrow"), "[A-Z]", " $0"));
		Utils.SetTextValue(textGrenadeValue, textGrenadeValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.grenade", "Z"), "[A-Z]", " $0"));
		Utils.SetTextValue(textFireValue, textFireValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.fire", "X"), "[A-Z]", " $0"));
		Utils.SetTextValue(textJumpValue, textJumpValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.jump", "C"), "[A-Z]", " $0"));

		menu = GetComponent<Menu>();

		// Play the audio
		if(Music.instance)
		{
			// Music is restarted only when nothing is playing or a different clip type is playing,
			// so a menu with the same music keeps it going.
			if(!Music.instance.IsPlaying() || Music.instance.audioClipType != musicToPlay)
			{
				Music.instance.Play(musicToPlay, true);
			}
		}
	}

	void Update ()
	{
		if (readingInput == true)
		{
			// Starts at 0, so on a frame with no press GetKeyDown leaves it unchanged and the
			// check below skips the frame.
			KeyCode keyCode = 0;
			GetKeyDown (ref keyCode);
			
			if (keyCode != 0)
			{
				if (keyCode == KeyCode.Escape)
				{
					// Cancel entry
					pendingMenuReenable = true;
					readingInput = false;

					// The label is reloaded from the saved value, or its default, to replace the
					// prompt. Because GetKeyDown fires only on the press frame and Back is checked
					// only outside capture, this Escape does not also leave the screen.
					switch (mappingKey)
					{
						case MappingKey.Left:
							Utils.SetTextValue(textArrowLeftValue, textArrowLeftValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.arrowLeft", "LeftArrow"), "[A-Z]", " $0"));
							break;
						case MappingKey.Right:
							Utils.SetTextValue(textArrowRightValue, textArrowRightValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.arrowRight", "RightArrow"), "[A-Z]", " $0"));
							break;
						case MappingKey.Down:
							Utils.SetTextValue(textArrowDownValue, textArrowDownValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.arrowDown", "DownArrow"), "[A-Z]", " $0"));
							break;
						case MappingKey.Grenade:
							Utils.SetTextValue(textGrenadeValue, textGrenadeValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.grenade", "Z"), "[A-Z]", " $0"));
							break;
						case MappingKey.Fire:
							Utils.SetTextValue(textFireValue, textFireValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.fire", "X"), "[A-Z]", " $0"));
							break;
						case MappingKey.Jump:
							Utils.SetTextValue(textJumpValue, textJumpValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.jump", "C"), "[A-Z]", " $0"));
							break;
                    }

					mappingKey = MappingKey.None;
					return;
				}
				else if (keyCode.ToString().Contains("Joystick") == false)
				{
					pendingMenuReenable = true;
					readingInput = false;

					switch (mappingKey)
                    {
						case MappingKey.Left:
							// The raw KeyCode name, such as "Space" or "Alpha1", is stored. Only
							// the label gets the spaced form.
							PlayerPrefs.SetString("KeyboardInput.arrowLeft", keyCode.ToString());
							Utils.SetTextValue(textArrowLeftValue, textArrowLeftValueShadow, Regex.Replace(keyCode.ToString(), "[A-Z]", " $0"));
							break;
						case MappingKey.Right:
							PlayerPrefs.SetString("KeyboardInput.arrowRight", keyCode.ToString());
							Utils.SetTextValue(textArrowRightValue, textArrowRightValueShadow, Regex.Replace(keyCode.ToString(), "[A-Z]", " $0"));
							break;
						case MappingKey.Down:
							PlayerPrefs.SetString("KeyboardInput.arrowDown", keyCode.ToString());
							Utils.SetTextValue(textArrowDownValue, textArrowDownValueShadow, Regex.Replace(keyCode.ToString(), "[A-Z]", " $0"));
							break;
						case MappingKey.Grenade:
							PlayerPrefs.SetString("KeyboardInput.grenade", keyCode.ToString());
							Utils.SetTextValue(textGrenadeValue, textGrenadeValueShadow, Regex.Replace(keyCode.ToString(), "[A-Z]", " $0"));
							break;
						case MappingKey.Fire:
							PlayerPrefs.SetString("KeyboardInput.fire", keyCode.ToString());
							Utils.SetTextValue(textFireValue, textFireValueShadow, Regex.Replace(keyCode.ToString(), "[A-Z]", " $0"));
							break;
						case MappingKey.Jump:
							PlayerPrefs.SetString("KeyboardInput.jump", keyCode.ToString());
							Utils.SetTextValue(textJumpValue, textJumpValueShadow, Regex.Replace(keyCode.ToString(), "[A-Z]", " $0"));
							break;
                    }

					mappingKey = MappingKey.None;
					return;
				}
			}
		}
		else
		{
			if (pendingMenuReenable == true && Input.anyKey == false)
			{
				pendingMenuReenable = false;
				menu.enabled = true;
			}

			// Leaving is blocked while Globals.fading is set, so a fade already under way is not
			// started again.
			if (!Globals.fading)
			{
				if (Input.GetKeyDown(KeyCode.Escape) || InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Back))
				{
					Back();
				}
			}
		}
	}

	/// <summary>
	/// Checks every KeyCode and keeps the last one in enum order that went down this frame. If none
	/// did, keyCode is left unchanged.
	/// </summary>
	private void GetKeyDown (ref KeyCode keyCode)
	{
		foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
		{
			if (Input.GetKeyDown(code))
			{
				keyCode = code;
			}
		}
	}

	public void MenuEntryMapKeyLeft()
	{
		MapKey(MappingKey.Left);
		Utils.SetTextValue(textArrowLeftValue, textArrowLeftValueShadow, StringLocalization.GetLocalizedString("[PRESS_A_KEY]", StringLocalization.CharacterCasing.Normal));
	}

	public void MenuEntryMapKeyRight()
	{
		MapKey(MappingKey.Right);
		Utils.SetTextValue(textArrowRightValue, textArrowRightValueShadow, StringLocalization.GetLocalizedString("[PRESS_A_KEY]", StringLocalization.CharacterCasing.Normal));
	}
	
	public void MenuEntryMapKeyDown()
	{
		MapKey(MappingKey.Down);
		Utils.SetTextValue(textArrowDownValue, textArrowDownValueShadow, StringLocalization.GetLocalizedString("[PRESS_A_KEY]", StringLocalization.CharacterCasing.Normal));
	}

	public void MenuEntryMapKeyGrenade()
	{
		MapKey(MappingKey.Grenade);
		Utils.SetTextValue(textGrenadeValue, textGrenadeValueShadow, StringLocalization.GetLocalizedString("[PRESS_A_KEY]", StringLocalization.CharacterCasing.Normal));
	}
	
	public void MenuEntryMapKeyFire()
	{
		MapKey(MappingKey.Fire);
		Utils.SetTextValue(textFireValue, textFireValueShadow, StringLocalization.GetLocalizedString("[PRESS_A_KEY]", StringLocalization.CharacterCasing.Normal));
	}
	
	public void MenuEntryMapKeyJump()
	{
		MapKey(MappingKey.Jump);
		Utils.SetTextValue(textJumpValue, textJumpValueShadow, StringLocalization.GetLocalizedString("[PRESS_A_KEY]", StringLocalization.CharacterCasing.Normal));
	}

	/// <summary>
	/// Writes the defaults LeftArrow, RightArrow, DownArrow, Z, X and C, then reads each back so
	/// every label matches what PlayerPrefs now holds.
	/// </summary>
	public void MenuEntryRestoreDeafults()
	{
		PlayerPrefs.SetString("KeyboardInput.arrowLeft", "LeftArrow");
		Utils.SetTextValue(textArrowLeftValue, textArrowLeftValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.arrowLeft", "LeftArrow"), "[A-Z]", " $0"));

		PlayerPrefs.SetString("KeyboardInput.arrowRight", "RightArrow");
		Utils.SetTextValue(textArrowRightValue, textArrowRightValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.arrowRight", "RightArrow"), "[A-Z]", " $0"));

		PlayerPrefs.SetString("KeyboardInput.arrowDown", "DownArrow");
		Utils.SetTextValue(textArrowDownValue, textArrowDownValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.arrowDown", "DownArrow"), "[A-Z]", " $0"));

		PlayerPrefs.SetString("KeyboardInput.grenade", "Z");
		Utils.SetTextValue(textGrenadeValue, textGrenadeValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.grenade", "Z"), "[A-Z]", " $0"));

		PlayerPrefs.SetString("KeyboardInput.fire", "X");
		Utils.SetTextValue(textFireValue, textFireValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.fire", "X"), "[A-Z]", " $0"));

		PlayerPrefs.SetString("KeyboardInput.jump", "C");
		Utils.SetTextValue(textJumpValue, textJumpValueShadow, Regex.Replace(PlayerPrefs.GetString("KeyboardInput.jump", "C"), "[A-Z]", " $0"));
	}

	/// <summary>
	/// Turning Menu off keeps it idle during capture. Only the release check in Update turns it
	/// back on.
	/// </summary>
	void MapKey (MappingKey _mappingKey)
	{
		menu.enabled = false;
		readingInput = true;
		mappingKey = _mappingKey;
	}

	public void Back ()
	{
		LoadScene(Globals.SceneName.Scene_0005_Options.ToString());
	}

	/// <summary>
	/// Fades through UserInterface when one exists, otherwise loads the scene at once.
	/// </summary>
	void LoadScene (string sceneName)
	{
		if (UserInterface.instance)
		{
			UserInterface.instance.FadeOut(sceneName, true, false, false, 0.5f);
		}
		else
		{
			SceneManager.LoadScene(sceneName);
		}
	}
}
