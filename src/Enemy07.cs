/*
 * Adds nothing to Enemy06, so it behaves exactly like it under another type name.
 */
using UnityEngine;

public class Enemy07 : Enemy06
{
}
