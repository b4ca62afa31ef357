using UnityEngine;

public class MenuEntry : MonoBehaviour
{
	// Contains the action and variables that should be performed when the menu entry is enabled, while the menu is loop through

	[Header("Main Options")]
	public bool isToggle;                    // flag that tells whether the action of the menu entry is a toggle - that means it will play another sfx
	public TextMesh textMesh;				 // the text mesh of the menu entry
	public Color activeColor;                // the color of the text when the menu entry is active
	public Color inactiveColor;              // the color of the text when the menu entry is inactive

	[Header("Indicator")]
	public bool updateIndicatorPositionOffset;			// flag that tells if the indicator position offset of the menu entry should be updated at start() according to the text length
	public Vector3 indicatorPositionOffset;				// the offset between the middle of the text mesh and the indicator position
	
	[Header("Navigation")]
	// next menu entry when pressing input methods
	public MenuEntry menuEntryUp;						// game object receiving the message when pressing the up input
	public MenuEntry menuEntryDown;						// game object receiving the message when pressing the down input
	public MenuEntry menuEntryLeft;						// game object receiving the message when pressing the left input
	public MenuEntry menuEntryRight;					// game object receiving the message when pressing the right input

	[Header("Action")]
	public GameObject actionHolder;						// the game object holding the main method to call when pressinh the enter input
	public string actionName;							// the name of the main method to call when calling SendMessage
	public string actionParameter;						// the parameter of the method to call when calling SendMessage - use "" if you don't want to send a parameter
	public bool loadOnlyWithParameterSet;				// flag that tells to only load the menu entry if the action parameter is set - used by player option

	[Header("Action on Selection Change")]
	public GameObject onSelectActionHolder;				// the game object holding the method to call when changing the selection
	public string onSelectActionName;					// the name of the method to call when the menu is changing its selected entry - use "" if you don't want to send a message
	public string onSelectActionParameter;				// the parameter of the method to call when calling SendMessage - use "" if you don't want to send a parameter
	
	[Header("Left/Right Action")]
	public GameObject leftRightActionHolder;			// the game object holding the methods to call when pressing left/right input and no next menu entry is set to left/right - used by player option
	public string leftActionName;                       // the name of the method to call when pressing left input and no next menu entry is set to left
	public string rightActionName;                      // the name of the method to call when pressing right input and no next menu entry is set to right

	// Use this for initialization
	void Start()
	{
		// Moves the indicator left as the text gets longer, e.g. 10 characters gives x = -(2.5 +
		// 0.75) = -3.25.
		if (textMesh && updateIndicatorPositionOffset)
			indicatorPositionOffset.x = -((textMesh.text.Length/2.0f) * 0.5f + 0.75f);
	}
}
