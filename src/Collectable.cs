/*
 * Describes a pickup by type and score bonus. Destroy spawns the optional destroy animation at the
 * pickup's position, then removes the object.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public enum CollectableType
    {
        BulletMagazine, BulletTypeIce, BulletTypeTriple, BulletTypeTripleVertical, 
        CompanionCat, CompanionChicken, 
        ExtraLife, Grenade, HealthBox
    };
    public CollectableType collectableType;

    public int scoreBonus = 100;

    public GameObject destroyAnimationPrefab;

    /// <summary>
    /// Takes no arguments, so the inner call resolves to the inherited Object.Destroy(gameObject).
    /// </summary>
    public void Destroy()
    {
        if (destroyAnimationPrefab)
        {
            Instantiate(destroyAnimationPrefab, transform.position, Quaternion.identity);
        }

        Destroy(gameObject);
    }
}
