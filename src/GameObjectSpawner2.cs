/*
 * Runs two timed spawn lists, one per phase. While isActive is set, Update passes the current
 * phase's list to SpawnObjects. Each entry counts down its own timeToSpawn, then is marked
 * spawned, and a RigidbodyContainer is created at a corner position plus the entry's offset and
 * handed the entry's prefab. When every phase 1 entry has spawned, currentPhase becomes 2 and
 * isActive is cleared, so phase 2 waits until isActive is set again. Phase 2 never advances
 * further.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectSpawner2 : MonoBehaviour
{
    public bool isActive;
    public RigidbodyContainer rigidbodyContainerPrefab;
    public int currentPhase = 1;

    public List<SpawnObjectSettings> spawnObjectSettingsPhase1 = new List<SpawnObjectSettings>();
    public List<SpawnObjectSettings> spawnObjectSettingsPhase2 = new List<SpawnObjectSettings>();

    private Vector2 spawnPositionTL = new Vector2(3.5f, 4.5f);
    private Vector2 spawnPositionTR = new Vector2(25.5f, 4.5f);

    private void Start()
    {
    }

    private void Update()
    {
        if (isActive)
        {
            switch (currentPhase)
            {
                case 1:
                    SpawnObjects(spawnObjectSettingsPhase1);
                    break;
                case 2:
                    SpawnObjects(spawnObjectSettingsPhase2);
                    break;
            }
        }
    }

    private void SpawnObjects(List<SpawnObjectSettings> spawnObjectSettings)
    {
        foreach (var spawnObjectSetting in spawnObjectSettings)
        {
            // Countdowns and spawned flags are written back into the entries, so each entry spawns
            // at most once.
            if (!spawnObjectSetting.objectSpawned)
            {
                // The frame on which the timer drops to zero or below still only continues, so the
                // spawn happens on the next frame. An entry that starts at 0 spawns on the first
                // active frame.
                if (spawnObjectSetting.timeToSpawn > 0)
                {
                    spawnObjectSetting.timeToSpawn -= Time.deltaTime;
                    continue;
                }
                else
                {
                    spawnObjectSetting.objectSpawned = true;

                    // Without a container prefab, the entry is still marked spawned and still
                    // counts toward ending the phase.
                    if (rigidbodyContainerPrefab)
                    {
                        RigidbodyContainer rigidbodyContainer = Instantiate(rigidbodyContainerPrefab, GetSpawnPosition(spawnObjectSetting.spawnPosition) + spawnObjectSetting.spawnPositionOffset, Quaternion.identity);
                        rigidbodyContainer.gameObjectPrefab = spawnObjectSetting.objectToSpawn;
                    }

                    // This check runs only after an entry spawns, so an empty phase 1 list never
                    // moves on to phase 2.
                    if (AllObjectsSpawned(spawnObjectSettings) && currentPhase < 2)
                    {
                        currentPhase++;
                        isActive = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any position other than TopLeft or TopRight maps to the origin. For example, TopRight with
    /// offset (0, -1) gives (25.5, 3.5).
    /// </summary>
    private Vector2 GetSpawnPosition(SpawnObjectSettings.SpawnPosition spawnPosition)
    {
        switch (spawnPosition)
        {
            case SpawnObjectSettings.SpawnPosition.TopLeft:
                return spawnPositionTL;
            case SpawnObjectSettings.SpawnPosition.TopRight:
                return spawnPositionTR;
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Returns true for an empty list.
    /// </summary>
    private bool AllObjectsSpawned(List<SpawnObjectSettings> pSpawnObjectSettings)
    {
        foreach (SpawnObjectSettings spawnObjectSetting in pSpawnObjectSettings)
        {
            if (!spawnObjectSetting.objectSpawned) return false;
        }

        return true;
    }
}
