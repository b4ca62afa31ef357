/*
 * Drives a boss that enters once, then loops through Idle, Shot and RunOver until Die takes over
 * from any of them. Update reads the state each frame while isActive, and the SetState methods
 * fill in the counters and target that each stage reads. Idle drifts around idleBasePosition, Shot
 * fires timed bursts from there, and RunOver backs off to the left and then charges right at high
 * speed before returning to Idle. Every horizontal move shares currentXVelocity, so speed carries
 * across state changes, and miniGunAnimatorSpeed is eased per state and copied to the animator at
 * the end of Update.
 */
using UnityEngine;

public class Boss02 : Boss
{
    public enum State
    {
        Arrive = 0,
        Idle = 1,
        Shot = 2,
        RunOver = 3,
        Die = 4
    }

    [Header("State Machine Settings")]
    public State state = State.Arrive;

    [Header("State 'Idle' Settings")]
    public float minIdleTime = 2.0f;
    public float maxIdleTime = 5.0f;
    private float idleTime = 0.0f;

    /// <summary>
    /// Idle picks a new drift target after a random wait in this range. The countdown starts at
    /// zero, so the first Idle frame picks one at once.
    /// </summary>
    private float minTimeBetweenPositionCalculation = 2.0f;
    private float maxTimeBetweenPositionCalculation = 5.0f;
    private float timeForNextPositionCalculation = 0.0f;

    [Header("State 'Shot' Settings")]
    public EnemyBullet enemyBulletPrefab = default;
    public Vector2 enemyBulletSpawnPositionOffset = Vector2.zero;
    public GameObject enemyBulletFirePrefab = default;
    public Vector2 enemyBulletFireSpawnPositionOffset = Vector2.zero;

    /// <summary>
    /// With the defaults, one Shot state fires three sequences of three shots: nine bullets, 0.25 s
    /// apart within a sequence.
    /// </summary>
    public int shotSequences = 3;
    public float timeBetweenShotSequences = 0.5f;
    private int shotSequencesLeft = 0;
    private float timeLeftBeforeNextSequence = 0.0f;

    public int shotsPerSequence = 3;
    private int shotsLeftCurrentSequence = 0;

    public float timeBetweenShots = 0.25f;
    private float timeForNextShot = 0.0f;

    [Header("State 'RunOver' Settings")]
    public bool runningOver = default;
    /// <summary>
    /// The RunOver charge ends here, on the far right at the same height as the idle base.
    /// </summary>
    private Vector2 runOverTargetPosition = new Vector2(10.0f, -7.5f);

    [Header("State 'Die' Settings")]
    public FallingObjectRaycast jumpingWheelPrefab = default;
    /// <summary>
    /// Blinks per second while dying. Start turns it into timeBetweenBlinks, so 10 gives 0.1 s.
    /// </summary>
    private float blinkRate = 10.0f;
    private float timeBetweenBlinks = 0.0f;
    private float timeForNextBlink = 0.0f;

    [Header("MiniGun Settings")]
    public Animator miniGunAnimator = default;
    /// <summary>
    /// Eased toward 0 in Idle and RunOver and toward 1 in Shot. Update copies it to miniGunAnimator
    /// only when the two differ.
    /// </summary>
    public float miniGunAnimatorSpeed = 0.0f;

    [Header("Explosion Maker")]
    public ExplosionMaker explosionMakerPrefab = default;
    private ExplosionMaker explosionMakerInstance = default;

    [Header("Explosion Maker (Fragments)")]
    public ExplosionMaker explosionMakerFragmentsPrefab = default;
    private ExplosionMaker explosionMakerFragmentsInstance = default;

    /// <summary>
    /// After Arrive, every state holds y at this height, so only x changes.
    /// </summary>
    private Vector2 idleBasePosition = new Vector2(-5.0f, -7.5f);
    private Vector2 targetPosition = default;

    [Header("Audio Settings")]
    public AudioSource audioSourceAttackSound = default;
    public AudioSource audioSourceHornSound = default;

    /// <summary>
    /// Shared SmoothDamp velocity for all horizontal moves. It is never reset, so a state change
    /// keeps the current speed instead of starting from rest.
    /// </summary>
    [HideInInspector] public float currentXVelocity = 0.0f;

    public override void Start()
    {
        base.Start();

        // Set Portrait and Name on HUD
        if (HudController.instance)
        {
            HudController.instance.SetBossPortraitAndName(2);
        }

        if (miniGunAnimator)
        {
            miniGunAnimator.speed = miniGunAnimatorSpeed;
        }

        // Arrive lerps toward this point, so the boss comes in from wherever it was placed and
        // settles on the idle base.
        targetPosition = idleBasePosition;

        timeBetweenBlinks = 1.0f / blinkRate;
        timeForNextBlink = timeBetweenBlinks;
    }

    public override void Update()
    {
        base.Update();

        if (isActive)
        {
            // Arrive
            if (state == State.Arrive)
            {
                // A lerp with t = 2·deltaTime closes a fixed share of the remaining gap each
                // frame, so the approach slows near the target. The one-pixel check below ends it,
                // because the lerp alone never lands exactly.
                transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * 2.0f);
                if (Utils.Vector2IsAlmostEqual(transform.position, targetPosition, PixelArtUtils.pixelSize))
                {
                    canTakeDamage = true;
                    SetStateToIdle();
                }

                // Replays the horn each time it stops, for as long as the boss is still arriving.
                if (audioSourceHornSound && Sound.soundsEnabled && !audioSourceHornSound.isPlaying)
                {
                    audioSourceHornSound.Play();
                }
            }
            // Idle
            else if (state == State.Idle)
            {
                // Winds the minigun animation down at 0.5 per second, so from full speed it takes
                // two seconds to stop.
                miniGunAnimatorSpeed = Mathf.MoveTowards(miniGunAnimatorSpeed, 0.0f, 0.5f * Time.deltaTime);

                if (idleTime > 0)
                {
                    idleTime -= Time.deltaTime;

                    // Drifts x toward the current target at no more than 5 units per second while
                    // y stays on the base line.
                    transform.position = new Vector2(Mathf.SmoothDamp(transform.position.x, targetPosition.x, ref currentXVelocity, 1.0f, 5.0f, Time.deltaTime), idleBasePosition.y);

                    if (timeForNextPositionCalculation > 0.0f)
                    {
                        timeForNextPositionCalculation -= Time.deltaTime;
                    }
                    else
                    {
                        timeForNextPositionCalculation = Random.Range(minTimeBetweenPositionCalculation, maxTimeBetweenPositionCalculation);
                        // Random.Range with int arguments excludes the maximum. With base x -5
                        // this is Range(-6, -3), so the target is -6, -5 or -4.
                        targetPosition = new Vector2(Random.Range((int)(idleBasePosition.x - 1), (int)(idleBasePosition.x + 2)), idleBasePosition.y);
                    }
                }
                else
                {
                    // An expired idle timer is the only way from Idle to Shot.
                    SetStateToShot();
                }
            }
            // Shoot
            else if (state == State.Shot)
            {
                // Spins the minigun up at 2 per second. MoveTowards reaches exactly 1.0, which the
                // equality test below relies on.
                miniGunAnimatorSpeed = Mathf.MoveTowards(miniGunAnimatorSpeed, 1.0f, 2.0f * Time.deltaTime);

                transform.position = new Vector2(Mathf.SmoothDamp(transform.position.x, idleBasePosition.x, ref currentXVelocity, 1.0f, 5.0f, Time.deltaTime), idleBasePosition.y);
                // Firing waits until the boss is back within one pixel of the base and the minigun
                // is at full speed.
                if (Utils.Vector2IsAlmostEqual(transform.position, idleBasePosition, PixelArtUtils.pixelSize) && miniGunAnimatorSpeed == 1.0f)
                {
                    if (shotSequencesLeft > 0)
                    {
                        if (timeLeftBeforeNextSequence > 0.0f)
                        {
                            timeLeftBeforeNextSequence -= Time.deltaTime;
                        }
                        else
                        {
                            // With the defaults, three shots 0.25 s apart empty a sequence. The
                            // next frame starts a 0.5 s pause and refills the sequence. The first
                            // shot after that pause still waits out the 0.25 s left over from the
                            // last shot.
                            if (shotsLeftCurrentSequence > 0)
                            {
                                if (timeForNextShot > 0.0f)
                                {
                                    timeForNextShot -= Time.deltaTime;
                                }
                                else
                                {
                                    timeForNextShot = timeBetweenShots;

                                    shotsLeftCurrentSequence--;
                                    Shoot();
                                }
                            }
                            else
                            {
                                timeLeftBeforeNextSequence = timeBetweenShotSequences;
                                shotsLeftCurrentSequence = shotsPerSequence;

                                // The sequence counter drops only after a sequence has fully
                                // fired. So shotSequences 3 gives three complete sequences, and
                                // the frame after the last one switches to RunOver.
                                shotSequencesLeft--;
                            }
                        }
                    }
                    else
                    {
                        SetStateRunOver();
                    }
                }
            }
            // Run Over
            else if (state == State.RunOver)
            {
                miniGunAnimatorSpeed = Mathf.MoveTowards(miniGunAnimatorSpeed, 0.0f, 0.5f * Time.deltaTime);

                if (runningOver)
                {
                    // The charge uses a 0.25 s smoothing time and a 20 units/s cap, much faster
                    // than the 5 units/s drift used elsewhere.
                    transform.position = new Vector2(Mathf.SmoothDamp(transform.position.x, runOverTargetPosition.x, ref currentXVelocity, 0.25f, 20.0f, Time.deltaTime), idleBasePosition.y);
                    if (Utils.Vector2IsAlmostEqual(transform.position, runOverTargetPosition, PixelArtUtils.pixelSize))
                    {
                        SetStateToIdle();
                    }
                }
                else
                {
                    // Before charging, the boss backs off slowly to the left target set by
                    // SetStateRunOver.
                    transform.position = new Vector2(Mathf.SmoothDamp(transform.position.x, targetPosition.x, ref currentXVelocity, 1.0f, 5.0f, Time.deltaTime), idleBasePosition.y);
                    if (Utils.Vector2IsAlmostEqual(transform.position, targetPosition, PixelArtUtils.pixelSize))
                    {
                        // Reaching the back-off point starts the charge. The boss can't be damaged
                        // again until SetStateToIdle runs at the far end.
                        runningOver = true;
                        canTakeDamage = false;

                        if (audioSourceHornSound && Sound.soundsEnabled && !audioSourceHornSound.isPlaying)
                        {
                            audioSourceHornSound.Play();
                        }
                    }
                }
            }
            // Explode and Die
            else if (state == State.Die)
            {
                // A looser four-pixel tolerance ends the death run at the left target set by Die.
                if (Utils.Vector2IsAlmostEqual(transform.position, targetPosition, PixelArtUtils.pixelSize * 4.0f))
                {
                    CameraFollow.Shake(1.0f);
                    if (jumpingWheelPrefab)
                    {
                        // Both wheels spawn at fixed world positions, not at positions relative to
                        // the boss.
                        Instantiate(jumpingWheelPrefab, new Vector2(-16.0f, 0.0f), Quaternion.identity);
                        Instantiate(jumpingWheelPrefab, new Vector2(-24.0f, 4.0f), Quaternion.identity);
                    }
                    // Because state is still Die here, OnDestroy goes on to mark the level
                    // completed.
                    Destroy(gameObject);
                }
                else
                {
                    transform.position = new Vector2(Mathf.SmoothDamp(transform.position.x, targetPosition.x, ref currentXVelocity, 1.0f, 5.0f, Time.deltaTime), idleBasePosition.y);
                    if (timeForNextBlink > 0)
                    {
                        timeForNextBlink -= Time.deltaTime;
                    }
                    else
                    {
                        // Adding the interval instead of assigning it keeps the blink rate steady
                        // when a frame overshoots the countdown.
                        timeForNextBlink += timeBetweenBlinks;

                        // The main renderer's current material decides the toggle, and the extra
                        // renderers always follow it.
                        if (spriteRenderer.material == defaultMaterial)
                        {
                            spriteRenderer.material = deathMaterial;
                            foreach (SpriteRenderer extraRenderer in extraRenderers)
                            {
                                extraRenderer.material = deathMaterial;
                            }
                        }
                        else
                        {
                            spriteRenderer.material = defaultMaterial;
                            foreach (SpriteRenderer extraRenderer in extraRenderers)
                            {
                                extraRenderer.material = defaultMaterial;
                            }
                        }
                    }

                    CameraFollow.Shake(0.15f);
                }
            }

            // This runs after every state, including Die. Die no longer eases the speed, so it
            // stays at its last value.
            if (miniGunAnimator && miniGunAnimator.speed != miniGunAnimatorSpeed)
            {
                miniGunAnimator.speed = miniGunAnimatorSpeed;
            }
        }
    }

    private void SetStateToIdle()
    {
        state = State.Idle;

        // Each idle lasts a fresh random time between minIdleTime and maxIdleTime, near the base
        // rather than at a charge's back-off point.
        idleTime = Random.Range(minIdleTime, maxIdleTime);
        targetPosition = idleBasePosition;
        canTakeDamage = true;
    }

    private void SetStateToShot()
    {
        state = State.Shot;

        // Zeroed timers let the first shot fire on the first frame that the firing conditions
        // hold.
        shotSequencesLeft = shotSequences;
        timeLeftBeforeNextSequence = 0.0f;

        shotsLeftCurrentSequence = shotsPerSequence;
        timeForNextShot = 0.0f;
    }

    private void SetStateRunOver()
    {
        state = State.RunOver;

        runningOver = false;
        // Twelve units left of the base, which is (-17, -7.5) with the default base.
        targetPosition = idleBasePosition + Vector2.left * 12;
    }

    private void Shoot()
    {
        // Without a bullet prefab nothing fires, so neither the muzzle flash nor the sound plays.
        if (enemyBulletPrefab)
        {
            EnemyBullet enemyBulletInstance = Instantiate(enemyBulletPrefab, transform.position + (Vector3)enemyBulletSpawnPositionOffset, Quaternion.identity);
            // Every bullet travels right along x.
            enemyBulletInstance.SetBulletDirection(Vector3.right * 2.0f);

            if (enemyBulletFirePrefab)
            {
                // The muzzle flash is parented to the boss so it follows the boss's movement.
                GameObject enemyBulletFireInstance = Instantiate(enemyBulletFirePrefab, transform.position + (Vector3)enemyBulletFireSpawnPositionOffset, Quaternion.identity, transform);
            }

            if (audioSourceAttackSound && Sound.soundsEnabled)
            {
                audioSourceAttackSound.Play();
            }
        }
    }

    public override void Hit(int damage)
    {
        // Damage is ignored during the RunOver charge and after Die, when canTakeDamage is false.
        // The HUD updates only when damage is passed on.
        if (isActive && canTakeDamage)
        {
            base.Hit(damage);

            UpdateBossHud();
        }
    }

    public override void Die()
    {
        state = State.Die;

        canTakeDamage = false;
        // This is the same left point that RunOver uses. The Die state moves toward it while
        // blinking and destroys the boss on arrival.
        targetPosition = idleBasePosition + Vector2.left * 12;

        if (explosionMakerPrefab)
        {
            // Explosion makers are parented to the boss, so they move with it and are destroyed
            // along with it.
            explosionMakerInstance = Instantiate(explosionMakerPrefab, transform.position, Quaternion.identity);
            explosionMakerInstance.transform.SetParent(transform);
        }

        if (explosionMakerFragmentsPrefab)
        {
            explosionMakerFragmentsInstance = Instantiate(explosionMakerFragmentsPrefab, transform.position, Quaternion.identity);
            explosionMakerFragmentsInstance.transform.SetParent(transform);
        }

        GameController.bossBonus = scoreBonus;
    }

    private void UpdateBossHud()
    {
        if (HudController.instance)
        {
            HudController.instance.SetBossHealth(healthCount, maxHealthCount);
        }
    }

    /// <summary>
    /// This runs on any destruction of the object, including scene unload; only the boss's own
    /// death marks the level completed.
    /// </summary>
    private void OnDestroy()
    {
        if (state != State.Die)
        {
            return;
        }

        GameController.levelCompleted = true;

        if (GameController.instance)
        {
            GameController.instance.ShowMissionSummary(2.0f);
        }

        if (HudController.instance)
        {
            HudController.instance.isHidden = true;
        }
    }
}
