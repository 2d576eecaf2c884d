using UnityEngine;

/// <summary>
/// Game/PathsJSON/extractedpath{pathIndex}: pixel coordinates (1366 x 768, y down) of the shooter
/// places, flower spots, ball paths and Desmond's stands.
/// </summary>
public class LevelElements {
	public Vector2[] shooterPositions;
	public Vector2[] flowerCoordinates;
	public BallPath[] paths;
	public Vector2[] desmondCoordinates;
}
