/*
 * Sets Boss07's eye flags: finishing opening allows damage, finishing closing disallows it and
 * marks arriveCompleted.
 */
using UnityEngine;

public class Boss07Eye : MonoBehaviour
{
    public Boss07 boss07;

    void EyeOpened()
    {
        boss07.eyeOpened = true;
        boss07.eyeOpening = false;
        boss07.canTakeDamage = true;
    }

    void EyeClosed()
    {
        boss07.eyeOpened = false;
        boss07.eyeClosing = false;
        boss07.arriveCompleted = true;
        boss07.canTakeDamage = false;
    }
}
