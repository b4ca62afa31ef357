using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sinks while Drowning and carries its riders. It moves back to its start position while
/// Submerging and rests in Idle.
/// </summary>
public class FloatingPlatform01 : RaycastController 
{
    public PlatformState platformState;

    public enum PlatformState
    {
        Idle,
        Drowning,
        Submerging
    }
    
    public LayerMask passengerMask;

    public SpriteRenderer spriteRenderer;
    public Sprite spriteNormal;
    public Sprite spriteUnderwater;

    [Header("Movement Control")]
    public float drownSpeed = 5;
    public float emergeSpeed = 2.5f;
    private Vector3 startPosition;
    private Vector3 velocity;

    /// <summary>
    /// Rebuilt on every Drowning frame by CalculatePassengerMovement. MovePassengers runs only
    /// after that rebuild.
    /// </summary>
    private List<PassengerMovement> passengerMovement;

    public bool usePingPong;
    public PingPong pingPong;

    // Store available controllers.
	private Dictionary<Transform, Controller2D> passengerDictionary = new Dictionary<Transform, Controller2D> ();

    public override void Start()
    {
        base.Start();

        // The resting point that Submerging returns to and that the sprite depth check measures
        // from.
        startPosition = transform.position;

        // Disable ping pong if we don't need it.
        if (!usePingPong && pingPong)
        {
            pingPong.enabled = false;
        }
    }

    private void Update()
    {
        switch (platformState)
        {
            // Idle.
            case PlatformState.Idle:
                // Enable ping pong if we need it.
                if (usePingPong && pingPong)
                {
                    // Re-enabled every Idle frame. Drowning and Submerging disable it every frame.
                    pingPong.enabled = true;
                }

                break;

            // Drowning.
            case PlatformState.Drowning:
                // Disable ping pong if we don't need it.
                if (usePingPong && pingPong)
                {
                    pingPong.enabled = false;
                    // Clears the ping pong offset so the platform sinks and rises without it.
                    pingPong.transform.localPosition = Vector3.zero;
                }

                // Calculate the speed.
                velocity = Vector3.down * drownSpeed * Time.deltaTime;
                
                // Calculate movements.
                UpdateRaycastOrigins();
                CalculatePassengerMovement(velocity);

                // Move the platform.
                MovePassengers(true);
                transform.Translate(velocity);
                MovePassengers(false);

                break;

            // Submerging.
            case PlatformState.Submerging:
                // Disable ping pong if we don't need it.
                if (usePingPong && pingPong)
                {
                    pingPong.enabled = false;
                    pingPong.transform.localPosition = Vector3.zero;
                }

                // Emerge back to the startPosition.
                transform.position = Vector3.MoveTowards(transform.position, startPosition, emergeSpeed * Time.deltaTime);

                // Check if it's at the startPosition.
                if (transform.position == startPosition)
                {
                    platformState = PlatformState.Idle;
                }

                break;

            default:
                break;
        }

        // Set sprite depending on depth.
		if (transform.position.y < startPosition.y - 0.5f && spriteRenderer.sprite != spriteUnderwater)
		{
			spriteRenderer.sprite = spriteUnderwater;
		}
		
		else if (transform.position.y >= startPosition.y - 0.5f && spriteRenderer.sprite != spriteNormal)
		{
			spriteRenderer.sprite = spriteNormal;
		}
    }


    // Move the passengers.
    private void MovePassengers(bool beforeMovePlatform)
    {
        foreach (PassengerMovement passenger in passengerMovement)
        {
            // Store any new controllers.
            if (!passengerDictionary.ContainsKey(passenger.transform))
            {
                // Caches each rider's Controller2D so GetComponent runs once per transform.
                // Entries are never removed.
                passengerDictionary.Add(passenger.transform, passenger.transform.GetComponent<Controller2D>());
            }

            // Move passenger if we should.
            if (passenger.moveBeforePlatform == beforeMovePlatform)
            {
                passengerDictionary[passenger.transform].Move(passenger.velocity, passenger.standingOnPlatform);
            }
        }
    }

    // Calculates the movement of a passenger.
    private void CalculatePassengerMovement(Vector3 velocity)
    {
        HashSet<Transform> movedPassengers = new HashSet<Transform>();
        passengerMovement = new List<PassengerMovement>();

        // Mathf.Sign(0) returns 1, so a zero component counts as positive.
        float directionX = Mathf.Sign(velocity.x);
        float directionY = Mathf.Sign(velocity.y);

        // Vertically moving platform.
        if (velocity.y != 0)
        {
            // The ray reaches past the travel by skinWidth because the origins sit inside the
            // bounds.
            float rayLength = Mathf.Abs(velocity.y) + skinWidth;

            // Loops vertical rays of the platform to determine if we have a passenger.
            for (int i = 0; i < verticalRayCount; i++)
            {
                // Casts from the edge facing the direction of travel.
                Vector2 rayOrigin = (directionY == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
                rayOrigin += Vector2.right * (verticalRaySpacing * i);

                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, passengerMask);

                // Doesn't move the player if he already has because we can hit multiple rays from one player.
                if (hit && hit.distance != 0 && !movedPassengers.Contains(hit.transform))
                {
                    movedPassengers.Add(hit.transform);

                    // Riders carry the horizontal motion only when lifted from below.
                    float pushX = (directionY == 1) ? velocity.x : 0;
                    // Pushes only by the overlap left after the gap closes. With velocity.y -0.1,
                    // distance 0.04 and skin 0.015, pushY is -0.1 + 0.025 = -0.075.
                    float pushY = velocity.y - (hit.distance - skinWidth) * directionY;

                    // Standing on platform is true when we are moving on to the platform.
                    // Move before platform is true only if the platform is going up.
                    passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), directionY == 1, true));
                }
            }
        }

        // Horizontally moving platform.
        if (velocity.x != 0)
        {
            float rayLength = Mathf.Abs(velocity.x) + skinWidth;

            // Loops horizontal rays of the platform to determine if we have a passenger.
            for (int i = 0; i < horizontalRayCount; i++)
            {
                Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
                rayOrigin += Vector2.up * (horizontalRaySpacing * i);

                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, passengerMask);

                // Doesn't move the player if he already has because we can hit multiple rays from one player.
                if (hit && hit.distance != 0 && !movedPassengers.Contains(hit.transform))
                {
                    movedPassengers.Add(hit.transform);

                    float pushX = velocity.x - (hit.distance - skinWidth) * directionX;
                    float pushY = -skinWidth;

                    // Standing on platform is false.
                    // Move before platform is true.
                    passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), false, true));
                }
            }
        }

        // If it's moving down or if it's horizontally moving but not vertically, we want it to check upwards to move the player.
        if (directionY == -1 || (velocity.y == 0 && velocity.x != 0))
        {
            // This is "fake" because we don't want to move the player that much.
            float rayLength = skinWidth * 2;

            // Loops vertical rays of the platform to determine if we have a passenger.
            for (int i = 0; i < verticalRayCount; i++)
            {
                // Short rays from the top edge catch riders standing on it. They get the full
                // displacement and move after the platform.
                Vector2 rayOrigin = raycastOrigins.topLeft + Vector2.right * (verticalRaySpacing * i);
                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up, rayLength, passengerMask);

                // Doesn't move the player if he already has because we can hit multiple rays from one player.
                if (hit && hit.distance != 0 && !movedPassengers.Contains(hit.transform))
                {
                    movedPassengers.Add(hit.transform);

                    float pushX = velocity.x;
                    float pushY = velocity.y;

                    // Standing on platform is true.
                    // Move before platform is false.
                    passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), true, false));
                }
            }
        }
    }

    // Struct to save the passenger's info.
    private struct PassengerMovement
    {
        public Transform transform;
        public Vector3 velocity;
        public bool standingOnPlatform;
        public bool moveBeforePlatform;

        public PassengerMovement(Transform _transform, Vector3 _velocity, bool _standingOnPlatform, bool _moveBeforePlatform)
        {
            transform = _transform;
            velocity = _velocity;
            standingOnPlatform = _standingOnPlatform;
            moveBeforePlatform = _moveBeforePlatform;
        }
    }

    // When the player exits water.
	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.CompareTag("Player"))
		{
			platformState = PlatformState.Submerging;
		}
	}
}
