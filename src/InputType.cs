/*
 * Plain holder for six keyboard bindings: three directions plus grenade, fire and jump.
 */
using UnityEngine;

public class InputType
{
    public KeyCode keyArrowLeft;
    public KeyCode keyArrowRight;
    public KeyCode keyArrowDown;
    public KeyCode keyGrenade;
    public KeyCode keyFire;
    public KeyCode keyJump;
}
