using UnityEngine;

/// <summary>
/// Control points of one ball path, a chain of cubic Bezier segments.
/// </summary>
public class BallPath {
	public Vector2[] points;
}
