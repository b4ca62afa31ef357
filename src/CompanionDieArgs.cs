/*
 * Carries the death type passed to Companion.Die, which picks the death sequence.
 */
using UnityEngine;

public class CompanionDieArgs
{
    public Globals.DeathType deathType;
}
