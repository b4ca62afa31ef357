/*
 * Record for one connected pad, filled by InputMapper.CheckConnectedJoysticks: its 1-based Unity
 * joystick number, raw reported name and the family derived from that name.
 */
using UnityEngine;

public class Joystick
{
    public int index = 0;
    public string name;
    public InputMapper.JoystickName joystickName = InputMapper.JoystickName.None;
}
