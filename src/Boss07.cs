/*
 * Runs a two-phase boss as a per-frame state machine that the overridden Update advances while
 * isActive is set, with timers counted down by Time.deltaTime. In phase one the head roams, moves
 * to a fixed spot, sweeps a laser downward and ray-casts the laser's path each frame. Once health
 * falls to healthCountToChangePhase, the head returns to its start, blinks and explodes, then
 * phase two begins. In phase two the eye opens, fires a fan of five bullets and closes again, and
 * it can only be hit while open. Die swaps every child sprite to the death material and runs a
 * timed explosion sequence before the mission summary.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss07 : Boss
{
    public enum Phase { One, Two }

    [Header("State Machine Settings")]
    public Phase phase;
    /// <summary>
    /// Phase-one states, in the order the loop visits them: Idle, PreAttack, WaitPreAttack, Attack,
    /// WaitPosAttack, then back to Idle; ChangePhase is entered from any of them by the health
    /// check.
    /// </summary>
    public enum StatePhaseOne { Idle, PreAttack, WaitPreAttack, Attack, WaitPosAttack, ChangePhase }
    public StatePhaseOne statePhaseOne;
    /// <summary>
    /// Phase-two states: Arrive runs once, Idle, OpenEye, Attack and CloseEye repeat, and Die is
    /// set only by the Die override.
    /// </summary>
    public enum StatePhaseTwo { Arrive, Idle, OpenEye, Attack, CloseEye, Die }
    public StatePhaseTwo statePhaseTwo;

    [Header("Head Settings")]
    public GameObject bossHead;
    public SpriteRenderer bossHeadRenderer;
    public PolygonCollider2D bossHeadCollider;
    public Animator bossHeadAnimator;
    /// <summary>
    /// Bounds, in the head's local space, of the rectangle from which Idle picks its random wander
    /// targets.
    /// </summary>
    public Vector2 minHeadPosition;
    public Vector2 maxHeadPosition;

    [Header("Eye Settings")]
    public GameObject bossEye;
    public SpriteRenderer bossEyeRenderer;
    public PolygonCollider2D bossEyeCollider;
    public Animator bossEyeAnimator;
    /// <summary>
    /// This class never sets eyeOpened, and it sets eyeOpening and eyeClosing only to true, so the
    /// eye states below advance only when other code changes these flags.
    /// </summary>
    public bool eyeOpened;
    public bool eyeOpening;
    public bool eyeClosing;
    /// <summary>
    /// Arrive ends only when this flag is true, and this class only reads it.
    /// </summary>
    public bool arriveCompleted;

    [Header("State Head 'Idle' Settings")]
    private Vector2 bossHeadStartPosition;
    private Vector2 bossHeadTargetPosition;
    /// <summary>
    /// The SmoothDamp velocity is shared by Idle, PreAttack and ChangePhase, so the head keeps its
    /// momentum when one of those states hands over to the next.
    /// </summary>
    private Vector2 headCurrentVelocity;
    private float timeLeftToWaitPreAttack;

    [Header("State 'Pre-Attack' Settings")]
    public Vector2 attackPosition = new Vector2(-3f, 4.5f);

    [Header("State 'Attack Phase 1' Settings")]
    public LayerMask laserHitMask;
    public GameObject bossLaser;
    public Transform bossLaserTarget;
    public GameObject laserShotFxPrefab;
    private GameObject laserShotFxInstance;
    public GameObject laserHitFxPrefab;
    private GameObject laserHitFxInstance;
    /// <summary>
    /// Computed once in Start from the laser-to-target distance, so the hit ray reaches the target
    /// and no further, whatever the laser's angle.
    /// </summary>
    private float laserLength;
    private float timeLeftBeforeMoveLaser;
    private float timeLeftAfterMoveLaser;

    [Header("State 'Attack Phase 2' Settings")]
    public EnemyBullet enemyBulletPrefab;
    public GameObject enemyBulletFirePrefab;
    public Vector2 enemyBulletSpawnPositionOffset;
    /// <summary>
    /// Counts down from shotCountPerAttack, and its value picks each bullet's direction.
    /// </summary>
    private int shotsLeft;
    /// <summary>
    /// Starts at zero, so the first shot of the first volley fires on the same frame Attack begins.
    /// </summary>
    private float timeForNextShot;
    private float timeForNextAttack2;
    private float timeLeftBeforeShots;
    /// <summary>
    /// Zero until the first volley ends, and only refilled when it runs out, so the pause after
    /// shots starts with the second volley.
    /// </summary>
    private float timeLeftAfterShots;
    private float timeLeftToWaitPosAttack;

    [Header("State 'WaitPreAttack'  Settings")]
    private float timeToWaitPreAttack = 1f;

    [Header("State 'WaitPosAttack'  Settings")]
    private float timeToWaitPosAttack = 1f;

    [Header("State 'ChangePhase' Settings")]
    private float timeToFinishPhaseChange = 2f;
    /// <summary>
    /// The toggles per second for the blink; Start turns it into timeBetweenBlinks, where 6 gives
    /// about 0.167 s.
    /// </summary>
    private float blinkRate = 6f;
    private float timeBetweenBlinks;
    private float timeForNextBlink;
    private float timeBetweenExplosions1 = 0.25f;
    private float timeForNextExplosion;

    [Header("State 'Die' Settings")]
    private float timeToDie = 5f;
    private float timeBetweenExplosions16Spawns = 0.1f;
    private float timeForNextExplosion16Spawn;
    private float timeBetweenExplosions48Spawns = 0.2f;
    private float timeForNextExplosion48Spawn;
    private float timeBetweenExplosions482Spawns = 0.05f;
    private float timeForNextExplosion482Spawn;
    private float timeBetweenExplosionFragmentSpawns = 0.3f;
    private float timeForNextExplosionFragmentSpawn;

    [Header("State 'Arrive' Settings")]
    private float timeToStayWithEyeOpened = 2f;

    [Header("Enemy Spawners")]
    public GameObjectSpawner gameObjectSpawnerLeft;
    public GameObjectSpawner gameObjectSpawnerRight;

    [Header("Attack1 Times")]
    private float minTimeBetweenAttacks = 10f;
    private float maxTimeBetweenAttacks = 20f;
    /// <summary>
    /// Delay before the first laser attack; later delays are drawn from the min/max range above.
    /// </summary>
    private float timeForNextAttack = 15f;

    [Header("Attack2 Times")]
    private float minTimeBetweenAttacks2 = 3f;
    private float maxTimeBetweenAttacks2 = 6f;

    [Header("Item Spawner")]
    public GameObjectSpawner2 itemsSpawner;

    /// <summary>
    /// The public default is overwritten in Start with the laser's rotation in the scene.
    /// </summary>
    public float startAngle = 45f;
    public float targetAngle = 5f;
    public float maxRotateSpeed = 50f;
    /// <summary>
    /// Degrees per second the laser turns downward; going from 45 to 5 at 20 takes 2 s.
    /// </summary>
    private float rotateSpeed = 20f;
    private float timeBeforeMoveLaser = 0.5f;
    private float timeAfterMoveLaser = 0.5f;
    private float currentAngle = 0f;
    /// <summary>
    /// The fan in phase-two Attack only sets a direction for shotsLeft values 1 to 5, so a larger
    /// count would fire bullets with no direction set in this class.
    /// </summary>
    private int shotCountPerAttack = 5;
    private float timeBetweenShots = 0.5f;

    [Header("Time Before Attack2")]
    private float timeBeforeShots = 1f;
    [Header("Time After Attack2")]
    private float timeAfterShots = 1f;

    /// <summary>
    /// Reads the laser's scene angle before hiding it, then makes the head renderer the only entry
    /// in extraRenderers with its material as defaultMaterial. The ChangePhase blink compares
    /// against that material.
    /// </summary>
    public override void Start()
    {
        base.Start();

        if (HudController.instance)
        {
            HudController.instance.SetBossPortraitAndName(7);
        }

        startAngle = bossLaser.transform.eulerAngles.z;
        bossLaser.SetActive(false);

        bossHeadStartPosition = bossHead.transform.localPosition;
        // The first Idle target sits 1.5 units above the start, so the head drifts up before its
        // first random move.
        bossHeadTargetPosition = bossHeadStartPosition + Vector2.up * 1.5f;

        if (bossLaser && bossLaserTarget)
        {
            laserLength = Vector2.Distance(bossLaser.transform.position, bossLaserTarget.position);
        }

        EnableDisableBossParts(true, false);

        // Clears the base renderer so the material swaps here only act on the renderers placed in
        // extraRenderers.
        spriteRenderer = null;

        if (bossHeadRenderer)
        {
            extraRenderers.Clear();
            extraRenderers.Add(bossHeadRenderer);
            defaultMaterial = bossHeadRenderer.material;
        }

        // The blink timer starts at one full interval, so the first toggle comes about 0.167 s
        // after ChangePhase begins.
        timeBetweenBlinks = 1f / blinkRate;
        timeForNextBlink = timeBetweenBlinks;
    }

    public override void Update()
    {
        base.Update();

        if (isActive)
        {
            if (phase == Phase.One)
            {
                switch (statePhaseOne)
                {
                    case StatePhaseOne.Idle:

                        // Set again on every Idle frame, so damage comes back after any state that
                        // turned it off.
                        canTakeDamage = true;

                        // On arrival within one pixel, a new random target is picked instead of
                        // moving, so the head moves from point to point with a one-frame stop at
                        // each.
                        if(Utils.Vector2IsAlmostEqual(bossHead.transform.localPosition, bossHeadTargetPosition, PixelArtUtils.pixelSize))
                        {
                            bossHeadTargetPosition = new Vector2(Random.Range(minHeadPosition.x, maxHeadPosition.x), 
                                Random.Range(minHeadPosition.y, maxHeadPosition.y));
                        }
                        else
                        {
                            bossHead.transform.localPosition = Vector2.SmoothDamp(bossHead.transform.localPosition, bossHeadTargetPosition, ref headCurrentVelocity,
                                1f, 2f, Time.deltaTime);
                        }

                        if (timeForNextAttack > 0)
                        {
                            timeForNextAttack -= Time.deltaTime;
                        }
                        else
                        {
                            // The new target reuses the shared velocity, so the head glides to
                            // attackPosition from wherever Idle left it.
                            statePhaseOne = StatePhaseOne.PreAttack;
                            bossHeadTargetPosition = attackPosition;
                        }

                        break;

                    case StatePhaseOne.PreAttack:

                        // The shot effect is parented to the head so it follows the move to
                        // attackPosition, and the null check stops a second copy from being
                        // spawned.
                        if (laserShotFxPrefab && !laserShotFxInstance)
                        {
                            laserShotFxInstance = Instantiate(laserShotFxPrefab, bossLaser.transform.position, Quaternion.identity, bossHead.transform);
                        }


                        // The head must reach attackPosition within one pixel before the
                        // one-second wait starts, so how long the approach takes depends on the
                        // distance.
                        if (Utils.Vector2IsAlmostEqual(bossHead.transform.localPosition, bossHeadTargetPosition, PixelArtUtils.pixelSize))
                        {
                            statePhaseOne = StatePhaseOne.WaitPreAttack;
                            timeLeftToWaitPreAttack = timeToWaitPreAttack;
                        }
                        else
                        {
                            bossHead.transform.localPosition = Vector2.SmoothDamp(bossHead.transform.localPosition, bossHeadTargetPosition, ref headCurrentVelocity,
                                   1f, 2f, Time.deltaTime);
                        }

                        break;

                    case StatePhaseOne.WaitPreAttack:

                        if(timeLeftToWaitPreAttack > 0f)
                        {
                            timeLeftToWaitPreAttack -= Time.deltaTime;
                        }
                        else
                        {
                            statePhaseOne = StatePhaseOne.Attack;
                            // The sweep timers must be refilled before LaserAttack turns the laser
                            // on, or a later attack would skip its waits.
                            ResetAttackTimes();
                            LaserAttack();
                        }

                        break;

                    case StatePhaseOne.Attack:

                        if(timeLeftBeforeMoveLaser > 0f)
                        {
                            timeLeftBeforeMoveLaser -= Time.deltaTime;
                        }
                        else
                        {
                            // eulerAngles.z decreases by rotateSpeed per second until it is at or
                            // below targetAngle. If startAngle is already at or below it, the
                            // sweep is skipped and only the after-sweep wait runs.
                            if (bossLaser.transform.eulerAngles.z > targetAngle)
                            {
                                bossLaser.transform.eulerAngles = new Vector3(bossLaser.transform.eulerAngles.x, bossLaser.transform.eulerAngles.y,
                                    bossLaser.transform.eulerAngles.z - rotateSpeed * Time.deltaTime);
                            }
                            else if(timeLeftAfterMoveLaser > 0f)
                            {
                                timeLeftAfterMoveLaser -= Time.deltaTime;
                            }
                            else
                            {
                                // The laser hides and the hit effect is destroyed, but the shot
                                // effect stays until WaitPosAttack ends.
                                statePhaseOne = StatePhaseOne.WaitPosAttack;
                                timeLeftToWaitPosAttack = timeToWaitPosAttack;

                                bossLaser.SetActive(false);
                                if (laserHitFxInstance)
                                {
                                    Destroy(laserHitFxInstance.gameObject);
                                }
                            }
                        }

                        //HIT
                        var hitInfo = Physics2D.Raycast(bossLaser.transform.position,
                            (Vector2)(bossLaserTarget.position - bossLaser.transform.position).normalized,
                            laserLength, laserHitMask.value);

                        // The ray runs from the laser toward bossLaserTarget for laserLength
                        // against laserHitMask on every Attack frame, including the wait before
                        // the sweep. The first hit creates the effect, and later hits move it and
                        // turn it to match the surface normal.
                        if (hitInfo)
                        {
                            if (laserHitFxInstance)
                            {
                                laserHitFxInstance.transform.position = hitInfo.point;
                                laserHitFxInstance.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);
                            }
                            else
                            {
                                laserHitFxInstance = Instantiate(laserHitFxPrefab, hitInfo.point, Quaternion.identity);
                            }
                        }

                        //CAMERA
                        CameraFollow.Shake(0.15f);

                        break;

                    case StatePhaseOne.WaitPosAttack:

                        //WAIT ANIMATION
                        if (timeLeftToWaitPosAttack > 0f)
                        {
                            timeLeftToWaitPosAttack -= Time.deltaTime;
                        }
                        else
                        {
                            statePhaseOne = StatePhaseOne.Idle;
                            if (laserShotFxInstance)
                            {
                                Destroy(laserShotFxInstance.gameObject);
                            }
                            // The next laser comes 10 to 20 seconds later, drawn fresh for each
                            // cycle.
                            timeForNextAttack = Random.Range(minTimeBetweenAttacks, maxTimeBetweenAttacks);
                        }

                        break;

                    case StatePhaseOne.ChangePhase:
                        //Change to phase 2
                        bossHead.transform.localPosition = Vector2.SmoothDamp(bossHead.transform.localPosition, bossHeadStartPosition, ref headCurrentVelocity,
                            1f, 1f, Time.deltaTime);

                        // Adding the interval back, instead of assigning it, keeps the blink rate
                        // steady when a frame overshoots the timer.
                        if(timeForNextBlink > 0f)
                        {
                            timeForNextBlink -= Time.deltaTime;
                        }
                        else
                        {
                            timeForNextBlink += timeBetweenBlinks;

                            // Toggles by comparing with defaultMaterial, which is the head's
                            // material here, so the head alternates between normal and death
                            // material.
                            if (bossHeadRenderer.material == defaultMaterial)
                            {
                                bossHeadRenderer.material = deathMaterial;
                            }
                            else
                            {
                                bossHeadRenderer.material = defaultMaterial;
                            }
                        }

                        if (explosionPrefab1)
                        {
                            if(timeForNextExplosion > 0f)
                            {
                                timeForNextExplosion -= Time.deltaTime;
                            }
                            else
                            {
                                // An explosion every 0.25 s at a random offset of up to 2 units
                                // sideways and 1 unit vertically from the head.
                                timeForNextExplosion += timeBetweenExplosions1;
                                Instantiate(explosionPrefab1, bossHead.transform.position +
                                    new Vector3(Random.Range(-2f, 2f), Random.Range(-1f, 1f), 0f), Quaternion.identity);
                            }
                        }

                        // The 2-second countdown only runs once the head is back at its start
                        // position, so the phase change lasts at least the return trip plus 2 s.
                        if (Utils.Vector2IsAlmostEqual(bossHead.transform.localPosition, bossHeadStartPosition, PixelArtUtils.pixelSize))
                        {
                            if (timeToFinishPhaseChange > 0f)
                            {
                                timeToFinishPhaseChange -= Time.deltaTime;
                            }
                            else
                            {
                                statePhaseOne = StatePhaseOne.Idle;
                                statePhaseTwo = StatePhaseTwo.Arrive;
                                phase = Phase.Two;

                                // Restores the head's material in case the last blink left it on
                                // the death material.
                                bossHeadRenderer.material = defaultMaterial;

                                if (bossHeadAnimator)
                                {
                                    bossHeadAnimator.SetTrigger("Die");
                                }

                                // Stops Update with isActive false and sets timeToActivate to 1;
                                // phase two resumes once isActive is set again.
                                isActive = false;

                                timeToActivate = 1f;

                                // From here on, blinking and the default material refer to the eye
                                // renderer instead of the head.
                                if (bossEyeRenderer)
                                {
                                    extraRenderers.Clear();
                                    extraRenderers.Add(bossEyeRenderer);
                                    defaultMaterial = bossEyeRenderer.material;
                                }

                                timeForNextAttack = Random.Range(minTimeBetweenAttacks, maxTimeBetweenAttacks);

                                if(gameObjectSpawnerLeft)
                                {
                                    gameObjectSpawnerLeft.enabled = true;
                                }

                                if(gameObjectSpawnerRight)
                                {
                                    gameObjectSpawnerRight.enabled = true;
                                }

                                if(itemsSpawner)
                                {
                                    itemsSpawner.isActive = true;
                                }

                                // Damage is allowed again, but Hit still ignores hits while the
                                // eye is closed or Arrive is running.
                                canTakeDamage = true;

                                UpdateBossHud();
                            }
                        }
                        break;
                }

                //PHASE CHANGE
                if (healthCount <= healthCountToChangePhase)
                {
                    // The state check runs the setup below once. Clamping health to the threshold
                    // drops any extra damage from the killing hit, so phase two starts at exactly
                    // healthCountToChangePhase.
                    if(phase == Phase.One && statePhaseOne != StatePhaseOne.ChangePhase)
                    {
                        healthCount = healthCountToChangePhase;
                        statePhaseOne = StatePhaseOne.ChangePhase;
                        canTakeDamage = false;

                        DestroyEnemies();

                        // Both colliders go off, so nothing can hit the boss during the change.
                        EnableDisableBossParts(false, false);

                        if(bossLaser.activeSelf)
                        {
                            bossLaser.SetActive(false);
                        }

                        if(laserShotFxInstance)
                        {
                            Destroy(laserShotFxInstance.gameObject);
                        }

                        if(laserHitFxInstance)
                        {
                            Destroy(laserHitFxInstance.gameObject);
                        }
                    }
                }
            }

            else if (phase == Phase.Two)
            {
                // Arrive opens the eye once, keeps it open for timeToStayWithEyeOpened, triggers
                // Close once, and then waits for arriveCompleted. Every branch returns early, so
                // later states do nothing on these frames.
                if(statePhaseTwo == StatePhaseTwo.Arrive)
                {
                    if (arriveCompleted)
                    {
                        // Only now does the eye collider turn on; the head collider stays off for
                        // the rest of the fight.
                        EnableDisableBossParts(false, true);

                        statePhaseTwo = StatePhaseTwo.Idle;
                        timeForNextAttack2 = Random.Range(minTimeBetweenAttacks2, maxTimeBetweenAttacks2);

                        // Lets the side spawners spawn again, since DestroyEnemies turned canSpawn
                        // off at the phase change.
                        if (gameObjectSpawnerLeft && !gameObjectSpawnerLeft.canSpawn)
                        {
                            gameObjectSpawnerLeft.canSpawn = true;
                        }

                        if (gameObjectSpawnerRight && !gameObjectSpawnerRight.canSpawn)
                        {
                            gameObjectSpawnerRight.canSpawn = true;
                        }

                        return;
                    }

                    // eyeOpening is set at once, so the Open trigger fires only once while the
                    // animation plays.
                    if (!eyeOpened && !eyeOpening)
                    {
                        eyeOpening = true;

                        if (bossEyeAnimator)
                        {
                            bossEyeAnimator.SetTrigger("Open");
                        }

                        return;
                    }

                    else if (eyeOpened && !eyeOpening)
                    {
                        // This branch needs eyeOpening to be false again, which this class never
                        // does itself.
                        if (timeToStayWithEyeOpened > 0f)
                        {
                            timeToStayWithEyeOpened -= Time.deltaTime;
                            return;
                        }
                        else
                        {
                            if (!eyeClosing)
                            {
                                eyeClosing = true;

                                if (bossEyeAnimator)
                                {
                                    bossEyeAnimator.SetTrigger("Close");
                                }

                                return;
                            }
                        }
                    }
                }

                else
                {
                    if (statePhaseTwo == StatePhaseTwo.Idle)
                    {
                        if (timeForNextAttack2 > 0f)
                        {
                            timeForNextAttack2 -= Time.deltaTime;
                            return;
                        }
                        else
                        {
                            // bossEyeAnimator is used here without the null check that Arrive
                            // does.
                            bossEyeAnimator.SetTrigger("Open");
                            statePhaseTwo = StatePhaseTwo.OpenEye;
                            timeLeftBeforeShots = timeBeforeShots;

                            return;
                        }
                    }

                    else if (statePhaseTwo == StatePhaseTwo.OpenEye)
                    {
                        // Waits for eyeOpened, so the one-second countdown starts only once the
                        // eye reports open.
                        if (eyeOpened)
                        {
                            if (timeLeftBeforeShots > 0f)
                            {
                                timeLeftBeforeShots -= Time.deltaTime;
                                return;
                            }
                            else
                            {
                                statePhaseTwo = StatePhaseTwo.Attack;
                                // Refilling shotsLeft starts a new volley, and timeForNextShot
                                // carries over from the last one.
                                shotsLeft = shotCountPerAttack;

                                return;
                            }
                        }
                    }

                    else if (statePhaseTwo == StatePhaseTwo.Attack)
                    {
                        if (shotsLeft > 0)
                        {
                            if (timeForNextShot > 0f)
                            {
                                timeForNextShot -= Time.deltaTime;
                                return;
                            }
                            else
                            {
                                // Adds the interval to the overshoot, so shots stay 0.5 s apart on
                                // average. With timeForNextShot at -0.02, the next shot comes 0.48
                                // s later.
                                timeForNextShot = timeForNextShot + timeBetweenShots;

                                if (enemyBulletPrefab)
                                {
                                    var bullet = Instantiate(enemyBulletPrefab,
                                    bossEye.transform.position + (Vector3)enemyBulletSpawnPositionOffset,
                                    Quaternion.identity);

                                    // The fan has an upward part of 1 and sideways parts of +1/6,
                                    // -1/3, -2/3, -1 and -4/3, so shots go from slightly right to
                                    // steeply left.
                                    if (shotsLeft == 5) { bullet.SetBulletDirection(Vector2.right / 6 + Vector2.up); }
                                    else if (shotsLeft == 4) { bullet.SetBulletDirection(Vector2.left / 3 + Vector2.up); }
                                    else if (shotsLeft == 3) { bullet.SetBulletDirection(Vector2.left / 1.5f + Vector2.up); }
                                    else if (shotsLeft == 2) { bullet.SetBulletDirection(Vector2.left / 1f + Vector2.up); }
                                    else if (shotsLeft == 1) { bullet.SetBulletDirection(Vector2.left / 0.75f + Vector2.up); }
                                    bullet.moveSpeed = 11.5f;
                                }

                                if (enemyBulletFirePrefab)
                                {
                                    Instantiate(enemyBulletFirePrefab,
                                            bossEye.transform.position + (Vector3)enemyBulletSpawnPositionOffset,
                                            Quaternion.identity);
                                }

                                shotsLeft--;
                            }

                            return;
                        }
                        else
                        {
                            if (timeLeftAfterShots > 0f)
                            {
                                timeLeftAfterShots -= Time.deltaTime;
                                return;
                            }
                            else
                            {
                                // Refills the pause for the next volley on the same frame the eye
                                // starts closing.
                                timeLeftAfterShots = timeAfterShots;
                                bossEyeAnimator.SetTrigger("Close");
                                statePhaseTwo = StatePhaseTwo.CloseEye;
                            }
                        }
                    }

                    else if (statePhaseTwo == StatePhaseTwo.CloseEye)
                    {
                        // Idle returns only when eyeOpened becomes false; until then this state
                        // does nothing.
                        if(!eyeOpened)
                        {
                            statePhaseTwo = StatePhaseTwo.Idle;
                            timeForNextAttack2 = Random.Range(minTimeBetweenAttacks2, maxTimeBetweenAttacks2);
                            return;
                        }
                    }

                    else if(statePhaseTwo == StatePhaseTwo.Die)
                    {
                        //BLINKING
                        if (timeForNextBlink > 0f)
                        {
                            timeForNextBlink -= Time.deltaTime;
                        }
                        else
                        {
                            // Toggles every child renderer gathered by Die. Comparing mainTexture
                            // rather than the material itself is what decides whether each sprite
                            // is switched to the death material or back.
                            timeForNextBlink += timeBetweenBlinks;

                            foreach(SpriteRenderer sprite in extraRenderers)
                            {
                                if(sprite.material.mainTexture == defaultMaterial.mainTexture)
                                {
                                    sprite.material = deathMaterial;
                                }
                                else
                                {
                                    sprite.material = defaultMaterial;
                                }
                            }
                        }

                        // Explosions stop once the mission summary fade finishes, while the
                        // blinking and the death timer keep running.
                        if (!MissionSummary.fadeCompleted)
                        {
                            //explosions
                            if (timeForNextExplosion16Spawn > 0f)
                            {
                                timeForNextExplosion16Spawn -= Time.deltaTime;
                            }
                            else
                            {
                                // Four independent timers are assigned rather than added to, and
                                // each spawns around the boss within ±4 by ±3 units at 0.1, 0.2
                                // and 0.3 s.
                                timeForNextExplosion16Spawn = timeBetweenExplosions16Spawns;
                                Instantiate(explosionPrefab1, transform.position +
                                    new Vector3(Random.Range(-4f, 4f), Random.Range(-3f, 3f)), Quaternion.identity);
                            }

                            if (timeForNextExplosion48Spawn > 0f)
                            {
                                timeForNextExplosion48Spawn -= Time.deltaTime;
                            }
                            else
                            {
                                timeForNextExplosion48Spawn = timeBetweenExplosions48Spawns;
                                Instantiate(explosionPrefab2, transform.position +
                                    new Vector3(Random.Range(-4f, 4f), Random.Range(-3f, 3f)), Quaternion.identity);
                            }

                            if (timeForNextExplosionFragmentSpawn > 0f)
                            {
                                timeForNextExplosionFragmentSpawn -= Time.deltaTime;
                            }
                            else
                            {
                                timeForNextExplosionFragmentSpawn = timeBetweenExplosionFragmentSpawns;
                                Instantiate(explosionFragmentSpawnerPrefab, transform.position +
                                    new Vector3(Random.Range(-4f, 4f), Random.Range(-3f, 3f)), Quaternion.identity);
                            }

                            if (timeForNextExplosion482Spawn > 0f)
                            {
                                timeForNextExplosion482Spawn -= Time.deltaTime;
                            }
                            else
                            {
                                timeForNextExplosion482Spawn = timeBetweenExplosions482Spawns;
                                // Every 0.05 s a bossDeathPrefab spawns anywhere within 14.25
                                // units sideways and 8 units vertically of the camera position.
                                Instantiate(bossDeathPrefab,
                                    new Vector3(Random.Range(CameraFollow.cameraPosition.x - 14.25f, CameraFollow.cameraPosition.x + 14.25f),
                                    Random.Range(CameraFollow.cameraPosition.y + 8f, CameraFollow.cameraPosition.y - 8f)), Quaternion.identity);
                            }
                        }

                        // After 5 s the level is marked completed; the levelCompleted check makes
                        // the summary and the hidden HUD happen only once.
                        if (timeToDie > 0f)
                        {
                            timeToDie -= Time.deltaTime;
                        }
                        else
                        {
                            if (!GameController.levelCompleted)
                            {
                                GameController.levelCompleted = true;

                                if (GameController.instance)
                                {
                                    GameController.instance.ShowMissionSummary(2f);
                                }

                                if(HudController.instance)
                                {
                                    HudController.instance.isHidden = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The parameters share names with the fields but only switch the two colliders; a missing
    /// collider is skipped.
    /// </summary>
    private void EnableDisableBossParts(bool bossHead, bool bossEye)
    {
        if (bossHeadCollider)
        {
            bossHeadCollider.enabled = bossHead;
        }

        if (bossEyeCollider)
        {
            bossEyeCollider.enabled = bossEye;
        }
    }

    private void ResetAttackTimes()
    {
        timeLeftBeforeMoveLaser = timeBeforeMoveLaser;
        timeLeftAfterMoveLaser = timeAfterMoveLaser;
    }

    /// <summary>
    /// Snaps the laser to startAngle before each sweep, since the last sweep left it at or below
    /// targetAngle.
    /// </summary>
    private void LaserAttack()
    {
        if (bossLaser)
        {
            bossLaser.SetActive(true);

            bossLaser.transform.eulerAngles = new Vector3(bossLaser.transform.eulerAngles.x, bossLaser.transform.eulerAngles.y, startAngle);
        }
    }

    public override void Hit(int damage)
    {
        // In phase two, hits are ignored while the eye is closed and for all of Arrive, even if
        // canTakeDamage is true.
        if((phase == Phase.Two && !eyeOpened) || (phase == Phase.Two && statePhaseTwo == StatePhaseTwo.Arrive))
        {
            return;
        }

        if (canTakeDamage)
        {
            base.Hit(damage);

            UpdateBossHud();
        }
    }

    /// <summary>
    /// Every child SpriteRenderer, including the head and eye, goes into extraRenderers and
    /// switches to the death material. defaultMaterial is only filled from the first sprite when it
    /// is empty, so the eye's material set at the phase change normally stays.
    /// </summary>
    public override void Die()
    {
        base.Die();

        canTakeDamage = false;

        DestroyEnemies();

        extraRenderers.Clear();
        extraRenderers.AddRange(GetComponentsInChildren<SpriteRenderer>());

        if (deathMaterial)
        {
            foreach (SpriteRenderer sprite in extraRenderers)
            {
                if (sprite)
                {
                    if (!defaultMaterial)
                    {
                        defaultMaterial = sprite.material;
                    }

                    sprite.material = deathMaterial;
                }
            }
        }

        if (bossEyeAnimator)
        {
            bossEyeAnimator.SetTrigger("Close");
        }

        // The Die branch in Update is under phase two, so it runs only in that phase and while
        // isActive holds.
        statePhaseTwo = StatePhaseTwo.Die;
    }

    /// <summary>
    /// In phase one the bar shows the health above the threshold: with max 100, threshold 40 and
    /// health 70 it shows 30 of 60. In phase two it shows the remaining health against the
    /// threshold, for example 25 of 40.
    /// </summary>
    private void UpdateBossHud()
    {
        if (HudController.instance)
        {
            if (phase == Phase.One)
            {
                HudController.instance.SetBossHealth(healthCount - healthCountToChangePhase, maxHealthCount - healthCountToChangePhase);
            }
            else if (phase == Phase.Two)
            {
                HudController.instance.SetBossHealth(healthCount, healthCountToChangePhase);
            }
        }
    }

    /// <summary>
    /// Turns off both side spawners, then ends enemies of four kinds found in the scene. Enemy01
    /// and MiniBoss02 die with score counted, while capsules and boss bullets are removed.
    /// </summary>
    private void DestroyEnemies()
    {
        if (gameObjectSpawnerLeft)
        {
            gameObjectSpawnerLeft.canSpawn = false;
        }

        if (gameObjectSpawnerRight)
        {
            gameObjectSpawnerRight.canSpawn = false;
        }

        foreach (Enemy01 enemy01 in FindObjectsOfType<Enemy01>())
        {
            enemy01.Die(new EnemyDieArgs()
            {
                countScore = true,
                deathType = Globals.DeathType.Normal,
                destroyGameObject = true,
            });
        }

        foreach (EnemyCapsule capsule in FindObjectsOfType<EnemyCapsule>())
        {
            Destroy(capsule.gameObject);
        }

        foreach (MiniBoss02 miniBoss in FindObjectsOfType<MiniBoss02>())
        {
            miniBoss.Die(new EnemyDieArgs()
            {
                countScore = true,
                deathType = Globals.DeathType.Normal,
                destroyGameObject = true,
            });
        }

        foreach (Boss07Bullet bullet in FindObjectsOfType<Boss07Bullet>())
        {
            if (bullet)
            {
                bullet.Destroy();
            }
        }
    }
}
