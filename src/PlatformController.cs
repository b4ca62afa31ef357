using UnityEngine;

/// <summary>
/// A MovingPlatform whose path is given by waypoints relative to its start: it moves between
/// localWaypoints[0] and localWaypoints[1] and carries its passengers.
/// </summary>
public class PlatformController : MovingPlatform {
	public Vector3[] localWaypoints = new Vector3[2];

	/// <summary>
	/// The waypoints become the offsets before MovingPlatform turns them into fixed endpoints, so
	/// waypoints set right after Instantiate are used.
	/// </summary>
	public override void Start () {
		if (localWaypoints != null && localWaypoints.Length >= 2) {
			pos1 = localWaypoints [0];
			pos2 = localWaypoints [1];
		}

		base.Start ();
	}
}
