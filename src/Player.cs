/*
 * Drives the player character: each frame Update reads keyboard, axis and mapped input and turns
 * it into a velocity with gravity, ice and conveyor handling. It passes the displacement to the
 * required Controller2D, whose collision flags then decide landing, crouching, wall stops and the
 * end of damage knockback. Shooting, grenades, damage, death and pickups run off that loop and the
 * 2D trigger callbacks. Lives, health, weapon, ammo, grenades and companion are static, so they
 * carry across scene loads. Start rebuilds them, from restart data when the static restarting flag
 * is set, pushes them to the HUD and saves a restart snapshot on fresh loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Globalization;

/// <summary>
/// Start fetches Controller2D with GetComponent, and this attribute makes Unity keep one on the
/// same GameObject, so every controller.Move call has a target.
/// </summary>
[RequireComponent(typeof(Controller2D))]
public class Player : MonoBehaviour
{
    /// <summary>
    /// Cleared by Die. Update then switches to its dead branch, which only falls under gravity, and
    /// Hit, Hit2 and Die ignore later calls.
    /// </summary>
    public bool isAlive = true;
    /// <summary>
    /// While true, spawn offsets are not mirrored with flipX, hits do not turn the player, the body
    /// collider stays on at death, and a normal death spawns the explosion and death prefabs
    /// instead of recoil.
    /// </summary>
    public bool onBike = false;

    /// <summary>
    /// moveSpeed is the walking speed set by CalculateVelocity and also the target that iceSpeed
    /// eases toward on ice.
    /// </summary>
    [Header("Movement Control")]
    public float moveSpeed = 7.5f;
    /// <summary>
    /// Magnitude of the belt push in units per second. OnTriggerEnter2D rewrites its sign to the
    /// belt direction, and Update copies it into velocityEsteira while grounded on a belt.
    /// </summary>
    public float esteiraSpeed = 6f;
    /// <summary>
    /// Rate, in units per second each second, at which iceSpeed approaches its target. With
    /// moveSpeed 7.5 and inertia 5, going from rest to full speed on ice takes 1.5 seconds.
    /// </summary>
    public float iceInertia = 5f;

    /// <summary>
    /// Start derives gravity and both jump speeds from these. With height 4 and apex time 0.4,
    /// gravity = -(2*4)/0.16 = -50, maxJumpVelocity = 50*0.4 = 20 and minJumpVelocity =
    /// sqrt(2*50*1) = 10.
    /// </summary>
    [Header("Jump & Fall Control")]
    public float maxJumpHeight = 4;
    public float minJumpHeight = 1;
    public float timeToJumpApex = .4f;
    /// <summary>
    /// Negative cap on velocity.y. Once a fall reaches it, MoveVertically pins velocity.y there
    /// instead of adding more gravity.
    /// </summary>
    public float maxFallSpeed = -62.5f;
    /// <summary>
    /// Seconds of protection after landing from a knockback. Hit and Hit2 ignore contacts while
    /// recovering is set.
    /// </summary>
    public float timeToRecover = 2f;
    /// <summary>
    /// Knockback velocity used by Hit and by a normal death on foot. Only the sign of x is changed
    /// afterwards, so these magnitudes are the recoil speeds.
    /// </summary>
    public Vector3 damageRecoil = new Vector3(10, 12, 0);

    /// <summary>
    /// Shots per second. Start turns it into timeBetweenShots, 0.25 seconds at the default of 4.
    /// </summary>
    [Header("Bullet Control")]
    public int bulletFireRate = 4;
    /// <summary>
    /// Gate for both bullets and grenades, switched by ShootOn and ShootOff.
    /// </summary>
    bool canShoot = true;

    /// <summary>
    /// Grenades per second. Start turns it into timeBetweenGrenades, 1 second at the default.
    /// </summary>
    [Header("Grenade Control")]
    public int grenadeFireRate = 1;
    /// <summary>
    /// A shock-trap contact sets this false so that the next Hit skips the hurt sound, because the
    /// trap plays its own sound. Hit then sets it true again.
    /// </summary>
    bool playHurtFx = true;

    /// <summary>
    /// Read in Start to choose between loading restart data and applying the fresh-level rules.
    /// Start clears it at the end, so it affects one Start only.
    /// </summary>
    public static bool restarting = false;

    [HideInInspector]
    public bool flipX = false;
    /// <summary>
    /// Static push direction that can be set before Hit is called. Hit uses only the sign of its x
    /// and then zeroes it, so each value applies to one hit.
    /// </summary>
    public static Vector2 hitDirection;
    public bool crouched = false;
    public bool grounded = false;
    /// <summary>
    /// True while inside a Suspend trigger. It prevents crouching.
    /// </summary>
    public bool suspended = false;
    /// <summary>
    /// Raised by the first belt entered and lowered when the last overlapping belt is left.
    /// </summary>
    public bool onEsteira = false;
    // Counts the belts overlapped now, so leaving one of two adjacent belts keeps the player on the other.
    int esteiraCount;
    /// <summary>
    /// Only x is written, so y and z stay zero and adding this to velocity pushes sideways only.
    /// </summary>
    Vector3 velocityEsteira;
    public bool onIce = false;
    /// <summary>
    /// Horizontal speed used instead of velocity.x while onIce. It is seeded from velocity.x when
    /// the player enters ice, eased by input only while grounded, and zeroed by wall contact.
    /// </summary>
    private float iceSpeed;
    [HideInInspector]
    public bool fallThroughPlatform = false;
    float resetFallControllTimeLeft;
    /// <summary>
    /// Derived in Start and negative. MoveVertically adds half of gravity * deltaTime on each of
    /// its two calls per frame.
    /// </summary>
    float gravity;
    float maxJumpVelocity;
    float minJumpVelocity;
    /// <summary>
    /// velocity is in units per second. Update multiplies it by deltaTime before Controller2D.Move,
    /// and hits, deaths and boss contact overwrite it directly.
    /// </summary>
    [HideInInspector]
    public Vector3 velocity;
    [HideInInspector]
    public Controller2D controller;
    /// <summary>
    /// Its x multiplies moveSpeed, so analog axis values give partial speed. Its y is only tested
    /// for being below zero, which means crouch.
    /// </summary>
    Vector2 directionalInput;

    /// <summary>
    /// takingDamage lasts from a surviving hit until the next ground contact. While it is set,
    /// input is zeroed, velocity.x keeps the recoil, and firing, grenades and jumps are blocked.
    /// </summary>
    [Header("Damage Control")]
    public bool takingDamage = false;
    /// <summary>
    /// Starts when a knockback lands and lasts timeToRecover seconds, counted down in Update.
    /// </summary>
    public bool recovering = false;
    float recoverTimeLeft = 0f;
    /// <summary>
    /// Start destroys its GameObject when the scene has no Enemy05. Update mirrors its local x to
    /// the facing side, and Die disables it.
    /// </summary>
    [Header("Weapon Hitbox")]
    public BoxCollider2D weaponCollider;

    /// <summary>
    /// Lives are static and carry over between scenes. Start refills them to maxLifeCount only when
    /// they have reached zero, and that also zeroes the score.
    /// </summary>
    [Header("Life Control")]
    public static int maxLifeCount = 3;
    public static int lifeCount;
    public static int lifeCountRestart;

    /// <summary>
    /// Health is static. Hit removes 1, Hit2 removes 2 (floored at 0), and a HealthBox adds 2 up to
    /// maxHealthCount.
    /// </summary>
    [Header("Health Control")]
    public static int maxHealthCount = 8;
    public static int healthCount;
    public static int healthCountRestart;

    /// <summary>
    /// Used only by Die. The explosion and death prefabs serve a normal death on the bike, the
    /// material serves LaserCannon, and the gun prefab is thrown on a normal death on foot.
    /// </summary>
    [Header("Death Settings")]
    public ExplosionMaker explosionMakerPrefab;
    public GameObject deathPrefab;
    public Material deathMaterial;
    public FallingObjectRaycast playerGunPrefab;

    /// <summary>
    /// Overwritten in Start with 1 / bulletFireRate.
    /// </summary>
    float timeBetweenShots = 1f / 6f;
    /// <summary>
    /// Cooldown. Update counts it down only while positive and Shoot adds the interval, so a small
    /// overshoot carries into the next wait and keeps the cadence: with 0.25-second intervals, a
    /// value of -0.01 becomes 0.24.
    /// </summary>
    float timeForNextShot = 0f;

    /// <summary>
    /// Ejected casing spawned on every shot, thrown backward from the facing direction.
    /// </summary>
    public FallingObject bulletCapsulePrefab;
    /// <summary>
    /// Muzzle flashes: 02 for Ice shots, 01 for every other type.
    /// </summary>
    public GameObject bulletFire01Prefab;
    public GameObject bulletFire02Prefab;
    /// <summary>
    /// Bullet prefabs by slot: 01 for Normal, 02 for Triple and the vertical pair of
    /// TripleVertical, 03 for Ice, and 04 for the forward shot of TripleVertical.
    /// </summary>
    public PlayerBullet playerBullet01Prefab;
    public PlayerBullet playerBullet02Prefab;
    public PlayerBullet playerBullet03Prefab;
    public PlayerBullet playerBullet04Prefab;

    /// <summary>
    /// The order matches the HUD weapon index 0 to 3 that Start, the pickups and the empty-ammo
    /// fallback pass to SetActiveWeapon.
    /// </summary>
    public enum BulletType
    {
        Normal,
        Triple,
        Ice,
        TripleVertical
    }
    /// <summary>
    /// Current weapon. It is static, so it carries to the next scene until ResetPlayerStaticData
    /// returns it to Normal.
    /// </summary>
    public static BulletType bulletType = BulletType.Normal;
    public static BulletType bulletTypeRestart = BulletType.Normal;

    /// <summary>
    /// Ammo for the special weapons. Normal fire ignores it and the HUD shows -1. Each special
    /// volley uses one, and at zero or below the weapon falls back to Normal.
    /// </summary>
    [Header("Bullet Amount")]
    public static int bulletAmount = 0;
    public static int bulletAmountRestart = 0;

    /// <summary>
    /// Each Grenade pickup adds 5 and each throw uses one.
    /// </summary>
    [Header("Grenade Amount")]
    public static int grenadeAmount = 0;
    public static int grenadeAmountRestart = 0;
    /// <summary>
    /// Overwritten in Start with 1 / grenadeFireRate, and used like timeBetweenShots.
    /// </summary>
    float timeBetweenGrenades = 1f / 5f;
    float timeForNextGrenade = 0f;
    public PlayerGrenade playerGrenadePrefab;
    public GameObject grenadeLaunchSmokePrefab;

    /// <summary>
    /// Set by InstantiateCompanion and cleared by ResetPlayerStaticData. On a fresh load, Start
    /// respawns a companion of companionType when this is set.
    /// </summary>
    public static bool companionActive = false;
    public static bool companionActiveRestart = false;
    public static Companion.CompanionType companionType;
    public static Companion.CompanionType companionTypeRestart;
    /// <summary>
    /// The live companion. Unity's bool test treats a destroyed one as absent, so the checks below
    /// also skip a companion that has died.
    /// </summary>
    Companion companionInstance;
    [Header("Companion Control")]
    public Companion companionCatPrefab, companionChickenPrefab;
    /// <summary>
    /// The point the companion follows. Update eases it toward a spot beside the player, and
    /// InstantiateCompanion spawns nothing without it.
    /// </summary>
    public Transform companionTarget;
    /// <summary>
    /// Offset for the left-facing pose. Its x is negated when facing right, so the target stays on
    /// the same side relative to facing.
    /// </summary>
    public Vector3 companionTargetPosition;
    /// <summary>
    /// Same point 1.5 units lower, filled in Start and used while crouched.
    /// </summary>
    Vector3 companionTargetPositionCrouched;
    /// <summary>
    /// Set by AdjustConpanionPosition. Only y becomes non-zero, and it lowers the target under a
    /// low ceiling.
    /// </summary>
    Vector3 companionPositionOffset;
    public LayerMask companionCollisionMask;

    [Header("Info Sign Settings")]
    public InfoSignDialog infoSignDialogPrefab;
    /// <summary>
    /// At most one dialog exists. It is made on entering an Info Sign and destroyed on leaving.
    /// </summary>
    InfoSignDialog infoSignDialogInstance;

    [Header("Audio Settings")]
    public AudioSource audioSourceTrapShockSound;

    PlayerRenderer playerRenderer;

    public static Player instance;

    /// <summary>
    /// Muzzle offset for facing right, set by SetBulletSpawnPosition. Its x is negated when facing
    /// left unless onBike.
    /// </summary>
    Vector3 bulletSpawnPos;

    /// <summary>
    /// Registers the static instance in Awake, which Unity runs before any Start in the scene, so
    /// other scripts can reach the player from their own Start. It also prepares the input bindings
    /// Update reads.
    /// </summary>
    void Awake()
    {
        instance = this;
        Globals.InitializePlayerInput();
    }

    /// <summary>
    /// Order matters here: jump physics come first, then lives and health from restart data or
    /// fresh rules, then the companion, the HUD refresh and the restart snapshot.
    /// </summary>
    void Start()
    {
        controller = GetComponent<Controller2D>();
        playerRenderer = GetComponent<PlayerRenderer>();
        // These follow from h = v*v/(2g) and t = v/g. A held jump peaks at maxJumpHeight after
        // timeToJumpApex, and an early release caps upward speed at the speed that reaches
        // minJumpHeight.
        gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);
        maxJumpVelocity = Mathf.Abs(gravity) * timeToJumpApex;
        minJumpVelocity = Mathf.Sqrt(2 * Mathf.Abs(gravity) * minJumpHeight);

        if (restarting)
        {
            GameController.LoadRestartData();
        }
        else
        {
            // Zero lives means a new game, either the first load or after Die spent the last life,
            // so lives refill and the score restarts.
            if (lifeCount == 0)
            {
                lifeCount = maxLifeCount;
                GameController.score = 0;
            }
            string currentScene = SceneManager.GetActiveScene().name;
            // Health refills when empty, in Level_02, or in scenes shaped like Level_03_01, which
            // has _01 at index 8. Level_03_02 keeps its carried health. The length check keeps
            // Substring(8, 3) in range for shorter names.
            if (healthCount == 0 || currentScene == "Level_02" ||
                (currentScene.Length >= 11 && currentScene.Substring(0, 6) == "Level_" && currentScene.Substring(8, 3) == "_01")) healthCount = maxHealthCount;
        }

        // Computed here, so the interval follows the inspector rates: 4 shots per second gives
        // 0.25 seconds.
        timeBetweenShots = 1f / bulletFireRate;
        timeBetweenGrenades = 1f / grenadeFireRate;

        // The camera follows this transform when a CameraFollow exists.
        var cameraFollow = FindObjectOfType<CameraFollow>();
        if (cameraFollow) cameraFollow.targetTransform = transform;

        if (restarting)
        {
            // Respawns the companion recorded in the restart data.
            if (companionActiveRestart) InstantiateCompanion(companionTypeRestart, Companion.healthCountRestart);
        }
        else
        {
            // On a fresh load, a companion carried over from the previous scene is respawned.
            if (companionActive) InstantiateCompanion(companionType);
        }
        companionTargetPositionCrouched = companionTargetPosition + Vector3.down * 1.5f;
        // Runs every 0.25 seconds by method name, so the string has to match
        // AdjustConpanionPosition exactly.
        InvokeRepeating("AdjustConpanionPosition", 0.25f, 0.25f);

        if (HudController.instance)
        {
            HudController.instance.SetPlayerHealth(healthCount, maxHealthCount);
            // HUD index: Normal 0, Triple 1, Ice 2, TripleVertical 3.
            HudController.instance.SetActiveWeapon(bulletType == BulletType.Triple ? 1 : (bulletType == BulletType.Ice ? 2 : (bulletType == BulletType.TripleVertical ? 3 : 0)));
            // Shows the ammo count for any special weapon and -1 for Normal.
            HudController.instance.SetBulletAmount(bulletType == BulletType.Triple ? bulletAmount : (bulletType == BulletType.Ice ? bulletAmount : (bulletType == BulletType.TripleVertical ? bulletAmount : -1)));
            HudController.instance.SetGrenadeAmount(grenadeAmount);
            HudController.instance.SetLifeCount(lifeCount);
            HudController.instance.SetScore(GameController.score);
        }

        // The weapon hitbox is only kept in scenes that contain an Enemy05.
        if (weaponCollider && FindObjectsOfType<Enemy05>().Length == 0) Destroy(weaponCollider.gameObject);

        // The snapshot is taken only on fresh loads, so a restart returns to the state at level
        // entry. The flag is cleared last because both restart branches above read it.
        if (!Player.restarting) GameController.SaveRestartData();
        Player.restarting = false;
    }

    /// <summary>
    /// Does nothing while paused. When alive, it gathers input, sets velocity, moves through
    /// Controller2D, reacts to the collision flags, then handles grenades, shots, jumps and the
    /// companion target. When dead, it keeps falling until grounded or off screen. The fall-through
    /// timer ticks in both states.
    /// </summary>
    void Update()
    {
        if (Time.timeScale > 0)
        {
            if (isAlive)
            {
                // During knockback input is zeroed, so only the recoil moves the player.
                if (takingDamage)
                {
                    directionalInput = Vector2.zero;
                }
                else if (!Globals.fading)
                {
                    // Input is rebuilt each frame, and each later source is tried only if the
                    // earlier ones gave zero: arrow keys, then the Unity axes, then InputMapper.
                    // While fading, the last input stays as it was.
                    directionalInput = Vector2.zero;

                    if (!GameController.levelCompleted)
                    {
                        // Holding both arrows cancels to 0.
                        if (Input.GetKey(Globals.keyboardInput.keyArrowLeft) && !Input.GetKey(Globals.keyboardInput.keyArrowRight)) directionalInput.x = -1;
                        else if (!Input.GetKey(Globals.keyboardInput.keyArrowLeft) && Input.GetKey(Globals.keyboardInput.keyArrowRight)) directionalInput.x = 1;
                        else directionalInput.x = 0;

                        // The keys give only down (-1) or 0 vertically.
                        directionalInput.y = Input.GetKey(Globals.keyboardInput.keyArrowDown) ? -1 : 0;
                        if (directionalInput == Vector2.zero) directionalInput = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

                        if (directionalInput == Vector2.zero)
                        {
                            directionalInput = InputMapper.instance.GetDirectionalInput();
                        }
                    }
                }

                // iceSpeed eases toward plus or minus moveSpeed, or toward 0 when crouched or
                // idle. It changes only while grounded, so ice momentum is kept through jumps.
                if (onIce && grounded)
                {
                    if (directionalInput.x < 0 && !crouched)
                    {
                        iceSpeed = Mathf.MoveTowards(iceSpeed, -moveSpeed, iceInertia * Time.deltaTime);
                    }
                    else if (directionalInput.x > 0 && !crouched)
                    {
                        iceSpeed = Mathf.MoveTowards(iceSpeed, moveSpeed, iceInertia * Time.deltaTime);
                    }
                    else
                    {
                        iceSpeed = Mathf.MoveTowards(iceSpeed, 0, iceInertia * Time.deltaTime);
                    }
                }

                CalculateVelocity();

                // crouched still holds last frame's value here, because it is recomputed after the
                // move.
                if (crouched && !takingDamage) velocity.x = 0;

                // Gravity is split into half steps before and after Move, so the move uses the
                // mid-frame velocity. From rest with gravity -50 and a 0.02-second frame, velocity
                // is -0.5 for the move and -1 afterwards.
                MoveVertically();

                // On ice, iceSpeed replaces velocity.x, even in the air. A belt adds its push only
                // while grounded and off ice.
                if (onIce) controller.Move(new Vector2(iceSpeed, velocity.y) * Time.deltaTime, directionalInput);
                else if (onEsteira && grounded)
                {
                    velocityEsteira.x = esteiraSpeed;
                    controller.Move((velocity + velocityEsteira) * Time.deltaTime, directionalInput);
                }
                else controller.Move(velocity * Time.deltaTime, directionalInput);

                MoveVertically();

                // Hitting a ceiling or the floor stops vertical motion. Landing also ends
                // knockback and starts the recovery window, with motion cleared.
                if (controller.collisions.above || controller.collisions.below)
                {
                    velocity.y = 0;
                    if (controller.collisions.below && takingDamage)
                    {
                        takingDamage = false;
                        recovering = true;
                        recoverTimeLeft = timeToRecover;
                        SetDirectionalInput(Vector2.zero);
                        velocity = Vector3.zero;
                    }
                }
                // Wall contact stops horizontal motion, including ice momentum.
                if (controller.collisions.left || controller.collisions.right)
                {
                    iceSpeed = 0;
                    velocity.x = 0;
                }

                // Facing follows velocity first and input overrides it, so a held direction turns
                // at once. Facing is frozen during knockback.
                if (!takingDamage)
                {
                    if (velocity.x < 0) flipX = true;
                    else if (velocity.x > 0) flipX = false;

                    if (directionalInput.x < 0) flipX = true;
                    else if (directionalInput.x > 0) flipX = false;

                    if (weaponCollider)
                    {
                        // Flips the hitbox to the facing side only when it sits on the wrong side,
                        // so its distance from the body is kept.
                        if (flipX && weaponCollider.transform.localPosition.x > 0 || !flipX && weaponCollider.transform.localPosition.x < 0)
                        {
                            weaponCollider.transform.localPosition = new Vector2(-weaponCollider.transform.localPosition.x, weaponCollider.transform.localPosition.y);
                        }
                    }
                }

                // grounded still holds last frame's value here, so this fires only on the frame of
                // landing.
                if (!grounded && controller.collisions.below)
                {
                    if (!Globals.fading && PlayerSfx.instance) PlayerSfx.instance.PlaySfx(PlayerSfx.SfxType.Land);
                }

                // Crouch needs ground, down input and no Suspend zone.
                crouched = controller.collisions.below && directionalInput.y < 0 && !suspended;
                grounded = controller.collisions.below;

                //check for fall die
                if (CameraFollow.instance && isAlive && !Globals.fading && CameraFollow.instance.enabled && transform.position.y < CameraFollow.cameraPosition.y - 8)
                {
                    if (HudController.instance) HudController.instance.SetPlayerHealth(0, maxHealthCount);
                    Die(Globals.DeathType.Fall);
                }

                if (recovering)
                {
                    recoverTimeLeft -= Time.deltaTime;
                    if (recoverTimeLeft <= 0)
                    {
                        recovering = false;
                        recoverTimeLeft = 0f;
                    }
                }

                // The cooldown ticks first. Holding the key throws again each time it reaches
                // zero, once per second by default, while grenades last.
                if (timeForNextGrenade > 0) timeForNextGrenade -= Time.deltaTime;
                if (Input.GetKey(Globals.keyboardInput.keyGrenade) || Input.GetKey(Globals.joystickInput.keyGrenade))
                {
                    if (canShoot && !GameController.levelCompleted && !Globals.fading && !takingDamage && grenadeAmount > 0 && timeForNextGrenade <= 0)
                    {
                        grenadeAmount--;
                        timeForNextGrenade += timeBetweenGrenades;
                        Vector3 bulletSpawnPositionOffset = bulletSpawnPos;
                        // The offset is mirrored for left facing unless on the bike.
                        if (!onBike && flipX) bulletSpawnPositionOffset.x = -bulletSpawnPositionOffset.x;
                        PlayerGrenade playerGrenade = Instantiate(playerGrenadePrefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
                        // The launch velocity is mirrored when facing left.
                        if (flipX) playerGrenade.InvertVelocityX();
                        if (grenadeLaunchSmokePrefab)
                        {
                            GameObject grenadeLaunchSmoke = Instantiate(grenadeLaunchSmokePrefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
                            grenadeLaunchSmoke.GetComponent<SpriteRenderer>().flipX = flipX;
                            grenadeLaunchSmoke.transform.localScale = transform.localScale;
                            // Parented to the player, so the smoke moves with it.
                            grenadeLaunchSmoke.transform.SetParent(transform);
                        }
                        if (HudController.instance) HudController.instance.SetGrenadeAmount(grenadeAmount);
                    }
                }


                if (timeForNextShot > 0) timeForNextShot -= Time.deltaTime;
                // Holding the key gives auto fire. Shoot enforces the interval.
                if (Input.GetKey(Globals.keyboardInput.keyFire) || Input.GetKey(Globals.joystickInput.keyFire))
                {
                    if (canShoot && !GameController.levelCompleted && !Globals.fading && !takingDamage)
                    {
                        Shoot();
                    }
                }

                // Press starts a jump; an early release cuts it short through OnJumpInputUp, which
                // gives the variable jump height.
                if (Input.GetKeyDown(Globals.keyboardInput.keyJump) || Input.GetKeyDown(Globals.joystickInput.keyJump))
                {
                    if (!GameController.levelCompleted && !Globals.fading && !takingDamage)
                    {
                        OnJumpInputDown();
                    }
                }

                if (Input.GetKeyUp(Globals.keyboardInput.keyJump) || Input.GetKeyUp(Globals.joystickInput.keyJump))
                {
                    if (!GameController.levelCompleted && !Globals.fading && !takingDamage)
                    {
                        OnJumpInputUp();
                    }
                }

                // Each frame the target moves 5 * deltaTime of the remaining gap, about 8% at 60
                // frames per second. The ceiling offset applies only when standing.
                if (companionInstance)
                {
                    if (crouched)
                    {
                        companionTarget.position = Vector3.Lerp(companionTarget.position, transform.position + new Vector3(flipX ? companionTargetPositionCrouched.x : -companionTargetPositionCrouched.x, companionTargetPositionCrouched.y, companionTargetPositionCrouched.z), 5 * Time.deltaTime);
                    }
                    else
                    {
                        companionTarget.position = Vector3.Lerp(companionTarget.position, transform.position + new Vector3(flipX ? companionTargetPosition.x : -companionTargetPosition.x, companionTargetPosition.y, companionTargetPosition.z) + companionPositionOffset, 5 * Time.deltaTime);
                    }
                }
            }
            else
            {
                // With no input, and CalculateVelocity skipping the dead, the death recoil keeps
                // its horizontal speed until grounding zeroes velocity.
                directionalInput = Vector2.zero;

                CalculateVelocity();

                MoveVertically();

                controller.Move(velocity * Time.deltaTime, directionalInput);

                MoveVertically();

                grounded = controller.collisions.below;
                if (grounded) velocity = Vector2.zero;

                // directionalInput is zero here, so crouched ends false.
                crouched = controller.collisions.below && directionalInput.y < 0 && !suspended;
                grounded = controller.collisions.below;

                // A body that falls more than 8 units below the camera is removed.
                if (CameraFollow.instance && !Globals.fading && CameraFollow.instance.enabled && transform.position.y < CameraFollow.cameraPosition.y - 8)
                {
                    Destroy(gameObject);
                }
            }

            // Lowers the fall-through flag once the countdown set by FallThroughPlatform runs out.
            if (fallThroughPlatform)
            {
                if (resetFallControllTimeLeft > 0)
                {
                    resetFallControllTimeLeft -= Time.deltaTime;
                }
                else
                {
                    fallThroughPlatform = false;
                }
            }
        }
    }

    /// <summary>
    /// Raises the flag for the given seconds. A new call restarts the countdown.
    /// </summary>
    public void FallThroughPlatform(float resetFallControllTime)
    {
        fallThroughPlatform = true;
        resetFallControllTimeLeft = resetFallControllTime;
    }

    /// <summary>
    /// Casts 2 units up from the companion's standing spot. If a ceiling is hit 1.5 units above,
    /// offset.y becomes -1.5 and the target drops that much. With no hit, the offset clears.
    /// </summary>
    void AdjustConpanionPosition()
    {
        if (companionInstance)
        {
            Vector3 offset = companionTargetPosition;
            if (!flipX) offset.x = -offset.x;
            Vector2 raycastPosition = transform.position + offset;
            RaycastHit2D hit = Physics2D.Raycast(raycastPosition, Vector2.up, 2, companionCollisionMask);
            Debug.DrawRay(raycastPosition, Vector2.up * 2, Color.red);
            if (hit)
            {
                companionPositionOffset.y = raycastPosition.y - hit.point.y;
            }
            else
            {
                companionPositionOffset = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Adds half a gravity step, or pins velocity.y to maxFallSpeed once the fall reaches it.
    /// Update calls it twice per frame, so a full step applies per frame. Upward speeds are above
    /// the cap, so jumps are unaffected.
    /// </summary>
    void MoveVertically()
    {
        if (velocity.y > maxFallSpeed)
        {
            velocity.y += gravity * Time.deltaTime / 2;
            return;
        }

        velocity.y = maxFallSpeed;
    }

    public Vector2 GetDirectionalInput()
    {
        return directionalInput;
    }

    /// <summary>
    /// Ignored during knockback, so outside callers cannot override the recoil.
    /// </summary>
    public void SetDirectionalInput(Vector2 input)
    {
        if (!takingDamage) directionalInput = input;
    }

    /// <summary>
    /// Jumps only when the last Move reported ground contact, so there is no jump in mid-air.
    /// </summary>
    public void OnJumpInputDown()
    {
        if (controller.collisions.below)
        {
            if (PlayerSfx.instance) PlayerSfx.instance.PlaySfx(PlayerSfx.SfxType.Jump);
            velocity.y = maxJumpVelocity;
        }
    }

    /// <summary>
    /// Only lowers an upward speed above minJumpVelocity. Releasing at 20 sets 10; releasing at 8,
    /// or while falling, changes nothing.
    /// </summary>
    public void OnJumpInputUp()
    {
        if (velocity.y > minJumpVelocity)
        {
            velocity.y = minJumpVelocity;
        }
    }

    /// <summary>
    /// Horizontal speed follows input at once with no acceleration. Knockback and death leave
    /// velocity.x as it is.
    /// </summary>
    void CalculateVelocity()
    {
        if (isAlive && !takingDamage)
        {
            velocity.x = directionalInput.x * moveSpeed;
        }
    }

    /// <summary>
    /// Ignored while dead, knocked back or recovering. Otherwise it takes one health, turns the
    /// player toward the hit point unless on the bike, and either starts a knockback or kills. For
    /// a hit from the right with hitDirection zero, flipX becomes false and velocity is (-10, 12),
    /// pushing left, away from the source.
    /// </summary>
    public void Hit(Vector2 hitPoint)
    {
        if (isAlive && !takingDamage && !recovering)
        {
            healthCount--;
            if (PlayerSfx.instance)
            {
                // A shock trap has already played its own sound, so this hit stays silent and sets
                // the flag true again.
                if (playHurtFx) PlayerSfx.instance.PlaySfx(PlayerSfx.SfxType.Hurt);
                else playHurtFx = true;
            }
            if (HudController.instance) HudController.instance.SetPlayerHealth(healthCount, maxHealthCount);

            // A zero hit point leaves facing unchanged.
            if (!onBike && hitPoint != Vector2.zero)
            {
                if (hitPoint.x < transform.position.x) flipX = true;
                else if (hitPoint.x > transform.position.x) flipX = false;
            }

            if (healthCount > 0)
            {
                takingDamage = true;

                velocity = damageRecoil;
                // A pending hitDirection sets the recoil side and is then consumed. Otherwise
                // recoil goes against the facing.
                if (hitDirection != Vector2.zero)
                {
                    if (hitDirection.x < 0) velocity.x = -Mathf.Abs(velocity.x);
                    else if (hitDirection.x > 0) velocity.x = Mathf.Abs(velocity.x);
                    hitDirection = Vector2.zero;
                }
                else if (!flipX) velocity.x = -velocity.x;
            }
            else Die(Globals.DeathType.Normal);
        }
    }

    /// <summary>
    /// Heavier hit: two health, floored at 0. Only death or recovering blocks it, not an ongoing
    /// knockback. It keeps the current speed and only sets the sign of x from hitDirection, so the
    /// caller sets the speed first, as the boss contact does. It does not turn the player.
    /// </summary>
    public void Hit2(Vector2 hitDirection)
    {
        if (isAlive && !recovering)
        {
            healthCount = Mathf.Max(0, healthCount - 2);
            if (PlayerSfx.instance) PlayerSfx.instance.PlaySfx(PlayerSfx.SfxType.Hurt);
            if (HudController.instance) HudController.instance.SetPlayerHealth(healthCount, maxHealthCount);

            if (healthCount > 0)
            {
                takingDamage = true;

                if (hitDirection.x < 0) velocity.x = -Mathf.Abs(velocity.x);
                else if (hitDirection.x > 0) velocity.x = Mathf.Abs(velocity.x);
            }
            else Die(Globals.DeathType.Normal);
        }
    }

    /// <summary>
    /// Runs once, because isAlive guards re-entry. It spends a life, updates the HUD, disables
    /// hitboxes, resets carried weapon data, and schedules the reload, or game over when no lives
    /// remain. It then plays the death type's effect.
    /// </summary>
    void Die(Globals.DeathType deathType)
    {
        if (isAlive)
        {
            isAlive = false;
            // The HowToPlay scene costs no life.
            if (SceneManager.GetActiveScene().name != Globals.SceneName.Scene_0003_HowToPlay.ToString()) lifeCount--;

            healthCount = 0;

            GameController.playHoleGameWithoutDying = false;

            if (HudController.instance) HudController.instance.SetLifeCount(lifeCount);

            if (weaponCollider) weaponCollider.enabled = false;
            // On foot the body collider goes off, so no more trigger callbacks reach the corpse.
            // On the bike it stays on.
            if (!onBike) GetComponent<BoxCollider2D>().enabled = false;

            // Weapon, ammo, grenades, companion flag and health go back to defaults; lives and
            // score stay.
            ResetPlayerStaticData(false);

            if (GameController.instance)
            {
                // With lives left the scene reloads after 2 seconds. Otherwise game over appears
                // at 2 seconds and the scene loads at 5.
                if (lifeCount > 0)
                {
                    if (UserInterface.instance) UserInterface.instance.ShowStageLevelIndicator(StringLocalization.GetLocalizedString("[YOU]", StringLocalization.CharacterCasing.Normal), StringLocalization.GetLocalizedString("[DIED]", StringLocalization.CharacterCasing.Normal) + "!");
                    GameController.instance.Invoke("LoadScene", 2);
                }
                else
                {
                    GameController.instance.Invoke("InstantiateGameOver", 2);
                    GameController.instance.Invoke("LoadScene", 5);
                }
            }
            else Debug.LogWarning("GameController instance is null!");

            switch (deathType)
            {
                case Globals.DeathType.Normal:
                    // On the bike the object is removed only when deathPrefab is set; otherwise it
                    // stays in place.
                    if (onBike)
                    {
                        if (explosionMakerPrefab) Instantiate(explosionMakerPrefab, transform.position, Quaternion.identity);
                        if (deathPrefab)
                        {
                            Instantiate(deathPrefab, transform.position, Quaternion.identity);
                            Destroy(gameObject);
                        }
                    }
                    else
                    {
                        // Thrown back against facing like a knockback. Update's dead branch then
                        // carries the body.
                        velocity = damageRecoil;

                        if (!flipX) velocity.x = -velocity.x;

                        if (playerGunPrefab)
                        {
                            FallingObjectRaycast playerGun = Instantiate(playerGunPrefab, transform.position, Quaternion.identity);
                            if (!flipX) playerGun.velocity.x = -playerGun.velocity.x;
                        }
                    }
                    break;

                case Globals.DeathType.Fall:
                    Destroy(gameObject);
                    break;

                // Clears recovery, swaps the material, moves the sprite to the Effects layer and
                // freezes the animation.
                case Globals.DeathType.LaserCannon:
                    recovering = false;
                    recoverTimeLeft = 0f;
                    if (playerRenderer && deathMaterial)
                    {
                        playerRenderer.spriteRenderer.material = deathMaterial;
                        playerRenderer.spriteRenderer.sortingLayerName = "Effects";
                        playerRenderer.animator.enabled = false;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Fires only when the cooldown has run out. It dispatches on bulletType, ejects a casing,
    /// shows the muzzle flash and tells any companion to attack.
    /// </summary>
    void Shoot()
    {
        if (timeForNextShot <= 0)
        {
            timeForNextShot += timeBetweenShots;
            Vector3 bulletSpawnPositionOffset = bulletSpawnPos;
            if (!onBike && flipX) bulletSpawnPositionOffset.x = -bulletSpawnPositionOffset.x;

            switch (bulletType)
            {
                case BulletType.Normal: ShootNormalBullet(bulletSpawnPositionOffset); break;
                case BulletType.Triple: ShootTripleBullet(bulletSpawnPositionOffset); break;
                case BulletType.Ice: ShootIceBullet(bulletSpawnPositionOffset); break;
                case BulletType.TripleVertical: ShootTripleVerticalBullet(bulletSpawnPositionOffset); break;
            }

            if (bulletCapsulePrefab)
            {
                // The casing flies against facing, 0.625 to 4.375 units per second sideways and
                // 3.125 to 11.25 upward, from the muzzle height.
                Vector3 capsuleVelocity = new Vector3(Random.Range(0.625f, 4.375f) * (flipX ? 1 : -1), Random.Range(3.125f, 11.25f), 0);
                Instantiate(bulletCapsulePrefab, new Vector3(transform.position.x, transform.position.y + bulletSpawnPositionOffset.y, 0), Quaternion.identity).SetVelocity(capsuleVelocity);
            }

            if (bulletType == BulletType.Ice)
            {
                if (bulletFire02Prefab)
                {
                    GameObject bulletFire = Instantiate(bulletFire02Prefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
                    bulletFire.GetComponent<SpriteRenderer>().flipX = flipX;
                    bulletFire.transform.localScale = transform.localScale;
                    bulletFire.transform.SetParent(transform);
                }
            }
            else
            {
                if (bulletFire01Prefab)
                {
                    GameObject bulletFire = Instantiate(bulletFire01Prefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
                    bulletFire.GetComponent<SpriteRenderer>().flipX = flipX;
                    bulletFire.transform.localScale = transform.localScale;
                    bulletFire.transform.SetParent(transform);
                }
            }

            // A companion without an Attack method is skipped without error.
            if (companionInstance) companionInstance.SendMessage("Attack", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Uses no ammo.
    /// </summary>
    void ShootNormalBullet(Vector3 bulletSpawnPositionOffset)
    {
        if (PlayerSfx.instance) PlayerSfx.instance.PlaySfx(PlayerSfx.SfxType.FireBullet1);
        if (playerBullet01Prefab)
        {
            PlayerBullet playerBullet = Instantiate(playerBullet01Prefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
            playerBullet.bulletType = PlayerBullet.BulletType.Type1;
            playerBullet.SetBulletDirection(flipX ? Vector2.left : Vector2.right);
        }
    }

    /// <summary>
    /// Three bullets at 25°, 0° and 335° (-25°) when facing right, or 155°, 180° and 205° when
    /// facing left. One ammo is used per volley, not per bullet. At zero the weapon falls back to
    /// Normal and the HUD resets.
    /// </summary>
    void ShootTripleBullet(Vector3 bulletSpawnPositionOffset)
    {
        if (PlayerSfx.instance) PlayerSfx.instance.PlaySfx(PlayerSfx.SfxType.FireBullet2);
        if (playerBullet02Prefab)
        {
            PlayerBullet playerBullet = Instantiate(playerBullet02Prefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
            playerBullet.bulletType = PlayerBullet.BulletType.Type2;
            playerBullet.SetBulletDirection(Quaternion.AngleAxis(flipX ? 155 : 25, Vector3.forward) * Vector3.right);

            PlayerBullet playerBullet2 = Instantiate(playerBullet02Prefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
            playerBullet2.bulletType = PlayerBullet.BulletType.Type2;
            playerBullet2.SetBulletDirection(flipX ? Vector2.left : Vector2.right);

            PlayerBullet playerBullet3 = Instantiate(playerBullet02Prefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
            playerBullet3.bulletType = PlayerBullet.BulletType.Type2;
            playerBullet3.SetBulletDirection(Quaternion.AngleAxis(flipX ? 205 : 335, Vector3.forward) * Vector3.right);
        }

        bulletAmount--;
        if (HudController.instance) HudController.instance.SetBulletAmount(bulletAmount);
        if (bulletAmount <= 0)
        {
            bulletType = BulletType.Normal;
            if (HudController.instance)
            {
                HudController.instance.SetActiveWeapon(0);
                HudController.instance.SetBulletAmount(-1);
            }
        }
    }

    /// <summary>
    /// One bullet per shot and one ammo per shot. It falls back to Normal like the Triple weapon.
    /// </summary>
    void ShootIceBullet(Vector3 bulletSpawnPositionOffset)
    {
        if (PlayerSfx.instance) PlayerSfx.instance.PlaySfx(PlayerSfx.SfxType.FireBullet3);
        if (playerBullet03Prefab)
        {
            PlayerBullet playerBullet = Instantiate(playerBullet03Prefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
            playerBullet.bulletType = PlayerBullet.BulletType.Type3;
            playerBullet.SetBulletDirection(flipX ? Vector2.left : Vector2.right);
        }

        bulletAmount--;
        if (HudController.instance) HudController.instance.SetBulletAmount(bulletAmount);
        if (bulletAmount <= 0)
        {
            bulletType = BulletType.Normal;
            if (HudController.instance)
            {
                HudController.instance.SetActiveWeapon(0);
                HudController.instance.SetBulletAmount(-1);
            }
        }
    }

    /// <summary>
    /// Fires up, forward and down, and needs both prefabs. It uses one ammo per volley and falls
    /// back to Normal at zero.
    /// </summary>
    void ShootTripleVerticalBullet(Vector3 bulletSpawnPositionOffset)
    {
        if (PlayerSfx.instance) PlayerSfx.instance.PlaySfx(PlayerSfx.SfxType.FireBullet4);
        if (playerBullet02Prefab && playerBullet04Prefab)
        {
            PlayerBullet playerBullet = Instantiate(playerBullet02Prefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
            playerBullet.bulletType = PlayerBullet.BulletType.Type4;
            playerBullet.SetBulletDirection(Vector2.up);

            PlayerBullet playerBullet2 = Instantiate(playerBullet04Prefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
            playerBullet2.bulletType = PlayerBullet.BulletType.Type4;
            playerBullet2.SetBulletDirection(flipX ? Vector2.left : Vector2.right);

            PlayerBullet playerBullet3 = Instantiate(playerBullet02Prefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
            playerBullet3.bulletType = PlayerBullet.BulletType.Type4;
            playerBullet3.SetBulletDirection(Vector2.down);
        }

        bulletAmount--;
        if (HudController.instance) HudController.instance.SetBulletAmount(bulletAmount);
        if (bulletAmount <= 0)
        {
            bulletType = BulletType.Normal;
            if (HudController.instance)
            {
                HudController.instance.SetActiveWeapon(0);
                HudController.instance.SetBulletAmount(-1);
            }
        }
    }

    void PlayFootstepSound()
    {
        if (PlayerSfx.instance) PlayerSfx.instance.PlaySfx(PlayerSfx.SfxType.Footstep);
    }

    /// <summary>
    /// Time.time of the last pickup. Time.time does not change within a frame, so only one
    /// collectable is taken per frame even if several triggers enter together.
    /// </summary>
    float timeOfLastCollect;

    /// <summary>
    /// Dispatches on the other collider's tag, covering dialogs, belts, ice, level exit, suspend
    /// zones and collectables.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Info Sign"))
        {
            // A new dialog opens only when none is showing.
            if (infoSignDialogPrefab && !infoSignDialogInstance)
            {
                InfoSignTrigger infoSignTrigger = collision.GetComponent<InfoSignTrigger>();
                if (infoSignTrigger)
                {
                    infoSignDialogInstance = Instantiate(infoSignDialogPrefab, infoSignTrigger.transform.position + (Vector3)infoSignTrigger.dialogPositionOffset, Quaternion.identity);
                    infoSignDialogInstance.SetInfoSignDialog(infoSignTrigger.whosTalking, infoSignTrigger.dialogMessage);
                }
            }
        }
        else if (collision.CompareTag("Conveyor Belt"))
        {
            // The first belt entered sets the direction. Another overlapping belt only raises the
            // count, so its direction is ignored until all belts are left.
            esteiraCount++;
            if (!onEsteira)
            {
                onEsteira = true;
                esteiraSpeed = Mathf.Abs(esteiraSpeed);
            }
        }
        else if (collision.CompareTag("Conveyor Belt Reversed"))
        {
            esteiraCount++;
            if (!onEsteira)
            {
                onEsteira = true;
                esteiraSpeed = -Mathf.Abs(esteiraSpeed);
            }
        }
        else if (collision.CompareTag("Frozen Ground"))
        {
            onIce = true;
            // Seeding with the current speed carries the run-in momentum onto the ice.
            iceSpeed = velocity.x;
        }
        else if (collision.CompareTag("Level Exit"))
        {
            if (GameController.instance) GameController.instance.LoadNextLevel();
        }
        else if (collision.CompareTag("Suspend"))
        {
            suspended = true;
        }
        else if (collision.CompareTag("Collectable"))
        {
            if (timeOfLastCollect != Time.time)
            {
                timeOfLastCollect = Time.time;
                Collectable collectable = collision.GetComponent<Collectable>();
                if (collectable)
                {
                    IncrementScore(collectable.scoreBonus);
                    // Score is added and the pickup is destroyed before its effect applies.
                    collectable.Destroy();

                    switch (collectable.collectableType)
                    {
                        case Collectable.CollectableType.BulletMagazine:
                            // The Normal weapon gains nothing from a magazine. The HUD is
                            // refreshed either way.
                            if (bulletType == BulletType.Ice) bulletAmount += 60;
                            else if (bulletType == BulletType.Triple) bulletAmount += 50;
                            else if (bulletType == BulletType.TripleVertical) bulletAmount += 45;
                            if (HudController.instance) HudController.instance.SetBulletAmount(bulletType == BulletType.Triple ? bulletAmount : (bulletType == BulletType.Ice ? bulletAmount : (bulletType == BulletType.TripleVertical ? bulletAmount : -1)));
                            break;

                        case Collectable.CollectableType.BulletTypeIce:
                            // The same type adds to the stock. Another type replaces the weapon
                            // and drops its remaining ammo: a Triple with 30 left becomes an Ice
                            // with 60.
                            if (bulletType == BulletType.Ice) bulletAmount += 60;
                            else
                            {
                                bulletAmount = 60;
                                bulletType = BulletType.Ice;
                            }
                            if (HudController.instance)
                            {
                                HudController.instance.SetActiveWeapon(2);
                                HudController.instance.SetBulletAmount(bulletAmount);
                            }
                            break;

                        case Collectable.CollectableType.BulletTypeTriple:
                            if (bulletType == BulletType.Triple) bulletAmount += 50;
                            else
                            {
                                bulletAmount = 50;
                                bulletType = BulletType.Triple;
                            }
                            if (HudController.instance)
                            {
                                HudController.instance.SetActiveWeapon(1);
                                HudController.instance.SetBulletAmount(bulletAmount);
                            }
                            break;

                        case Collectable.CollectableType.BulletTypeTripleVertical:
                            if (bulletType == BulletType.TripleVertical) bulletAmount += 45;
                            else
                            {
                                bulletAmount = 45;
                                bulletType = BulletType.TripleVertical;
                            }
                            if (HudController.instance)
                            {
                                HudController.instance.SetActiveWeapon(3);
                                HudController.instance.SetBulletAmount(bulletAmount);
                            }
                            break;

                        case Collectable.CollectableType.CompanionCat:
                            InstantiateCompanion(Companion.CompanionType.Cat);
                            break;

                        case Collectable.CollectableType.CompanionChicken:
                            InstantiateCompanion(Companion.CompanionType.Chicken);
                            break;

                        case Collectable.CollectableType.ExtraLife:
                            // Lives have no upper cap here.
                            lifeCount++;
                            if (HudController.instance) HudController.instance.SetLifeCount(lifeCount);
                            break;

                        case Collectable.CollectableType.Grenade:
                            grenadeAmount += 5;
                            if (HudController.instance) HudController.instance.SetGrenadeAmount(grenadeAmount);
                            break;

                        case Collectable.CollectableType.HealthBox:
                            // The refill is capped: 7 + 2 = 9 becomes 8.
                            healthCount += 2;
                            if (healthCount > maxHealthCount) healthCount = maxHealthCount;
                            if (HudController.instance) HudController.instance.SetPlayerHealth(healthCount, maxHealthCount);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called every physics step during overlap, so contact damage repeats whenever Hit's guards
    /// allow it.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Boss"))
        {
            if (onBike && !takingDamage && !recovering)
            {
                Boss02 boss = collision.GetComponent<Boss02>();
                if (boss && boss.state == Boss02.State.RunOver)
                {
                    // A running boss flings the bike at twice the boss's x speed and twice the
                    // recoil height. Hit2 then forces that push to the right.
                    velocity = new Vector2(boss.currentXVelocity * 2, damageRecoil.y * 2);
                    Hit2(Vector2.right);
                    return;
                }
            }
            Hit(collision.transform.position);
        }
        else if (collision.CompareTag("Enemy") || collision.CompareTag("Trap") || collision.CompareTag("Trap Shock") || collision.CompareTag("Trap All"))
        {
            // On a shock trap the trap's own sound replaces the hurt sound. The guard matches
            // Hit's, so the flag is not left false by a contact Hit would ignore.
            if (!takingDamage && !recovering && collision.CompareTag("Trap Shock"))
            {
                playHurtFx = false;
                if (audioSourceTrapShockSound && Sound.soundsEnabled) audioSourceTrapShockSound.Play();
            }
            Hit(collision.transform.position);
        }
        else if (collision.CompareTag("Kill All")) Die(Globals.DeathType.LaserCannon);
    }

    /// <summary>
    /// Leaving a belt lowers the count, and onEsteira stays true while any belt is still
    /// overlapped.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Info Sign"))
        {
            if (infoSignDialogInstance) Destroy(infoSignDialogInstance.gameObject);
        }
        else if (collision.CompareTag("Conveyor Belt") || collision.CompareTag("Conveyor Belt Reversed")) onEsteira = --esteiraCount > 0;
        else if (collision.CompareTag("Frozen Ground")) onIce = false;
        else if (collision.CompareTag("Suspend")) suspended = false;
    }

    /// <summary>
    /// Taking a companion of the current type refills its health, to the given value or its
    /// maximum, and spawns nothing. Another type sends Die to the old one and spawns the new one.
    /// </summary>
    void InstantiateCompanion(Companion.CompanionType _companionType, int m_healthCount = 0)
    {
        if (companionInstance)
        {
            if (companionInstance.companionType == _companionType)
            {
                if (m_healthCount > 0) Companion.healthCount = m_healthCount;
                else Companion.healthCount = companionInstance.maxHealthCount;
                if (HudController.instance) HudController.instance.SetCompanionHealth(Companion.healthCount, companionInstance.maxHealthCount);
                return;
            }
            else companionInstance.SendMessageUpwards("Die", new CompanionDieArgs { deathType = Globals.DeathType.Normal }, SendMessageOptions.DontRequireReceiver);
        }

        companionActive = true;
        companionType = _companionType;
        if (companionTarget)
        {
            if (companionType == Companion.CompanionType.Cat)
            {
                if (companionCatPrefab)
                {
                    // Spawns at the player's x and height 8, then follows companionTarget.
                    companionInstance = Instantiate(companionCatPrefab, new Vector3(transform.position.x, 8, 0), Quaternion.identity);
                    companionInstance.player = this;
                    companionInstance.targetTransform = companionTarget;
                    companionInstance.companionType = companionType;
                }
            }
            else if (companionType == Companion.CompanionType.Chicken)
            {
                if (companionChickenPrefab)
                {
                    companionInstance = Instantiate(companionChickenPrefab, new Vector3(transform.position.x, 8, 0), Quaternion.identity);
                    companionInstance.player = this;
                    companionInstance.targetTransform = companionTarget;
                    companionInstance.companionType = companionType;
                }
            }
        }
    }

    /// <summary>
    /// Die passes false, keeping lives and score. Passing true also refills lives and zeroes the
    /// score, as a new game needs.
    /// </summary>
    public static void ResetPlayerStaticData(bool resetLifeCount)
    {
        healthCount = maxHealthCount;
        bulletType = BulletType.Normal;
        bulletAmount = 0;
        grenadeAmount = 0;
        companionActive = false;
        if (resetLifeCount)
        {
            lifeCount = maxLifeCount;
            GameController.score = 0;
        }
    }

    /// <summary>
    /// Expects "x|y", for example "0.5|1.25", parsed with the invariant culture so a dot is the
    /// decimal mark. Any other number of parts leaves the offset unchanged.
    /// </summary>
    void SetBulletSpawnPosition(string spawnPosition)
    {
        string[] spawnPos = spawnPosition.Split('|');
        if (spawnPos.Length == 2)
        {
            bulletSpawnPos.x = float.Parse(spawnPos[0], CultureInfo.InvariantCulture);
            bulletSpawnPos.y = float.Parse(spawnPos[1], CultureInfo.InvariantCulture);
        }
    }

    void ShootOn()
    {
        canShoot = true;
    }

    void ShootOff()
    {
        canShoot = false;
    }

    /// <summary>
    /// Adds to the shared score and refreshes the HUD. Collectables call it with their bonus.
    /// </summary>
    public void IncrementScore(int m_score)
    {
        GameController.score += m_score;
        if (HudController.instance) HudController.instance.SetScore(GameController.score);
    }
}
