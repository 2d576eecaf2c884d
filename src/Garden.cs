using System.Collections.Generic;

/// <summary>
/// The player's garden, saved inside the player record. version is compared with
/// WGarden.gardenVersion to migrate old saves.
/// </summary>
public class Garden {
	public int version;
	public Dictionary<string, GardenElement> gardenElements;
	public int totalUpgrades;

	public Garden(int version, Dictionary<string, GardenElement> gardenElements) {
		this.version = version;
		this.gardenElements = gardenElements;
	}
}
