/*
 * Runs a two-phase mini boss as a per-frame state machine. After an activation delay it idles,
 * walks a number of steps, then dashes until it hits a wall. In phase two it also rises to a fixed
 * point and slams down, spawning falling debris. Each state counts its own timers down with
 * Time.deltaTime; on leaving, it reloads the next state's timers through a Reset method and fires
 * the matching Animator trigger. canTakeDamage is switched per state and gates the two-argument
 * Hit, and lifeCount reaching healthCountToChangePhase forces a blinking phase change. Die keeps
 * the object for a timed blink and fall, and OnDestroy then asks GameController for the next
 * level.
 */
using UnityEngine;

public class MiniBoss01 : Enemy
{
    [Header("Activation Settings")]
    public float timeToActivate = 4;
    [Header("State Machine Settings")]
    public State state;
    public Phase phase;

    [Header("Phase Settings")]
    public int healthCountToChangePhase = 10;
    /// <summary>
    /// Read by Hit(int, bool). It is false for the dash, the slam and the phase change, so hits in
    /// those states are ignored.
    /// </summary>
    public bool canTakeDamage;

    [Header("Idle Settings")]
    public float timeBeforeIdle;
    public float idleTime = 2;
    public float timeAfterIdle;
    private float timeLeftBeforeIdle;
    private float idleTimeLeft;
    private float timeLeftAfterIdle;

    [Header("Walk Settings")]
    public int steps = 3;

    [Header("Change Phase Settings")]
    float changePhaseTime = 2;
    float blinkRate = 6;
    private int stepsLeft;
    private float changePhaseTimeLeft;
    private float timeBetweenBlinks;
    private float timeForNextBlink;

    [Header("PreAttack2 Settings")]
    public Vector3 targetPreAttackPosition;
    public float timeBeforePreAttack2 = 1;
    private float timeLeftBeforePreAttack2;
    public float timeAfterPreAttack2;
    private float timeLeftAfterPreAttack2;

    [Header("Dash Trail Settings")]
    public GameObject dashTrailPrefab;
    /// <summary>
    /// Trails per second during the dash. Start takes the reciprocal, so 10 gives one every 0.1 s;
    /// 0 makes the interval infinite and no trail spawns.
    /// </summary>
    public float dashTrailSpawnRate;
    private float timeBetweenDashTrailSpawns;
    private float timeForNextDashTrailSpawn;

    [Header("Attack2 Settings")]
    public Vector3 targetAttack2Position;
    public float timeBeforeAttack2 = 1;
    private float timeLeftBeforeAttack2;
    public float timeAfterAttack2 = 0.75f;
    private float timeLeftAfterAttack2;
    public GameObject attack2EffectPrefab;

    /// <summary>
    /// The debris spawn loop picks only indices 0 to 2, so entries beyond the third are never
    /// spawned.
    /// </summary>
    public System.Collections.Generic.List<FallingObjectRaycast> debrisPrefab = new System.Collections.Generic.List<FallingObjectRaycast>();

    [Header("Audio Settings")]
    public AudioSource audioSourceStepSound;
    public AudioSource audioSourceDashSound;
    public AudioSource audioSourceHitWallSound;
    public AudioSource audioSourceJetpackSound;
    public AudioSource audioSourceHitGroundSound;

    [Header("Die Settings")]
    public float timeToDie = 4;
    public float gravity = -5;
    public float maxFallSpeed = -100;

    [Header("Move Speed Settings")]
    public float moveSpeed = 8;
    public float dashSpeed = 16;

    /// <summary>
    /// +1 means right and -1 means left. It multiplies the speeds in CalculateVelocity and sets the
    /// sign of localScale.x when the boss turns.
    /// </summary>
    private float direction = 1;
    private Animator animator;
    private Controller2D controller;
    /// <summary>
    /// CalculateVelocity writes only x, and only for Walk and Attack1. During Die, the value set in
    /// Die plus MoveVertically's gravity drive the fall.
    /// </summary>
    private Vector3 velocity;

    public enum State
    {
        Idle,
        Walk,
        Attack1,
        PhaseChange,
        PreAttack2,
        Attack2,
        Die
    }

    public enum Phase
    {
        One, Two
    };

    public override void Start()
    {
        base.Start();
        animator = GetComponent<Animator>();
        controller = GetComponent<Controller2D>();
        // Loads all three idle countdowns; zeroing the middle one next skips the main idle wait on
        // the first cycle only.
        ResetIdleTimes();
        //Starting on idle state.
        idleTimeLeft = 0;

        // A prefab placed mirrored starts out moving left.
        if (transform.localScale.x < 0)
        {
            direction = -direction;
        }

        if (HudController.instance)
        {
            HudController.instance.SetMiniBossPortraitAndName(1);
        }

        UpdateMiniBossHud();

        timeBetweenDashTrailSpawns = 1 / dashTrailSpawnRate;
        timeForNextDashTrailSpawn = timeBetweenDashTrailSpawns;
    }

    // Update is called once per frame
    void Update()
    {
        // Until activation, only the countdown in the else branch runs.
        if (isActive)
        {
            switch (state)
            {
                case State.Idle:
                    // Each frame subtracts from only the first countdown that is still positive. A
                    // small negative leftover is not carried into the next one.
                    if (timeLeftBeforeIdle > 0)
                    {
                        timeLeftBeforeIdle -= Time.deltaTime;
                    }
                    else if (idleTimeLeft > 0)
                    {
                        idleTimeLeft -= Time.deltaTime;
                    }
                    else if (timeLeftAfterIdle > 0)
                    {
                        timeLeftAfterIdle -= Time.deltaTime;
                    }
                    else
                    {
                        // Walking is the vulnerable window. Steps are loaded on entry, so
                        // stepsLeft follows the current phase.
                        canTakeDamage = true;
                        state = State.Walk;
                        ResetWalkTimes();
                        if (animator)
                        {
                            animator.SetTrigger("Walk");
                        }
                    }
                    break;
                case State.Walk:
                    // This branch only moves and turns the boss. stepsLeft is lowered only by
                    // DecreaseStepsLeft.
                    if (stepsLeft > 0)
                    {
                        CalculateVelocity();
                        if (controller)
                        {
                            controller.Move(velocity * Time.deltaTime);
                            // A side collision reverses direction and sets the scale to exactly
                            // ±1, which drops any other x magnitude.
                            if (controller.collisions.left || controller.collisions.right)
                            {
                                direction = -direction;
                                transform.localScale = new Vector3(direction < 0 ? -1 : 1, 1, 1);
                            }
                        }
                    }
                    else
                    {
                        canTakeDamage = false;
                        state = State.Attack1;
                        ResetWalkTimes();
                        if (animator)
                        {
                            animator.SetTrigger("Attack1");
                        }
                        if (audioSourceDashSound != null && Sound.soundsEnabled)
                        {
                            audioSourceDashSound.Play();
                        }
                    }
                    break;
                case State.Attack1:
                    // The dash has no timer; it runs at dashSpeed until a side collision ends it.
                    CalculateVelocity();
                    if (controller)
                    {
                        controller.Move(velocity * Time.deltaTime);

                        // When the timer goes non-positive, one interval is added, which keeps the
                        // leftover time. Example: interval 0.1 and timer -0.02 give 0.08, so
                        // spawns average dashTrailSpawnRate per second.
                        if (timeForNextDashTrailSpawn > 0)
                        {
                            timeForNextDashTrailSpawn -= Time.deltaTime;
                        }
                        else
                        {
                            timeForNextDashTrailSpawn += timeBetweenDashTrailSpawns;

                            if (dashTrailPrefab)
                            {
                                var dashTrail = Instantiate(dashTrailPrefab, transform.position, Quaternion.identity);
                                // Copies the boss's facing so the trail points the same way.
                                dashTrail.transform.localScale = transform.localScale;
                            }
                        }

                        // By the time the next state is chosen by phase, the boss has already
                        // turned away from the wall.
                        if (controller.collisions.left || controller.collisions.right)
                        {
                            direction = -direction;
                            transform.localScale = new Vector3(direction < 0 ? -1 : 1, 1, 1);

                            CameraFollow.Shake(0.5f);

                            if (audioSourceDashSound != null)
                            {
                                audioSourceDashSound.Stop();
                            }

                            if (audioSourceHitWallSound != null && Sound.soundsEnabled)
                            {
                                audioSourceHitWallSound.Play();
                            }

                            if (phase == Phase.One)
                            {                               
                                canTakeDamage = true;
                                state = State.Idle;
                                ResetIdleTimes();
                                if (animator)
                                {
                                    animator.SetTrigger("Idle");
                                }
                            }
                            else if (phase == Phase.Two)
                            {
                                canTakeDamage = true;
                                state = State.PreAttack2;
                                ResetPreAttack2Times();
                                if (animator)
                                {
                                    animator.SetTrigger("PreAttack2");
                                }
                            }
                        }
                    }
                    break;
                case State.PhaseChange:
                    if (changePhaseTimeLeft > 0)
                    {                       
                        changePhaseTimeLeft -= Time.deltaTime;
                        if (timeForNextBlink > 0)
                        {
                            timeForNextBlink -= Time.deltaTime;
                        }
                        else
                        {
                            timeForNextBlink += timeBetweenBlinks;
                            // On each blink interval this toggles between defaultMaterial and
                            // deathMaterial.
                            if (spriteRenderer.material == defaultMaterial)
                            {
                                spriteRenderer.material = deathMaterial;
                            }
                            else
                            {
                                spriteRenderer.material = defaultMaterial;
                            }
                        }
                    }
                    else
                    {
                        canTakeDamage = true;
                        state = State.Idle;
                        ResetIdleTimes();
                        if (animator)
                        {
                            animator.SetTrigger("Idle");
                        }
                        // Restores the normal look, since the blink may have stopped on
                        // deathMaterial.
                        spriteRenderer.material = defaultMaterial;
                    }
                    break;
                case State.PreAttack2:
                    if (timeLeftBeforePreAttack2 > 0)
                    {
                        // While waiting on the ground the Idle trigger is set every frame. Once
                        // the wait ends, the flight sets the PreAttack2 trigger instead.
                        timeLeftBeforePreAttack2 -= Time.deltaTime;
                        if (animator)
                        {
                            animator.SetTrigger("Idle");
                        }
                    }
                    else if (transform.position != targetPreAttackPosition)
                    {
                        if (animator)
                        {
                            animator.SetTrigger("PreAttack2");
                        }
                        // Rises at 5 units per second, so a target 10 units away takes 2 s.
                        transform.position = Vector3.MoveTowards(transform.position, targetPreAttackPosition, 5 * Time.deltaTime);                        
                        if (audioSourceJetpackSound != null && Sound.soundsEnabled)
                        {
                            // Starts the jetpack sound only when it is not already playing,
                            // because this runs every frame of the flight.
                            if (!audioSourceJetpackSound.isPlaying)
                            {
                                audioSourceJetpackSound.Play();
                            }
                        }
                    }
                    else if (timeLeftAfterPreAttack2 > 0)
                    {
                        timeLeftAfterPreAttack2 -= Time.deltaTime;
                    }
                    else
                    {
                        canTakeDamage = false;
                        state = State.Attack2;
                        ResetAttack2Times();
                        if (animator)
                        {
                            animator.SetTrigger("Attack2");
                        }

                        if (audioSourceJetpackSound != null)
                        {
                            audioSourceJetpackSound.Stop();
                        }
                    }
                    break;
                case State.Attack2:
                    if (timeLeftBeforeAttack2 > 0)
                    {
                        // The boss hovers at the top for timeBeforeAttack2, then drops at 20 units
                        // per second.
                        timeLeftBeforeAttack2 -= Time.deltaTime;
                    }
                    else if (transform.position != targetAttack2Position)
                    {
                        if (animator)
                        {
                            animator.SetTrigger("Attack2");
                        }
                        transform.position = Vector3.MoveTowards(transform.position, targetAttack2Position, 20 * Time.deltaTime);

                        // This is checked right after the move, so impact effects play in the
                        // arrival frame. Later frames see the match and fall through to the
                        // after-delay, so the effects play once per slam.
                        if (transform.position == targetAttack2Position)
                        {
                            if (attack2EffectPrefab)
                            {
                                Instantiate(attack2EffectPrefab, transform.position, Quaternion.identity);
                            }

                            // An empty list spawns no debris, but the shake and sound below still
                            // play.
                            if (debrisPrefab.Count > 0)
                            {
                                // i runs -11, -9 … 11, giving 12 columns at y 7.5. Index 3 of
                                // Range(0,4) leaves a gap, so about a quarter of the columns stay
                                // empty; so does an index past a shorter debrisPrefab list.
                                for (int i = -11; i <= 11; i += 2)
                                {
                                    int index = UnityEngine.Random.Range(0, 4);
                                    if (index < 3 && index < debrisPrefab.Count)
                                    {
                                        Instantiate(debrisPrefab[index], new Vector3(i, 7.5f, 0), Quaternion.identity);
                                    }
                                }
                            }

                            CameraFollow.Shake(1.0f);

                            if (audioSourceHitGroundSound != null && Sound.soundsEnabled)
                            {
                                audioSourceHitGroundSound.Play();
                            }
                        }
                    }
                    else if (timeLeftAfterAttack2 > 0)
                    {
                        timeLeftAfterAttack2 -= Time.deltaTime;
                    }
                    else
                    {
                        canTakeDamage = true;
                        state = State.Idle;
                        ResetIdleTimes();
                        if (animator)
                        {
                            animator.SetTrigger("Idle");
                        }
                    }
                    break;
                case State.Die:
                    // timeToDie is spent directly, so the boss blinks, shakes and falls for that
                    // many seconds once before it is destroyed.
                    if (timeToDie > 0)
                    {
                        timeToDie -= Time.deltaTime;
                        if (animator)
                        {
                            animator.SetTrigger("PhaseChange");
                        }
                        if (timeForNextBlink > 0)
                        {
                            timeForNextBlink -= Time.deltaTime;
                        }
                        else
                        {
                            timeForNextBlink += timeBetweenBlinks;
                            if (spriteRenderer.material == defaultMaterial)
                            {
                                spriteRenderer.material = deathMaterial;
                            }
                            else
                            {
                                spriteRenderer.material = defaultMaterial;
                            }
                        }

                        //Falling when being hit in the air by an attack.
                        if (!controller.collisions.below)
                        {
                            // Gravity is applied as two half-steps, one before and one after the
                            // move. Each adds gravity * deltaTime * 0.5, for example -0.05 with
                            // gravity -5 at 0.02 s.
                            MoveVertically();
                            controller.Move(velocity * Time.deltaTime);
                            MoveVertically();
                        }

                        CameraFollow.Shake(0.25f);
                    }
                    else
                    {
                        // OnDestroy then sees state Die and loads the next level.
                        Destroy(gameObject);
                    }
                    break;
            }

            // Checked after every active frame's state update. In phase one, lifeCount is raised
            // back to the threshold, so overkill never eats into phase two. Example: threshold 10
            // and lifeCount 7 become 10. In phase two nothing happens here.
            if (lifeCount <= healthCountToChangePhase)
            {
                if (phase == Phase.One)
                {
                    lifeCount = healthCountToChangePhase;
                    canTakeDamage = false;
                    state = State.PhaseChange;
                    phase = Phase.Two;
                    ResetChangePhaseTimes();
                    if (animator)
                    {
                        animator.SetTrigger("PhaseChange");
                    }
                    UpdateMiniBossHud();
                }
            }
        }
        else
        {
            if (timeToActivate > 0)
            {
                timeToActivate -= Time.deltaTime;
            }
            else
            {
                isActive = true;
                canTakeDamage = true;
            }
        }
    }

    private void MoveVertically()
    {
        // Falling speeds are negative. The boss accelerates while still faster than maxFallSpeed,
        // and once at or below it, velocity.y is pinned there.
        if (velocity.y > maxFallSpeed)
        {
            velocity.y += gravity * Time.deltaTime * 0.5f;
        }
        else
        {
            velocity.y = maxFallSpeed;
        }
    }

    /// <summary>
    /// Each call lowers the count that Walk waits on and plays the step sound.
    /// </summary>
    private void DecreaseStepsLeft()
    {
        stepsLeft -= 1;

        if (audioSourceStepSound != null && Sound.soundsEnabled)
        {
            audioSourceStepSound.Play();
        }
    }

    private void ResetIdleTimes()
    {
        timeLeftBeforeIdle = timeBeforeIdle;
        idleTimeLeft = idleTime;
        timeLeftAfterIdle = timeAfterIdle;
    }

    private void ResetWalkTimes()
    {
        //If on phase 1, walk the normal number of steps. If on phase 2, walk only half it to get a little dificulty increase.
        if (phase == Phase.One)
        {
            stepsLeft = steps;
        }
        else if (phase == Phase.Two)
        {
            stepsLeft = steps / 2;
        }
    }

    private void ResetChangePhaseTimes()
    {
        changePhaseTimeLeft = changePhaseTime;

        // The phase change and Die both use these blink timers. The first swap comes one interval
        // after the reset.
        timeBetweenBlinks = 1 / blinkRate;
        timeForNextBlink = timeBetweenBlinks;
    }

    private void ResetPreAttack2Times()
    {
        timeLeftBeforePreAttack2 = timeBeforePreAttack2;
        timeLeftAfterPreAttack2 = timeAfterPreAttack2;
    }

    private void ResetAttack2Times()
    {
        timeLeftBeforeAttack2 = timeBeforeAttack2;
        timeLeftAfterAttack2 = timeAfterAttack2;
    }

    /// <summary>
    /// (Vector3.right * speed).x is just the speed, so the result is speed times direction. Other
    /// states leave velocity unchanged.
    /// </summary>
    private void CalculateVelocity()
    {
        if (state == State.Walk)
        {
            velocity.x = (Vector3.right * moveSpeed).x * direction;
        }
        else if (state == State.Attack1)
        {
            velocity.x = (Vector3.right * dashSpeed).x * direction;
        }
    }

    /// <summary>
    /// Forwards straight to base. The canTakeDamage check exists only in the two-argument overload
    /// below.
    /// </summary>
    public override void Hit(int damage)
    {
        base.Hit(damage);
    }

    public override void Hit(int damage, bool checkTime = false)
    {
        if (canTakeDamage)
        {
            base.Hit(damage, checkTime);
            
            // The HUD is refreshed only while alive, because Die refreshes it itself.
            if (isAlive)
            {
                UpdateMiniBossHud();
            }
        }
    }

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        // Keeps the GameObject so the Die state can run its blink and fall; the Die state destroys
        // it once timeToDie runs out.
        enemyDieArgs.destroyGameObject = false;
        base.Die(enemyDieArgs);

        // If killed during the PreAttack2 flight, the fall starts at length 5 from the target
        // toward the boss, with x mirrored. Example: boss at (2,5) and target at origin give about
        // (-1.86, 4.64). Otherwise the fall starts at rest.
        if (state == State.PreAttack2)
        {
            velocity = (transform.position - targetAttack2Position).normalized * 5;
            velocity.x = -velocity.x;
        }
        else
        {
            velocity = Vector3.zero;
        }
        
        GetComponent<BoxCollider2D>().enabled = false;
        state = State.Die;
        // Reuses the phase-change blink timers for the death blink.
        ResetChangePhaseTimes();
        UpdateMiniBossHud();
        
        if (UserInterface.instance)
        {
            UserInterface.instance.ShowPointIndicator(transform.position + Vector3.up * 2, scoreBonus);
        }
    }

    private void UpdateMiniBossHud()
    {
        if (HudController.instance)
        {
            // Phase one shows only the health above the threshold. Example: lifeCount 25,
            // maxLifeCount 30 and threshold 10 give 15 of 20. Phase two shows lifeCount out of the
            // threshold.
            if (phase == Phase.One)
            {
                HudController.instance.SetBossHealth(lifeCount - healthCountToChangePhase, maxLifeCount - healthCountToChangePhase);
            }
            else if (phase == Phase.Two)
            {
                HudController.instance.SetBossHealth(lifeCount, healthCountToChangePhase);
            }            
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Removes the inherited explosion instances along with the boss.
        if (explosionInstance1)
        {
            Destroy(explosionInstance1.gameObject);
        }

        if (explosionInstance2)
        {
            Destroy(explosionInstance2.gameObject);
        }

        // A scene unload destroys the boss too; only its death loads the next level.
        if (GameController.instance && state == State.Die)
        {
            GameController.instance.LoadNextLevelDelayed(2.0f);
        }
    }
}
