/*
 * Drives a two-phase boss through a per-frame state machine: Update dispatches on bossState, then
 * checks the health threshold for the phase switch and spawns companion enemies on a timer. Attack
 * states move two harpoon objects between attack and retract positions with MoveTowards and chain
 * into one another. Boss05Beak and Boss05Monitor change bossState and shootingLaser from outside,
 * which ends the laser attack and the warning pause. Each timed state counts down its own private
 * timer, reloaded from the matching public duration just before the state is entered. Dying or
 * switching phase pulls the harpoons back and returns the boss to its spawn position.
 */
using UnityEngine;

public class Boss05 : Boss
{
    /// <summary>
    /// Current state of the machine. Besides this class, Boss05Beak sets it to Idle and
    /// Boss05Monitor sets it to ShootBothHarpoon, so their timers must be reset alongside it.
    /// </summary>
    public BossState bossState;

    [Header("State 'Arrive' Settings")]
    public float arriveSpeed;
    /// <summary>
    /// World position where Arrive ends. MoveTowards lands exactly on it, which is what lets the
    /// equality test in StateArrive succeed.
    /// </summary>
    public Vector2 bossTargetPosition;

    [Header("State Machine Settings")]
    public AttackPhase attackPhase = AttackPhase.PhaseOne;
    public float timeBetweenCompanionSpawns = 3f;
    /// <summary>
    /// Caps compared against Enemy.enemyCount. Spawning pauses while the count is at or above the
    /// cap for the current phase.
    /// </summary>
    public int maxCompanionCountPhaseOne = 1;
    public int maxCompanionCountPhaseTwo = 3;

    [Header("State 'Idle' Settings")]
    public float idleTime;
    /// <summary>
    /// Remaining idle time, reloaded from idleTime by ResetIdleTimes and counted down by StateIdle.
    /// Most other private timeLeft fields follow the same pattern with their own Reset method.
    /// </summary>
    float idleTimeLeft;

    [Header("State 'Shoot Harpoon' Settings")]
    public float timeBeforeShootHarpoon;
    float timeLeftBeforeShootHarpoon;

    [Header("State 'Retract Harpoon' Settings")]
    public float timeBeforeRetractHarpoon;
    float timeLeftBeforeRetractHarpoon;

    [Header("State 'Change Phase' Settings")]
    public float timeBeforeChangePhase;
    float timeLeftBeforeChangePhase;
    public float timeAfterChangePhase;
    /// <summary>
    /// Counts down only after the boss is back at startPosition, so it measures the pause before
    /// the boss flies back in.
    /// </summary>
    float timeLeftAfterChangePhase;

    [Header("State 'Shoot Laser' Settings")]
    public float timeBeforeLaserShoot;
    float timeLeftBeforeLaserShoot;

    [Header("Monitor Settings")]
    public Animator monitorAnimator;
    /// <summary>
    /// Set when the top harpoon finishes retracting so the monitor warning is triggered once.
    /// Boss05Monitor clears it when it starts the double-harpoon attack.
    /// </summary>
    public bool showingAttackWarning;

    [Header("Harpoon Settings")]
    public GameObject topHarpoon;
    /// <summary>
    /// World positions, since the harpoons are unparented once the boss first arrives.
    /// </summary>
    public Vector2 topHarpoonTargetAttackPosition;
    public Vector2 topHarpoonTargetRetractPosition;
    public GameObject bottomHarpoon;
    public Vector2 bottomHarpoonTargetAttackPosition;
    public Vector2 bottomHarpoonTargetRetractPosition;
    /// <summary>
    /// Units per second for MoveTowards, scaled by Time.deltaTime each frame.
    /// </summary>
    public float shootSpeed;
    public float retractionSpeed;

    [Header("Laser Settings")]
    public Animator beakAnimator;
    public GameObject laserAttackPrefab;
    /// <summary>
    /// At most one laser object exists, because CreateLaserAttackInstance does nothing while this
    /// one is alive.
    /// </summary>
    GameObject laserAttackInstance;
    /// <summary>
    /// Set by Boss05Beak.StartAttack and cleared by FinishAttack. While it is false after the laser
    /// delay, the beak Attack trigger is set every frame.
    /// </summary>
    public bool shootingLaser;

    [Header("Companion Settings")]
    public Boss05Companion boss05CompanionPrefab;
    /// <summary>
    /// Countdown to the next companion. Its starting value from the inspector delays the first
    /// spawn, and it only ticks while below the companion cap.
    /// </summary>
    public float timeForNextCompanionSpawn;

    [Header("Explosion Maker")]
    public ExplosionMaker explosionMakerPrefab;
    ExplosionMaker explosionMakerInstance;

    [Header("Explosion Maker (Fragments)")]
    public ExplosionMaker explosionMakerFragmentsPrefab;
    ExplosionMaker explosionMakerFragmentsInstance;

    [Header("Audio Settings")]
    public AudioSource audioSourceHarpoonLaunchSound;
    public AudioSource audioSourceHarpoonHitWall1Sound;
    public AudioSource audioSourceHarpoonHitWall2Sound;
    public AudioSource audioSourceLaserSound;

    /// <summary>
    /// Spawn position captured in Start; ChangePhase and Die move the boss back here.
    /// </summary>
    Vector3 startPosition;

    /// <summary>
    /// Stops the launch sound from replaying every frame while a harpoon is in flight. It is
    /// cleared during the pre-shot countdown.
    /// </summary>
    bool harpoonLaunchSoundPlayed;

    public override void Start()
    {
        base.Start();

        if (HudController.instance)
        {
            HudController.instance.SetBossPortraitAndName(5);
        }

        ResetIdleTimes();
        startPosition = transform.position;
    }

    public override void Update()
    {
        base.Update();

        // Nothing runs while the boss is inactive, including companion spawning.
        if (isActive)
        {
            // Switch State
            switch (bossState)
            {
                case BossState.Arrive:
                    StateArrive();
                    break;
                case BossState.Idle:
                    StateIdle();
                    break;
                case BossState.ShootTopHarpoon:
                    StateShootHarpoon(true, false);
                    break;
                case BossState.ShootBottomHarpoon:
                    StateShootHarpoon(false, true);
                    break;
                case BossState.ShootBothHarpoon:
                    StateShootHarpoon(true, true);
                    break;
                case BossState.RetractTopHarpoon:
                    StateRetractHarpoon(true, false);
                    break;
                case BossState.RetractBottomHarpoon:
                    StateRetractHarpoon(false, true);
                    break;
                case BossState.RetractBothHarpoon:
                    StateRetractHarpoon(true, true);
                    break;
                case BossState.ChangePhase:
                    StateChangePhase();
                    break;
                case BossState.ShootLaser:
                    StateShootLaser();
                    break;
                case BossState.Die:
                    StateDie();
                    break;
            }

            // Check for change phase condition
            if (healthCount <= healthCountToChangePhase && attackPhase == AttackPhase.PhaseOne)
            {
                // Clamping to the threshold discards damage beyond it, so phase two starts with
                // exactly healthCountToChangePhase health. For example, with a threshold of 50, a
                // hit taking health from 53 to 45 leaves 50.
                healthCount = healthCountToChangePhase;
                attackPhase = AttackPhase.PhaseTwo;
                bossState = BossState.ChangePhase;
                // The boss is invulnerable through the phase switch until StateArrive sets
                // canTakeDamage again.
                canTakeDamage = false;
                DestroyAllCompanion();
                timeLeftBeforeChangePhase = timeBeforeChangePhase;
                timeLeftAfterChangePhase = timeAfterChangePhase;

                monitorAnimator.SetTrigger("Change Phase");

                // Explosion maker effect
                if (explosionMakerPrefab)
                {
                    explosionMakerInstance = Instantiate(
                        explosionMakerPrefab,
                        this.transform.position,
                        Quaternion.identity) as ExplosionMaker;

                    // Parented so the effect follows the boss as it moves back to startPosition;
                    // StateChangePhase destroys it there.
                    explosionMakerInstance.transform.SetParent(this.transform);
                }
            }

            // Create new instances of Boss05 companion while below the companion limit
            if (bossState != BossState.Arrive &&
                bossState != BossState.ChangePhase &&
                bossState != BossState.Die)
            {
                // The cap depends on phase: maxCompanionCountPhaseOne or maxCompanionCountPhaseTwo
                // (1 or 3 by default).
                if (
                    Enemy.enemyCount <
                    (attackPhase == AttackPhase.PhaseOne ? maxCompanionCountPhaseOne : maxCompanionCountPhaseTwo)
                    )
                {
                    // Update timer
                    if (timeForNextCompanionSpawn > 0)
                    {
                        timeForNextCompanionSpawn -= Time.deltaTime;
                    }
                    // Create new companion
                    else
                    {
                        // Update timer
                        timeForNextCompanionSpawn += timeBetweenCompanionSpawns;

                        // Instantiate
                        if (boss05CompanionPrefab)
                        {
                            // The timer above adds the interval instead of assigning it, which
                            // keeps the overshoot: a timer at -0.02 with a 3 second interval
                            // becomes 2.98.
                            Boss05Companion boss05CompanionInstance = Instantiate(
                                boss05CompanionPrefab,
                                new Vector2(16, 0),
                                Quaternion.identity) as Boss05Companion;

                            // With countScore off, Boss05Companion.Die shows no point indicator
                            // even when DestroyAllCompanion asks to count score.
                            boss05CompanionInstance.countScore = false;
                        }
                    }
                }
            }
        }
    }

    void StateArrive()
    {
        // Exact equality works because MoveTowards returns the target itself once it is within one
        // step.
        if (transform.position == (Vector3)bossTargetPosition)
        {
            bossState = BossState.Idle;
            canTakeDamage = true;
            ResetIdleTimes();

            //Enviromentals
            if (topHarpoon)
            {
                // Detaching leaves the harpoons at their world positions, so later moves use world
                // coordinates and no longer follow the boss. After a phase change this runs again
                // with no effect.
                topHarpoon.transform.SetParent(null);
            }

            if (bottomHarpoon)
            {
                bottomHarpoon.transform.SetParent(null);
            }
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, bossTargetPosition, arriveSpeed * Time.deltaTime);
        }
    }

    void StateIdle()
    {
        // Update timer
        if (idleTimeLeft > 0f)
        {
            idleTimeLeft -= Time.deltaTime;
        }
        // Change state
        else
        {
            // Phase one
            if (attackPhase == AttackPhase.PhaseOne)
            {
                // Phase one opens with the bottom harpoon, while phase two opens with both at
                // once.
                bossState = BossState.ShootBottomHarpoon;
                ResetShootHarpoonTimes();
            }
            // Phase two
            else if (attackPhase == AttackPhase.PhaseTwo)
            {
                bossState = BossState.ShootBothHarpoon;
                ResetShootHarpoonTimes();
            }
        }
    }

    void StateShootHarpoon(bool shootTopHarpoon, bool shootBottomHarpoon)
    {
        // Update timer
        if (timeLeftBeforeShootHarpoon > 0f)
        {
            timeLeftBeforeShootHarpoon -= Time.deltaTime; ;

            harpoonLaunchSoundPlayed = false;

            return;
        }

        // Play sound
        if (!harpoonLaunchSoundPlayed)
        {
            harpoonLaunchSoundPlayed = true;

            if (audioSourceHarpoonLaunchSound && Sound.soundsEnabled)
            {
                audioSourceHarpoonLaunchSound.Play();
            }
        }

        // Control for shooting state
        bool topHarpoonInAttackPosition = false;
        bool bottomHarpoonInAttackPosition = false;

        // Top harpoon shooting
        if (shootTopHarpoon && topHarpoon)
        {
            // Launch harpoon
            topHarpoon.transform.position = Vector3.MoveTowards
                (
                    topHarpoon.transform.position,
                    topHarpoonTargetAttackPosition,
                    shootSpeed * Time.deltaTime
                );

            // Harpoon on attack position?
            if (topHarpoon.transform.position == (Vector3)topHarpoonTargetAttackPosition)
            {
                topHarpoonInAttackPosition = true;
            }
        }

        // Bottom harpoon shooting
        if (shootBottomHarpoon && bottomHarpoon)
        {
            // Launch harpoon
            bottomHarpoon.transform.position = Vector3.MoveTowards
                (
                    bottomHarpoon.transform.position,
                    bottomHarpoonTargetAttackPosition,
                    shootSpeed * Time.deltaTime
                );

            // Harpoon on attack position?
            if (bottomHarpoon.transform.position == (Vector3)bottomHarpoonTargetAttackPosition)
            {
                bottomHarpoonInAttackPosition = true;
            }
        }

        // Change state (Both harpoon)
        if (shootTopHarpoon && shootBottomHarpoon)
        {
            // With both harpoons requested, the state changes only once both have reached their
            // targets. The else-if branches below are reached only for single-harpoon shots.
            if (topHarpoonInAttackPosition && bottomHarpoonInAttackPosition)
            {
                bossState = BossState.RetractBothHarpoon;

                ResetRetractHarpoonTimes();

                // The double hit gets a stronger shake and a longer platform fall-through (0.5 and
                // 0.3) than a single hit (0.25 and 0.1).
                CameraFollow.Shake(0.5f);
                Player.instance.FallThroughPlatform(0.3f);

                if (audioSourceHarpoonHitWall1Sound && Sound.soundsEnabled)
                {
                    audioSourceHarpoonHitWall1Sound.Play();
                }

                if (audioSourceHarpoonHitWall2Sound && Sound.soundsEnabled)
                {
                    audioSourceHarpoonHitWall2Sound.Play();
                }
            }
        }
        // Change state (Top harpoon)
        else if (shootTopHarpoon && topHarpoonInAttackPosition)
        {
            // The top harpoon shot is the second attack of phase one, after the bottom harpoon.
            bossState = BossState.RetractTopHarpoon;
            ResetRetractHarpoonTimes();

            CameraFollow.Shake(0.25f);
            Player.instance.FallThroughPlatform(0.1f);

            if (audioSourceHarpoonHitWall1Sound && Sound.soundsEnabled)
            {
                audioSourceHarpoonHitWall1Sound.Play();
            }
        }
        // Change state (Bottom harpoon)
        else if (shootBottomHarpoon && bottomHarpoonInAttackPosition)
        {
            bossState = BossState.RetractBottomHarpoon;
            ResetRetractHarpoonTimes();

            CameraFollow.Shake(0.25f);
            Player.instance.FallThroughPlatform(0.1f);

            if (audioSourceHarpoonHitWall1Sound && Sound.soundsEnabled)
            {
                audioSourceHarpoonHitWall1Sound.Play();
            }
        }
    }

    void StateRetractHarpoon(bool retractTopHarpoon, bool retractBottomHarpoon)
    {
        // Update timer
        if (timeLeftBeforeRetractHarpoon > 0f)
        {
            timeLeftBeforeRetractHarpoon -= Time.deltaTime;
            return;
        }

        // Control for retract state
        bool topHarpoonRetracted = false;
        bool bottomHarpoonRetracted = false;

        // Top harpoon retracting
        if (retractTopHarpoon && topHarpoon)
        {
            // Retract harpoon
            topHarpoon.transform.position = Vector3.MoveTowards
                (
                    topHarpoon.transform.position,
                    topHarpoonTargetRetractPosition,
                    retractionSpeed * Time.deltaTime
                );

            // Harpoon on retract position?
            if (topHarpoon.transform.position == (Vector3)topHarpoonTargetRetractPosition)
            {
                topHarpoonRetracted = true;
            }
        }

        // Bottom harpoon retracting
        if (retractBottomHarpoon && bottomHarpoon)
        {
            // Retract harpoon
            bottomHarpoon.transform.position = Vector3.MoveTowards
                (
                    bottomHarpoon.transform.position,
                    bottomHarpoonTargetRetractPosition,
                    retractionSpeed * Time.deltaTime
                );

            // Harpoon on retract position?
            if (bottomHarpoon.transform.position == (Vector3)bottomHarpoonTargetRetractPosition)
            {
                bottomHarpoonRetracted = true;
            }
        }

        // Change State (Both harpoon)
        // if this isn't phase change state 
        if (bossState != BossState.Arrive &&
            bossState != BossState.ChangePhase &&
            bossState != BossState.Die)
        {
            // StateChangePhase and StateDie call this method just to pull both harpoons home, and
            // the guard above keeps their state from being replaced. After the double shot, phase
            // one loops back to Idle and phase two goes on to the laser.
            if (retractTopHarpoon && retractBottomHarpoon)
            {
                if (topHarpoonRetracted && bottomHarpoonRetracted)
                {
                    if (attackPhase == AttackPhase.PhaseOne)
                    {
                        bossState = BossState.Idle;
                        ResetIdleTimes();
                        return;
                    }
                    else if (attackPhase == AttackPhase.PhaseTwo)
                    {
                        bossState = BossState.ShootLaser;
                        ResetLaserShootTimes();
                        return;
                    }
                }
            }
            // Change State (Top harpoon)
            else if (retractTopHarpoon && topHarpoonRetracted)
            {
                // Once the top harpoon is retracted, the state stays RetractTopHarpoon and this
                // method keeps running each frame until Boss05Monitor.AttackWithBothArpoon moves
                // on to ShootBothHarpoon. The flag stops the monitor trigger from firing every
                // frame.
                if (!showingAttackWarning)
                {
                    showingAttackWarning = true;
                    monitorAnimator.SetTrigger("Attack Warning");
                }
            }
            // Change State (Bottom harpoon)
            else if (retractBottomHarpoon && bottomHarpoonRetracted)
            {
                // Phase one sequence: bottom shot, bottom retract, top shot, top retract, warning,
                // both shot, both retract, then idle.
                bossState = BossState.ShootTopHarpoon;
                ResetShootHarpoonTimes();
            }
        }
    }

    void StateShootLaser()
    {
        // Update Timer
        if (timeLeftBeforeLaserShoot > 0f)
        {
            timeLeftBeforeLaserShoot -= Time.deltaTime;
            return;
        }

        // The beak Attack trigger is set every frame until Boss05Beak.StartAttack sets
        // shootingLaser. Boss05Beak.FinishAttack later returns the boss to Idle.
        if (!shootingLaser)
        {
            if (beakAnimator)
            {
                beakAnimator.SetTrigger("Attack");
            }
        }
    }

    void StateChangePhase()
    {
        // Update Timer
        if (timeLeftBeforeChangePhase > 0f)
        {
            timeLeftBeforeChangePhase -= Time.deltaTime;
            return;
        }

        // Retract Harpoons
        StateRetractHarpoon(true, true);

        // Boss back to start position
        if (transform.position == startPosition)
        {
            // Destroy previuos explosion maker effect
            if (explosionMakerInstance)
            {
                // This runs each frame during the wait below. From the next frame on the check
                // skips it, since a destroyed Unity object tests false.
                Destroy(explosionMakerInstance.gameObject);
            }

            // Update Timer
            if (timeLeftAfterChangePhase > 0f)
            {
                timeLeftAfterChangePhase -= Time.deltaTime;
                return;
            }

            // Back to Arrive, so the boss flies in to bossTargetPosition again. There StateArrive
            // restores damage, and Idle starts phase two.
            bossState = BossState.Arrive;

            // Update Hud
            UpdateBossHud();
        }
        else
        {
            // Moves at half arriveSpeed, while the harpoons keep retracting on the same frames.
            transform.position = Vector3.MoveTowards(transform.position, startPosition, (arriveSpeed / 2) * Time.deltaTime);

            // Camera effect
            if (CameraFollow.instance)
            {
                CameraFollow.Shake(0.25f);
            }
        }
    }

    void StateDie()
    {
        // Retract Harpoons
        StateRetractHarpoon(true, true);

        // Boss back to start position
        if (transform.position == startPosition)
        {
            // Destroying the boss triggers OnDestroy, which completes the level because bossState
            // is Die.
            Destroy(this.gameObject);
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, startPosition, (arriveSpeed / 2) * Time.deltaTime);

            // Camera effect
            if (CameraFollow.instance)
            {
                CameraFollow.Shake(0.25f);
            }
        }
    }

    public void CreateLaserAttackInstance()
    {
        // Skipped while an instance exists, so repeated calls neither stack lasers nor restart the
        // sound. Instantiate with only the prefab keeps the prefab's own position and rotation.
        if (laserAttackPrefab && !laserAttackInstance)
        {
            laserAttackInstance = Instantiate(laserAttackPrefab);

            if (audioSourceLaserSound && Sound.soundsEnabled)
            {
                audioSourceLaserSound.Play();
            }
        }
    }

    public void DestroyLaserAttackInstance()
    {
        if (laserAttackInstance)
        {
            Destroy(laserAttackInstance.gameObject);

            // Stop sound
            if (audioSourceLaserSound)
            {
                // The sound is stopped only when a laser was actually removed.
                audioSourceLaserSound.Stop();
            }
        }
    }

    public void ResetIdleTimes()
    {
        idleTimeLeft = idleTime;
    }

    public void ResetShootHarpoonTimes()
    {
        // Public because Boss05Monitor starts the double shot from outside.
        timeLeftBeforeShootHarpoon = timeBeforeShootHarpoon;
    }

    void ResetRetractHarpoonTimes()
    {
        timeLeftBeforeRetractHarpoon = timeBeforeRetractHarpoon;
    }

    void ResetLaserShootTimes()
    {
        timeLeftBeforeLaserShoot = timeBeforeLaserShoot;
    }
    
    public override void Hit(int damage)
    {
        // Hits are ignored while inactive and while canTakeDamage is off, as during the phase
        // switch and after Die, so health and the HUD stay unchanged.
        if (!isActive || !canTakeDamage)
        {
            return;
        }

        base.Hit(damage);

        // Update Hud
        UpdateBossHud();
    }

    public enum BossState
    {
        Arrive,
        Idle,
        ShootTopHarpoon,
        ShootBottomHarpoon,
        ShootBothHarpoon,
        RetractTopHarpoon,
        RetractBottomHarpoon,
        RetractBothHarpoon,
        ChangePhase,
        ShootLaser,
        Die,
    }

    public enum AttackPhase
    {
        PhaseOne = 1,
        PhaseTwo = 2,
    }

    public override void Die()
    {
        // Base Die is not called here. This override moves the boss to the Die state, where
        // StateDie retracts the harpoons and returns the boss to startPosition before destroying
        // it.
        bossState = BossState.Die;

        canTakeDamage = false;
        DestroyAllCompanion();
        DestroyLaserAttackInstance();

        // Explosion maker effect
        if (explosionMakerPrefab)
        {
            explosionMakerInstance = Instantiate(explosionMakerPrefab, this.transform.position, Quaternion.identity);
            explosionMakerInstance.transform.SetParent(this.transform);
        }

        // Explosion maker effect (fragments)
        if (explosionMakerFragmentsPrefab)
        {
            explosionMakerFragmentsInstance = Instantiate(explosionMakerFragmentsPrefab, this.transform.position, Quaternion.identity);
            explosionMakerFragmentsInstance.transform.SetParent(this.transform);
        }

        GameController.bossBonus = scoreBonus;
    }

    void UpdateBossHud()
    {
        // Update Hud
        if (HudController.instance)
        {
            // Phase one
            if (attackPhase == AttackPhase.PhaseOne)
            {
                // Phase one shows only the health above the threshold: with max 100, threshold 50
                // and health 80, the bar reads 30 of 50.
                HudController.instance.SetBossHealth
                    (
                        healthCount - healthCountToChangePhase,
                        maxHealthCount - healthCountToChangePhase
                    );
            }
            // Phase two
            else if (attackPhase == AttackPhase.PhaseTwo)
            {
                // Phase two scales against the threshold, so the bar starts full at 50 of 50 after
                // the clamp in Update.
                HudController.instance.SetBossHealth
                (
                    healthCount,
                    healthCountToChangePhase
                );
            }
        }
    }

    void DestroyAllCompanion()
    {
        if (Enemy.enemyCount > 0)
        {
            // Calls Die on every active Enemy found in the scene, counting score and destroying
            // each. The enemyCount check skips the scene search when the count is zero.
            Enemy[] enemies = FindObjectsOfType<Enemy>();

            foreach (Enemy enemy in enemies)
            {
                enemy.Die(new EnemyDieArgs()
                {
                    countScore = true,
                    destroyGameObject = true,
                    deathType = Globals.DeathType.Normal
                });
            }
        }
    }

    void OnDestroy()
    {
        // Destroy harpoons if are still as children of game object
        if (topHarpoon)
        {
            // The harpoons are detached from the boss on arrival, so they would outlive it unless
            // destroyed here.
            Destroy(topHarpoon);
        }

        if (bottomHarpoon)
        {
            Destroy(bottomHarpoon);
        }

        // Level completed, unless the boss is destroyed by a scene unload
        if (bossState != BossState.Die)
        {
            return;
        }

        // Only a boss that died in play marks the level complete, asks GameController for the
        // mission summary with a 2f argument and hides the HUD.
        GameController.levelCompleted = true;
        if (GameController.instance)
        {
            GameController.instance.ShowMissionSummary(2f);
        }

        if (HudController.instance)
        {
            HudController.instance.isHidden = true;
        }
    }
}
