/*
 * Replaces the inherited Enemy06 attack with one that plays the attack sound, spawns a bullet and
 * an optional fire effect at offsets mirrored to the facing side, and gives both the enemy's
 * localScale so their sprites face the same way.
 */
using UnityEngine;

public class Enemy13 : Enemy06
{
    public override void Attack()
    {
        if (!this.enemyBulletPrefab)
            return;
        if (this.audioSourceAttackSound && Sound.soundsEnabled)
            this.audioSourceAttackSound.Play();
        // Local copies keep the serialized offsets unchanged when mirrored for a left-facing
        // enemy.
        Vector2 bulletSpawnPositionOffsetClone = this.bulletSpawnPositionOffset;
        Vector2 bulletFireSpawnPositionOffsetClone = this.bulletFireSpawnPositionOffset;
        if (this.transform.localScale.x < 0f)
        {
            bulletSpawnPositionOffsetClone.x = -bulletSpawnPositionOffsetClone.x;
            bulletFireSpawnPositionOffsetClone.x = -bulletFireSpawnPositionOffsetClone.x;
        }
        EnemyBullet enemyBullet = Object.Instantiate(this.enemyBulletPrefab, this.transform.position + (Vector3)bulletSpawnPositionOffsetClone, Quaternion.identity);
        enemyBullet.SetBulletDirection(this.transform.localScale.x < 0f ? Vector2.left : Vector2.right);
        enemyBullet.transform.localScale = this.transform.localScale;
        if (!this.bulletFirePrefab)
            return;
        Object.Instantiate(this.bulletFirePrefab, this.transform.position + (Vector3)bulletFireSpawnPositionOffsetClone, Quaternion.identity).transform.localScale = this.transform.localScale;
    }
}
