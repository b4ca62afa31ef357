/*
 * Adds nothing to Enemy04, so it behaves exactly like it under another type name.
 */
using UnityEngine;

public class Enemy02 : Enemy04
{
}
