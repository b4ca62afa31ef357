using UnityEngine;

public class Enemy13 : Enemy06
{
    public override void Attack()
    {
        if (!(bool)(UnityEngine.Object)this.enemyBulletPrefab)
            return;
        if ((bool)(UnityEngine.Object)this.audioSourceAttackSound && Sound.soundsEnabled)
            this.audioSourceAttackSound.Play();
        Vector2 a = this.bulletSpawnPositionOffset;
        Vector2 bulletFireSpawnPositionOffset = this.bulletFireSpawnPositionOffset;
        if ((double) this.transform.localScale.x < 0.0)
        {
            a.x = -a.x;
            bulletFireSpawnPositionOffset.x = -bulletFireSpawnPositionOffset.x;
        }
        EnemyBullet enemyBullet = UnityEngine.Object.Instantiate<EnemyBullet>(this.enemyBulletPrefab, this.transform.position + (Vector3)a, Quaternion.identity);
        enemyBullet.SetBulletDirection((double) this.transform.localScale.x < 0.0 ? Vector2.left : Vector2.right);
        enemyBullet.transform.localScale = this.transform.localScale;
        if (!(bool)(UnityEngine.Object)this.bulletFirePrefab)
            return;
        UnityEngine.Object.Instantiate<GameObject>(this.bulletFirePrefab, this.transform.position + (Vector3)bulletFireSpawnPositionOffset, Quaternion.identity).transform.localScale = this.transform.localScale;
    }
}
