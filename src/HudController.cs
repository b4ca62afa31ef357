/*
 * Drives an on-screen HUD for player, companion, boss, weapon, ammo, grenade, score, lives and
 * time, reached by other code through the static instance. Other scripts push raw values in
 * through the Set methods. Those methods either write text at once, copying it to each non-null
 * shadow mesh, or store health numbers for Update. Update slides the whole HUD and the
 * bullet/grenade container between their show and hide positions according to isHidden. It also
 * eases every health bar's width toward count divided by max. The boss bar exists only in the
 * scenes listed in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HudController : MonoBehaviour {
    public bool isHidden;
    /// <summary>
    /// The HUD's local positions: hidden sits 3.5 units higher on y than shown, and Update slides
    /// between them.
    /// </summary>
    private Vector3 showPosition = new Vector3(0.00f, 00.0f, 10.0f);
    private Vector3 hidePosition = new Vector3(0.00f, 03.5f, 10.0f);
    /// <summary>
    /// The bullet/grenade container slides sideways instead, 3.5 units to the left when hidden.
    /// </summary>
    private Vector3 showPositionBulletGrenade = new Vector3(0.00f, 0.00f, 10.00f);
    private Vector3 hidePositionBulletGrenade = new Vector3(-3.50f, 0.00f, 10.00f);

    // Player Properties
    [Header("Player Portrait")]
    public SpriteRenderer playerPortraitRenderer;
    /// <summary>Global - List of player portraits</summary>
    public List<Sprite> playerPortrait = new List<Sprite>();

    [Header("Player Name")]
    public TextMesh textPlayerName;
    public List<TextMesh> textPlayerNameShadows = new List<TextMesh>();

    [Header("Player Score")]
    public TextMesh textScore;
    public TextMesh textScoreDark;
    public List<TextMesh> textScoreShadows = new List<TextMesh>();
    public List<TextMesh> textScoreDarkShadows = new List<TextMesh>();

    [Header("Player Health Bar")]
    public Transform playerHealthBarTransform;
    public Color playerHealthBarColor;
    public SpriteRenderer playerHealthBarRenderer;
    /// <summary>
    /// Bar fill change per second as a fraction of the full bar: at 1.0, dropping from full to 0.3
    /// takes 0.7 seconds.
    /// </summary>
    private float playerHealthBarSpeed = 1.00f;

    [Header("Life")]
    public TextMesh textLifeCount;
    public List<TextMesh> textLifeCountShadows = new List<TextMesh>();

    // Companion Properties
    [Header("Companion Health Bar")]
    public GameObject companionHealthBarContainer;
    public Transform companionHealthTransform;
    public Transform companionHealthBarTransform;
    private float companionHealthBarSpeed = 1.00f;

    // Weapon Properties
    [Header("Bullet + Grenade Container")]
    public Transform bulletGrenadeContainer;

    [Header("Selected Weapon")]
    public SpriteRenderer selectedWeapon;
    public List<Sprite> weaponSprites = new List<Sprite>();

    [Header("Bullet Amount")]
    public TextMesh textBulletAmount;
    public List<TextMesh> textBulletAmountShadows = new List<TextMesh>();
    public TextMesh textBulletAmountDark;
    public List<TextMesh> textBulletAmountDarkShadows = new List<TextMesh>();

    [Header("Grenade")]
    public TextMesh textGrenadeAmount;
    public List<TextMesh> textGrenadeAmountShadows = new List<TextMesh>();
    public TextMesh textGrenadeAmountDark;
    public List<TextMesh> textGrenadeAmountDarkShadows = new List<TextMesh>();

    [Header("Time")]
    public TextMesh textTime;
    public List<TextMesh> textTimeShadows = new List<TextMesh>();

    // Boss Properties
    [Header("Boss Portrait")]
    public SpriteRenderer bossPortraitRenderer;
    public List<Sprite> bossPortrait = new List<Sprite>();
    public List<Sprite> miniBossPortrait = new List<Sprite>();

    [Header("Boss Name")]
    public TextMesh textBossName;
    public List<TextMesh> textBossNameShadows = new List<TextMesh>();

    [Header("Boss Health Bar")]
    public GameObject bossHealthBarContainer;
    public Transform bossHealthTransform;
    public Transform bossHealthBarTransform;
    public Color bossHealthBarColor;
    public SpriteRenderer bossHealthBarRenderer;
    private float bossHealthBarSpeed = 1.0f;

    // Global Variables
    private float playerCurrentHealthCount;
    /// <summary>
    /// Each bar keeps a clamped count and max from its Set call, plus a current fraction that
    /// Update eases toward count / max. That fraction starts at 0, so a bar grows from empty once
    /// its health is first set.
    /// </summary>
    private float playerHealthCount;
    private float playerMaxHealthCount;

    private float companionCurrentHealthCount;
    private float companionHealthCount;
    private float companionMaxHealthCount;

    private float bossCurrentHealthCount;
    private float bossHealthCount;
    private float bossMaxHealthCount;

    // Reference Component
    public static HudController instance;


    void Awake() {
        // Whichever HudController wakes last becomes the shared instance.
        instance = this;

        // Only the scenes listed here keep the boss health bar.
        switch (SceneManager.GetActiveScene().name) {
            case nameof(Globals.SceneName.Level_01_04):
            case nameof(Globals.SceneName.Level_02):
            case nameof(Globals.SceneName.Level_03_04):
            case nameof(Globals.SceneName.Level_04_04):
            case nameof(Globals.SceneName.Level_05_04):
            case nameof(Globals.SceneName.Level_06_04):
            case nameof(Globals.SceneName.Level_07_03):
            case nameof(Globals.SceneName.Level_07_04):
                break;

            default:
                // Every other scene destroys it, and the null checks in Start and Update then skip
                // all boss bar handling.
                if (bossHealthBarContainer) {
                    Destroy(bossHealthBarContainer.gameObject);
                }
                break;
        }
    }

    void Start() {
        // The HUD begins hidden and off its resting place, so after the one-second delay Update
        // slides it into view.
        isHidden = true;

        transform.localPosition = hidePosition;
        bulletGrenadeContainer.localPosition = hidePositionBulletGrenade;

        // Invoke calls by name and can only reach the parameterless overload below.
        Invoke("SetVisible", 1.0f);

        SetPlayerPortraitAndName();
        SetPlayerHealthBarColor(playerHealthBarColor);

        SetBossHealthBarColor(bossHealthBarColor);

        if (bossHealthBarContainer) {
            // This matches the raised position Update sends the boss bar to while its fill is 0,
            // so the bar starts out of view.
            bossHealthBarContainer.transform.localPosition = new Vector3(0.00f, 2.50f, 0.00f);
        }
    }

    /// <summary>
    /// Lets the delayed Invoke in Start reach SetVisible(true).
    /// </summary>
    void SetVisible() {
        SetVisible(true);
    }

    /// <summary>
    /// Only flips the flag; Update performs the actual slide.
    /// </summary>
    public void SetVisible(bool value) {
        isHidden = !value;
    }

    void SetPlayerPortraitAndName() {
        if (playerPortraitRenderer) {
            // Globals.selectedChar is 1-based, so character 1 uses element 0. An index outside the
            // list throws.
            playerPortraitRenderer.sprite = playerPortrait[Globals.selectedChar - 1];
        }

        if (textPlayerName) {
            textPlayerName.text = Globals.playerName[Globals.selectedChar - 1];

            // Shadow meshes are copies drawn behind the main text, so they must always receive the
            // same string.
            foreach (TextMesh shadow in textPlayerNameShadows) {
                if (shadow) {
                    shadow.text = textPlayerName.text;
                }
            }
        }
    }

    void Update() {
        // Render Hidden/Visible Feature
        if (isHidden) {
            // MoveTowards at 16 units per unscaled second covers the 3.5-unit offset in about 0.22
            // s. Because it uses unscaled time, it keeps moving even when Time.timeScale is 0.
            if (transform.localPosition != hidePosition) {
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, hidePosition, 16.00f * Time.unscaledDeltaTime);
            }

            if (bulletGrenadeContainer.localPosition != hidePositionBulletGrenade) {
                bulletGrenadeContainer.localPosition = Vector3.MoveTowards(bulletGrenadeContainer.localPosition, hidePositionBulletGrenade, 16.00f * Time.unscaledDeltaTime);
            }
        } else {
            if (transform.localPosition != showPosition) {
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, showPosition, 16.00f * Time.unscaledDeltaTime);
            }

            if (bulletGrenadeContainer.localPosition != showPositionBulletGrenade) {
                bulletGrenadeContainer.localPosition = Vector3.MoveTowards(bulletGrenadeContainer.localPosition, showPositionBulletGrenade, 16.00f * Time.unscaledDeltaTime);
            }
        }

        // Player's Health
        if (playerHealthBarTransform) {
            // Without a positive max, the fraction freezes at its last value instead of dividing
            // by zero. The bars use scaled time, so they pause with the game.
            if (playerMaxHealthCount > 0.00f) {
                playerCurrentHealthCount = Mathf.MoveTowards(playerCurrentHealthCount, (playerHealthCount / playerMaxHealthCount), playerHealthBarSpeed * Time.deltaTime);
            }

            // Only x scales, so the bar's fill is the fraction of its full width: 0.3 draws 30
            // percent.
            playerHealthBarTransform.localScale = new Vector3(playerCurrentHealthCount, 1.00f, 1.00f);
        }

        // Companion's Health
        if (companionHealthTransform && companionHealthBarTransform) {
            if (companionMaxHealthCount > 0.00f) {
                companionCurrentHealthCount = Mathf.MoveTowards(companionCurrentHealthCount, (companionHealthCount / companionMaxHealthCount), companionHealthBarSpeed * Time.deltaTime);
            }

            companionHealthBarTransform.localScale = new Vector3(companionCurrentHealthCount, 1.00f, 1.00f);

            // MoveTowards lands exactly on its target, so a companion at 0 health reaches exactly
            // 0.0 and its bar is hidden. Any fill above 0 shows it again.
            if (companionCurrentHealthCount > 0.00f && !companionHealthTransform.gameObject.activeSelf) {
                companionHealthTransform.gameObject.SetActive(true);
            } else if (companionCurrentHealthCount == 0.00f) {
                companionHealthTransform.gameObject.SetActive(false);
            }
        }

        // Boss's Health
        if (bossHealthBarContainer && bossHealthBarTransform) {
            if (bossMaxHealthCount > 0.00f) {
                bossCurrentHealthCount = Mathf.MoveTowards(bossCurrentHealthCount, (bossHealthCount / bossMaxHealthCount), bossHealthBarSpeed * Time.deltaTime);
            }

            bossHealthBarTransform.localScale = new Vector3(bossCurrentHealthCount, 1.00f, 1.00f);

            // An empty boss bar slides up to y 2.5 and a non-empty one down to 0, at 2 units per
            // second, so each trip takes 1.25 s.
            if (bossCurrentHealthCount == 0.00f) {
                bossHealthBarContainer.transform.localPosition = Vector3.MoveTowards(bossHealthBarContainer.transform.localPosition, new Vector3(0.00f, 2.50f, 0.00f), 2.00f * Time.deltaTime);
            } else {
                bossHealthBarContainer.transform.localPosition = Vector3.MoveTowards(bossHealthBarContainer.transform.localPosition, new Vector3(0.00f, 0.00f, 0.00f), 2.00f * Time.deltaTime);
            }
        }
    }

    public void SetPlayerHealthBarColor(Color color) {
        if (playerHealthBarRenderer) {
            playerHealthBarRenderer.color = color;
        }
    }

    public void SetPlayerHealth(int _healthCount, int _playerMaxHealthCount) {
        // Negative health is stored as 0 so the target fraction never drops below empty. The max
        // is stored as given.
        this.playerHealthCount = _healthCount < 0 ? 0 : _healthCount;
        this.playerMaxHealthCount = _playerMaxHealthCount;
    }

    public void SetCompanionHealth(int _companionHealthCount, int _companionMaxHealthCount) {
        this.companionHealthCount = _companionHealthCount < 0 ? 0 : _companionHealthCount;
        this.companionMaxHealthCount = _companionMaxHealthCount;

        if (companionHealthBarContainer) {
            // This test uses the raw argument, not the clamped count: above 0 shows the container,
            // exactly 0 hides it, and a negative value leaves it as it is.
            if (_companionHealthCount > 0 && !companionHealthBarContainer.activeSelf) {
                companionHealthBarContainer.SetActive(true);
            } else if (_companionHealthCount == 0) {
                companionHealthBarContainer.SetActive(false);
            }
        }
    }

    /// <summary>
    /// bossIndex is 1-based into both bossPortrait and Globals.bossName. The boss and mini-boss
    /// setters share one renderer and name text, so the latest call wins.
    /// </summary>
    public void SetBossPortraitAndName(int bossIndex) {
        if (bossPortraitRenderer) {
            bossPortraitRenderer.sprite = bossPortrait[bossIndex - 1];
        }

        if (textBossName) {
            textBossName.text = Globals.bossName[bossIndex - 1];

            foreach (TextMesh shadow in textBossNameShadows) {
                if (shadow) {
                    shadow.text = textBossName.text;
                }
            }
        }
    }

    /// <summary>
    /// Same as SetBossPortraitAndName but reads the mini-boss lists, also 1-based.
    /// </summary>
    public void SetMiniBossPortraitAndName(int miniBossIndex) {
        if (bossPortraitRenderer) {
            bossPortraitRenderer.sprite = miniBossPortrait[miniBossIndex - 1];
        }

        if (textBossName) {
            textBossName.text = Globals.miniBossName[miniBossIndex - 1];

            foreach (TextMesh shadow in textBossNameShadows) {
                if (shadow) {
                    shadow.text = textBossName.text;
                }
            }
        }
    }

    public void SetBossHealthBarColor(Color color) {
        if (bossHealthBarRenderer) {
            bossHealthBarRenderer.color = color;
        }
    }

    public void SetBossHealth(int _bossHealthCount, int _bossMaxHealthCount) {
        this.bossHealthCount = _bossHealthCount < 0 ? 0 : _bossHealthCount;
        this.bossMaxHealthCount = _bossMaxHealthCount;
    }

    public void SetTimeLeft(float timeLeft) {
        if (textTime) {
            // Formatting is left to Globals.FormatTime; this only copies the result to the main
            // mesh and its shadows.
            textTime.text = Globals.FormatTime(timeLeft);

            foreach (TextMesh shadow in textTimeShadows) {
                if (shadow) {
                    shadow.text = textTime.text;
                }
            }
        }
    }

    public void SetActiveWeapon(int weaponIndex) {
        if (selectedWeapon) {
            // Unlike the portrait lookups, weaponIndex is used directly as a 0-based index.
            selectedWeapon.sprite = weaponSprites[weaponIndex];
        }
    }

    public void SetBulletAmount(int bulletAmount) {
        // Amounts are right-aligned in three characters, capped at 999.
        int displayChar = 3;
        if (bulletAmount > 999) {
            bulletAmount = 999;
        }

        if (textBulletAmount) {
            // A negative amount shows the infinity sign, and zero shows nothing in the main text.
            if (bulletAmount < 0) {
                textBulletAmount.text = "∞";
            } else if (bulletAmount == 0) {
                textBulletAmount.text = "";
            } else {
                // Leading spaces pad to three characters, so 42 becomes " 42".
                textBulletAmount.text = new string(' ', displayChar - bulletAmount.ToString().Length) + bulletAmount.ToString();
            }

            foreach (TextMesh shadow in textBulletAmountShadows) {
                if (shadow) {
                    shadow.text = textBulletAmount.text;
                }
            }

            // The dark mesh shows zeros only where the main text has padding: 42 gives "0" and 7
            // gives "00", an empty amount gives "000", and infinity gives nothing.
            if (textBulletAmountDark) {
                if (bulletAmount < 0) {
                    textBulletAmountDark.text = "";
                } else if (bulletAmount == 0) {
                    textBulletAmountDark.text = new string('0', displayChar);
                } else {
                    textBulletAmountDark.text = new string('0', textBulletAmount.text.Length - bulletAmount.ToString().Length);
                }

                foreach (TextMesh shadow in textBulletAmountDarkShadows) {
                    if (shadow) {
                        shadow.text = textBulletAmountDark.text;
                    }
                }
            }
        }
    }

    public void SetGrenadeAmount(int grenadeAmount) {
        // Same layout as bullets but two characters wide, capped at 99, with no infinity case.
        int displayChar = 2;
        if (grenadeAmount > 99) {
            grenadeAmount = 99;
        }

        if (textGrenadeAmount) {
            if (grenadeAmount == 0) {
                textGrenadeAmount.text = "";
            } else {
                textGrenadeAmount.text = new string(' ', displayChar - grenadeAmount.ToString().Length) + grenadeAmount.ToString();
            }

            foreach (TextMesh shadow in textGrenadeAmountShadows) {
                if (shadow) {
                    shadow.text = textGrenadeAmount.text;
                }
            }

            if (textGrenadeAmountDark) {
                if (grenadeAmount < 0) {
                    textGrenadeAmountDark.text = "";
                } else if (grenadeAmount == 0) {
                    textGrenadeAmountDark.text = new string('0', displayChar);
                } else {
                    // The main text is always two characters here, so 5 gives " 5" and a dark "0".
                    textGrenadeAmountDark.text = new string('0', textGrenadeAmount.text.Length - grenadeAmount.ToString().Length);
                }

                foreach (TextMesh shadow in textGrenadeAmountDarkShadows) {
                    if (shadow) {
                        shadow.text = textGrenadeAmountDark.text;
                    }
                }
            }
        }
    }

    public void SetLifeCount(int lifeCount) {
        if (textLifeCount) {
            // Counts of 100 or more collapse to "99+" so the text stays at most three characters.
            if (lifeCount < 100) {
                textLifeCount.text = lifeCount.ToString();
            } else {
                textLifeCount.text = "99+";
            }

            foreach (TextMesh shadow in textLifeCountShadows) {
                if (shadow) {
                    shadow.text = textLifeCount.text;
                }
            }
        }
    }

    public void SetScore(int score) {
        // Scores are right-aligned in eight characters.
        int displayChar = 8;

        if (textScore) {
            // Zero leaves the main text blank while the dark mesh shows "00000000".
            if (score == 0) {
                textScore.text = "";
            } else {
                textScore.text = new string(' ', displayChar - score.ToString().Length) + score.ToString();
            }

            foreach (TextMesh shadow in textScoreShadows) {
                if (shadow) {
                    shadow.text = textScore.text;
                }
            }

            if (textScoreDark) {
                if (score == 0) {
                    textScoreDark.text = new string('0', displayChar);
                } else {
                    // The zeros fill the padding: 1234 shows "    1234" over a dark "0000".
                    textScoreDark.text = new string('0', textScore.text.Length - score.ToString().Length);
                }

                foreach (TextMesh shadow in textScoreDarkShadows) {
                    if (shadow) {
                        shadow.text = textScoreDark.text;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Show and Hide, like SetVisible, only set the flag that Update acts on.
    /// </summary>
    public void Show() {
        isHidden = false;
    }

    public void Hide() {
        isHidden = true;
    }
}
