/*
 * Ends the attack warning: clears showingAttackWarning and starts the boss's double-harpoon shot.
 */
using UnityEngine;

public class Boss05Monitor : MonoBehaviour
{
    public Boss05 boss05;

    void AttackWithBothArpoon()
    {
        if (boss05)
        {
            boss05.showingAttackWarning = false;
            boss05.bossState = Boss05.BossState.ShootBothHarpoon;
            boss05.ResetShootHarpoonTimes();
        }
    }
}
