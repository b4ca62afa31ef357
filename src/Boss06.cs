/*
 * A boss enemy runs on a timer-driven state machine stepped once per frame in Update. Idle waits
 * out idleTimeLeft and then switches to nextState, which is how Walk, Attack1, Attack2 and Attack3
 * are chained. The attack states do no work in the switch: the Attack and FinishAttack methods
 * change state, and the spike and column attacks run over many frames through the attacking1 and
 * attacking3 flags. Losing health down to healthCountToChangePhase starts phase two, which adds
 * Attack3 to the cycle. Death blinks and explodes for timeToDie seconds, then destroys the object,
 * and OnDestroy reports the level completed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss06 : Boss {

	public enum State { Idle, Walk, ChangePhase, Attack1, Attack2, Attack3, Die }
	public enum Phase { One, Two }

	[Header("State Machine Settings")]
	public State state = State.Walk;

	public Phase phase = Phase.One;
	/// <summary>
	/// The state Idle switches to when its timer runs out; it starts as Walk so the first idle
	/// period leads into walking.
	/// </summary>
	State nextState = State.Walk;

	[Header("'Idle' State Settings")]
	float idleTime = 1;
	float idleTimeLeft = 0;

	[Header("'Walk' State Settings")]
	public float moveSpeed = 10;
	public float walkTime = 0.75f;
	float walkTimeLeft = 0;

	[Header("'Change Phase' State Settings")]
	float changePhaseTime = 3;
	float changePhaseTimeLeft = 0;
	float blinkRate = 10;
	/// <summary>
	/// ChangePhase and Die both use the blink and explosion timers. They count down by
	/// Time.deltaTime and, on expiry, add their period back rather than reset, so the average
	/// cadence holds even with uneven frame times.
	/// </summary>
	float timeForNextBlink = 0;
	float timeBetweenBlinks = 0;
	float timeBetweenExplosions1 = 0.25f;
	float timeBetweenExplosions2 = 0.125f;
	float timeForNextExplosion = 0;

	[Header("'Attack1' State Settings")]
	List<Animator> spikes = new List<Animator>();
	public float timeBetweenSpikeShow = 0.05f;
	float timeForNextSpikeShow = 0;
	bool attacking1 = false;
	List<Animator> spikesLeft = new List<Animator>();
	/// <summary>
	/// Counts down through spikesLeft while spikeRightIndex counts up through spikesRight, so one
	/// spike on each side is shown per tick.
	/// </summary>
	int spikeLeftIndex = -1;
	List<Animator> spikesRight = new List<Animator>();
	int spikeRightIndex = -1;

	[Header("'Attack2' State Settings")]
	public EnemyBullet enemyBulletPrefab;
	public Vector2[] bulletSpawnPositionsOffset;
	/// <summary>
	/// Attack2 repeats this many times before the cycle moves on; FinishAttack2 counts it down and
	/// restores it to 3.
	/// </summary>
	int attack2Count = 3;

	List<Transform> columns = new List<Transform>();
	[Header("'Attack3' State Settings")]
	public EnemyBullet enemyBulletPrefab2;
	public Vector2[] bulletSpawnPositionsOffset2;
	public float timeBetweenColumnShow = 0.25f;
	float timeForNextColumnShow = 0;
	List<Transform> columnFx = new List<Transform>();
	bool attacking3 = false;
	Vector2 columnShowDirection;
	int columnShowCount = 0;

	[Header("Audio Settings")]
	public AudioSource audioSourceStepSound;
	public AudioSource audioSourceShotSound;
	public AudioSource audioSourceIceColumnFallSound;

	[Header("Die Settings")]
	public float timeToDie = 5;

	Animator animator;
	Controller2D controller;

	public override void Start () {
		base.Start();

		animator = GetComponent<Animator>();
		controller = GetComponent<Controller2D>();

		if (HudController.instance)
		{
			HudController.instance.SetBossPortraitAndName(6);
		}

		// The sign of moveSpeed tracks facing: negative means facing left, and CheckLocalScale
		// derives the x scale back from it.
		if (transform.localScale.x < 0)
		{
			moveSpeed = -Mathf.Abs(moveSpeed);
		}

		ResetIdleTimes();

		GameObject spikesGameObject = GameObject.Find("Spikes");
		if (spikesGameObject)
		{
			spikes = new List<Animator>(spikesGameObject.GetComponentsInChildren<Animator>());
		}
		GameObject columnsGameObject = GameObject.Find("Columns");
		if (columnsGameObject)
		{
			// GetComponentsInChildren includes the parent's own Transform, and puts it first;
			// RemoveAt(0) drops it so only the column children remain.
			columns = new List<Transform>(columnsGameObject.GetComponentsInChildren<Transform>());
			if (columns.Count > 0)
			{
				columns.RemoveAt(0);
			}
		}
		GameObject columnFxGameObject = GameObject.Find("Column FX");
		if (columnFxGameObject)
		{
			columnFx = new List<Transform>(columnFxGameObject.GetComponentsInChildren<Transform>());
			if (columnFx.Count > 0)
			{
				columnFx.RemoveAt(0);
				foreach (Transform t in columnFx)
				{
					// Column effects start hidden; PerformAttack3 shows them only while their
					// column is falling through set heights.
					t.gameObject.SetActive(false);
				}
			}
		}
	}

	public override void Update () {
		base.Update();

		if (isActive)
		{
			switch (state)
			{
				case State.Idle:
					// Set every idle frame, which ends the immunity set during ChangePhase.
					canTakeDamage = true;
					if (idleTimeLeft > 0)
					{
						idleTimeLeft -= Time.deltaTime;
					}
					else
					{
						state = nextState;
						// nextState is always Idle after this line, so the check below always
						// passes and the idle timer is preset to 0.5 seconds. With Walk that
						// preset time is used: Walk ends by switching to Idle, then after 0.5
						// seconds Idle goes to Attack1.
						nextState = State.Idle;

						if (state == State.Walk)
						{
							ResetWalkTimes();
						}
						if (nextState == State.Idle)
						{
							ResetIdleTimes(0.5f);
						}
					}
					break;
				case State.Walk:
					if (walkTimeLeft > 0)
					{
						walkTimeLeft -= Time.deltaTime;
						controller.Move(Vector2.right * moveSpeed * Time.deltaTime);
						// Hitting a wall on either side reverses the walk direction and flips the
						// sprite.
						if (controller.collisions.left || controller.collisions.right)
						{
							moveSpeed = -moveSpeed;
							CheckLocalScale();
						}
					}
					else
					{
						state = nextState;
						nextState = State.Attack1;
					}
					break;
				case State.ChangePhase:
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
							if (spriteRenderer.material == defaultMaterial)
							{
								spriteRenderer.material = deathMaterial;
							}
							else
							{
								spriteRenderer.material = defaultMaterial;
							}
						}

						if (timeForNextExplosion > 0)
						{
							timeForNextExplosion -= Time.deltaTime;
						}
						else
						{
							timeForNextExplosion += timeBetweenExplosions1;
							Vector2 explosionOffset = new Vector2(Random.Range(-1f, 1f), Random.Range(0.5f, 4f));
							if (explosionPrefab1)
							{
								Instantiate(explosionPrefab1, transform.position + (Vector3)explosionOffset, Quaternion.identity);
							}
						}
					}
					else
					{
						// End of the phase change: damage is allowed again, the HUD bar is redrawn
						// for phase two, and the normal material is restored in case the blink
						// left the death material on.
						canTakeDamage = true;
						state = State.Idle;
						nextState = State.Walk;
						ResetIdleTimes();
						UpdateBossHud();
						spriteRenderer.material = defaultMaterial;
					}
					break;
				case State.Die:
					if (timeToDie > 0)
					{
						timeToDie -= Time.deltaTime;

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

						if (timeForNextExplosion > 0)
						{
							timeForNextExplosion -= Time.deltaTime;
						}
						else
						{
							timeForNextExplosion += timeBetweenExplosions2;
							if (explosionPrefab1)
							{
								Vector2 explosionOffset1 = new Vector2(Random.Range(-1f, 1f), Random.Range(0.5f, 4f));
								Instantiate(explosionPrefab1, transform.position + (Vector3)explosionOffset1, Quaternion.identity);
							}
							if (explosionPrefab2)
							{
								Vector2 explosionOffset2 = new Vector2(Random.Range(-1f, 1f), Random.Range(0.5f, 4f));
								Instantiate(explosionPrefab2, transform.position + (Vector3)explosionOffset2, Quaternion.identity);
							}
						}

						// Shakes the camera on every frame of the death sequence.
						CameraFollow.Shake(0.25f);
					}
					else
					{
						Destroy(gameObject);
					}
					break;
			}
		}

		// Runs every frame, even while inactive. Clamping healthCount to the threshold means the
		// phase-two health bar starts full however much the last hit overshot. The phase check
		// makes this fire once.
		if (healthCount <= healthCountToChangePhase && phase == Phase.One)
		{
			healthCount = healthCountToChangePhase;
			phase = Phase.Two;
			state = State.ChangePhase;
			ResetChangePhaseTimes();
			canTakeDamage = false;
		}

		// The multi-frame attacks run outside the state switch, so they carry on even after state
		// has moved on.
		if (attacking1)
		{
			PerformAttack1();
		}
		if (attacking3)
		{
			PerformAttack3();
		}

		UpdateAnimatorParams();
	}

	void ResetIdleTimes()
	{
		idleTimeLeft = idleTime;
	}
	void ResetIdleTimes(float idleTime)
	{
		idleTimeLeft = idleTime;
	}

	void ResetWalkTimes()
	{
		walkTimeLeft = walkTime;
	}

	void ResetChangePhaseTimes()
	{
		changePhaseTimeLeft = changePhaseTime;
		// With blinkRate 10, the material toggles every 0.1 seconds. Die reuses this method to set
		// its own blink timing.
		timeBetweenBlinks = 1 / blinkRate;
		timeForNextBlink = timeBetweenBlinks;
	}

	void CheckLocalScale()
	{
		transform.localScale = new Vector3((moveSpeed < 0) ? -1 : 1, 1, 1);
	}

	void Attack1()
	{
		attacking1 = true;

		spikesLeft.Clear();
		spikesRight.Clear();
		// Spikes are split around a point half a unit behind the boss's facing. A spike exactly at
		// that x goes in neither list.
		float spikesOffset = (transform.localScale.x < 0) ? 0.5f : -0.5f;
		for (int i = 0; i < spikes.Count; i++)
		{
			if (spikes[i].transform.position.x < transform.position.x + spikesOffset)
			{
				// Stores the index in spikes, not in spikesLeft. PerformAttack1 uses it as an
				// index into spikesLeft, starting from the last left spike added.
				spikeLeftIndex = i;
				spikesLeft.Add(spikes[i]);
			}
			else if (spikes[i].transform.position.x > transform.position.x + spikesOffset)
			{
				spikesRight.Add(spikes[i]);
			}
		}
		spikeRightIndex = 0;
	}

	void Attack2()
	{
		FacePlayer();

		if (enemyBulletPrefab)
		{
			// Each offset is mirrored in x when facing left. Every bullet plays the shot sound.
			foreach (Vector2 spawnOffset in bulletSpawnPositionsOffset)
			{
				Vector3 bulletSpawnPositionOffset = spawnOffset;
				if (transform.localScale.x < 0)
				{
					bulletSpawnPositionOffset.x = -bulletSpawnPositionOffset.x;
				}

				EnemyBullet enemyBullet = Instantiate(enemyBulletPrefab, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
				enemyBullet.transform.localScale = transform.localScale;
				enemyBullet.SetBulletDirection((transform.localScale.x > 0) ? Vector2.right : Vector2.left);

				if (audioSourceShotSound && Sound.soundsEnabled)
				{
					audioSourceShotSound.Play();
				}
			}
		}
	}

	void Attack3()
	{
		attacking3 = true;

		// Columns fall starting from the side the boss stands on, relative to the camera centre.
		// For example, a boss left of centre gives right and a start at column 0.
		columnShowDirection = (transform.position.x < CameraFollow.cameraPosition.x) ? Vector2.right : Vector2.left;
		if (columnShowDirection == Vector2.left)
		{
			columnShowCount = columns.Count - 1;
		}
		else if (columnShowDirection == Vector2.right)
		{
			columnShowCount = 0;
		}

		if (audioSourceIceColumnFallSound && Sound.soundsEnabled)
		{
			audioSourceIceColumnFallSound.Play();
		}
	}

	void Attack3Shot()
	{
		if (enemyBulletPrefab2)
		{
			foreach (Vector2 spawnOffset in bulletSpawnPositionsOffset2)
			{
				Vector3 bulletSpawnPositionOffset = spawnOffset;
				if (transform.localScale.x < 0)
				{
					bulletSpawnPositionOffset.x = -bulletSpawnPositionOffset.x;
				}

				EnemyBullet enemyBullet = Instantiate(enemyBulletPrefab2, transform.position + bulletSpawnPositionOffset, Quaternion.identity);
				// The bullet travels upward and is turned 90 degrees to match.
				enemyBullet.SetBulletDirection(Vector2.up);
				enemyBullet.transform.Rotate(Vector3.forward, 90);

				if (audioSourceShotSound && Sound.soundsEnabled)
				{
					audioSourceShotSound.Play();
				}
			}
		}
	}

	void PerformAttack1()
	{
		// timeForNextSpikeShow starts at 0, so the first pair of spikes shows on the first frame.
		// With 3 left and 5 right spikes, the attack ends after 5 ticks of 0.05 seconds.
		if (timeForNextSpikeShow > 0)
		{
			timeForNextSpikeShow -= Time.deltaTime;
		}
		else
		{
			timeForNextSpikeShow += timeBetweenSpikeShow;

			if (spikeLeftIndex >= 0)
			{
				spikesLeft[spikeLeftIndex].SetTrigger("Show");
				spikeLeftIndex--;
			}
			if (spikeRightIndex < spikesRight.Count)
			{
				spikesRight[spikeRightIndex].SetTrigger("Show");
				spikeRightIndex++;
			}

			if (spikeLeftIndex < 0 && spikeRightIndex > spikesRight.Count - 1)
			{
				attacking1 = false;
			}
		}
	}

	void PerformAttack3()
	{
		if (timeForNextColumnShow > 0)
		{
			timeForNextColumnShow -= Time.deltaTime;
		}
		else
		{
			timeForNextColumnShow += timeBetweenColumnShow;

			// Each 0.25-second tick lets one more column drop. Going left, columnShowCount starts
			// at Count-1 and the first tick lowers it to Count-2, so column Count-1 falls first.
			if (columnShowDirection == Vector2.left)
			{
				if (columnShowCount >= 0)
				{
					columnShowCount--;
				}
			}
			else if (columnShowDirection == Vector2.right)
			{
				if (columnShowCount < columns.Count)
				{
					columnShowCount++;
				}
			}
		}

		if (columnShowDirection == Vector2.left)
		{
			for (int i = columns.Count - 1; i >= 0; i--)
			{
				if (i > columnShowCount)
				{
					// Falls toward local y -32 at 15 units per second, about 2.1 seconds per
					// column.
					columns[i].localPosition = Vector2.MoveTowards(columns[i].localPosition, new Vector2(columns[i].localPosition.x, -32), 15 * Time.deltaTime);
				}
			}
		}
		else if (columnShowDirection == Vector2.right)
		{
			for (int i = 0; i < columns.Count; i++)
			{
				if (i < columnShowCount)
				{
					columns[i].localPosition = Vector2.MoveTowards(columns[i].localPosition, new Vector2(columns[i].localPosition.x, -32), 15 * Time.deltaTime);
				}
			}
		}
		// Effects come in pairs per column: columnFx[2k] shows while column k is between 0 and
		// -17.5, and columnFx[2k+1] shows while it is between -14.5 and -30.5. Both show in the
		// overlap.
		for (int i = 0; i < columnFx.Count; i += 2)
		{
			if (columns[i/2].transform.localPosition.y < 0 && columns[i/2].transform.localPosition.y > -17.5f)
			{
				if (!columnFx[i].gameObject.activeSelf)
				{
					columnFx[i].gameObject.SetActive(true);
				}
			}
			else
			{
				if (columnFx[i].gameObject.activeSelf)
				{
					columnFx[i].gameObject.SetActive(false);
				}
			}
			if (columns[i/2].transform.localPosition.y < -14.5f && columns[i/2].transform.localPosition.y > -30.5f)
			{
				if (!columnFx[i + 1].gameObject.activeSelf)
				{
					columnFx[i + 1].gameObject.SetActive(true);
				}
			}
			else
			{
				if (columnFx[i + 1].gameObject.activeSelf)
				{
					columnFx[i + 1].gameObject.SetActive(false);
				}
			}
		}

		CameraFollow.Shake(0.125f);

		// MoveTowards lands exactly on the target, so this equality test ends the attack once
		// every column has reached -32. The columns are then raised back to y 0 for the next use.
		foreach (Transform t in columns)
		{
			if (t.localPosition.y != -32)
			{
				return;
			}
		}

		attacking3 = false;
		columnShowCount = 0;

		foreach (Transform t in columns)
		{
			t.localPosition = new Vector2(t.localPosition.x, 0);
		}

		if (audioSourceIceColumnFallSound)
		{
			audioSourceIceColumnFallSound.Stop();
		}
	}

	void FinishAttack1()
	{
		FacePlayer();
		state = State.Idle;
		nextState = State.Attack2;
		ResetIdleTimes();
	}

	void FinishAttack2()
	{
		FacePlayer();
		// The first two calls only count down. The third sends the boss to Idle, then to Walk in
		// phase one or to Attack3 in phase two.
		if (attack2Count > 1)
		{
			attack2Count--;
			return;
		}
		attack2Count = 3;
		state = State.Idle;
		if (phase == Phase.One)
		{
			nextState = State.Walk;
		}
		else if (phase == Phase.Two)
		{
			nextState = State.Attack3;
		}
		ResetIdleTimes();
	}

	void FinishAttack3()
	{
		FacePlayer();
		state = State.Idle;
		nextState = State.Walk;
		// A longer 3-second rest after the column attack.
		ResetIdleTimes(3);

		if (audioSourceIceColumnFallSound)
		{
			audioSourceIceColumnFallSound.Stop();
		}
	}

	void FacePlayer()
	{
		if (Player.instance)
		{
			// Flips only when the player is on the opposite side to the facing. Equal x leaves the
			// facing unchanged.
			if ((Player.instance.transform.position.x < transform.position.x && transform.localScale.x > 0) ||
				(Player.instance.transform.position.x > transform.position.x && transform.localScale.x < 0))
			{
				moveSpeed = -moveSpeed;
				CheckLocalScale();
			}
		}
	}

	public override void Hit(int damage)
	{
		// Hits are ignored while inactive and while immune during the phase change, so no damage
		// is taken and the HUD is not updated.
		if (!isActive || !canTakeDamage)
		{
			return;
		}
		base.Hit(damage);

		UpdateBossHud();
	}

	public override void Die()
	{
		base.Die();

		foreach (PolygonCollider2D pc in GetComponents<PolygonCollider2D>())
		{
			pc.enabled = false;
		}

		state = State.Die;
		// Sets the blink timing for the death sequence, which Update then runs for timeToDie
		// seconds before destroying the object.
		ResetChangePhaseTimes();
	}

	void UpdateBossHud () {
		if (HudController.instance)
		{
			if (phase == Phase.One)
			{
				// Phase one shows only the health above the threshold. For example, max 40,
				// threshold 20 and health 30 show 10 of 20. Phase two shows health out of the
				// threshold.
				HudController.instance.SetBossHealth(healthCount - healthCountToChangePhase,
													 maxHealthCount - healthCountToChangePhase);
			}
			else if (phase == Phase.Two)
			{
				HudController.instance.SetBossHealth(healthCount, healthCountToChangePhase);
			}
		}
	}

	void UpdateAnimatorParams () {
		// Exactly one of these booleans is true at a time, matching the current state.
		animator.SetBool("Idle", state == State.Idle);
		animator.SetBool("Walk", state == State.Walk);
		animator.SetBool("ChangePhase", state == State.ChangePhase);
		animator.SetBool("Attack1", state == State.Attack1);
		animator.SetBool("Attack2", state == State.Attack2);
		animator.SetBool("Attack3", state == State.Attack3);
		animator.SetBool("Die", state == State.Die);
	}

	void OnDestroy()
	{
		// This runs on any destruction of the boss, including scene unload, which completes
		// nothing.
		if (state != State.Die)
		{
			return;
		}

		// Completion is signalled here, on destruction, rather than in Die, so it comes after the
		// death sequence finishes.
		GameController.levelCompleted = true;
		if (GameController.instance)
		{
			GameController.instance.ShowMissionSummary(2);
		}

		if (HudController.instance)
		{
			HudController.instance.isHidden = true;
		}
	}

	void PlayStepSound()
	{
		if (audioSourceStepSound && Sound.soundsEnabled)
		{
			audioSourceStepSound.Play();
		}
	}
}
