using System;
using System.Collections.Generic;

/// <summary>
/// One level of a garden element: its price in potions, its price in gold to finish at once, how
/// long it takes, its state, the prefab keys the player chooses from, and when a started upgrade ends.
/// </summary>
public class UpgradeElement {
	public int upgradePrice;
	public int quickUpgradePrice;
	public TimeSpan upgradeTime;
	public WGarden.State state;
	public List<string> choices;
	public DateTime endTime;

	// The name and the condition only label the default data; nothing reads them back.
	public UpgradeElement(string name, int upgradePrice, int quickUpgradePrice, TimeSpan upgradeTime, WGarden.UpgradeCondition condition, WGarden.State state, List<string> choices) {
		this.upgradePrice = upgradePrice;
		this.quickUpgradePrice = quickUpgradePrice;
		this.upgradeTime = upgradeTime;
		this.state = state;
		this.choices = choices;
	}
}
