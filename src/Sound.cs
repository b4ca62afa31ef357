/*
 * Plays sound effects through one AudioSource owned by a persistent singleton. Play chooses a clip
 * and a volume (that clip's level times masterVolume) from the enum and records the type. It
 * starts playback only while the static soundsEnabled flag is on, and other scripts read the same
 * flag. Pause, UnPause, Stop and IsPlaying all act on that same source, so each new Play replaces
 * whatever was sounding.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
  /// <summary>
  /// This global switch is loaded from PlayerPrefs in Awake. Other scripts also check it before
  /// playing their own audio.
  /// </summary>
  public static bool soundsEnabled = true;
  /// <summary>
  /// The first Sound to Awake takes this slot, and later duplicates destroy their GameObject.
  /// </summary>
  public static Sound instance = null;
  public AudioSource audioSource;
  public AudioClip audioClipGameStart;
  public AudioClip audioClipSelect;
  public AudioClip audioClipFireworks;
  public AudioClip audioClipPowerFistAttack;
  public AudioClip audioClipShieldKill;
  public AudioClip audioClipPause;
  public AudioClip audioClipUnPause;
  public AudioClip audioClipMedalUnlock;
  public AudioClip audioClipBlipSound;
  /// <summary>
  /// Holds the last type passed to Play. A value outside the enum matches no case and leaves it
  /// unchanged.
  /// </summary>
  public Sound.AudioClipType audioClipType;
  /// <summary>
  /// The effective volume is masterVolume times the clip's own volume, e.g. 0.5 × 0.8 gives 0.4.
  /// </summary>
  [Range(0.0f, 1f)]
  public float masterVolume = 1f;
  [Range(0.0f, 1f)]
  public float volumeGameStart = 1f;
  [Range(0.0f, 1f)]
  public float volumeSelect = 1f;
  [Range(0.0f, 1f)]
  public float volumeFireworks = 1f;
  [Range(0.0f, 1f)]
  public float volumePowerFistAttack = 1f;
  [Range(0.0f, 1f)]
  public float volumeShieldKill = 1f;
  [Range(0.0f, 1f)]
  public float volumePause = 1f;
  [Range(0.0f, 1f)]
  public float volumeUnPause = 1f;
  [Range(0.0f, 1f)]
  public float volumeMedalUnlock = 1f;
  [Range(0.0f, 1f)]
  public float volumeBlipSound = 1f;

  private void Awake()
  {
    if (Sound.instance == null)
      Sound.instance = this;
    else if (Sound.instance != this)
      Object.Destroy(this.gameObject);
    // This also runs for a duplicate, because Destroy is deferred to the end of the frame and the
    // duplicate is still removed then.
    Object.DontDestroyOnLoad(this.gameObject);
    // A missing key defaults to 1, so sound stays on until 0 is stored under soundsEnabled.
    Sound.soundsEnabled = PlayerPrefs.GetInt("soundsEnabled", 1) == 1;
  }

  public void Play(Sound.AudioClipType _audioClipType)
  {
    // Every case sets the same three things. A new clip type needs an enum value, a case, a clip
    // field and a volume field.
    switch (_audioClipType)
    {
      case Sound.AudioClipType.GameStart:
        this.audioClipType = _audioClipType;
        this.audioSource.clip = this.audioClipGameStart;
        this.audioSource.volume = this.volumeGameStart * this.masterVolume;
        break;
      case Sound.AudioClipType.Select:
        this.audioClipType = _audioClipType;
        this.audioSource.clip = this.audioClipSelect;
        this.audioSource.volume = this.volumeSelect * this.masterVolume;
        break;
      case Sound.AudioClipType.Fireworks:
        this.audioClipType = _audioClipType;
        this.audioSource.clip = this.audioClipFireworks;
        this.audioSource.volume = this.volumeFireworks * this.masterVolume;
        break;
      case Sound.AudioClipType.PowerFistAttack:
        this.audioClipType = _audioClipType;
        this.audioSource.clip = this.audioClipPowerFistAttack;
        this.audioSource.volume = this.volumePowerFistAttack * this.masterVolume;
        break;
      case Sound.AudioClipType.ShieldKill:
        this.audioClipType = _audioClipType;
        this.audioSource.clip = this.audioClipShieldKill;
        this.audioSource.volume = this.volumeShieldKill * this.masterVolume;
        break;
      case Sound.AudioClipType.Pause:
        this.audioClipType = _audioClipType;
        this.audioSource.clip = this.audioClipPause;
        this.audioSource.volume = this.volumePause * this.masterVolume;
        break;
      case Sound.AudioClipType.UnPause:
        this.audioClipType = _audioClipType;
        this.audioSource.clip = this.audioClipUnPause;
        this.audioSource.volume = this.volumeUnPause * this.masterVolume;
        break;
      case Sound.AudioClipType.MedalUnlock:
        this.audioClipType = _audioClipType;
        this.audioSource.clip = this.audioClipMedalUnlock;
        this.audioSource.volume = this.volumeMedalUnlock * this.masterVolume;
        break;
      case Sound.AudioClipType.BlipSound:
        this.audioClipType = _audioClipType;
        this.audioSource.clip = this.audioClipBlipSound;
        this.audioSource.volume = this.volumeBlipSound * this.masterVolume;
        break;
    }
    // The clip and volume are assigned even while muted, and only the Play call is skipped.
    if (!Sound.soundsEnabled)
      return;
    this.audioSource.Play();
  }

  public void Pause()
  {
    if (!this.audioSource.isPlaying)
      return;
    this.audioSource.Pause();
  }

  public void UnPause()
  {
    // Does nothing if the source is already playing or sound is muted, so muting while paused
    // keeps the source paused.
    if (this.audioSource.isPlaying || !Sound.soundsEnabled)
      return;
    this.audioSource.UnPause();
  }

  public void Stop()
  {
    this.audioSource.Stop();
  }

  public bool IsPlaying()
  {
    return this.audioSource.isPlaying;
  }

  public enum AudioClipType
  {
    GameStart,
    Select,
    Fireworks,
    PowerFistAttack,
    ShieldKill,
    Pause,
    UnPause,
    MedalUnlock,
    BlipSound,
  }
}
