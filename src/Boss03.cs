/*
 * Runs a two-phase boss as a state machine that Update dispatches each frame while isActive. The
 * boss fades in from black, then alternates Move with Charge in phase one or with Attack in phase
 * two. Each state counts down its own before/during/after timers, which the Reset methods refill
 * on entry. When health falls to healthCountToChangePhase, Update forces phase two, and
 * ChangePhase brings the boss back to its start position before play resumes. Die makes the same
 * return and then destroys the boss, while UpdateAnimatorParams and UpdateBossHud keep the
 * animator and the health bar in step.
 */
using UnityEngine;

public class Boss03 : Boss
{
    public enum AttackPhase
    {
        PhaseOne = 1,
        PhaseTwo = 2
    }

    public enum BossState
    {
        Arrive = 0,
        Move = 1,
        Charge = 2,
        Attack = 3,
        ChangePhase = 4,
        Die = 5
    }

    public BossState bossState = BossState.Arrive;
    [Header("State Machine Settings")]
    public AttackPhase attackPhase = AttackPhase.PhaseOne;
    private Color currentColor = Color.black;
    private Color targetColor = Color.white;

    [Header("Arrive State Settings")]
    public float timeBeforeArrive = default;
    private float timeLeftBeforeArrive = default;

    public float arriveTime = default;
    private float arriveTimeLeft = default;

    public float timeAfterArrive = default;
    private float timeLeftAfterArrive = default;

    [Header("Move State Settings")]
    public float timeBeforeMove = default;
    private float timeLeftBeforeMove = default;

    public float moveTime = default;
    private float moveTimeLeft = default;

    public float timeAfterMove = default;
    private float timeLeftAfterMove = default;

    public float maxMoveSpeed = default;
    private float moveSpeed = default;

    /// <summary>
    /// These are offsets from the spawn point until Start adds the spawn position, which turns them
    /// into the world bounds of the sway. They become world coordinates only once, in Start.
    /// </summary>
    private float posX1 = -8.0f;
    private float posX2 = 8.0f;
    private float posY1 = 4.0f;
    private float posY2 = -4.0f;

    [Header("Charge State Settings")]
    public float timeBeforeCharge = default;
    private float timeLeftBeforeCharge = default;

    [Header("Attack State Settings")]
    public float timeBeforeAttack = default;
    private float timeLeftBeforeAttack = default;

    public float attackTime = default;
    private float attackTimeLeft = default;

    public float timeAfterAttack = default;
    private float timeLeftAfterAttack = default;

    [Header("Change Phase State Settings")]
    public float timeBeforeChangePhase = default;
    private float timeLeftBeforeChangePhase = default;

    public float timeAfterChangePhase = default;
    private float timeLeftAfterChangePhase = default;

    [Header("Die & Change Phase State Settings")]
    public float timeBeforeChangePhaseOrDie = 4.0f;

    [Header("Boss Base Settings")]
    public Transform bossBase = default;
    public SpriteRenderer[] bossBaseRenderers = default;

    [Header("Attack Phase One Settings")]
    public GameObject attackPrefab = default;
    private GameObject attackInstance = default;

    [Header("Attack Phase Two Settings")]
    public EnemyBullet enemyBulletPrefab = default;
    public Transform bulletSpawnPosition1 = default;
    public Transform bulletSpawnPosition2 = default;

    /// <summary>
    /// Shared by ChangePhase and Die: the minimum time the boss spends shaking and returning before
    /// either one finishes.
    /// </summary>
    public float timeLeftBeforeChangePhaseOrDie = 0.0f;

    [Header("Explosion Maker")]
    public ExplosionMaker explosionMakerPrefab = default;
    private ExplosionMaker explosionMakerInstance = default;

    [Header("Explosion Maker (Fragments)")]
    public ExplosionMaker explosionMakerFragmentsPrefab = default;
    private ExplosionMaker explosionMakerFragmentsInstance = default;

    private Animator animator = default;
    /// <summary>
    /// Phase of the sine sway. It advances with moveSpeed and is reset only on the phase change.
    /// </summary>
    private float acumulatedTime = 0;

    /// <summary>
    /// Home point that both ChangePhase and Die return to.
    /// </summary>
    private Vector3 startPosition;

    [Header("Audio Settings")]
    public AudioSource audioSourceAttackPhase01Sound = default;
    public AudioSource audioSourceAttackPhase02Sound = default;

    /// <summary>
    /// Last aimed point. If no player exists it keeps the previous aim, which starts as the zero
    /// vector.
    /// </summary>
    private Vector2 targetPosition = default;

    public override void Start()
    {
        base.Start();

        animator = GetComponent<Animator>();

        // Set Portrait and Name on HUD
        if (HudController.instance)
        {
            HudController.instance.SetBossPortraitAndName(3);
        }

        // Everything starts black, and StateArrive fades it to white.
        foreach (SpriteRenderer spriteRenderer in bossBaseRenderers)
        {
            if (spriteRenderer)
            {
                spriteRenderer.color = currentColor;
            }
        }

        if (spriteRenderer)
        {
            spriteRenderer.color = currentColor;
        }

        // A spawn at (0, 2) gives x bounds of -8 and 8 and y bounds of 6 and -2.
        posX1 = transform.position.x + posX1;
        posX2 = transform.position.x + posX2;
        posY1 = transform.position.y + posY1;
        posY2 = transform.position.y + posY2;

        startPosition = transform.position;

        ResetArriveTimes();
    }

    public override void Update()
    {
        base.Update();

        if (isActive)
        {
            switch (bossState)
            {
                case BossState.Arrive:
                    StateArrive();
                    break;
                case BossState.Move:
                    StateMove();
                    break;
                case BossState.Charge:
                    StateCharge();
                    break;
                case BossState.Attack:
                    StateAttack();
                    break;
                case BossState.ChangePhase:
                    StateChangePhase();
                    break;
                case BossState.Die:
                    StateDie();
                    break;
                default:
                    break;
            }
        }

        if (bossBase)
        {
            // Pins the base to world x 0 every frame, so it stays still horizontally while the
            // boss sways. Its y and z are left unchanged.
            bossBase.transform.position = new Vector3(0, bossBase.transform.position.y, bossBase.transform.position.z);
        }

        // This runs after the state update, even while inactive. It fires only once, since it
        // moves attackPhase to PhaseTwo.
        if (healthCount <= healthCountToChangePhase && attackPhase == AttackPhase.PhaseOne)
        {
            // Clamps extra damage so phase two always starts at the threshold. With a threshold of
            // 50, a hit that leaves 47 resets health to 50.
            healthCount = healthCountToChangePhase;
            attackPhase = AttackPhase.PhaseTwo;
            bossState = BossState.ChangePhase;
            canTakeDamage = false;

            // With acumulatedTime at 0 the sine term gives 0.5, so phase two's sway starts from
            // rest in the middle of the x range.
            acumulatedTime = 0;
            moveSpeed = 0;

            ResetChangePhaseOrDieTimes();
            ResetChangePhaseTimes();
            // setAttackPhase is false, so the animator's Phase stays 1 until the next call sets it
            // to 2.
            UpdateAnimatorParams(true, false, false, false, false);

            // Removes any phase-one attack still on screen and stops its sound.
            DestroyAttackInstance();

            if (explosionMakerPrefab)
            {
                explosionMakerInstance = Instantiate(explosionMakerPrefab, transform.position, Quaternion.identity);
                explosionMakerInstance.transform.SetParent(transform);
            }
        }
    }

    void StateArrive()
    {
        if (timeLeftBeforeArrive > 0.0f)
        {
            timeLeftBeforeArrive -= Time.deltaTime;

            return;
        }

        // The fade finishes only when all three channels reach 1, which MoveTowards lands on
        // exactly.
        if (currentColor == targetColor)
        {
            if (timeLeftAfterArrive > 0.0f)
            {
                timeLeftAfterArrive -= Time.deltaTime;

                return;
            }

            bossState = BossState.Move;
            canTakeDamage = true;

            ResetMoveTimes();
            UpdateAnimatorParams(true, false, false, false);

            return;
        }
        else
        {
            if (arriveTimeLeft > 0.0f)
            {
                arriveTimeLeft -= Time.deltaTime;
            }

            // Each channel climbs by deltaTime/arriveTime, so the fade takes about arriveTime
            // seconds. With arriveTime 0 the step is infinite and the colour jumps to white in one
            // frame.
            currentColor = new Color(Mathf.MoveTowards(currentColor.r, 1.0f, Time.deltaTime / arriveTime),
                                    Mathf.MoveTowards(currentColor.g, 1.0f, Time.deltaTime / arriveTime),
                                    Mathf.MoveTowards(currentColor.b, 1.0f, Time.deltaTime / arriveTime));

            foreach (SpriteRenderer spriteRenderer in bossBaseRenderers)
            {
                if (spriteRenderer)
                {
                    spriteRenderer.color = currentColor;
                }
            }

            if (spriteRenderer)
            {
                spriteRenderer.color = currentColor;
            }
        }
    }

    private void StateMove()
    {
        if (timeLeftBeforeMove > 0.0f)
        {
            timeLeftBeforeMove -= Time.deltaTime;

            return;
        }

        if (moveTimeLeft > 0.0f)
        {
            moveTimeLeft -= Time.deltaTime;

            // The phase advances with last frame's speed, then the speed ramps by 3 per second
            // toward maxMoveSpeed, so each Move eases in from zero.
            acumulatedTime += moveSpeed * Time.deltaTime;
            moveSpeed = Mathf.MoveTowards(moveSpeed, maxMoveSpeed, 3.0f * Time.deltaTime);

            // (sin + 1) / 2 maps the sine to the range 0 to 1, so x swings between posX1 and
            // posX2.
            transform.position = new Vector3(Mathf.Lerp(posX1, posX2, (Mathf.Sin(acumulatedTime) + 1) / 2), transform.position.y, transform.position.z);

            if (attackPhase == AttackPhase.PhaseTwo)
            {
                // Y runs at twice the frequency of x, so over one x cycle the boss traces a
                // figure-eight.
                transform.position = new Vector3(transform.position.x, Mathf.Lerp(posY1, posY2, ((Mathf.Sin(acumulatedTime * 2.0f) + 1) / 2)), transform.position.z);
            }
        }
        else
        {
            if (timeLeftAfterMove > 0.0f)
            {
                timeLeftAfterMove -= Time.deltaTime;

                return;
            }

            // Phase one waits in Charge, while phase two goes straight to Attack.
            if (attackPhase == AttackPhase.PhaseOne)
            {
                bossState = BossState.Charge;
                moveSpeed = 0.0f;

                ResetChargeTimes();
            }
            else if (attackPhase == AttackPhase.PhaseTwo)
            {
                bossState = BossState.Attack;
                moveSpeed = 0.0f;

                ResetAttackTimes();
            }

            UpdateAnimatorParams(true, false, false, false);
        }
    }

    void StateCharge()
    {
        if (timeLeftBeforeCharge > 0.0f)
        {
            timeLeftBeforeCharge -= Time.deltaTime;

            return;
        }

        // Once the wait is over, this keeps setting the charging flags every frame. The method
        // never changes bossState itself.
        UpdateAnimatorParams(false, true, false, false);
    }

    void StateAttack()
    {
        if (timeLeftBeforeAttack > 0.0f)
        {
            timeLeftBeforeAttack -= Time.deltaTime;
        }
        else
        {
            if (attackTimeLeft > 0.0f)
            {
                attackTimeLeft -= Time.deltaTime;

                // In phase one the camera shakes for the whole attack time. In phase two the
                // attacking animation flags are set instead.
                if (attackPhase == AttackPhase.PhaseOne)
                {
                    CameraFollow.Shake(0.15f);
                }
                else if (attackPhase == AttackPhase.PhaseTwo)
                {
                    UpdateAnimatorParams(false, false, true, false);
                }
            }
            else
            {
                // After the attack time ends, the idle flags and the guarded cleanup run on every
                // frame of the after-wait, and then the boss returns to Move.
                UpdateAnimatorParams(true, false, false, false);

                if (attackInstance)
                {
                    DestroyAttackInstance();
                }

                if (timeLeftAfterAttack > 0.0f)
                {
                    timeLeftAfterAttack -= Time.deltaTime;
                }
                else
                {
                    bossState = BossState.Move;

                    ResetMoveTimes();
                }
            }
        }
    }

    void StateChangePhase()
    {
        if (timeLeftBeforeChangePhase > 0.0f)
        {
            timeLeftBeforeChangePhase -= Time.deltaTime;

            return;
        }

        // Both conditions must hold: the boss is back at the start position and the shared shake
        // timer has expired.
        if (transform.position == startPosition && timeLeftBeforeChangePhaseOrDie <= 0.0f)
        {
            if (timeLeftAfterChangePhase > 0.0f)
            {
                timeLeftAfterChangePhase -= Time.deltaTime;

                return;
            }

            bossState = BossState.Move;
            canTakeDamage = true;

            ResetMoveTimes();
            UpdateBossHud();
        }
        else
        {
            // The shake and the return run together. The shake timer holds the boss here even if
            // it reaches the start early.
            if (timeLeftBeforeChangePhaseOrDie > 0.0f)
            {
                timeLeftBeforeChangePhaseOrDie -= Time.deltaTime;
            }

            transform.position = Vector3.MoveTowards(transform.position, startPosition, maxMoveSpeed * Time.deltaTime);

            CameraFollow.Shake(0.25f);

            // This block runs on the single frame when the conditions first hold. Later frames
            // take the branch above.
            if (transform.position == startPosition && timeLeftBeforeChangePhaseOrDie <= 0.0f)
            {
                if (explosionMakerInstance)
                {
                    Destroy(explosionMakerInstance.gameObject);
                }

                // Invoke finds the method by its name string, so renaming
                // TriggerChangePhaseAnimation breaks this without a compile error. It fires at
                // half the after-wait: with timeAfterChangePhase 2, the animation starts at about
                // 1 s and Move resumes at about 2 s.
                Invoke("TriggerChangePhaseAnimation", timeLeftAfterChangePhase / 2.0f);
            }
        }
    }

    void StateDie()
    {
        if (timeLeftBeforeChangePhaseOrDie > 0.0f)
        {
            timeLeftBeforeChangePhaseOrDie -= Time.deltaTime;
        }

        transform.position = Vector3.MoveTowards(transform.position, startPosition, maxMoveSpeed * Time.deltaTime);

        CameraFollow.Shake(0.25f);
        // The base is detached before the boss is destroyed, because destroying a parent also
        // destroys its children.
        if (transform.position == startPosition && timeLeftBeforeChangePhaseOrDie <= 0.0f)
        {
            if (bossBase)
            {
                bossBase.transform.SetParent(null);
            }
            Destroy(gameObject);
        }
    }

    void ResetArriveTimes()
    {
        timeLeftBeforeArrive = timeBeforeArrive;
        arriveTimeLeft = arriveTime;
        timeLeftAfterArrive = timeAfterArrive;
    }

    void ResetMoveTimes()
    {
        timeLeftBeforeMove = timeBeforeMove;
        moveTimeLeft = moveTime;
        timeLeftAfterMove = timeAfterMove;
    }

    void ResetChargeTimes()
    {
        timeLeftBeforeCharge = timeBeforeCharge;
    }

    void ResetAttackTimes()
    {
        timeLeftBeforeAttack = timeBeforeAttack;
        attackTimeLeft = attackTime;
        timeLeftAfterAttack = timeAfterAttack;
    }

    private void ResetChangePhaseTimes()
    {
        timeLeftBeforeChangePhase = timeBeforeChangePhase;
        timeLeftAfterChangePhase = timeAfterChangePhase;
    }

    private void ResetChangePhaseOrDieTimes()
    {
        timeLeftBeforeChangePhaseOrDie = timeBeforeChangePhaseOrDie;
    }

    /// <summary>
    /// Parameter names must match those in the animator controller. Phase receives the enum value,
    /// 1 or 2.
    /// </summary>
    void UpdateAnimatorParams(bool isIdle, bool isCharging, bool isAttacking, bool isChangingPhase, bool setAttackPhase = true)
    {
        if (animator)
        {
            if (setAttackPhase)
            {
                animator.SetInteger("Phase", (int)attackPhase);
            }

            animator.SetBool("Idle", isIdle);
            animator.SetBool("Charging", isCharging);
            animator.SetBool("Attacking", isAttacking);
            animator.SetBool("Changing Phase", isChangingPhase);
        }
    }

    /// <summary>
    /// Target of the delayed Invoke in StateChangePhase.
    /// </summary>
    private void TriggerChangePhaseAnimation()
    {
        UpdateAnimatorParams(false, false, false, true);
    }

    /// <summary>
    /// Enters Attack with fresh timers. In phase one it also spawns the attack object at the boss's
    /// x and a fixed y of -3.5.
    /// </summary>
    private void Attack()
    {
        bossState = BossState.Attack;

        ResetAttackTimes();
        UpdateAnimatorParams(false, false, true, false);

        if (attackPrefab && attackPhase == AttackPhase.PhaseOne)
        {
            attackInstance = Instantiate(attackPrefab, new Vector3(transform.position.x, -3.5f, transform.position.z), Quaternion.identity);

            if (audioSourceAttackPhase01Sound && Sound.soundsEnabled)
            {
                audioSourceAttackPhase01Sound.Play();
            }
        }
    }

    private void Shoot()
    {
        if (enemyBulletPrefab && bulletSpawnPosition1 && bulletSpawnPosition2)
        {
            if (Player.instance)
            {
                targetPosition = Player.instance.transform.position;

                // A crouched player is aimed at one unit lower.
                if (Player.instance.crouched)
                {
                    targetPosition += Vector2.down;
                }
            }

            // The direction is taken from the first spawn point and reused for the second, so both
            // bullets fly parallel rather than converging.
            Vector2 directionToTarget = (targetPosition - (Vector2)bulletSpawnPosition1.position).normalized;

            EnemyBullet enemyBulletInstance1 = Instantiate(enemyBulletPrefab, bulletSpawnPosition1.position, Quaternion.identity);
            enemyBulletInstance1.SetBulletDirection(directionToTarget);

            EnemyBullet enemyBulletInstance2 = Instantiate(enemyBulletPrefab, bulletSpawnPosition2.position, Quaternion.identity);
            enemyBulletInstance2.SetBulletDirection(directionToTarget);

            if (audioSourceAttackPhase02Sound && Sound.soundsEnabled)
            {
                audioSourceAttackPhase02Sound.Play();
            }
        }
    }

    /// <summary>
    /// Also stops the phase-one attack sound that Attack started.
    /// </summary>
    private void DestroyAttackInstance()
    {
        if (attackInstance)
        {
            Destroy(attackInstance);
        }

        if (audioSourceAttackPhase01Sound && audioSourceAttackPhase01Sound.isPlaying)
        {
            audioSourceAttackPhase01Sound.Stop();
        }
    }

    public override void Hit(int damage)
    {
        // Damage is ignored during the phase change and while dying, when canTakeDamage is false.
        if (isActive && canTakeDamage)
        {
            base.Hit(damage);

            UpdateBossHud();
        }
    }

    /// <summary>
    /// Like ChangePhase, StateDie returns the boss to startPosition while shaking for at least
    /// timeBeforeChangePhaseOrDie seconds, and only then destroys it.
    /// </summary>
    public override void Die()
    {
        bossState = BossState.Die;

        canTakeDamage = false;
        UpdateAnimatorParams(true, false, false, false);

        ResetChangePhaseOrDieTimes();

        if (explosionMakerPrefab)
        {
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

    /// <summary>
    /// Each phase shows as its own full bar. With max 100 and threshold 40, health 70 in phase one
    /// shows 30 of 60, and phase two shows health out of 40.
    /// </summary>
    private void UpdateBossHud()
    {
        if (HudController.instance)
        {
            if (attackPhase == AttackPhase.PhaseOne)
            {
                HudController.instance.SetBossHealth(healthCount - healthCountToChangePhase, maxHealthCount - healthCountToChangePhase);
            }
            else if (attackPhase == AttackPhase.PhaseTwo)
            {
                HudController.instance.SetBossHealth(healthCount, healthCountToChangePhase);
            }
        }
    }

    private void OnDestroy()
    {
        // A scene unload destroys the boss too; only its own death completes the level.
        if (bossState != BossState.Die)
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
