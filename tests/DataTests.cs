/*
 * Loads the five level tables and every level's path file through the game's own methods, then
 * checks that the data agree with each other.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>The data files of Resources/ go through the game's own loading code.</summary>
public class DataTests
{
    [Fact]
    public void EveryLevelOfTheMapLoadsWithItsTableEntryAndPaths()
    {
        var tables = Enumerable.Range(1, 5).Select(WMetaData.DeserializeLevelsDataFromJSON).ToList();
        Assert.Equal(new[] { 10, 15, 15, 20, 20 }, tables.Select(t => t.Count));
        var all = tables.SelectMany(t => t).ToDictionary(p => p.Key, p => p.Value);
        Assert.Equal(Enumerable.Range(1, 80), all.Keys.OrderBy(k => k));
        // GetUninitializedObject builds a WMetaData without running any constructor, which is
        // enough for calling its non-public GetPathCordinatesArray by reflection below.
        var metaData = (WMetaData)RuntimeHelpers.GetUninitializedObject(typeof(WMetaData));
        MethodInfo pathPoints = typeof(WMetaData).GetMethod("GetPathCordinatesArray", BindingFlags.NonPublic | BindingFlags.Instance);
        var types = new HashSet<LevelType>();
        var desmondLevels = new List<int>();
        foreach (var entry in all)
        {
            WLevel level = WLevel.LoadLevel(entry.Key);
            Assert.Equal(entry.Key, level.levelIndex);
            Assert.Equal(3, entry.Value.scoreStars.Length);
            types.Add(entry.Value.levelType);
            var elements = JsonConvert.DeserializeObject<LevelElements>(Resources.Load<TextAsset>("Game/PathsJSON/extractedpath" + level.pathIndex).ToString());
            for (int i = 0; i < elements.paths.Length; i++)
                Assert.True(((float[][])pathPoints.Invoke(metaData, new object[] { elements.paths[i], i })).Length > 1);
            if (entry.Value.levelType == LevelType.DESMOND)
            {
                // a stand for each of the path's places: its health and whether it is used
                desmondLevels.Add(entry.Key);
                Assert.NotEmpty(elements.desmondCoordinates);
                Assert.True(level.desmondHealth.Length >= elements.desmondCoordinates.Length && level.desmondPositionUsed.Length >= elements.desmondCoordinates.Length);
            }
        }
        // Across all 80 levels exactly four different level types must occur.
        Assert.Equal(4, types.Count);
        // the last level of each part, as the map's parts count them
        Assert.Equal(WGameSettings.mapLevelParts.Skip(1).Take(5), desmondLevels.OrderBy(k => k));
    }
}
