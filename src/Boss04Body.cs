/*
 * Watches when this body crosses the water line at y = -7 in either direction and spawns a splash
 * at the crossing point. On rising it publishes its transform to Boss04.waterEffectPosition so the
 * boss's water effect follows it, and on sinking it clears that reference.
 */
using UnityEngine;

public class Boss04Body : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject waterSplashPrefab;

    public bool isUnderwater = true;
    private bool isUnderwaterBefore = true;

    void Update()
    {
        isUnderwaterBefore = isUnderwater;
        isUnderwater = transform.position.y < -7f;

        if (isUnderwater != isUnderwaterBefore)
        {
            if (waterSplashPrefab)
            {
                Instantiate(waterSplashPrefab,
                new Vector3(transform.position.x, -7f, transform.position.z), Quaternion.identity);
            }

            if (isUnderwaterBefore && !isUnderwater)
            {
                Boss04.waterEffectPosition = this.transform;
            }
            else if (!isUnderwaterBefore && isUnderwater)
            {
                Boss04.waterEffectPosition = null;
            }
        }
    }    
}
