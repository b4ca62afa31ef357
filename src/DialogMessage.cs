/*
 * A serializable dialog line: which character speaks, and the multiline text shown.
 */
using System;
using UnityEngine;

[Serializable]
public class DialogMessage
{
    public Character character;
    [Multiline]
    public string dialogText;

    public enum Character
    {
        General,
        Soldier,
        Finn,
        Becca,
        Teddy
    }
}
