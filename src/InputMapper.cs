/*
 * Turns connected game controllers into logical buttons and a direction vector for the rest of the
 * game. A single persistent instance rebuilds its joysticks list from Input.GetJoystickNames in
 * Awake and then once a second. Each pad gets a 1-based index and a family chosen from its
 * lowercased name. GetKey, GetKeyDown and GetKeyUp pass a logical button and the kind of query to
 * GetKeyEvent, which asks each pad in turn through a per-family button table. GetDirectionalInput
 * reads d-pad axes or buttons from the first pad whose family has a mapping.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputMapper : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// Set by the first InputMapper to run Awake; other scripts call through it, so it must exist
    /// before they query input.
    /// </summary>
    public static InputMapper instance;
    #endregion
    /// <summary>
    /// Selects which of Input.GetKey, Input.GetKeyDown or Input.GetKeyUp GetKeyEventAnyController
    /// calls once it has resolved the button number.
    /// </summary>
    private enum ButtonAction
    {
        GetKey, GetKeyDown, GetKeyUp
    }
    /// <summary>
    /// Logical buttons; the physical button number behind each one depends on the pad's
    /// JoystickName family.
    /// </summary>
    public enum JoystickButton
    {
        Start, Confirm, Back, Medals
    }
    /// <summary>
    /// Controller family per operating system. None is what a new Joystick holds before GetJoystick
    /// classifies it, and GenericUSBController is the result when no known name matches; both fall
    /// to the default branch of the button tables and get no directional input.
    /// </summary>
    public enum JoystickName
    {
        None,
        GenericUSBController,
        PlayStation4_Linux,
        PlayStation4_macOS,
        PlayStation4_Windows,
        XBox_Linux,
        XBox360_macOS,
        XBoxOne_macOS,
        XBox360_Windows,
        XBoxOne_Windows
    }
    /// <summary>
    /// All names are lowercase because GetJoystick lowercases the reported name before comparing.
    /// The four macOS Xbox strings are matched as substrings, every other one only as the whole
    /// name.
    /// </summary>
    public const string CONTROLLER_LINUX_PLAYSTATION_4 = "ps4 controller";
    public const string CONTROLLER_LINUX_XBOX = "xinput controller";
    public const string CONTROLLER_MAC_PLAYSTATION_4 = "sony computer entertainment wireless controller";
    public const string CONTROLLER_MAC_XBOX_360_WIRED = "xbox 360 wired controller";
    public const string CONTROLLER_MAC_XBOX_360_WIRELESS = "xbox 360 wireless controller";
    public const string CONTROLLER_MAC_XBOX_ONE_WIRED = "xbox one wired controller";
    public const string CONTROLLER_MAC_XBOX_ONE_WIRELESS = "xbox one wireless controller";
    /// <summary>
    /// Matched only as an exact name, so a longer name that ends with these words does not land
    /// here; the macOS Xbox substring checks also run first.
    /// </summary>
    public const string CONTROLLER_WIN_PLAYSTATION_4 = "wireless controller";
    public const string CONTROLLER_WIN_XBOX_360_WIRED = "controller (xbox 360 for windows)";
    public const string CONTROLLER_WIN_XBOX_360_WIRELESS = "controller (xbox 360 wireless receiver for windows)";
    public const string CONTROLLER_WIN_XBOX_ONE = "controller (xbox one for windows)";
    /// <summary>
    /// Rebuilt from scratch on each CheckConnectedJoysticks call, in the order of Unity's joystick
    /// slots with empty slots skipped; that order decides which pad GetDirectionalInput reads.
    /// </summary>
    public List<Joystick> joysticks = new List<Joystick>();
    /// <summary>
    /// Last array returned by Input.GetJoystickNames; only CheckConnectedJoysticks reads it.
    /// </summary>
    private string[] joystickNames;
    private void Awake()
    {
        if (instance == null)
        {
            // The first instance claims the static reference.
            instance = this;
        }
        else if (instance != this)
        {
            // Any later InputMapper removes its own GameObject, so the first one stays the one
            // other scripts reach.
            Destroy(gameObject);
        }
        // Keeps the object, and with it the joysticks list, alive across scene loads.
        DontDestroyOnLoad(gameObject);
        // Fills joysticks at once so queries made before the first repeating check, such as from
        // other Start methods, see pads already connected.
        CheckConnectedJoysticks();
    }
    private void Start()
    {
        // Polls for plugged or unplugged pads once per second, first after one second. The method
        // is found by its name string, so renaming CheckConnectedJoysticks stops the polling
        // without a compile error.
        InvokeRepeating("CheckConnectedJoysticks", 1.0f, 1.0f);
    }
    /// <summary>
    /// Returns the direction from the first pad in joysticks whose family has a case below;
    /// GenericUSBController and None pads are passed over, and with no match the result is
    /// Vector2.zero. GetAxisRaw returns unsmoothed values.
    /// </summary>
    public Vector2 GetDirectionalInput()
    {
        foreach (Joystick joystick in joysticks)
        {
            switch (joystick.joystickName)
            {
                #region Windows
                case JoystickName.XBox360_Windows:
                case JoystickName.XBoxOne_Windows:
                    // Xbox pads on Windows expose the d-pad as the 6th and 7th axes. GetAxisRaw
                    // throws if an axis name is not defined in the project's input settings.
                    return new Vector2(Input.GetAxisRaw("6th Axis"), Input.GetAxisRaw("7th Axis"));
                case JoystickName.PlayStation4_Windows:
                    // PlayStation 4 on Windows uses one axis later than Xbox for both x and y.
                    return new Vector2(Input.GetAxisRaw("7th Axis"), Input.GetAxisRaw("8th Axis"));
                #endregion
                #region Linux
                case JoystickName.PlayStation4_Linux:
                case JoystickName.XBox_Linux:
                    // On Linux both families use the 7th and 8th axes, with y negated relative to
                    // the Windows cases.
                    return new Vector2(Input.GetAxisRaw("7th Axis"), -Input.GetAxisRaw("8th Axis"));
                #endregion
                #region macOS
                case JoystickName.PlayStation4_macOS:
                    // Same axes and sign as the Linux mapping, kept as its own case.
                    return new Vector2(Input.GetAxisRaw("7th Axis"), -Input.GetAxisRaw("8th Axis"));
                case JoystickName.XBox360_macOS:
                case JoystickName.XBoxOne_macOS:
                    // On this family the d-pad arrives as buttons, not axes: 7 is left and 8 is
                    // right, while 6 gives -1 and 5 gives +1 on y. If both buttons of a pair are
                    // held, the -1 side wins. The buttons are read on this pad alone, by its index.
                    return new Vector2(Input.GetKey("joystick " + joystick.index + " button 7") ? -1 : Input.GetKey("joystick " + joystick.index + " button 8") ? 1 : 0, Input.GetKey("joystick " + joystick.index + " button 6") ? -1 : Input.GetKey("joystick " + joystick.index + " button 5") ? 1 : 0);
                #endregion
            }
        }
        return Vector2.zero;
    }
    /// <summary>
    /// True while the logical button is held on any connected pad.
    /// </summary>
    public bool GetKey(JoystickButton joystickButton)
    {
        return GetKeyEvent(joystickButton, ButtonAction.GetKey);
    }

    /// <summary>
    /// True only in the frame the button goes down on any pad.
    /// </summary>
    public bool GetKeyDown(JoystickButton joystickButton)
    {
        return GetKeyEvent(joystickButton, ButtonAction.GetKeyDown);
    }

    /// <summary>
    /// True only in the frame the button is released on any pad.
    /// </summary>
    public bool GetKeyUp(JoystickButton joystickButton)
    {
        return GetKeyEvent(joystickButton, ButtonAction.GetKeyUp);
    }
    /// <summary>
    /// Asks each pad in joysticks in order and stops at the first true; with no pads connected it
    /// returns false.
    /// </summary>
    private bool GetKeyEvent(JoystickButton joystickButton, ButtonAction buttonAction)
    {
        foreach (Joystick joystick in joysticks)
        {
            if (GetKeyEventAnyController(joystick, joystickButton, buttonAction))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Resolves the physical button number from the pad's family and the logical button, then calls
    /// the Input method chosen by buttonAction with a key name built from the pad's 1-based index,
    /// so only that pad is read. For Confirm on an Xbox-family pad at index 2 the name is "joystick
    /// 2 button 0". An enum value outside the declared ones ends at the final return false.
    /// </summary>
    private bool GetKeyEventAnyController(Joystick joystick, JoystickButton joystickButton, ButtonAction buttonAction)
    {
        switch(joystick.joystickName)
        {
            #region XBox
            // Xbox table: Start is button 7, Confirm 0, Back 1, Medals 3, the same on Linux, macOS
            // and Windows.
            case JoystickName.XBox_Linux:
            case JoystickName.XBox360_macOS:
            case JoystickName.XBoxOne_macOS:
            case JoystickName.XBox360_Windows:
            case JoystickName.XBoxOne_Windows:
                switch (joystickButton)
                {
                    case JoystickButton.Start:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 7");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 7");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 7");
                        }
                        break;
                    case JoystickButton.Confirm:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 0");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 0");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 0");
                        }
                        break;
                    case JoystickButton.Back:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 1");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 1");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 1");
                        }
                        break;
                    case JoystickButton.Medals:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 3");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 3");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 3");
                        }
                        break;
                    default:
                        return false;
                }
                break;
            #endregion
            #region PlayStation 4
            // PlayStation 4 table: Start is button 9, Confirm 1, Back 2, Medals 3, so Confirm and
            // Back use different numbers than on Xbox.
            case JoystickName.PlayStation4_Linux:
            case JoystickName.PlayStation4_macOS:
            case JoystickName.PlayStation4_Windows:
                switch (joystickButton)
                {
                    case JoystickButton.Start:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 9");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 9");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 9");
                        }
                        break;
                    case JoystickButton.Confirm:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 1");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 1");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 1");
                        }
                        break;
                    case JoystickButton.Back:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 2");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 2");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 2");
                        }
                        break;
                    case JoystickButton.Medals:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 3");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 3");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 3");
                        }
                        break;
                    default:
                        return false;
                }
                break;
            #endregion
            #region Other
            // Covers GenericUSBController and None: Start 9, Confirm 2, Back 1, Medals 0.
            default:
                switch (joystickButton)
                {
                    case JoystickButton.Start:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 9");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 9");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 9");
                        }
                        break;
                    case JoystickButton.Confirm:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 2");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 2");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 2");
                        }
                        break;
                    case JoystickButton.Back:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 1");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 1");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 1");
                        }
                        break;
                    case JoystickButton.Medals:
                        switch (buttonAction)
                        {
                            case ButtonAction.GetKey:
                                return Input.GetKey("joystick " + joystick.index + " button 0");
                            case ButtonAction.GetKeyDown:
                                return Input.GetKeyDown("joystick " + joystick.index + " button 0");
                            case ButtonAction.GetKeyUp:
                                return Input.GetKeyUp("joystick " + joystick.index + " button 0");
                        }
                        break;
                    default:
                        return false;
                }
                break;
            #endregion
        }
        return false;
    }
    /// <summary>
    /// Clearing first means an unplugged pad drops out at the next check; every Joystick object is
    /// replaced each time, so references held elsewhere no longer match the list after a check.
    /// </summary>
    private void CheckConnectedJoysticks()
    {
        joysticks.Clear();
        joystickNames = Input.GetJoystickNames();
        if (joystickNames.Length > 0)
        {
            for (int i = 0; i < joystickNames.Length; i++)
            {
                // Trying to filter out keyboard being flagged as a USB device.
                if (joystickNames[i] != "")
                {
                    Joystick js = new Joystick();
                    // Unity's key names count joysticks from 1 while the array starts at 0, so
                    // slot 0 becomes "joystick 1". With names ["", "Wireless Controller"], one
                    // Joystick is added with index 2 and family PlayStation4_Windows.
                    js.index = i + 1;
                    js.name = joystickNames[i];
                    js.joystickName = GetJoystick(js.name);
                    joysticks.Add(js);
                }
            }
        }
    }
    /// <summary>
    /// Lowercases the name so matching ignores case. The macOS Xbox names are tested first as
    /// substrings, 360 before One; every other family needs the whole name to equal a constant, and
    /// anything else becomes GenericUSBController. For example "Controller (Xbox One For Windows)"
    /// lowercases to an exact match and returns XBoxOne_Windows.
    /// </summary>
    private JoystickName GetJoystick(string joystickName)
    {
        joystickName = joystickName.ToLower();
        // A substring hit here returns the macOS family whatever operating system reports the
        // name.
        if (joystickName.Contains(CONTROLLER_MAC_XBOX_360_WIRED) || joystickName.Contains(CONTROLLER_MAC_XBOX_360_WIRELESS))
        {
            return JoystickName.XBox360_macOS;
        }
        else
        {
            if (joystickName.Contains(CONTROLLER_MAC_XBOX_ONE_WIRED) || joystickName.Contains(CONTROLLER_MAC_XBOX_ONE_WIRELESS))
            {
                return JoystickName.XBoxOne_macOS;
            }
        }
        // Switching on a string against const strings compares whole, exact, case-sensitive
        // values, which is why the name was lowercased above.
        switch (joystickName)
        {
            case CONTROLLER_LINUX_XBOX:
                return JoystickName.XBox_Linux;
            case CONTROLLER_LINUX_PLAYSTATION_4:
                return JoystickName.PlayStation4_Linux;
            case CONTROLLER_MAC_PLAYSTATION_4:
                return JoystickName.PlayStation4_macOS;
            case CONTROLLER_WIN_PLAYSTATION_4:
                return JoystickName.PlayStation4_Windows;
            case CONTROLLER_WIN_XBOX_360_WIRED:
            case CONTROLLER_WIN_XBOX_360_WIRELESS:
                return JoystickName.XBox360_Windows;
            case CONTROLLER_WIN_XBOX_ONE:
                return JoystickName.XBoxOne_Windows;
            default:
                return JoystickName.GenericUSBController;
        }
    }
}
