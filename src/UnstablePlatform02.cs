/*
 * A platform that starts falling once a grounded player stands on it. It speeds up downward,
 * carries whatever rests on or under it, jitters its sprite, and deletes itself below waterLine.
 * OnTriggerEnter2D caches the Player, and OnTriggerStay2D starts the fall, spawning a splash and
 * playing a sound. While falling, each Update refreshes the raycast origins inherited from
 * RaycastController, builds this frame's passenger movements, moves the passengers flagged to go
 * first, translates the platform, and then moves the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnstablePlatform02 : RaycastController {
    
    [Header("Movement Control")]
    public float acceleration = 2f;
    public float maxSpeed = 5f;
    
    [Header("Shake Control")]
    public float shakeForce = 0.05f;
    public float shakeFrequency = 15f;
    public LayerMask passengerMask;

    public SpriteRenderer spriteRenderer;

    private bool isFalling;
    private float speed;
    private Vector3 velocity;
    /// <summary>
    /// Caches each passenger's Controller2D, so GetComponent runs only the first time a transform
    /// is seen. Entries are never removed.
    /// </summary>
    Dictionary<Transform, Controller2D> passengerDictionary = new Dictionary<Transform, Controller2D>();

    private float timeBetweenShakes;
    private float timeForNextShake;
    private Vector3 shakeAmount;

    [Header("Water Splash Control")]
    public float waterLine = -15f;

    List<PassengerMovement> passengerMovement;

    public GameObject waterSplashPrefab;
    private GameObject waterSplashInstance;
    
    [Header("Audio Settings")] 
    public AudioSource audioSourceDrowningSound;

    private Player player;
    
    public override void Start() {
        base.Start();
        
        // For example, a shakeFrequency of 15 gives a jitter about every 0.067 s.
        timeBetweenShakes = 1 / shakeFrequency;
    }
    

    void Update() {
        if (isFalling) {
            // Speed ramps linearly. With acceleration 2 and maxSpeed 5, full speed is reached
            // after 2.5 s of falling.
            speed = Mathf.MoveTowards(speed, maxSpeed, acceleration * Time.deltaTime);

            // Holds this frame's displacement, not a per-second speed, and is passed straight to
            // the passenger calculation and to Translate.
            velocity = Vector3.down * speed * Time.deltaTime;
            
            UpdateRaycastOrigins();

            CalculatePassengerMovement(velocity);

            // Passengers hit by the downward rays are flagged to move first; riders found on top
            // move after the platform has moved.
            MovePassengers(true);
            transform.Translate(velocity);
            MovePassengers(false);
            
            if (timeForNextShake > 0) {
                timeForNextShake -= Time.deltaTime;
            } else {
                // Adding the interval instead of assigning it carries the overshoot into the next
                // wait, so jitters keep a steady average rate.
                timeForNextShake += timeBetweenShakes;
                shakeAmount = new Vector3(Random.Range(-shakeForce, shakeForce), Random.Range(-shakeForce, shakeForce), 0);
                
                // The sprite is placed at a random offset of up to shakeForce on each axis from
                // the platform's position.
                spriteRenderer.transform.position = transform.position + shakeAmount;
            }

            if (waterSplashInstance && transform.position.y < waterLine) {
                Destroy(waterSplashInstance.gameObject);
            }

            // The splash is removed once the platform passes waterLine, and the platform is
            // destroyed one unit further down.
            if (transform.position.y < waterLine - 1) {
                Destroy(gameObject);    
            }
        }
    }

    /// <summary>
    /// Depends on passengerMovement having been rebuilt by CalculatePassengerMovement for this
    /// frame.
    /// </summary>
    void MovePassengers(bool beforeMovePlatform) {
        foreach (PassengerMovement passenger in passengerMovement) {
            if (!passengerDictionary.ContainsKey(passenger.transform)) {
                passengerDictionary.Add(passenger.transform, passenger.transform.GetComponent<Controller2D>());
            }
            if (passenger.moveBeforePlatform == beforeMovePlatform) {
                passengerDictionary[passenger.transform].Move(passenger.velocity, passenger.standingOnPlatform);
            }
        }
    }

    /// <summary>
    /// Casts up to three groups of rays and builds a new list each call. movedPassengers ensures
    /// that a transform hit by several rays gets only one movement, and hits at distance 0, where
    /// the ray starts inside a collider, are ignored.
    /// </summary>
    void CalculatePassengerMovement(Vector3 velocity) {
		HashSet<Transform> movedPassengers = new HashSet<Transform> ();
		passengerMovement = new List<PassengerMovement> ();

		// Mathf.Sign returns 1 for 0, so directionX is +1 for this purely vertical motion.
		float directionX = Mathf.Sign (velocity.x);
        float directionY = Mathf.Sign (velocity.y);

        // Vertically moving platform
		if(velocity.y != 0) {
			float rayLength = Mathf.Abs (velocity.y) + skinWidth;
			
			for(int i = 0; i < verticalRayCount; i++) {
				Vector2 rayOrigin = (directionY == -1)?raycastOrigins.bottomLeft : raycastOrigins.topLeft;
				rayOrigin += Vector2.right * ( verticalRaySpacing * i );
				RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, passengerMask);

				if (hit && hit.distance != 0) {
					if(movedPassengers.Contains(hit.transform)) {
						continue;
					}
					
					movedPassengers.Add(hit.transform);
					float pushX = (directionY == 1)? velocity.x : 0;
					// Pushes the passenger by the part of the motion left after closing the gap.
					// For example, with velocity.y -0.1, hit.distance 0.05 and skinWidth 0.015,
					// pushY = -0.1 + 0.035 = -0.065.
					float pushY = velocity.y - (hit.distance - skinWidth) * directionY;
					
					passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), directionY == 1, true));
				}
			}
		}

        // Horizontally moving platform
        if (velocity.x != 0) {
            // Reached only when the velocity has a horizontal part; the push is the motion left
            // after the gap, plus a small downward nudge of skinWidth.
            float rayLength = Mathf.Abs(velocity.x) + skinWidth;

            for (int i = 0; i < horizontalRayCount; i++) {
                Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
                rayOrigin += Vector2.up * (horizontalRaySpacing * i);
                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, passengerMask);

                if (hit && hit.distance != 0) {
                    if (movedPassengers.Contains(hit.transform)) {
                        continue;
                    }

                    movedPassengers.Add(hit.transform);
                    float pushX = velocity.x - (hit.distance - skinWidth) * directionX;
                    float pushY = -skinWidth;

					passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), false, true));
                }
            }
        }

		// Passenger on top of a horizontally or downward moving platform
		if (directionY == -1 || velocity.y == 0 && velocity.x != 0) {
			// Because && binds tighter than ||, this pass runs when falling, or when moving purely
			// sideways. The short upward rays find riders on the top edge, and each rider gets the
			// full platform velocity after the platform moves.
			float rayLength = skinWidth * 2;
			
			for (int i = 0; i < verticalRayCount; i ++) {
				Vector2 rayOrigin = raycastOrigins.topLeft + Vector2.right * (verticalRaySpacing * i);
				RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up, rayLength, passengerMask);

				if(hit && hit.distance != 0) {
					if(movedPassengers.Contains(hit.transform)) {
						continue;
					}

					movedPassengers.Add(hit.transform);

					float pushX = (velocity.x);
					float pushY = (velocity.y);

					passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), true, false));
				}
			}
		}
	}
    
    /// <summary>
    /// Caches the Player component, which OnTriggerStay2D reads.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Player")) {
            player = collision.GetComponent<Player>();
        }
    }

    void OnTriggerStay2D(Collider2D collision) {
        if (collision.CompareTag("Player")) {
            if (isFalling == false && player.grounded) {
                // Requires the player's transform to sit about 1.5 units above the platform. For a
                // platform at y 2.0, the player's y must be within 0.0625 of 3.5.
                if (Utils.FloatIsAlmostEqual(player.transform.position.y - 1.5f, transform.position.y, 0.0625f)) {
                    isFalling = true;
                    if (waterSplashPrefab) {
                        // The splash uses the platform's x and z but is placed at waterLine
                        // height.
                        waterSplashInstance = Instantiate(waterSplashPrefab, new Vector3(transform.position.x, waterLine, transform.position.z), Quaternion.identity);
                    }
                    if (audioSourceDrowningSound && Sound.soundsEnabled) {
                        audioSourceDrowningSound.Play();
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// One frame's planned move for a passenger: its displacement, whether it counts as standing on
    /// the platform, and whether it moves before the platform does.
    /// </summary>
    struct PassengerMovement {
		public Transform transform;
		public Vector3 velocity;
		public bool standingOnPlatform;
		public bool moveBeforePlatform;

		public PassengerMovement(Transform _transform, Vector3 _velocity, bool _standingOnPlatform, bool _moveBeforePlatform) {
			transform = _transform;
			velocity = _velocity;
			standingOnPlatform = _standingOnPlatform;
			moveBeforePlatform = _moveBeforePlatform;
		}

	}
}
