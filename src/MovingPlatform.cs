/*
 * Oscillates a platform between two points and carries Controller2D bodies that touch it, using
 * RaycastController's ray origins, spacing and skinWidth. Each Update computes this frame's point
 * on the path, takes its difference from the current position as the frame's displacement, casts
 * rays to collect passengers and how far to push each, moves the passengers flagged to go first,
 * translates the platform, then moves the rest. A passenger is pushed at most once per frame, by
 * the first ray that finds it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatform : RaycastController {
	/// <summary>
	/// Given as offsets from the platform's starting position; Start turns them into absolute end
	/// points, local or world to match useLocalPosition.
	/// </summary>
	public Vector3 pos1 = new Vector3 (-5f, 0f, 0f);
	public Vector3 pos2 = new Vector3(5f, 0f, 0f);
	/// <summary>
	/// With the sine path this is radians per second, so 5 gives a full cycle every 2π / 5 ≈ 1.26
	/// s; with PingPong it is path lengths per second.
	/// </summary>
	public float speed = 5;
	public bool useLocalPosition;
	public bool useTimeOffset;
	public float timeOffset;
	public bool useSineWave = true;
	public Vector3 previousPos;
	public Vector3 currentPos;
	public Vector3 velocity;
	public Vector3 transformPosition;
	public LayerMask passengerMask;
	List<PassengerMovement> passengerMovement;
	
	Dictionary<Transform, Controller2D> passengerDictionary = new Dictionary<Transform, Controller2D>();

	// Use this for initialization
	public override void Start () {
		base.Start ();

		if (useLocalPosition) {
			pos1 = transform.localPosition + pos1;
			pos2 = transform.localPosition + pos2;
		} else {
			pos1 = transform.position + pos1;
			pos2 = transform.position + pos2;
		}

		if (useTimeOffset) {
			// A zero offset is replaced by a random one, so each such platform starts at its own
			// phase; a nonzero offset is kept as set.
			if (timeOffset == 0) {
				timeOffset = Random.Range (0f, 1000f);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {

		UpdateRaycastOrigins ();

		transformPosition = transform.position;

		if (useSineWave) {
	
			if (useLocalPosition) {
				previousPos = transform.localPosition;
				// (sin + 1) / 2 maps the sine into 0..1, so the platform eases in and out at pos1
				// and pos2.
				transformPosition = Vector3.Lerp (pos1, pos2, (Mathf.Sin (speed * (Time.time + timeOffset)) + 1f) / 2f);
				currentPos = transform.localPosition;
			} else {
				previousPos = transform.position;
				transformPosition = Vector3.Lerp (pos1, pos2, (Mathf.Sin (speed * (Time.time + timeOffset)) + 1f) / 2f);
				currentPos = transform.position;
			}

		} else {

			if (useLocalPosition) {
				previousPos = transform.localPosition;
				// PingPong climbs from 0 to 1 and back, giving constant speed with a full round
				// trip every 2 / speed seconds.
				transformPosition = Vector3.Lerp (pos1, pos2, Mathf.PingPong ((Time.time + timeOffset) * speed, 1f));
				currentPos = transform.localPosition;
			} else {
				previousPos = transform.position;
				transformPosition = Vector3.Lerp (pos1, pos2, Mathf.PingPong ((Time.time + timeOffset) * speed, 1f));
				currentPos = transform.position;
			}

		}

		// The frame's displacement is the full distance to the new path point, not a rate scaled
		// by deltaTime.
		velocity = transformPosition - currentPos;
		CalculatePassengerMovement (velocity);
		// Bodies pushed from above or the side move before the platform so it does not overlap
		// them; riders on top move after, following the platform.
		MovePassengers (true);
		transform.Translate (velocity);
		MovePassengers (false);
	}
	
	void CalculatePassengerMovement (Vector3 velocity) {
		HashSet<Transform> movedPassengers = new HashSet<Transform>();
		passengerMovement = new List<PassengerMovement> ();
		
		float directionX = Mathf.Sign (velocity.x);
		float directionY = Mathf.Sign (velocity.y);
		
		// Move passengers on y-axis
		if (velocity.y != 0) {
			// Rays start skinWidth inside the collider, so the length adds skinWidth to reach the
			// same distance as the move.
			float rayLength = Mathf.Abs (velocity.y) + skinWidth;
			
			for (int i = 0; i < verticalRayCount; i++) {
				Vector2 rayOrigin = (directionY < 0) ? raycastOrigins.bottomLeft: raycastOrigins.topLeft;
				rayOrigin += Vector2.right * (verticalRaySpacing * i);
				RaycastHit2D hit = Physics2D.Raycast (rayOrigin, Vector2.up * directionY, rayLength, passengerMask);
				
				// A zero distance means the ray began inside the body, and such hits are ignored.
				if (hit && hit.distance != 0) {
					if (!movedPassengers.Contains (hit.transform)) {
						
						movedPassengers.Add (hit.transform);
						
						// Only a rising platform carries a body sideways; pushY closes the gap and
						// the rest: velocity.y 0.5, hit distance 0.2 and skinWidth 0.015 give 0.5
						// - 0.185 = 0.315.
						float pushX = (directionY == 1) ? velocity.x : 0;
						float pushY = velocity.y - (hit.distance - skinWidth) * directionY;
						
						passengerMovement.Add (new PassengerMovement (hit.transform, new Vector3 (pushX, pushY), directionY == 1, true));
					}
				}
			}
		}
		
		// Move passengers on x-axis
		if (velocity.x != 0) {
			float rayLength = Mathf.Abs (velocity.x) + skinWidth;
			
			for (int i = 0; i < horizontalRayCount; i ++) {
				Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft: raycastOrigins.bottomRight;
				rayOrigin += Vector2.up * (horizontalRaySpacing * i);
				RaycastHit2D hit = Physics2D.Raycast (rayOrigin, Vector2.right * directionX, rayLength, passengerMask);
				
				if (hit && hit.distance != 0) {
					if (!movedPassengers.Contains (hit.transform)) {
						
						movedPassengers.Add (hit.transform);
						
						// Pushes by the move minus the gap; the body also moves down by skinWidth.
						float pushX = velocity.x - (hit.distance - skinWidth) * directionX;
						float pushY = -skinWidth;
						
						passengerMovement.Add (new PassengerMovement (hit.transform, new Vector3 (pushX, pushY), false, true));
					}
				}
			}
		}
		
		// Passengers on top of a horizontally or downward moving platform
		if (directionY == -1 || velocity.y == 0 && velocity.x != 0) {
			float rayLength = skinWidth * 2f;
			
			for (int i = 0; i < verticalRayCount; i ++) {
				Vector2 rayOrigin = raycastOrigins.topLeft + Vector2.right * (verticalRaySpacing * i);
				RaycastHit2D hit = Physics2D.Raycast (rayOrigin, Vector2.up, rayLength, passengerMask);
				
				if (hit && hit.distance != 0) {
					if (!movedPassengers.Contains (hit.transform)) {
						
						movedPassengers.Add (hit.transform);
						
						float pushX = velocity.x;
						float pushY = velocity.y;
						
						passengerMovement.Add (new PassengerMovement (hit.transform, new Vector3 (pushX, pushY), true, false));
					}
				}
			}
		}
	}
	
	void MovePassengers (bool beforeMovePlatform) {
		foreach (PassengerMovement passenger in passengerMovement) {
			// Caches each passenger's Controller2D lookup; entries are added but never removed.
			if (!passengerDictionary.ContainsKey (passenger.transform)) {
				passengerDictionary.Add (passenger.transform, passenger.transform.GetComponent<Controller2D>());
			}

			if (passenger.moveBeforePlatform == beforeMovePlatform) {
				passengerDictionary [passenger.transform].Move (passenger.velocity, passenger.standingOnPlatform);
			}
		}
	}
	
	/// <summary>
	/// One queued push: the body, its displacement, whether it counts as standing on the platform,
	/// and whether it moves before the platform does.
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
