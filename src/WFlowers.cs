/*
 * Spawns flowers at fixed spots taken from WMetaData.flowerCordinates, using only static state
 * shared by the whole level. StartInit must run first: it clears the counters, builds one
 * occupancy flag per spot and schedules the first flower. CheckFlowers is then polled; once the
 * scheduled time passes and a spot is free, CreateFlowerInLevel picks the next free spot
 * round-robin and tests the line from the shooter to that spot against the ball chains.
 * FlowerDestroyed frees a spot again so later polls can refill it.
 */
using UnityEngine;

using System;

public class WFlowers : MonoBehaviour {



    /// <summary>
    /// Path-index stride used to cut a chain into straight segments in AreBallsBlockingFlower.
    /// </summary>
    const int flowerStep = 3000;
    static float nextCreationTime = 0;
    static System.Random randomGenerator = new System.Random();

    /// <summary>
    /// One flag per flower spot; null until StartInit runs, so CheckFlowers must not be called
    /// before it.
    /// </summary>
    static bool[] positionTaken = null;
    static int flowersCreated = 0;
    /// <summary>
    /// Counts consecutive attempts that failed the ball test; a negative value is a cool-down
    /// counted back up to zero.
    /// </summary>
    static int creationFailed = 0;
    /// <summary>
    /// Round-robin cursor into the spot array; StartInit gives it a random start so flowers do not
    /// always appear in the same order.
    /// </summary>
    static int RRcounter = 0;
    public static int hittedFlowersCounter = 0;



    public static void StartInit()
    {
        hittedFlowersCounter = 0;
        flowersCreated = 0;
        creationFailed = 0;
        // The delay is drawn between elements 0 and 1 of flowerAppearanceTimeInLevel; element 2 is
        // the lifetime passed to each flower.
        nextCreationTime = WMain.Instance.TimerInstance.Time + UnityEngine.Random.Range(WMain.Instance.currentLevel.flowerAppearanceTimeInLevel[0], WMain.Instance.currentLevel.flowerAppearanceTimeInLevel[1]);
        //INIT POSITION ARRAY
        positionTaken = new bool[WMetaData.flowerCordinates.Length];
        RRcounter = UnityEngine.Random.Range(0, positionTaken.Length);

    }


    public static void CheckFlowers()
    {
        if ((nextCreationTime < WMain.Instance.TimerInstance.Time) && (flowersCreated < positionTaken.Length))
        {
            // During the cool-down each due poll only steps creationFailed toward zero; e.g. with
            // 5 spots, 5 failures set it to -15 and the next 15 due polls skip creation.
            if (creationFailed < 0)
            {
                creationFailed++;
            }
            else
            {
                CreateFlowerInLevel();
            }


        }


    }

    private static void CreateFlowerInLevel()
    {
        // Advancing first makes the search start one past the last used spot; the loop stops at
        // the first free spot, wrapping around with the modulo.
        RRcounter++;
        for (int i = 0; i < positionTaken.Length; i++)
        {
            int checked_index = (RRcounter + i) % (positionTaken.Length);
            if (positionTaken[checked_index] == false)
            {
                RRcounter = checked_index; break;
            }
        }

        // The flower is created only when this test returns true; otherwise the attempt counts as
        // a failure and nextCreationTime is not moved, so the next poll tries again.
        if (AreBallsBlockingFlower(RRcounter))
        {

            positionTaken[RRcounter] = true;
            flowersCreated++;
            creationFailed = 0;
            WFlowerNew flower = UnityEngine.Object.Instantiate(WTextureResources.instance.flowerPrefab).GetComponent<WFlowerNew>();
            flower.positionIndexOnLevel = RRcounter;
            flower.transform.position = WMetaData.flowerCordinates[RRcounter];
            // Range with int bounds excludes 6, so the index is 0 to 5; sprites 0 to 2 get the
            // BraonVerzija particle colours and 3 to 5 the PlavaVerzija ones.
            int final_sprite_index = UnityEngine.Random.Range(0, 6);
            flower.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = WTextureResources.instance.flowerSprites[final_sprite_index];
            if (final_sprite_index >= 3)
            {
                flower.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().startColor = flower.glowPlavaVerzija;
                flower.transform.GetChild(2).gameObject.GetComponent<ParticleSystem>().startColor = flower.ffliesPlavaVerzija;
            }
            if (final_sprite_index <= 2)
            {
                flower.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().startColor = flower.glowBraonVerzija;
                flower.transform.GetChild(2).gameObject.GetComponent<ParticleSystem>().startColor = flower.ffliesBraonVerzija;
            }

            flower.FlowerCoroutine(WMain.Instance.currentLevel.flowerAppearanceTimeInLevel[2]);

            nextCreationTime = WMain.Instance.TimerInstance.Time + UnityEngine.Random.Range(WMain.Instance.currentLevel.flowerAppearanceTimeInLevel[0], WMain.Instance.currentLevel.flowerAppearanceTimeInLevel[1]);

        }
        else
        {

            creationFailed++;
            // After as many straight failures as there are spots, a cool-down three times that
            // long starts.
            if (creationFailed == positionTaken.Length)
            {
                creationFailed = -3 * positionTaken.Length;
            }
        }
    }

    /// <summary>
    /// Returns true as soon as the segment from the shooter to the spot crosses a stretch of any
    /// chain holding more than one ball; returns false if none does or there are no chains.
    /// </summary>
    private static bool AreBallsBlockingFlower(int spotIndex)
    {
        Vector2 a1 = new Vector2(WShooter.instance.transform.position.x, WShooter.instance.transform.position.y);
        Vector2 b1 = new Vector2(WMetaData.flowerCordinates[spotIndex].x, WMetaData.flowerCordinates[spotIndex].y);
        for (int i = 0; i < WMain.Instance.levelPaths.Length; i++)// za sve staze (putanje loptica)
        {
           
            foreach (WChain currChain in WMain.Instance.levelPaths[i].chainOfAllBalls.linkedListImplementation)
            {
                if (currChain.Count() > 1)
                {
                    int firstBallPositionInPath = currChain.First.Value.positionInPath;
                    int lastBallPositionInPath = currChain.Last.Value.positionInPath;
                    if (firstBallPositionInPath < 0)
                        firstBallPositionInPath = 0;
                    // Positions are clamped into the coordinate array, since balls can sit before
                    // the path start or past its end.
                    if (lastBallPositionInPath >= WMain.Instance.levelPaths[i].pathCordinatesArray.Length)
                        lastBallPositionInPath = WMain.Instance.levelPaths[i].pathCordinatesArray.Length - 1;
                    // Each chain is approximated by straight pieces of up to flowerStep indices;
                    // e.g. balls from 100 to 7500 give the pieces 100–3100, 3100–6100 and
                    // 6100–7500.
                    for (int iStart = firstBallPositionInPath; iStart < lastBallPositionInPath; iStart += flowerStep)
                    {
                        Vector2 a2 = new Vector2(WMain.Instance.levelPaths[i].pathCordinatesArray[iStart][0],
                                                        WMain.Instance.levelPaths[i].pathCordinatesArray[iStart][1]);
                        int currEnd = iStart + flowerStep > lastBallPositionInPath ? lastBallPositionInPath : iStart + flowerStep;

                        Vector2 b2 = new Vector2(WMain.Instance.levelPaths[i].pathCordinatesArray[currEnd][0],
                           WMain.Instance.levelPaths[i].pathCordinatesArray[currEnd][1]);
                        // Any result other than Vector3.zero is taken as a crossing.
                        if (WMaths.get_line_intersection(a1, b1, a2, b2) != Vector3.zero)
                        {
                            return true;
                        }
                    
                    }
                }
            }
          

        }
        return false;
    }



    public static void FlowerDestroyed(int index)
    {
        // Clears the spot and lowers the count so CheckFlowers may create a flower again.
        positionTaken[index] = false;
        flowersCreated--;
    }
}
