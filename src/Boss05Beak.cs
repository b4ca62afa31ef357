/*
 * Relays calls to the linked Boss05. StartAttack and FinishAttack bracket the laser attack through
 * shootingLaser, and the other two create and remove the laser object.
 */
using UnityEngine;

public class Boss05Beak : MonoBehaviour
{
    public Boss05 boss05;

    void StartAttack()
    {
        if (boss05)
        {
            boss05.shootingLaser = true;
        }
    }

    void CreateLaserAttackInstance()
    {
        if (boss05)
        {
            boss05.CreateLaserAttackInstance();
        }
    }

    void DestroyLaserAttackInstance()
    {
        if (boss05)
        {
            boss05.DestroyLaserAttackInstance();
        }
    }

    void FinishAttack()
    {
        // Skipped once the boss is dying, so it cannot leave Die for Idle.
        if (boss05 && boss05.bossState != Boss05.BossState.Die)
        {
            boss05.bossState = Boss05.BossState.Idle;
            boss05.ResetIdleTimes();
            boss05.shootingLaser = false;
        }
    }
}
