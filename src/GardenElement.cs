using System.Collections.Generic;

/// <summary>
/// One garden element: its level, its upgrades in order, its state and the prefab keys of the shown
/// option and of the option chosen for the running upgrade ("" when none).
/// </summary>
public class GardenElement {
	public string elementName;
	public int level;
	public List<UpgradeElement> upgrades;
	public WGarden.State state;
	public string currentOption;
	public string nextOption = string.Empty;

	// The condition is the same (potions) for every element and nothing reads it back.
	public GardenElement(string elementName, int level, List<UpgradeElement> upgrades, WGarden.ElementCondition condition, WGarden.State state, string currentOption) {
		this.elementName = elementName;
		this.level = level;
		this.upgrades = upgrades;
		this.state = state;
		this.currentOption = currentOption;
	}
}
