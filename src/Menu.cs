using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A keyboard and gamepad menu. Menus form a stack by enable order, and only the one on top takes
/// input.
/// </summary>
public class Menu : MonoBehaviour
{
	/// <summary>
	/// Shared by all menus: raised in OnEnable and lowered in OnDisable, so the most recently
	/// enabled menu owns input. Disabling menus in a different order from enabling them breaks
	/// this.
	/// </summary>
	public static int activeMenuIndex = 0;

	private int menuIndex;

	public List<MenuEntry> menuEntries = new List<MenuEntry>();
	public float timeToLoadMenuEntry = 1.0f;          // the delay to load a menu entry
	/// <summary>
	/// Holding a direction moves one entry every 0.2 s; letting go of every direction clears the
	/// wait, so quick taps are not slowed down.
	/// </summary>
	private float repeatDelay = 0.2f;                 // the time to wait between repetitions of inputs
	private float timeBetweenBlinks = 0.05f;

	public GameObject menuIndicator;
	public bool animateIndicator;

	public AudioSource menuMove;
	public AudioSource menuEnter;

	private float repeatTime;
	private bool loading = false;
	private float timeForNextBlink = 0;

	public bool pressEscapeToDestroyMenu;

	private int activeMenuEntryIndex = 0;

	private bool keyUpPressed;
	private bool keyDownPressed;
	private bool keyLeftPressed;
	private bool keyRightPressed;
	
	private Vector2 input;
	private float spdx;
	
	void Update()
	{
		// only handle input when the menu is active and no other menu is located "on top of it"
		if (menuIndex == activeMenuIndex && !Globals.fading && !SteamOverlay.overlayActive)
		{
			// the menu is loading a new object
			if (loading)
			{
				// While an action waits to load, the active entry's text, or the whole entry,
				// flips on and off every timeBetweenBlinks and input is ignored.
				if (timeForNextBlink > 0)
				{
					timeForNextBlink -= Time.unscaledDeltaTime;
				}
				else
				{
					timeForNextBlink = timeBetweenBlinks;
					
					if (menuEntries[activeMenuEntryIndex].textMesh)
						menuEntries[activeMenuEntryIndex].textMesh.gameObject.SetActive(!menuEntries[activeMenuEntryIndex].textMesh.gameObject.activeSelf);
					else
						menuEntries[activeMenuEntryIndex].gameObject.SetActive(!menuEntries[activeMenuEntryIndex].gameObject.activeSelf);
				}
			}
			// read new inputs
			else
			{
				// Read input from multiple input sources
				ReadInput();
				
				// Decrement the repeat timer
				if (repeatTime > 0.0)
					repeatTime -= Time.unscaledDeltaTime;
				
				keyUpPressed = input.y > 0;
				keyDownPressed = input.y < 0;
				keyLeftPressed = input.x < 0;
				keyRightPressed = input.x > 0;
				
				// If no key is pressed, we reset the repeat timer to 0
				if (!keyUpPressed && !keyDownPressed && !keyLeftPressed && !keyRightPressed)
				{
					repeatTime = 0.0f;
				}
				
				if (input.y > 0 && repeatTime <= 0.0f && menuEntries[activeMenuEntryIndex].menuEntryUp != null)
				{
					// IndexOf returns -1 when the target entry is not in menuEntries, and indexing
					// with it then throws.
					activeMenuEntryIndex = menuEntries.IndexOf(menuEntries[activeMenuEntryIndex].menuEntryUp);
					UpdateMenu();
					repeatTime = repeatDelay;
				}
				
				if (input.y < 0 && repeatTime <= 0.0f && menuEntries[activeMenuEntryIndex].menuEntryDown != null)
				{
					activeMenuEntryIndex = menuEntries.IndexOf(menuEntries[activeMenuEntryIndex].menuEntryDown);
					UpdateMenu();
					repeatTime = repeatDelay;
				}
				
				if (input.x < 0 && repeatTime <= 0.0f )
				{
					if (menuEntries[activeMenuEntryIndex].menuEntryLeft != null )
					{
						activeMenuEntryIndex = menuEntries.IndexOf(menuEntries[activeMenuEntryIndex].menuEntryLeft);
						UpdateMenu();
						repeatTime = repeatDelay;
					}
					else if (menuEntries[activeMenuEntryIndex].leftRightActionHolder && menuEntries[activeMenuEntryIndex].leftActionName != "")
					{
						menuEntries[activeMenuEntryIndex].leftRightActionHolder.SendMessage(menuEntries[activeMenuEntryIndex].leftActionName);
						repeatTime = repeatDelay;
					}						
				}
				
				if (input.x > 0 && repeatTime <= 0.0f )
				{
					if (menuEntries[activeMenuEntryIndex].menuEntryRight != null)
					{
						activeMenuEntryIndex = menuEntries.IndexOf(menuEntries[activeMenuEntryIndex].menuEntryRight);
						UpdateMenu();
						repeatTime = repeatDelay;
					}
					else if (menuEntries[activeMenuEntryIndex].leftRightActionHolder && menuEntries[activeMenuEntryIndex].rightActionName != "")
					{
						menuEntries[activeMenuEntryIndex].leftRightActionHolder.SendMessage(menuEntries[activeMenuEntryIndex].rightActionName);
						repeatTime = repeatDelay;
					}
				}
				
				if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Confirm))
				{
					PerformMenuEntryAction();
				}
				
				if (Input.GetKeyDown(KeyCode.Escape) || InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Back))
				{
					if (pressEscapeToDestroyMenu)
						Destroy(gameObject);
				}
			}
		}
		
		// indicator
		if (menuIndicator)
		{
			// Eases 10*dt of the way each frame; at 60 fps that covers about a sixth of the
			// remaining distance.
			if (animateIndicator)
				menuIndicator.transform.position = Vector3.Lerp(menuIndicator.transform.position, menuEntries[activeMenuEntryIndex].transform.position + menuEntries[activeMenuEntryIndex].indicatorPositionOffset, 10 * Time.unscaledDeltaTime);
			else
				menuIndicator.transform.position = menuEntries[activeMenuEntryIndex].transform.position + menuEntries[activeMenuEntryIndex].indicatorPositionOffset;
		}
	}
	
	/// <summary>
	/// Axes are read first; arrow keys are used only when the axes read zero, and the gamepad only
	/// when both do. The result is snapped to -1, 0 or 1 on each axis.
	/// </summary>
	private void ReadInput()
	{
		input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
		
		// check if the keys arrow-left and arrow-right or the keys arrow-up and arrow-down are being pressed at the same time and do nothing if that is the case
		if (input == Vector2.zero)
		{
			// Opposite arrows held together cancel out instead of one winning.
			if (Input.GetKey(KeyCode.LeftArrow) && Input.GetKey(KeyCode.RightArrow))
				input.x = 0.0f;
			else if (Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow))
				input.x = -1.0f;
			else if (!Input.GetKey(KeyCode.LeftArrow) && Input.GetKey(KeyCode.RightArrow))
				input.x = 1.0f;
				
			if (Input.GetKey(KeyCode.UpArrow) && Input.GetKey(KeyCode.DownArrow))
				input.y = 0.0f;
			else if (Input.GetKey(KeyCode.UpArrow) && !Input.GetKey(KeyCode.DownArrow))
				input.y = 1.0f;
			else if (!Input.GetKey(KeyCode.UpArrow) && Input.GetKey(KeyCode.DownArrow))
				input.y = -1.0f;
		}
		
		if (input == Vector2.zero)
			input = InputMapper.instance.GetDirectionalInput();
		
		// clamp direction values
		if (input.y > 0)
			input.y = 1;
		if (input.y < 0)
			input.y = -1;
			
		if (input.x < 0)
			input.x = -1;
		if (input.x > 0)
			input.x = 1;
	}
	
	/// <summary>
	/// Plays the move sound, colours the active entry and fires its on-select message.
	/// </summary>
	private void UpdateMenu()
	{
		if (menuMove && Sound.soundsEnabled)
		{
			menuMove.Play();
		}
		
		foreach (MenuEntry menuEntry in menuEntries)
		{
			if (menuEntries.IndexOf(menuEntry) == activeMenuEntryIndex)
			{
				if (menuEntry.textMesh)
					menuEntry.textMesh.color = menuEntry.activeColor;
				
				// stick indicator to active menu entry
				if (!animateIndicator && menuIndicator)
					menuIndicator.transform.position = menuEntry.transform.position + menuEntry.indicatorPositionOffset;
			}
			else
			{
				if (menuEntry.textMesh)
					menuEntry.textMesh.color = menuEntry.inactiveColor;
			}
		}
		
		// fire on selection change action
		if (menuEntries[activeMenuEntryIndex].onSelectActionHolder && menuEntries[activeMenuEntryIndex].onSelectActionName != "")
		{
			menuEntries[activeMenuEntryIndex].onSelectActionHolder.SendMessage(menuEntries[activeMenuEntryIndex].onSelectActionName, menuEntries[activeMenuEntryIndex].onSelectActionParameter);
		}
	}

	/// <summary>
	/// Runs after the blink delay; it turns the text, or the entry without one, back on, since
	/// blinking may have left it hidden.
	/// </summary>
	public void LoadMenuEntry()
	{
		loading = false;
		
		if (menuEntries[activeMenuEntryIndex].textMesh)															// set text of menu entry back to visible - it might invisible due to the blinking
			menuEntries[activeMenuEntryIndex].textMesh.gameObject.SetActive(true);
		else
			menuEntries[activeMenuEntryIndex].gameObject.SetActive(true);
		
		// Unlike PerformMenuEntryAction, this does not check actionHolder, so it must only be
		// reached through that method.
		menuEntries[activeMenuEntryIndex].actionHolder.SendMessage(menuEntries[activeMenuEntryIndex].actionName, menuEntries[activeMenuEntryIndex].actionParameter);
	}

	private void PerformMenuEntryAction()
	{
		if (menuEntries[activeMenuEntryIndex].actionHolder && menuEntries[activeMenuEntryIndex].actionName != "" )
		{
			// Entries marked loadOnlyWithParameterSet do nothing while actionParameter is empty.
			if (menuEntries[activeMenuEntryIndex].actionParameter == "" && menuEntries[activeMenuEntryIndex].loadOnlyWithParameterSet)
				return;

			// make the menu entry blink and disable input manipulation, then perform the action - big delay
			loading = true;
			if (menuEntries[activeMenuEntryIndex].isToggle)
			{
				if (menuMove && Sound.soundsEnabled)
				{
					menuMove.Play();
				}
			}
			else
			{
				if (menuEnter && Sound.soundsEnabled)
				{
					menuEnter.Play();
				}
			}
			
			// Toggles act at once; other actions wait timeToLoadMenuEntry so the blink can be
			// seen.
			Invoker.InvokeDelayed(LoadMenuEntry, menuEntries[activeMenuEntryIndex].isToggle ? 0.0f : timeToLoadMenuEntry);
		}
	}
	
	void OnEnable()
	{
		activeMenuIndex++;
		menuIndex = activeMenuIndex;
	}
	
	void OnDisable()
	{
		activeMenuIndex--;
	}
}
