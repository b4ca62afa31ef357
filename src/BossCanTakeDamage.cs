/*
 * Answers whether the selected boss can be hurt right now. The boss enum picks which referenced
 * component's canTakeDamage flag to read, either directly or through the boss07 field of
 * Boss07Head or Boss07Eye, or the boss05 field of Boss05Monitor.
 */
using UnityEngine;

public class BossCanTakeDamage : MonoBehaviour
{
    public enum Boss
    {
        Boss01, 
        Boss02, 
        Boss03, 
        Boss04, 
        Boss05Monitor, 
        Boss06, 
        Boss07Head,
        Boss07Eye,
        MiniBoss01
    }
    public Boss boss;

    public Boss01 boss01;
    public Boss02 boss02;
    public Boss03 boss03;
    public Boss04 boss04;
    public Boss05Monitor boss05Monitor;
    public Boss06 boss06;
    public Boss07Head boss07Head;
    public Boss07Eye boss07Eye;
    public MiniBoss01 miniBoss01;

    /// <summary>
    /// Only the reference that matches boss is read, so that one must be assigned. Any value
    /// outside the listed cases returns false.
    /// </summary>
    public bool CanTakeDamage()
    {
        if (boss == Boss.Boss01)
        {
            return boss01.canTakeDamage;
        }
        else if (boss == Boss.Boss02)
        {
            return boss02.canTakeDamage;
        }
        else if (boss == Boss.Boss03)
        {
            return boss03.canTakeDamage;
        }
        else if (boss == Boss.Boss04)
        {
            return boss04.canTakeDamage;
        }
        else if (boss == Boss.Boss05Monitor)
        {
            return boss05Monitor.boss05.canTakeDamage;
        }
        else if (boss == Boss.Boss06)
        {
            return boss06.canTakeDamage;
        }
        else if (boss == Boss.Boss07Head)
        {
            return boss07Head.boss07.canTakeDamage;
        }
        else if (boss == Boss.Boss07Eye)
        {
            return boss07Eye.boss07.canTakeDamage;
        }
        else if (boss == Boss.MiniBoss01)
        {
            return miniBoss01.canTakeDamage;
        }
        return false;
    }
}
