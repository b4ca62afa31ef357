/*
 * Lets the player rebind the grenade, fire and jump actions to joystick buttons. Each binding is
 * stored in PlayerPrefs and shown on a TextMesh label and its shadow copies. A MenuEntryMapKey
 * method shows a prompt and calls MapKey, which turns off the Menu component and starts capture.
 * Update then polls every KeyCode each frame until it sees a joystick key or Escape. After that,
 * Menu comes back once every key is released, and Escape or joystick Back returns to the options
 * scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuOptionsSetJoystick : MonoBehaviour
{
	private bool readingInput;
	/// <summary>
	/// Set when capture ends, so that Menu is switched back on only on a later frame when no key is
	/// held.
	/// </summary>
	private bool pendingMenuReenable;
	private MappingKey mappingKey = MappingKey.None;

	[Header("Action Settings")]
	public TextMesh textGrenadeValue;
	public TextMesh[] textGrenadeValueShadow;
	public TextMesh textFireValue;
	public TextMesh[] textFireValueShadow;
	public TextMesh textJumpValue;
	public TextMesh[] textJumpValueShadow;

	public Music.AudioClipType musicToPlay = Music.AudioClipType.Menu;
	private Menu menu;

	private enum MappingKey
	{
		None,
		Grenade,
		Fire,
		Jump,
	}

	/// <summary>
	/// Shows each saved binding, or the default buttons 0, 1 and 2, through FormatButtonText, so a
	/// stored "JoystickButton1" reads "Button1".
	/// </summary>
	void Start ()
	{
		// Initialize action values
		Utils.SetTextValue(textGrenadeValue, textGrenadeValueShadow, FormatButtonText(PlayerPrefs.GetString("JoystickInput.grenade", "JoystickButton0")));
		Utils.SetTextValue(textFireValue, textFireValueShadow, FormatButtonText(PlayerPrefs.GetString("JoystickInput.fire", "JoystickButton1")));
		Utils.SetTextValue(textJumpValue, textJumpValueShadow, FormatButtonText(PlayerPrefs.GetString("JoystickInput.jump", "JoystickButton2")));

		menu = GetComponent<Menu>();

		// Play the audio
		if(Music.instance)
		{
			// Music is restarted only when nothing is playing or a different clip type is playing.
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
			KeyCode keyCode = 0;
			GetKeyDown(ref keyCode);

			// A zero KeyCode means nothing went down this frame. A key that is neither Escape nor
			// a joystick key is also passed over, and capture keeps waiting.
			if (keyCode != 0)
			{
				if (keyCode == KeyCode.Escape)
				{
					// Cancel entry
					pendingMenuReenable = true;
					readingInput = false;

					// The label is rewritten from the saved value to replace the prompt. Back is
					// only checked outside capture, and GetKeyDown fires only on the press frame,
					// so this Escape cancels the capture without also leaving the screen.
					switch (mappingKey)
					{
						case MappingKey.Grenade:
							string mappedButtonGrenade = PlayerPrefs.GetString("JoystickInput.grenade", "JoystickButton0");
							Utils.SetTextValue(textGrenadeValue, textGrenadeValueShadow, FormatButtonText(mappedButtonGrenade));
							break;
						case MappingKey.Fire:
							string mappedButtonFire = PlayerPrefs.GetString("JoystickInput.fire", "JoystickButton1");
							Utils.SetTextValue(textFireValue, textFireValueShadow, FormatButtonText(mappedButtonFire));
							break;
						case MappingKey.Jump:
							string mappedButtonJump = PlayerPrefs.GetString("JoystickInput.jump", "JoystickButton2");
							Utils.SetTextValue(textJumpValue, textJumpValueShadow, FormatButtonText(mappedButtonJump));
							break;
                    }

					mappingKey = MappingKey.None;
					return;
				}
				else if (keyCode.ToString().Contains("Joystick"))
				{
					pendingMenuReenable = true;
					readingInput = false;

					switch (mappingKey)
                    {
						case MappingKey.Grenade:
							// The value is saved as "Joystick" plus the part from "Button" on, so
							// Joystick1Button3 is stored as "JoystickButton3" and shown as
							// "Button3".
							PlayerPrefs.SetString("JoystickInput.grenade", "Joystick" + FormatButtonText(keyCode.ToString()));
							Utils.SetTextValue(textGrenadeValue, textGrenadeValueShadow, FormatButtonText(keyCode.ToString()));
							break;
						case MappingKey.Fire:
							PlayerPrefs.SetString("JoystickInput.fire", "Joystick" + FormatButtonText(keyCode.ToString()));
							Utils.SetTextValue(textFireValue, textFireValueShadow, FormatButtonText(keyCode.ToString()));
							break;
						case MappingKey.Jump:
							PlayerPrefs.SetString("JoystickInput.jump", "Joystick" + FormatButtonText(keyCode.ToString()));
							Utils.SetTextValue(textJumpValue, textJumpValueShadow, FormatButtonText(keyCode.ToString()));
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
	void GetKeyDown (ref KeyCode keyCode)
	{
		foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
		{
			if (Input.GetKeyDown(code))
			{
				keyCode = code;
			}
		}
	}
	
	public void MenuEntryMapKeyGrenade()
	{
		MapKey(MappingKey.Grenade);
		Utils.SetTextValue(textGrenadeValue, textGrenadeValueShadow, StringLocalization.GetLocalizedString("[PRESS_A_BUTTON]", StringLocalization.CharacterCasing.Normal));
	}
	
	public void MenuEntryMapKeyFire()
	{
		MapKey(MappingKey.Fire);
		Utils.SetTextValue(textFireValue, textFireValueShadow, StringLocalization.GetLocalizedString("[PRESS_A_BUTTON]", StringLocalization.CharacterCasing.Normal));
	}
	
	public void MenuEntryMapKeyJump()
	{
		MapKey(MappingKey.Jump);
		Utils.SetTextValue(textJumpValue, textJumpValueShadow, StringLocalization.GetLocalizedString("[PRESS_A_BUTTON]", StringLocalization.CharacterCasing.Normal));
	}

	public void MenuEntryRestoreDeafults()
	{
		PlayerPrefs.SetString("JoystickInput.grenade", "JoystickButton0");
		string mappedKey = PlayerPrefs.GetString("JoystickInput.grenade", "JoystickButton0");
		Utils.SetTextValue(textGrenadeValue, textGrenadeValueShadow, FormatButtonText(mappedKey));

		PlayerPrefs.SetString("JoystickInput.fire", "JoystickButton1");
		mappedKey = PlayerPrefs.GetString("JoystickInput.fire", "JoystickButton1");
		Utils.SetTextValue(textFireValue, textFireValueShadow, FormatButtonText(mappedKey));

		PlayerPrefs.SetString("JoystickInput.jump", "JoystickButton2");
		mappedKey = PlayerPrefs.GetString("JoystickInput.jump", "JoystickButton2");
		Utils.SetTextValue(textJumpValue, textJumpValueShadow, FormatButtonText(mappedKey));
	}
	
	/// <summary>
	/// Returns value from the first "Button" to its end, since the two Substrings rejoin into one
	/// piece: "JoystickButton0" gives "Button0". If value lacks "Button", IndexOf returns -1 and
	/// Substring throws.
	/// </summary>
	private string FormatButtonText(string value)
	{
		return value.Substring(value.IndexOf("Button"), 6) + value.Substring(value.IndexOf("Button") + 6);
	}
	
	void MapKey (MappingKey _mappingKey)
	{
		menu.enabled = false;
		readingInput = true;
		mappingKey = _mappingKey;
	}

	public void Back()
	{
		LoadScene(Globals.SceneName.Scene_0005_Options.ToString());
	}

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
