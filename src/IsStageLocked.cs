/*
 * Removes its GameObject at start when the level at 1-based position stage in Globals.levels is
 * unlocked, so it remains only while that stage is locked or no levels are loaded.
 */
using UnityEngine;

public class IsStageLocked : MonoBehaviour
{
    public int stage = 0;
    private void Start()
    {
        if (Globals.levels.Count > 0 && Globals.levels[stage - 1].unlocked == true)
        {
            Destroy(gameObject);
        }
    }
}
