/*
 * Keeps the garden rules that act on the player's saved garden in WPlayer.garden: building the
 * default garden, merging saved upgrade data onto those defaults, finding when the running upgrade
 * ends, and picking which elements may be upgraded next. GetDefaultGarden is the only source of
 * prices, durations and option keys. UpdateGardenVersion copies saved state and end times into
 * fresh default upgrades, so WPlayer.garden must already be set when it runs.
 * GetNextUpgradeElements reads the portal level, the other element levels and the total upgrade
 * count, and walks elementUpgradeOrder in blocks of ten, one block per portal level.
 */
using System;
using System.Collections.Generic;

public class WGarden{ 

	/// <summary>
	/// UpdateGardenVersion compares this with the saved version. Raising it makes every older save
	/// be re-merged with the defaults on the next call, and new gardens are stamped with it.
	/// </summary>
	public static int gardenVersion = 1;
	/// <summary>
	/// Thirty names in three blocks of ten, one block per portal level. Each block opens with
	/// "portal" and is followed by three groups of three, and each of the nine other elements
	/// appears once per block. GetNextUpgradeElements finds the groups by position, so a block must
	/// keep exactly ten entries.
	/// </summary>
	public static List<string> elementUpgradeOrder = new List<string>{"portal","path","baloon","flower","rock","mushroom","lamp","tree","house","fountain",
																	  "portal","rock","mushroom","lamp","path","baloon","flower","tree","house","fountain",
																	  "portal","path","baloon","flower","tree","house","fountain","rock","mushroom","lamp"};
	/// <summary>
	/// Values of the garden's total upgrade count at which GetNextUpgradeElements offers anything.
	/// At any other count it returns an empty list.
	/// </summary>
	public static List<int> newElements = new List<int>{1,4,7,10,11,14,17,20,21,24,27};

	/// <summary>
	/// Returns the end time of the first in-progress upgrade found on an in-progress element, in
	/// dictionary enumeration order, or DateTime.MinValue when that element's upgrade has completed
	/// and waits to be collected. Returns DateTime.MaxValue when nothing is running, so callers
	/// comparing against now see it as never finished.
	/// </summary>
	public static DateTime GetUpgradeEndDate(){
		// Elements are visited in dictionary order, so which in-progress element is read depends
		// on that order when more than one is running.
		foreach(var pair in WPlayer.garden.gardenElements){
			if(pair.Value.state == State.INPROGRESS){
				foreach(UpgradeElement ue in pair.Value.upgrades){
					if(ue.state == State.INPROGRESS){
						return ue.endTime;
					}
				}
				// The search stops at the first in-progress element. If none of its upgrades is in
				// progress, later elements are not examined.
				return DateTime.MinValue;
			}
		}
		// Also returned for a garden with no elements.
		return DateTime.MaxValue;
	}

	/// <summary>
	/// Replaces each saved upgrade with the default one at the same index, for elements present in
	/// both gardens, when the saved version is older, and stamps the current version. Saved elements
	/// with no default counterpart are left as they are. Indexing follows the saved count, so a saved
	/// list longer than the default one throws.
	/// </summary>
	public static void UpdateGardenVersion(){
		// This runs before the version check, so each call builds a whole default garden and
		// writes its log line, even when no merge is needed.
		Garden newGarden = GetDefaultGarden();
		// A saved version equal to or above gardenVersion leaves the save untouched. For example,
		// a save at version 0 with gardenVersion 1 is merged, and then stamped as 1.
		if(WPlayer.garden.version < gardenVersion){
			foreach(var pair in WPlayer.garden.gardenElements){
				GardenElement ge;
				if(newGarden.gardenElements.TryGetValue(pair.Key,out ge)){
					// Matching is by position: saved upgrade i takes default upgrade i. The
					// defaults hold five portal upgrades and three for every other element.
					for(int i=0;i<pair.Value.upgrades.Count;i++){
						// The default upgrade object itself is stored, not a copy. Its prices, time
						// and choices come from the defaults; its state and end time from the save.
						ge.upgrades[i].state = pair.Value.upgrades[i].state;
						ge.upgrades[i].endTime = pair.Value.upgrades[i].endTime;
						pair.Value.upgrades[i] = ge.upgrades[i];
					}
				}
			}
			// Stamped only after all elements are merged. Saved elements that are missing from the
			// defaults still count as upgraded.
			WPlayer.garden.version = gardenVersion;
		}
	}

	/// <summary>
	/// Every call builds new lists and objects, so changing one result leaves the next call's
	/// result unaffected. UpdateGardenVersion relies on this when it stores default upgrade objects
	/// in the save.
	/// </summary>
	public static Garden GetDefaultGarden(){
		WDebug.Log("GetDefaultGarden");
		Dictionary<string, GardenElement> gardenElements = new Dictionary<string, GardenElement> ();
		List<UpgradeElement> portalUpgrades = new List<UpgradeElement> ();
		// Constructor arguments: name, price in potions, gold price to finish at once, duration,
		// condition, state and the option keys. The portal has five levels while the other
		// elements have three.
		UpgradeElement portalLvl1 = new UpgradeElement("portalLvl1", 900, 10, new TimeSpan (0, 0, 5), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"portal_lvl1_1", "portal_lvl1_2"
		});
		UpgradeElement portalLvl2 = new UpgradeElement("portalLvl2", 1500, 10, new TimeSpan (1, 0, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"portal_lvl2_1", "portal_lvl2_2"
		});
		UpgradeElement portalLvl3 = new UpgradeElement("portalLvl3", 2000, 10, new TimeSpan (2, 0, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"portal_lvl3_1", "portal_lvl3_2"
		});
		UpgradeElement portalLvl4 = new UpgradeElement("portalLvl4", 3000, 10, new TimeSpan (0, 0, 5), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"portal_lvl4_1", "portal_lvl4_2"
		});
		UpgradeElement portalLvl5 = new UpgradeElement("portalLvl5", 4000, 10, new TimeSpan (0, 0, 5), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"portal_lvl5_1", "portal_lvl5_2"
		});
		// Insertion order is level order. UpdateGardenVersion matches saved upgrades to these by
		// index, so reordering the list would pair saved states with the wrong level.
		portalUpgrades.Add (portalLvl1);
		portalUpgrades.Add (portalLvl2);
		portalUpgrades.Add (portalLvl3);
		portalUpgrades.Add (portalLvl4);
		portalUpgrades.Add (portalLvl5);

		List<UpgradeElement> rockUpgrades = new List<UpgradeElement> ();
		UpgradeElement rockLvl1 = new UpgradeElement("rockLvl1", 600, 10, new TimeSpan (0, 15, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"rock_lvl1_1", "rock_lvl1_2"
		});
		UpgradeElement rockLvl2 = new UpgradeElement("rockLvl2", 1100, 10, new TimeSpan (0, 30, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"rock_lvl2_1", "rock_lvl2_2"
		});
		UpgradeElement rockLvl3 = new UpgradeElement("rockLvl3", 1800, 10, new TimeSpan (2, 0, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"rock_lvl3_1", "rock_lvl3_2"
		});
		rockUpgrades.Add (rockLvl1);
		rockUpgrades.Add (rockLvl2);
		rockUpgrades.Add (rockLvl3);

		List<UpgradeElement> baloonUpgrades = new List<UpgradeElement> ();
		UpgradeElement baloonLvl1 = new UpgradeElement("baloonLvl1", 400, 10, new TimeSpan (0, 5, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"baloon_lvl1_1", "baloon_lvl1_2"
		});
		UpgradeElement baloonLvl2 = new UpgradeElement("baloonLvl2", 1100, 10, new TimeSpan (0, 40, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"baloon_lvl2_1", "baloon_lvl2_2"
		});
		UpgradeElement baloonLvl3 = new UpgradeElement("baloonLvl3", 1500, 11, new TimeSpan (1, 0, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"baloon_lvl3_1", "baloon_lvl3_2"
		});
		baloonUpgrades.Add (baloonLvl1);
		baloonUpgrades.Add (baloonLvl2);
		baloonUpgrades.Add (baloonLvl3);

		List<UpgradeElement> lampUpgrades = new List<UpgradeElement> ();
		UpgradeElement lampLvl1 = new UpgradeElement("lampLvl1", 500, 10, new TimeSpan (0, 15, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"lamp_lvl1_1", "lamp_lvl1_2"
		});
		UpgradeElement lampLvl2 = new UpgradeElement("lampLvl2", 900, 10, new TimeSpan (0, 30, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"lamp_lvl2_1", "lamp_lvl2_2"
		});
		UpgradeElement lampLvl3 = new UpgradeElement("lampLvl3", 1700, 10, new TimeSpan (2, 0, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"lamp_lvl3_1", "lamp_lvl3_2"
		});
		lampUpgrades.Add (lampLvl1);
		lampUpgrades.Add (lampLvl2);
		lampUpgrades.Add (lampLvl3);

		List<UpgradeElement> pathUpgrades = new List<UpgradeElement> ();
		UpgradeElement pathLvl1 = new UpgradeElement("pathLvl1", 500, 10, new TimeSpan (0, 0, 5), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"path_lvl1_1", "path_lvl1_2"
		});
		UpgradeElement pathLvl2 = new UpgradeElement("pathLvl2", 1200, 10, new TimeSpan (0, 40, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"path_lvl2_1", "path_lvl2_2"
		});
		UpgradeElement pathLvl3 = new UpgradeElement("pathLvl3", 1600, 10, new TimeSpan (1, 0, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"path_lvl3_1", "path_lvl3_2"
		});
		pathUpgrades.Add (pathLvl1);
		pathUpgrades.Add (pathLvl2);
		pathUpgrades.Add (pathLvl3);

		List<UpgradeElement> mushroomUpgrades = new List<UpgradeElement> ();
		UpgradeElement mushroomLvl1 = new UpgradeElement("mushroomLvl1", 500, 10, new TimeSpan (0, 15, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"mushroom_lvl1_1", "mushroom_lvl1_2"
		});
		UpgradeElement mushroomLvl2 = new UpgradeElement("mushroomLvl2", 900, 10, new TimeSpan (0, 30, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"mushroom_lvl2_1", "mushroom_lvl2_2"
		});
		UpgradeElement mushroomLvl3 = new UpgradeElement("mushroomLvl3", 1700, 10, new TimeSpan (2, 0, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"mushroom_lvl3_1", "mushroom_lvl3_2"
		});
		mushroomUpgrades.Add (mushroomLvl1);
		mushroomUpgrades.Add (mushroomLvl2);
		mushroomUpgrades.Add (mushroomLvl3);

		List<UpgradeElement> fountainUpgrades = new List<UpgradeElement> ();
		UpgradeElement fountainLvl1 = new UpgradeElement("fountainLvl1", 700, 10, new TimeSpan (0, 20, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"fountain_lvl1_1", "fountain_lvl1_2"
		});
		UpgradeElement fountainLvl2 = new UpgradeElement("fountainLvl2", 1200, 10, new TimeSpan (0, 50, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"fountain_lvl2_1", "fountain_lvl2_2"
		});
		UpgradeElement fountainLvl3 = new UpgradeElement("fountainLvl3", 1600, 10, new TimeSpan (1, 30, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"fountain_lvl3_1", "fountain_lvl3_2"
		});
		fountainUpgrades.Add (fountainLvl1);
		fountainUpgrades.Add (fountainLvl2);
		fountainUpgrades.Add (fountainLvl3);

		List<UpgradeElement> treeUpgrades = new List<UpgradeElement> ();
		UpgradeElement treeLvl1 = new UpgradeElement("treeLvl1", 800, 10, new TimeSpan (0, 20, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"tree_lvl1_1", "tree_lvl1_2"
		});
		UpgradeElement treeLvl2 = new UpgradeElement("treeLvl2", 1300, 10, new TimeSpan (0, 50, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"tree_lvl2_1", "tree_lvl2_2"
		});
		UpgradeElement treeLvl3 = new UpgradeElement("treeLvl3", 1700, 10, new TimeSpan (1, 30, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"tree_lvl3_1", "tree_lvl3_2"
		});
		treeUpgrades.Add (treeLvl1);
		treeUpgrades.Add (treeLvl2);
		treeUpgrades.Add (treeLvl3);

		List<UpgradeElement> flowerUpgrades = new List<UpgradeElement> ();
		UpgradeElement flowerLvl1 = new UpgradeElement("flowerLvl1", 400, 10, new TimeSpan (0, 5, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"flower_lvl1_1", "flower_lvl1_2"
		});
		UpgradeElement flowerLvl2 = new UpgradeElement("flowerLvl2", 1300, 10, new TimeSpan (0, 40, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"flower_lvl2_1", "flower_lvl2_2"
		});
		UpgradeElement flowerLvl3 = new UpgradeElement("flowerLvl3", 1700, 11, new TimeSpan (1, 0, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"flower_lvl3_1", "flower_lvl3_2"
		});
		flowerUpgrades.Add (flowerLvl1);
		flowerUpgrades.Add (flowerLvl2);
		flowerUpgrades.Add (flowerLvl3);

		List<UpgradeElement> houseUpgrades = new List<UpgradeElement> ();
		UpgradeElement houseLvl1 = new UpgradeElement("houseLvl1", 800, 10, new TimeSpan (0, 20, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"house_lvl1_1", "house_lvl1_2"
		});
		UpgradeElement houseLvl2 = new UpgradeElement("houseLvl2", 1300, 10, new TimeSpan (0, 50, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"house_lvl2_1", "house_lvl2_2"
		});
		UpgradeElement houseLvl3 = new UpgradeElement("houseLvl3", 1700, 10, new TimeSpan (1, 30, 0), UpgradeCondition.POTIONS, State.UNLOCKED,new List<string>{
			"house_lvl3_1", "house_lvl3_2"
		});
		houseUpgrades.Add (houseLvl1);
		houseUpgrades.Add (houseLvl2);
		houseUpgrades.Add (houseLvl3);

		// Only the portal starts UNLOCKED, and the other nine elements start UNAVAILABLE. Every
		// element gets 0 as its second argument and a key ending in "lvl0".
		GardenElement portal = new GardenElement ("portal", 0, portalUpgrades, ElementCondition.POTIONS, State.UNLOCKED,"portal_lvl0");
		GardenElement rock = new GardenElement ("rock", 0, rockUpgrades, ElementCondition.POTIONS, State.UNAVAILABLE,"rock_lvl0");
		GardenElement baloon = new GardenElement ("baloon", 0, baloonUpgrades, ElementCondition.POTIONS, State.UNAVAILABLE,"baloon_lvl0");
		GardenElement mushroom = new GardenElement ("mushroom", 0, mushroomUpgrades, ElementCondition.POTIONS, State.UNAVAILABLE,"mushroom_lvl0");
		GardenElement tree = new GardenElement ("tree", 0, treeUpgrades, ElementCondition.POTIONS, State.UNAVAILABLE,"tree_lvl0");
		GardenElement path = new GardenElement ("path", 0, pathUpgrades, ElementCondition.POTIONS, State.UNAVAILABLE,"path_lvl0");
		GardenElement lamp = new GardenElement ("lamp", 0, lampUpgrades, ElementCondition.POTIONS, State.UNAVAILABLE,"lamp_lvl0");
		GardenElement fountain = new GardenElement ("fountain", 0, fountainUpgrades, ElementCondition.POTIONS, State.UNAVAILABLE,"fountain_lvl0");
		GardenElement flower = new GardenElement ("flower", 0, flowerUpgrades, ElementCondition.POTIONS, State.UNAVAILABLE,"flower_lvl0");
		GardenElement house = new GardenElement ("house", 0, houseUpgrades, ElementCondition.POTIONS, State.UNAVAILABLE,"house_lvl0");

		// The keys must match the names in elementUpgradeOrder, because GetNextUpgradeElements
		// indexes this dictionary with them. Dictionary.Add throws on a duplicate key.
		gardenElements.Add ("portal", portal);
		gardenElements.Add ("rock", rock);
		gardenElements.Add ("baloon", baloon);
		gardenElements.Add ("mushroom", mushroom);
		gardenElements.Add ("tree", tree);
		gardenElements.Add ("path", path);
		gardenElements.Add ("lamp", lamp);
		gardenElements.Add ("fountain", fountain);
		gardenElements.Add ("flower", flower);
		gardenElements.Add ("house", house);

		// The new garden carries the current gardenVersion, so UpdateGardenVersion leaves it as it
		// is.
		return new Garden (gardenVersion, gardenElements);
	}

	/// <summary>
	/// Its members match UpgradeCondition name for name and in order, so their implicit numeric
	/// values are the same.
	/// </summary>
	public enum ElementCondition{
		TIME,
		LEVELS
		,POTIONS
		,STARS
		,UPGRADES
	};

	/// <summary>
	/// Members take implicit values from 0 in declared order (LOCKED 0 through UNAVAILABLE 4), so
	/// inserting a member shifts the value of every later one.
	/// </summary>
	public enum State{
		LOCKED
		,UNLOCKED
		,INPROGRESS
		,COMPLETED,
		UNAVAILABLE
	};

	public enum UpgradeCondition{
		TIME
		,LEVELS
		,POTIONS
		,STARS
		,UPGRADES
	};

	public static List<string> GetNextUpgradeElements(){
		// Only the counts listed in newElements get a non-empty answer. For example, a count of 5
		// returns an empty list whatever the levels are.
		if(!(newElements.Contains(WPlayer.garden.totalUpgrades))){
			return new List<string>();
		}
		// The portal level selects a block starting at 10*(portalLevel-1). A level from 1 to 3
		// keeps the lookups at offsets 1 to 9 inside the 30 entries.
		int portalLevel = WPlayer.garden.gardenElements ["portal"].level;
		// The checks run from the last group back to the first, so the furthest group that is
		// fully caught up wins. An element counts as caught up when its level equals the portal
		// level. For example, with portal level 2 the base is 10, and if indexes 17 to 19 (tree,
		// house, fountain) are all at level 2, the answer is index 20, "portal".
		if(WPlayer.garden.gardenElements[elementUpgradeOrder[10*(portalLevel-1)+7]].level == portalLevel
			&& WPlayer.garden.gardenElements[elementUpgradeOrder[10*(portalLevel-1)+8]].level == portalLevel
			&& WPlayer.garden.gardenElements[elementUpgradeOrder[10*(portalLevel-1)+9]].level == portalLevel){
			// This is the first entry of the next block, which is always "portal".
			return new List<string> (){ elementUpgradeOrder[10*portalLevel] };
		} else if(WPlayer.garden.gardenElements[elementUpgradeOrder[10*(portalLevel-1)+4]].level == portalLevel
			&& WPlayer.garden.gardenElements[elementUpgradeOrder[10*(portalLevel-1)+5]].level == portalLevel
			&& WPlayer.garden.gardenElements[elementUpgradeOrder[10*(portalLevel-1)+6]].level == portalLevel){
			// The middle group is done, so the last group is offered. With portal level 1 that is
			// tree, house and fountain.
			return new List<string> { 
				elementUpgradeOrder[10*(portalLevel-1)+7],
				elementUpgradeOrder[10*(portalLevel-1)+8],
				elementUpgradeOrder[10*(portalLevel-1)+9] 
			};
		} else if(WPlayer.garden.gardenElements[elementUpgradeOrder[10*(portalLevel-1)+1]].level == portalLevel
			&& WPlayer.garden.gardenElements[elementUpgradeOrder[10*(portalLevel-1)+2]].level == portalLevel
			&& WPlayer.garden.gardenElements[elementUpgradeOrder[10*(portalLevel-1)+3]].level == portalLevel){
			// The first group is done, so the middle group is offered. With portal level 1 that is
			// rock, mushroom and lamp, and with portal level 2 it is path, baloon and flower.
			return new List<string> { 
				elementUpgradeOrder[10*(portalLevel-1)+4],
				elementUpgradeOrder[10*(portalLevel-1)+5],
				elementUpgradeOrder[10*(portalLevel-1)+6]
			};
		}
		// No group is fully caught up, so the first group is offered. With portal level 1 that is
		// path, baloon and flower, and with portal level 2 it is rock, mushroom and lamp.
		return new List<string> {
			elementUpgradeOrder[10*(portalLevel-1)+1],
			elementUpgradeOrder[10*(portalLevel-1)+2],
			elementUpgradeOrder[10*(portalLevel-1)+3]
		};
	}

}
