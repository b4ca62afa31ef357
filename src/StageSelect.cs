using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage-select controller: loads saved data if needed, keeps the menu music playing, shows only
/// the chosen character, and flies the helicopter in and out.
/// </summary>
public class StageSelect : MonoBehaviour
{
    public enum HeliState
    {
        Arrive,
        Depart
    }

    [Header("Audio Settings")]
    public Music.AudioClipType musicToPlay = Music.AudioClipType.Menu;

    [Header("Selected Player Settings")]
    public List<GameObject> players = new List<GameObject>();
    
    [Header("Helicopter")]

    public HeliState heliState = HeliState.Arrive;

    public Transform helicopterContainer;
    public float timeToShowHelicopter = 1;

    private Vector3 currentVelocity = new Vector3();

    public static StageSelect instance;

    /// <summary>
    /// Data is initialized and read in Awake so it is ready before any Start in the scene uses it.
    /// It is loaded only once, while isDataInitialized is false.
    /// </summary>
    void Awake()
    {
        instance = this;

        // Se os dados não foram inicializados...
        if (!PersistentData.isDataInitialized)
        {
            // Inicializa-os primeiro
            PersistentData.InitializeData();

            // Depois, execute a leitura do disco
            Persistence.Load("StageSelect.Start()");
        }
    }

    /// <summary>
    /// selectedChar counts from 1, so list entry 0 is character 1. A value of 0 or beyond the list
    /// hides every player.
    /// </summary>
    void Start()
    {
        // Define a música a ser tocada nessa fase
        if (Music.instance)
        {
            // Restarting only when stopped or on a different track lets the same music carry on
            // across scenes.
            if ((!Music.instance.IsPlaying()) || (Music.instance.audioClipType != musicToPlay))
            {
                Music.instance.Play(musicToPlay, true);
            }
        }

        // Passa por todos os jogadores...
        foreach (GameObject player in players)
        {
            // Se os índices forem idênticos...
            if ((players.IndexOf(player) + 1) == Globals.selectedChar)
            {
                // Ativa o jogador atual
                player.SetActive(true);
            }
            // Caso contrário...
            else
            {
                // Desativa o jogador atual
                player.SetActive(false);
            }
        }

        // Se foi atribuído o container do helicóptero...
        if (helicopterContainer)
        {
            // Defina uma posição inicial para ele
            helicopterContainer.transform.position = new Vector3(-20, 0, 0);
        }
    }

    /// <summary>
    /// Arrive closes a fraction 2·deltaTime of the remaining gap each frame, so the helicopter
    /// slows as it nears zero and never lands exactly on it. Depart is chosen from outside through
    /// heliState. It damps toward x = 40 with a 1 s smoothing time, starting from wherever the
    /// helicopter is.
    /// </summary>
    void Update()
    {
        // Se foi atribuído o container do helicóptero...
        if (helicopterContainer)
        {
            // Se o estado do helicóptero for "Chegar"...
            if (heliState == HeliState.Arrive)
            {
                // Se ainda resta tempo para o helicóptero aparecer...
                if (timeToShowHelicopter > 0)
                {
                    timeToShowHelicopter -= Time.deltaTime;
                }
                // Caso contrário...
                else
                {
                    // Mova o helicóptero para a posição (0, 0)
                    helicopterContainer.transform.position = Vector3.Lerp(helicopterContainer.transform.position, Vector3.zero, 2.0f * Time.deltaTime);
                }
            }
            // Caso contrário...
            else
            {
                // Se o estado do helicóptero for "Partir"...
                if (heliState == HeliState.Depart)
                {
                    // Mova o helicóptero para a posição (40, 0)
                    helicopterContainer.transform.position = Vector3.SmoothDamp(helicopterContainer.transform.position, new Vector3(40, 0, 0), ref currentVelocity, 1f);
                }
            }
        }
    }
}
