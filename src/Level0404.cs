using UnityEngine;

/// <summary>
/// Boss stage intro: waits for the boat to arrive, starts the scenery, then activates the boss
/// after a delay.
/// </summary>
public class Level0404 : MonoBehaviour
{
	public BoatLevel0404Controller boat;
	public Boss04 boss04;
	public Scroller clouds;
	public Scroller platform;
	public Scroller sun;
	public Scroller water;
	
	public float timeToActivateBoss = 5.0f;
	
	void Start()
	{
	}
	
	void Update()
	{
		// wait for the boat to move to its final position
		if (boat)
		{
			// Exact position equality, so the boat has to land exactly on targetPosition for the
			// scenery to start.
			if (!boat.isActive && boat.transform.position == boat.targetPosition)
			{
				// Cleared so this branch runs once and the boss timer starts on the next frame.
				boat = null;
				if (clouds)
					clouds.scrollSpeed = clouds.scrollSpeed * 2;
				if (platform)
					platform.isActive = true;
				if (sun)
					sun.isActive = true;
				if (water)
					water.isActive = true;
			}
		}
		// wait for the boss
		else
		{
			// wait a moment before making the boss visible and active
			if (timeToActivateBoss > 0)
			{
				timeToActivateBoss -= Time.deltaTime;
			}
			else
			{
				// activate the boss
				if (boss04 && !boss04.isActive)
					boss04.Activate();
			}
		}
	}
}
