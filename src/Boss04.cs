/*
 * A two-phase boss that alternates between the sides of the arena. It rises at one side, fires a
 * laser that lights a row of flames, waits, sinks below the water, flips to face the other way and
 * rises at the opposite side. Update runs this state machine only while isActive, but it checks
 * health on every frame: when health reaches the phase threshold, it forces a slow ChangePhase
 * descent with damage off, then resumes with phase-two health on the HUD. Die makes the boss sink,
 * and only the destruction at the end of that sink completes the level in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss04 : Boss
{
    [Header("State Machine Settings")]
    public AttackPhase attackPhase;

    public enum AttackPhase
    {
        PhaseOne,
        PhaseTwo
    }
    
    /// <summary>
    /// The first appearance rises on the right side, then the sides alternate through Hide/Show.
    /// </summary>
    public BossState bossState = BossState.ShowRight;
    
    public enum BossState
    {
        AttackLeft,
        AttackRight,
        PosAttackLeft,
        PosAttackRight,
        HideLeft,
        HideRight,
        ShowLeft,
        ShowRight,
        ChangePhaseLeft,
        ChangePhaseRight,
        Die
    }
    
    [Header("Movement Settings")]
    public float moveSpeed = 10f;
    
    [Header("Attack Positions")]
    public Vector3 targetPositionAttackLeft1 = new Vector3(-11f, 2f, 0f);
    public Vector3 targetPositionAttackLeft2 = new Vector3(-11f, 2f, 0f);
    public Vector3 targetPositionAttackRight1 = new Vector3(11f, 2f, 0f);
    public Vector3 targetPositionAttackRight2 = new Vector3(11f, 2f, 0f);
    
    [Header("Hide Positions")]
    public Vector3 targetPositionHideLeft = new Vector3(-11f, -10f, 0f);
    public Vector3 targetPositionHideRight = new Vector3(11f, -10f, 0f);
    
    [Header("Attack Time")]
    public float attackTime = 2f;
    
    [Header("Attack Time (Phase Two)")]
    public float attackTimeInterval = 1f;

    [Header("Pos-attack Time")]
    public float posAttackTime = 2f;

    [Header("Hide Time")]
    public float hideTime = 2f;

    [Header("Laser Impact Settings")]
    public GameObject laserImpactPrefab;
    
    /// <summary>
    /// Per-state countdowns in seconds. Each one is reloaded from its matching setting when its
    /// state is entered.
    /// </summary>
    public float attackTimeLeft, posAttackTimeLeft, hideTimeLeft;

    [Header("Flames")]
    public List<Flame> flames1 = new List<Flame>();
    public List<Flame> flames2 = new List<Flame>();
    public List<Flame> flames3 = new List<Flame>();

    [Header("Laser Settings")]
    public Animator laserAnimator;
    public AudioSource audioSourceAttackSound;
    
    [Header("Pilot Settings")]
    public Animator pilotAnimator;
    
    [Header("Explosion Maker")]
    public ExplosionMaker explosionMakerPrefab;
    private ExplosionMaker explosionMakerInstance;
    
    [Header("Explosion Maker (Fragments)")]
    public ExplosionMaker explosionMakerFragmentsPrefab;
    private ExplosionMaker explosionMakerFragmentsInstance;
    
    [Header("Water Effect Settings")]
    public GameObject waterEffectPrefab;
    private GameObject waterEffectInstance;
    /// <summary>
    /// Written by Boss04Body: it holds that body's transform while the body is above the water line
    /// and is null while the body is under it. The water effect follows its x.
    /// </summary>
    public static Transform waterEffectPosition;
    
    private Animator animator;
    /// <summary>
    /// Used only in phase two. 0 means the first shot of the current attack has not been fired yet.
    /// </summary>
    private int attackCount = 0;
    
    /// <summary>
    /// Scratch positions shared by the movement states. They are rebuilt on every frame and never
    /// read across frames.
    /// </summary>
    private Vector3 currentPosition;
    private Vector3 targetPosition;

    public override void Start()
    {
        base.Start();

        animator = GetComponent<Animator>();

        if (HudController.instance)
        {
            HudController.instance.SetBossPortraitAndName(4);
        }
        
        canTakeDamage = true;
    }
    
    /// <summary>
    /// The state switch passes side-specific data: the left side attacks flame section 1 and the
    /// right side section 3. Hiding on the left leads to showing on the right, and the reverse.
    /// </summary>
    public override void Update()
    {
        if (isActive)
        {
            switch (bossState)
            {
                case BossState.AttackLeft:
                    StateAttack(BossState.PosAttackLeft, targetPositionAttackLeft2, 1);
                    break;
                case BossState.AttackRight:
                    StateAttack(BossState.PosAttackRight, targetPositionAttackRight2, 3);
                    break;
                case BossState.PosAttackLeft:
                    StatePosAttack(BossState.HideLeft);
                    break;
                case BossState.PosAttackRight:
                    StatePosAttack(BossState.HideRight);
                    break;
                case BossState.HideLeft:
                    StateHide(BossState.ShowRight, targetPositionHideLeft, -1f);
                    break;
                case BossState.HideRight:
                    StateHide(BossState.ShowLeft, targetPositionHideRight, 1f);
                    break;
                case BossState.ShowLeft:
                    StateShow(BossState.AttackLeft, targetPositionAttackLeft1);
                    break;
                case BossState.ShowRight:
                    StateShow(BossState.AttackRight, targetPositionAttackRight1);
                    break;
                case BossState.ChangePhaseLeft:
                    StateChangePhase(BossState.ShowRight, targetPositionHideLeft, -1f);
                    break;
                case BossState.ChangePhaseRight:
                    StateChangePhase(BossState.ShowLeft, targetPositionHideRight, 1f);
                    break;
                case BossState.Die:
                    StateDie();
                    break;
            }
        }

        // This runs even while the boss is inactive. Clamping health to the threshold makes phase
        // two start full, even if the hit overshot. For example, with a threshold of 40 and health
        // at 35, health becomes 40.
        if (healthCount <= healthCountToChangePhase && attackPhase == AttackPhase.PhaseOne)
        {
            healthCount = healthCountToChangePhase;
            
            attackPhase = AttackPhase.PhaseTwo;
            // The side is chosen from the current x, so the descent happens where the boss is.
            // hideTimeLeft is reloaded because the ChangePhase states reuse the hide countdown.
            bossState = transform.position.x < 0f ? BossState.ChangePhaseLeft : BossState.ChangePhaseRight;
            canTakeDamage = false;

            hideTimeLeft = hideTime;
            
            if (waterEffectInstance)
            {
                Destroy(waterEffectInstance.gameObject);
            }

            // The explosion is parented to the boss so it moves with the descent. StateChangePhase
            // destroys it once the boss reaches the bottom.
            if (explosionMakerPrefab)
            {
                explosionMakerInstance = Instantiate(explosionMakerPrefab, transform.position, Quaternion.identity);
                explosionMakerInstance.transform.SetParent(transform);
            }
        }
    }

    /// <summary>
    /// Phase one fires once when the timer expires and goes straight to PosAttack. In phase two,
    /// the first expiry fires the side's section and waits attackTimeInterval. Later frames move
    /// the boss to targetPositionAttack, where arrival restarts the interval. On the next expiry,
    /// with the boss in place, it fires section 2 and resets attackCount for the next cycle.
    /// </summary>
    void StateAttack(BossState nextBossState, Vector3 targetPositionAttack, int attackSection)
    {
        if (attackTimeLeft > 0f)
        {
            attackTimeLeft -= Time.deltaTime;
        }
        else
        {
            switch (attackPhase)
            {
                case AttackPhase.PhaseOne:
                    bossState = nextBossState;
                    posAttackTimeLeft = posAttackTime;
                    
                    Attack(attackSection);
                    
                    break;
                case AttackPhase.PhaseTwo:
                    if (attackCount == 0)
                    {
                        attackCount++;
                        
                        Attack(attackSection);

                        attackTimeLeft = attackTimeInterval;
                    }
                    else
                    {
                        if (transform.position == targetPositionAttack)
                        {
                            attackCount = 0;
                            
                            Attack(2);
                            
                            bossState = nextBossState;
                            posAttackTimeLeft = posAttackTime;
                        }
                        else
                        {
                            transform.position = Vector3.MoveTowards(transform.position, targetPositionAttack,
                                moveSpeed * Time.deltaTime);
                            
                            if (transform.position == targetPositionAttack)
                            {
                                attackTimeLeft = attackTimeInterval;
                            }
                        }
                    }
                    
                    break;
            }
        }
        
        // Keeps the water effect at the surface (y = -7) under the body's x. This is skipped while
        // the body is under water, because the reference is then null.
        if (waterEffectInstance && waterEffectPosition)
        {
            waterEffectInstance.transform.position =
                new Vector3(waterEffectPosition.position.x, -7f, 0f);
        }
    }

    /// <summary>
    /// After posAttackTime the water effect is removed before the boss sinks, so it is not left
    /// hovering over an empty spot.
    /// </summary>
    void StatePosAttack(BossState nextBossState)
    {
        if (posAttackTimeLeft > 0f)
        {
            posAttackTimeLeft -= Time.deltaTime;
        }
        else
        {
            bossState = nextBossState;
            hideTimeLeft = hideTime;
            
            if (waterEffectInstance)
            {
                Destroy(waterEffectInstance.gameObject);
            }
        }
        
        if (waterEffectInstance && waterEffectPosition)
        {
            waterEffectInstance.transform.position =
                new Vector3(waterEffectPosition.position.x, -7f, 0f);
        }
    }

    void StateHide(BossState nextBossState, Vector3 targetPositionHide, float nextLocalScaleX)
    {
        // x is snapped straight to the hide point, so only y and z travel.
        currentPosition = new Vector3(targetPositionHide.x, transform.position.y, transform.position.z);
        targetPosition = targetPositionHide;
        
        transform.position = Vector3.MoveTowards(currentPosition, targetPosition, moveSpeed * Time.deltaTime);
        
        // The comparison uses the position from before this frame's move, so the countdown starts
        // on the frame after the boss arrives.
        if (currentPosition == targetPosition)
        {
            if (hideTimeLeft > 0f)
            {
                hideTimeLeft -= Time.deltaTime;
            }
            else
            {
                bossState = nextBossState;
                
                // Flipping localScale x to ±1 turns the boss to face the other side before it
                // rises there.
                transform.localScale = new Vector3(nextLocalScaleX, 1f, 1f);
            }
        }
    }

    void StateShow(BossState nextBossState, Vector3 targetPositionAttack)
    {
        // Same snap-then-rise pattern as StateHide. Here arrival starts the attack countdown at
        // once.
        currentPosition = new Vector3(targetPositionAttack.x, transform.position.y, transform.position.z);
        targetPosition = targetPositionAttack;
        
        transform.position = Vector3.MoveTowards(currentPosition, targetPosition, moveSpeed * Time.deltaTime);
        
        if (currentPosition == targetPosition)
        {
            bossState = nextBossState;
            attackTimeLeft = attackTime;

            if (waterEffectPrefab)
            {
                // The effect spawns at (0, 10, 0). StateAttack then moves it to the surface when a
                // body transform is available.
                waterEffectInstance = Instantiate(waterEffectPrefab,
                    new Vector3(0f, 10f, 0f), Quaternion.identity);
            }
        }
    }

    void StateChangePhase(BossState nextBossState, Vector3 targetPositionHide, float nextLocalScaleX)
    {
        currentPosition = new Vector3(targetPositionHide.x, transform.position.y, transform.position.z);
        targetPosition = targetPositionHide;
        
        // The descent runs at a quarter of moveSpeed. For example, at 10 units/s it travels 2.5
        // units/s, with the camera shaking on every moving frame.
        transform.position = Vector3.MoveTowards(currentPosition, targetPosition, (moveSpeed / 4f) * Time.deltaTime);
        
        if (currentPosition == targetPosition)
        {
            if (hideTimeLeft > 0f)
            {
                hideTimeLeft -= Time.deltaTime;
            }
            else
            {
                bossState = nextBossState;

                // Damage is re-enabled only here, after the hide countdown has ended, so the boss
                // cannot be hurt during the whole phase change.
                canTakeDamage = true;
                
                transform.localScale = new Vector3(nextLocalScaleX, 1f, 1f);
                
                if (pilotAnimator)
                {
                    pilotAnimator.SetTrigger("Phase 02");
                }
                
                // attackPhase is already PhaseTwo at this point, so the HUD switches to the
                // phase-two scale.
                UpdateBossHud();
            }
            
            if (explosionMakerInstance)
            {
                Destroy(explosionMakerInstance.gameObject);
                return;
            }
        }
        else
        {
            if (CameraFollow.instance)
            {
                CameraFollow.Shake(0.25f);
            }
        }
    }
    
    /// <summary>
    /// The boss sinks straight down to the left hide depth from wherever it is, with its x kept.
    /// Destroying it on arrival triggers OnDestroy while bossState is still Die.
    /// </summary>
    void StateDie()
    {
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, targetPositionHideLeft.y, transform.position.z), (moveSpeed / 4f) * Time.deltaTime);
        
        CameraFollow.Shake(0.25f);
        
        if (transform.position == new Vector3(transform.position.x, targetPositionHideLeft.y, transform.position.z))
        {
            Destroy(this.gameObject);
        }
    }

    public void Activate()
    {
        isActive = true;

        if (HudController.instance)
        {
            HudController.instance.SetBossHealth(healthCount, maxHealthCount);
        }
    }

    /// <summary>
    /// Animation and sound play for any section, but the impact and flames need exactly five
    /// entries in the chosen list. The middle entry gets 0.2, its neighbours 0.4 and the ends 0.6,
    /// symmetric around the centre.
    /// </summary>
    void Attack(int attackSection)
    {
        if (animator)
        {
            animator.SetTrigger("Attack");
        }
        
        if (laserAnimator)
        {
            laserAnimator.SetTrigger("Attack");
        }

        if (audioSourceAttackSound)
        {
            audioSourceAttackSound.Play();
        }
        
        if (attackSection == 1 && flames1.Count == 5)
        {
            if (laserImpactPrefab)
            {
                // The impact spawns half a unit above the middle flame of the row.
                Instantiate(laserImpactPrefab, flames1[2].transform.position + (Vector3.up * 0.5f), Quaternion.identity);
            }
            
            flames1[0].TurnOn(0.6f);
            flames1[1].TurnOn(0.4f);
            flames1[2].TurnOn(0.2f);
            flames1[3].TurnOn(0.4f);
            flames1[4].TurnOn(0.6f);
        }
        else if (attackSection == 2 && flames2.Count == 5)
        {
            if (laserImpactPrefab)
            {
                Instantiate(laserImpactPrefab, flames2[2].transform.position + (Vector3.up * 0.5f), Quaternion.identity);
            }
            
            flames2[0].TurnOn(0.6f);
            flames2[1].TurnOn(0.4f);
            flames2[2].TurnOn(0.2f);
            flames2[3].TurnOn(0.4f);
            flames2[4].TurnOn(0.6f);
        }
        else if (attackSection == 3 && flames3.Count == 5)
        {
            if (laserImpactPrefab)
            {
                Instantiate(laserImpactPrefab, flames3[2].transform.position + (Vector3.up * 0.5f), Quaternion.identity);
            }
            
            flames3[0].TurnOn(0.6f);
            flames3[1].TurnOn(0.4f);
            flames3[2].TurnOn(0.2f);
            flames3[3].TurnOn(0.4f);
            flames3[4].TurnOn(0.6f);
        }
    }

    public override void Hit(int damage)
    {
        // Hits are ignored while the boss is inactive, during the phase change and after death.
        if (!isActive || !canTakeDamage) return;
        
        base.Hit(damage);
        
        UpdateBossHud();
    }

    /// <summary>
    /// Damage is turned off and the water effect removed, and both explosion makers are parented to
    /// the boss so they sink with it. The state change only takes effect once Update runs while
    /// isActive.
    /// </summary>
    public override void Die()
    {
        bossState = BossState.Die;

        canTakeDamage = false;
        
        if (waterEffectInstance)
        {
            Destroy(waterEffectInstance.gameObject);
        }
        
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
    /// Each phase has its own full health bar. Example with max 100 and threshold 40: phase one at
    /// health 70 shows 30/60, and phase two at health 25 shows 25/40.
    /// </summary>
    void UpdateBossHud()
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

    /// <summary>
    /// Only the destruction from StateDie marks the level as completed, not a scene unload.
    /// </summary>
    void OnDestroy()
    {
        if (bossState != BossState.Die)
        {
            return;
        }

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
