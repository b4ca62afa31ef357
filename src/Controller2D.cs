/*
 * Moves an object by a requested amount while resolving collisions with raycasts against
 * collisionMask. This covers walking up and down slopes, sliding off slopes steeper than
 * maxSlopeAngle, and one-way platforms. Move works in a fixed order: refresh ray origins, reset
 * flags, adjust a descent, cast horizontal rays, cast vertical rays, then translate. Each stage
 * shortens or bends moveAmount by ref and records what it hit in collisions, which callers read
 * after Move. CollisionInfo keeps the previous slope angle so a new slope can be detected.
 */
using UnityEngine;

public class Controller2D : RaycastController
{
	public float maxSlopeAngle = 80;

	/// <summary>
	/// Rebuilt on each Move. Read it afterwards for grounded, ceiling, wall and slope state.
	/// </summary>
	public CollisionInfo collisions;
	[HideInInspector]
	public Vector2 playerInput;

	public override void Start()
	{
		base.Start();
		// Starts facing right, so horizontal rays have a direction before any x input.
		collisions.faceDir = 1;
	}

	public void Move(Vector2 moveAmount, bool standingOnPlatform = false)
	{
		Move(moveAmount, Vector2.zero, standingOnPlatform);
	}

	public void Move(Vector2 moveAmount, Vector2 input, bool standingOnPlatform = false)
	{
		// Ray spacing and origins are refreshed on every call, before any cast.
		CalculateRaySpacing();
		UpdateRaycastOrigins();

		collisions.Reset();
		// The unmodified request is kept so HorizontalCollisions can undo a descent adjustment
		// when it meets a rising slope.
		collisions.moveAmountOld = moveAmount;
		playerInput = input;

		if (moveAmount.y < 0)
		{
			DescendSlope(ref moveAmount);
		}

		// Zero x keeps the previous facing, so the horizontal rays still probe for walls that way.
		if (moveAmount.x != 0)
		{
			collisions.faceDir = (int)Mathf.Sign(moveAmount.x);
		}

		HorizontalCollisions(ref moveAmount);
		// Runs after the horizontal pass because the vertical rays are offset by the final x.
		if (moveAmount.y != 0)
		{
			VerticalCollisions(ref moveAmount);
		}

		transform.Translate(moveAmount);

		// Forces below to true even when no downward ray hit.
		if (standingOnPlatform)
		{
			collisions.below = true;
		}
	}

	void HorizontalCollisions(ref Vector2 moveAmount)
	{
		float directionX = collisions.faceDir;
		float rayLength = Mathf.Abs(moveAmount.x) + skinWidth;

		// With almost no horizontal movement, the rays still reach 2 × skinWidth, so touching
		// walls are detected while idle.
		if (Mathf.Abs(moveAmount.x) < skinWidth)
		{
			rayLength = skinWidth * 2;
		}

		for(int i = 0; i < horizontalRayCount; i ++)
		{
			Vector2 ray = (directionX == -1? raycastOrigins.bottomLeft: raycastOrigins.bottomRight) + Vector2.up * (horizontalRaySpacing * i);
			RaycastHit2D hit = Physics2D.Raycast(ray,Vector2.right * directionX, rayLength, collisionMask);

			// Distance 0 means the ray started inside a collider, and such hits are skipped.
			if (hit && hit.distance != 0)
			{
				float slopeAngle = Vector2.Angle (hit.normal, Vector2.up);

				// Only the bottom ray can start a climb.
				if (i == 0 && slopeAngle <= maxSlopeAngle)
				{
					if (collisions.descendingSlope)
					{
						collisions.descendingSlope = false;
						moveAmount = collisions.moveAmountOld;
					}

					float distanceToSlopeStart = 0f;
					// On a new slope, the object moves to the slope's foot, climbs with the rest,
					// then adds the approach back. For a move of 0.5 with the foot 0.2 away after
					// skin, only 0.3 is climbed.
					if (slopeAngle != collisions.slopeAngleOld)
					{
						distanceToSlopeStart = hit.distance - skinWidth;
						moveAmount.x -= distanceToSlopeStart * directionX;
					}

					ClimbSlope(ref moveAmount, slopeAngle, hit.normal);
					moveAmount.x += distanceToSlopeStart * directionX;
				}

				// A wall or too-steep slope stops x at the hit minus skin. Shortening rayLength
				// makes later rays accept only nearer hits.
				if (!collisions.climbingSlope || slopeAngle > maxSlopeAngle)
				{
					moveAmount.x = (hit.distance - skinWidth) * directionX;
					rayLength = hit.distance;

					if (collisions.climbingSlope)
					{
						// While climbing, y is recomputed from the shortened x so the object stays
						// on the slope.
						moveAmount.y = Mathf.Tan(collisions.slopeAngle * Mathf.Deg2Rad) * Mathf.Abs(moveAmount.x);
					}

					collisions.left = directionX == -1;
					collisions.right = directionX == 1;
				}
			}
		}
	}

	// Up and Down
	void VerticalCollisions(ref Vector2 moveAmount)
	{
		float directionY = Mathf.Sign(moveAmount.y);
		float rayLength = Mathf.Abs(moveAmount.y) + skinWidth;

		for(int i = 0; i < verticalRayCount; i ++)
		{
			// Shifted by moveAmount.x so the rays probe where the object will be after the
			// horizontal move.
			Vector2 ray = (directionY == -1? raycastOrigins.bottomLeft: raycastOrigins.topLeft) + Vector2.right * (verticalRaySpacing * i + moveAmount.x);
			RaycastHit2D hit = Physics2D.Raycast(ray,Vector2.up * directionY, rayLength, collisionMask);

			if (hit)
		    {
				// Through and conveyor colliders are one-way. They are ignored when moving up,
				// when starting inside them, or while already falling through.
				if (hit.collider.CompareTag("Through") || hit.collider.CompareTag("Conveyor Belt") || hit.collider.CompareTag("Conveyor Belt Reversed"))
				{
					if (directionY == 1 || hit.distance == 0 || collisions.fallingThroughPlatform)
					{
						continue;
					}

					// Jump pressed with down held, or Player.instance.fallThroughPlatform, drops
					// through a Through platform. The flag clears 0.1 s later.
					if (hit.collider.CompareTag("Through") && 
						((Input.GetKeyDown(Globals.keyboardInput.keyJump) || Input.GetKeyDown(Globals.joystickInput.keyJump)) && playerInput.y == -1 ||
						Player.instance.fallThroughPlatform))
					{
						collisions.fallingThroughPlatform = true;
						Invoke ("ResetFallingThroughPlatform", 0.1f);
						continue;
					}
				}
				else if (tag == "Player" && directionY < 0 && hit.collider.CompareTag("Floating Platform"))
				{
					// Only an object tagged Player landing on a Floating Platform triggers this,
					// and that collider is expected to carry FloatingPlatform01.
					hit.collider.GetComponent<FloatingPlatform01>().platformState = FloatingPlatform01.PlatformState.Drowning;
				}	
					
				moveAmount.y = (hit.distance - skinWidth) * directionY;
				rayLength = hit.distance;

				if (collisions.climbingSlope)
				{
					// A ceiling hit during a climb shortens y, so x is recomputed along the slope
					// to match.
					moveAmount.x = moveAmount.y/Mathf.Tan(collisions.slopeAngle * Mathf.Deg2Rad) * Mathf.Sign(moveAmount.x);
				}

				collisions.below = directionY == -1;
				collisions.above = directionY == 1;
			}
		}

		// Checks for a different slope at the new height during a climb. If one is found, x stops
		// at its start and the new angle is recorded.
		if (collisions.climbingSlope)
		{
			float directionX = Mathf.Sign(moveAmount.x);
			rayLength = Mathf.Abs(moveAmount.x) + skinWidth;
			Vector2 ray = (directionX == -1?raycastOrigins.bottomLeft:raycastOrigins.bottomRight) + Vector2.up * moveAmount.y;
			RaycastHit2D hit = Physics2D.Raycast(ray,Vector2.right * directionX, rayLength, collisionMask);

			if (hit)
			{
				float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);

				if (slopeAngle != collisions.slopeAngle)
				{
					moveAmount.x = (hit.distance - skinWidth) * directionX;
					collisions.slopeAngle = slopeAngle;
					collisions.slopeNormal = hit.normal;
				}
			}
		}
	}

	void ClimbSlope(ref Vector2 moveAmount, float slopeAngle, Vector2 slopeNormal)
	{
		float moveDistance = Mathf.Abs(moveAmount.x);
		// Keeps the distance but moves along the slope: on 30° with x = 1, y becomes 0.5 and x
		// becomes 0.866.
		float climbmoveAmountY = Mathf.Sin (slopeAngle * Mathf.Deg2Rad) * moveDistance;

		// Skipped when the object is already rising faster than the slope would lift it, for
		// example mid-jump.
		if (moveAmount.y <= climbmoveAmountY)
		{
			moveAmount.y = climbmoveAmountY;
			moveAmount.x = Mathf.Cos (slopeAngle * Mathf.Deg2Rad) * moveDistance * Mathf.Sign (moveAmount.x);
			collisions.below = true;
			collisions.climbingSlope = true;
			collisions.slopeAngle = slopeAngle;
			collisions.slopeNormal = slopeNormal;
		}
	}

	void DescendSlope(ref Vector2 moveAmount)
	{
		RaycastHit2D hitLeft = Physics2D.Raycast(raycastOrigins.bottomLeft, Vector2.down, Mathf.Abs(moveAmount.y) + skinWidth, collisionMask);
		RaycastHit2D hitRight = Physics2D.Raycast(raycastOrigins.bottomRight, Vector2.down, Mathf.Abs(moveAmount.y) + skinWidth, collisionMask);

		// Exactly one grounded corner may mean a steep slope under it. Both hits are checked, and
		// only a steep one changes anything.
		if (hitLeft ^ hitRight)
		{
			SlideDownMaxSlope(hitLeft, ref moveAmount);
			SlideDownMaxSlope(hitRight, ref moveAmount);
		}

		if (!collisions.slidingDownMaxSlope)
		{
			float directionX = Mathf.Sign (moveAmount.x);
			// Casts from the trailing corner with unlimited length to find the ground under it.
			Vector2 ray = (directionX == -1?raycastOrigins.bottomRight:raycastOrigins.bottomLeft);
			RaycastHit2D hit = Physics2D.Raycast(ray,-Vector2.up, Mathf.Infinity, collisionMask);

			if (hit)
			{
				float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);

				if (slopeAngle != 0 && slopeAngle <= maxSlopeAngle)
				{
					// A normal pointing the way of movement means moving downhill.
					if (Mathf.Sign(hit.normal.x) == directionX)
					{
						// Snaps only when the ground lies within the drop this step makes along
						// the slope, so walking off a ledge still falls.
						if (hit.distance - skinWidth <= Mathf.Tan (slopeAngle * Mathf.Deg2Rad) * Mathf.Abs (moveAmount.x))
						{
							float moveDistance = Mathf.Abs (moveAmount.x);
							float descendmoveAmountY = Mathf.Sin (slopeAngle * Mathf.Deg2Rad) * moveDistance;
							moveAmount.x = Mathf.Cos (slopeAngle * Mathf.Deg2Rad) * moveDistance * Mathf.Sign (moveAmount.x);
							moveAmount.y -= descendmoveAmountY;

							collisions.slopeAngle = slopeAngle;
							collisions.descendingSlope = true;
							collisions.below = true;
							collisions.slopeNormal = hit.normal;
						}
					}
				}
			}
		}
	}

	void SlideDownMaxSlope(RaycastHit2D hit, ref Vector2 moveAmount)
	{
		if (hit)
		{
			float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);

			if (slopeAngle > maxSlopeAngle)
			{
				// The part of the fall beyond the surface becomes sideways motion away from the
				// slope. At 85° with y = -0.5 and a hit 0.1 away, x ≈ 0.4 / 11.43 ≈ 0.035.
				moveAmount.x = Mathf.Sign (hit.normal.x) * (Mathf.Abs(moveAmount.y) - hit.distance) / Mathf.Tan(slopeAngle * Mathf.Deg2Rad);

				collisions.slopeAngle = slopeAngle;
				collisions.slidingDownMaxSlope = true;
				collisions.slopeNormal = hit.normal;
			}
		}
	}

	/// <summary>
	/// Called by Invoke 0.1 s after a drop starts.
	/// </summary>
	void ResetFallingThroughPlatform()
	{
		collisions.fallingThroughPlatform = false;
	}

	/// <summary>
	/// Per-Move collision results. Reset keeps faceDir, fallingThroughPlatform and moveAmountOld,
	/// and moves slopeAngle into slopeAngleOld.
	/// </summary>
	public struct CollisionInfo
	{
		public bool above, below;
		public bool left, right;
		public bool climbingSlope, descendingSlope, slidingDownMaxSlope;
		public float slopeAngle, slopeAngleOld;
		public Vector2 slopeNormal;
		public Vector2 moveAmountOld;
		public int faceDir;
		public bool fallingThroughPlatform;

		public void Reset()
		{
			above = below = false;
			left = right = false;
			climbingSlope = false;
			descendingSlope = false;
			slidingDownMaxSlope = false;
			slopeNormal = Vector2.zero;

			// Kept so HorizontalCollisions recognises last frame's slope and skips the approach
			// adjustment.
			slopeAngleOld = slopeAngle;
			slopeAngle = 0;
		}
	}

}
