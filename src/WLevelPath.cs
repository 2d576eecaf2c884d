/*
 * Owns one ball path of a level: its coordinates, its chains of balls and the face drawn at the
 * hole end. ControlInsertingBalls feeds balls in at the path start; CreateNewBallInPath takes a
 * ball from the pool, decides its type from the predefined list, the reversed-ball stack or a
 * random run generator, and prepends it to the chain of chains. Lookup methods report first and
 * last ball positions, which WGummyHole, WPathHole and the face animation use to measure how near
 * the balls are to the end. FixedUpdate blinks the eyes and moves the mouth from that position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WLevelPath : MonoBehaviour {

    /// <summary>
    /// Per-path generator for ball-type choices.
    /// </summary>
    private System.Random rand = new System.Random();
    public LineRenderer pathPatternLine;//ovan je trenutak niza boja, ne cijela putnja
    public WPathHole pathHole;

    public GameObject rootOfBalls;
    public WChainOfChains chainOfAllBalls = null;

    public Material[] pathMaterials;
    public int indexOfLastDestroyedBall;
    /// <summary>
    /// Length of the current run of same-coloured balls from GetNextBallType; 0 forces a new colour
    /// on the next call.
    /// </summary>
    public int currentStateBallInserting;
    private WBallType lastInsertedBallType;
    /// <summary>
    /// Index into the level's typeOfballs of the current run colour; each new run gets a different
    /// index.
    /// </summary>
    private int lastInsertedBallTypeIndex;

    /// <summary>
    /// Types of balls taken back by reverse; they are popped onto the path start before any new
    /// ball is generated.
    /// </summary>
    public Stack<WBallType> reversedBalls = new Stack<WBallType>(); 


    public int[] pathCrosses;

    /// <summary>
    /// One entry per path step; elements 0 and 1 are x and y, and WPathHole also reads element 2 as
    /// an angle.
    /// </summary>
    public float[][] pathCordinatesArray = null;
    /// <summary>
    /// Consumed from the front, one entry per created ball, before random generation takes over.
    /// </summary>
    public List<WBallType> predefinedFirstEnteringBallsForThisLevel = null;
    public static bool hasReversedBalls = false; // JE LI BILA KOJA LOPTICA JOS U PUTANJI KOJI JE REVERSE

    /// <summary>
    /// Set by every CreateNewBallInPath call to whether that ball came from the predefined list.
    /// </summary>
    public static bool createdBallIsPredefined;
    public GameObject levo_oko;
    public GameObject desno_oko;
    public GameObject usta;
    DateTime prethodno_trepnuo;
    /// <summary>
    /// Seconds between blinks; trajanje_treptaja is how long the eyes stay shut.
    /// </summary>
    const float treptaj_na_svakih = 5;
    const float trajanje_treptaja=0.5f;
    bool oci_zatvorene = false;
    int positionInPathOfLastBall = 0;

    /// <summary>
    /// Mouth y heights: min is the rest position and max, the lower value, the widest opening.
    /// </summary>
    const float otvorenost_usta_min = -0.2f;
    const float otvorenost_usta_max = -0.38f;
    bool zvakanje_zatvaranje = false;
    /// <summary>
    /// Seconds for each half of a chew, opening or closing.
    /// </summary>
    const float duzina_zvakanja = 0.5f;
    DateTime prethodno_otvaranje = DateTime.MinValue;

    const float waitTime = 1.0f;
    /// <summary>
    /// Fixed time gathered toward the next mouth update; reset to 0 on each update.
    /// </summary>
    float accumulator = 0.0f;

    void Awake()
    {
        SetPathMaterial();
        if (this.chainOfAllBalls == null)
            chainOfAllBalls = new WChainOfChains(this);
        // The first blink is offset by a random 0 to 4 whole seconds, since Next excludes its
        // upper bound, so faces on several paths do not blink together.
        prethodno_trepnuo = DateTime.Now.AddSeconds(new System.Random().Next(0, (int)treptaj_na_svakih));
        ResetSpecialBallsTimers();
    }

    void SetPathMaterial()
    {
        // Map parts are numbered from 1, hence the minus one; on the last level of a map part the
        // previous level's part picks the material.
        if (WMetaData.isLastLevelInMapPart())
            this.pathPatternLine.material = pathMaterials[(WSceneMap.GetMapPart(WMetaData.currentLevel-1)) - 1];
        else
            this.pathPatternLine.material = pathMaterials[(WSceneMap.GetMapPart(WMetaData.currentLevel)) - 1];
    }

    public void MoveAllBalls()
    {

        if (chainOfAllBalls != null)
        {
            chainOfAllBalls.MoveAllBalls();
        }
    }

    /// <summary>
    /// Returns where a new ball must go to touch the front of the first chain: that ball's position
    /// minus one ball size, or 0 when there are no balls. A negative result means there is no room
    /// yet.
    /// </summary>
    public int GetPositionOfBallToInsert()
    {
        if (this.chainOfAllBalls.Count() > 0 && this.chainOfAllBalls.First.Value.Count() > 0)
        {
            return this.chainOfAllBalls.First.Value.First.Value.positionInPath - WMain.GetBallSizeInPath();
        }
        return 0;
    }

    /// <summary>
    /// Looks only at the last chain and returns -1 if there are no chains or it is empty;
    /// GetPositionOfLastBallInPath instead skips empty chains and returns 0.
    /// </summary>
    public int GetPositionOfLastBall()
    {
        if (this.chainOfAllBalls.Count() > 0 && this.chainOfAllBalls.Last.Value.Count() > 0)
        {
            return this.chainOfAllBalls.Last.Value.Last.Value.positionInPath;
        }
        return -1;
    }

    public void ControlInsertingBalls()
    {
        // Reversed balls are always put back; otherwise insertion stops once the end-of-level
        // check says no more balls should enter.
        if (reversedBalls.Count == 0 && !WEndLevel.CheckIfShouldInsertBalls())
        {
            List<WBallType> delete_balls = new List<WBallType>();
            // A remaining shooter type is kept only if at least one ball on this path is
            // compatible with it; removals are applied to a copy after the scan and the array is
            // then replaced.
            foreach (WBallType bt in WShooter.instance.typeOfballsLeft)
            {
                bool can_delete = true;
                foreach(WChain currChain in chainOfAllBalls.linkedListImplementation)
                {
                    foreach(WBall currBall in currChain.linkedListImplementation)
                    {
                        if(WBall.AreCompatibleTypes(bt,currBall))
                        {
                            can_delete = false;
                            break;
                        }
                    }
                    if (!can_delete)
                        break;
                }
                if (can_delete) delete_balls.Add(bt);
            }

            List<WBallType> final_list = new List<WBallType>(WShooter.instance.typeOfballsLeft);
            foreach (var elem in delete_balls)
                final_list.Remove(elem);
            WShooter.instance.typeOfballsLeft = final_list.ToArray();
            if (WShooter.instance.currentBallToShoot == null)
                return;

            // Only types ordered at or before yellow in WBallType get the check that the loaded
            // ball is still among the remaining types.
            if (WShooter.instance.currentBallToShoot.Type <= WBallType.yellow)//ii djelitelj
                WShooter.instance.CheckIsMyBallInBallsLeft();
            return;
        }

        int positionOfNextBall = GetPositionOfBallToInsert();

        // Nothing is inserted until the first ball has moved far enough for a new one to fit.
        if (positionOfNextBall >= 0)
        {
            CreateNewBallInPath(positionOfNextBall);

        }

    }

    public void CreateNewBallInPath(int positionOfNextBall)
    {
        WBall nextBall = WBallPool.InstancePath.Remove();
        nextBall.Type = WBallType.any;
        WMain.Instance.ballsCreated++;
        createdBallIsPredefined = false;
        // A predefined type is used only if the level allows it: plain colours must be in
        // typeOfballs and special ones must pass SpecialBallInCurrentLevel; otherwise the ball
        // falls back to a random type. Either way the entry is removed.
        if (this.predefinedFirstEnteringBallsForThisLevel != null && this.predefinedFirstEnteringBallsForThisLevel.Count != 0)
        {
            createdBallIsPredefined = true;
            WBallType balltyp = predefinedFirstEnteringBallsForThisLevel[0];
            bool is_normal = false;
            if(!WBall.IsSpecial(balltyp))
            {
                is_normal = Array.Exists(WMain.Instance.currentLevel.typeOfballs, delegate (WBallType element) { return element == balltyp; });
            }
            if (is_normal)
            {
                nextBall.Type = balltyp;
            }
            else if(WBall.IsSpecial(balltyp)&& SpecialBallInCurrentLevel(balltyp))
            {
                nextBall.Type = balltyp;
            }
            else
            {
                nextBall.Type = WBallType.any;
            }
            predefinedFirstEnteringBallsForThisLevel.RemoveAt(0);
        }

        bool hasFireflyReplace = false;

      

        // A firefly is created as a plain ball, and the flag is passed to
        // WFirefly.AddFireifySprite below.
        if (nextBall.Type == WBallType.firefly_ball)
        {
            nextBall.Type = WBallType.any;
            hasFireflyReplace = true;
        }

        // Static, so it reflects whichever path created a ball last.
        if ( reversedBalls.Count == 0){
            hasReversedBalls = false;
        }
        else
        {
            hasReversedBalls = true;
        }

        if (nextBall.Type == WBallType.any)
        {
            if (reversedBalls.Count > 0)
            {
                // Reversed balls return in reverse order of removal; a firefly colour is mapped to
                // its plain colour by its offset from red_firefly and keeps the firefly flag, and
                // other specials lose their power.
                nextBall.Type = reversedBalls.Pop();
                if (WBall.IsFirefly(nextBall))
                {
                    nextBall.Type = nextBall.Type - WBallType.red_firefly + WBallType.red;
                    hasFireflyReplace = true;
                }
                else if (WBall.IsSpecial(nextBall))
                {
                    nextBall.UnspecialMe();
                }
            }
            else
            {
                // Stores the type so the next GetNextBallType call continues the same run.
                nextBall.Type = this.lastInsertedBallType = GetNextBallType();
            }

        }

        // Texture, mask and shadow are set from the final type, after every type change above.
        string ballName = WTextureResources.GetBallNameFromIndex((int)nextBall.Type);
        var ballMaterial = nextBall.ballRollTexture.GetComponent<Renderer>().material;
        ballMaterial.mainTexture = WTextureResources.instance.GetTextureByBallType(ballName);
        ballMaterial.SetTexture("_Mask", WTextureResources.instance.GetMaskTextureByBallType(nextBall.Type));
        nextBall.ballShadowTexture.GetComponent<SpriteRenderer>().sprite = WTextureResources.instance.GetShadowBall(nextBall.Type);

        if (WTextureResources.instance.GetShadowBall(nextBall.Type) != null)
        {
            nextBall.ballRollTexture.GetComponent<Renderer>().material.SetTexture("_Shadow", WTextureResources.instance.GetShadowBall(nextBall.Type).texture);
        }
            
     
        nextBall.ballRollTexture.GetComponent<Renderer>().material.SetFloat("_ShadowActive", 1);
        nextBall.ballRollTexture.gameObject.SetActive(true);

        // If the gap before the first ball is at least one ball size, the new ball starts a
        // separate chain at position 0 and the flow is set forward; e.g. with a ball size of 40, a
        // first ball at 100 gives 60, so a new chain starts at 0, while a first ball at 70 gives
        // 30 and the new ball joins the front chain at 30.
        if (positionOfNextBall >= WMain.GetBallSizeInPath())//ako je lopta morala krenut od 0 do pocetka takve koja se bas stvara, u svakom slucaju je stvori od 0**
        {
            chainOfAllBalls.AddFirst(new WChain(chainOfAllBalls));
            WMain.GF = WMain.GameFlow.FORWARD;
            positionOfNextBall = 0;
        }

        chainOfAllBalls.AddFirst(nextBall);
        nextBall.ballState = WBall.BallState.INPATH;
        // Placed on the path point for its position, with z fixed at -3.
        nextBall.transform.position = new Vector3(this.pathCordinatesArray[positionOfNextBall][0], this.pathCordinatesArray[positionOfNextBall][1], -3);
        nextBall.positionInPath = positionOfNextBall;

        // Pooled balls can carry frozen and gummy state from earlier use, so both are cleared
        // here.
        nextBall.frozen = 0;
        nextBall.SetFrozenSprite();
        nextBall.gummy = false;
        nextBall.SetGummySprite();

        // At most one special decoration is added: the checks run in this order and stop at the
        // first that returns true.
        if (WDragonfly.AddDragonifySprite(nextBall))
        {

        }
        else if (WFirefly.AddFireifySprite(nextBall, hasFireflyReplace))
        {

        }
        else if (WMine.AddMineSprite(nextBall))
        {

        }
        else if (WSkull.AddSkullSprite(nextBall))
        {

        }
        else if (WPearl.AddPearlSprite(nextBall))
        {

        }
        else if (WFrozen.AddFrozenSprite(nextBall))
        {

        }
        else if (WGummy.AddGummySprite(nextBall))
        {

        }
    }

    /// <summary>
    /// Produces runs of one colour: the run grows until a new colour is drawn, which happens on the
    /// first call, when the run reaches matrixLength, or when a random draw falls below
    /// randMatrix[run-1,0] divided by the sum of that row's first two entries.
    /// </summary>
    private WBallType GetNextBallType()
    {
        double probabilityForChangingBallType = rand.NextDouble();

        if (this.currentStateBallInserting == 0 || this.currentStateBallInserting == WMain.Instance.matrixLength 
            || probabilityForChangingBallType < (double)(WMain.Instance.randMatrix[(currentStateBallInserting - 1), 0]) 
                                               / (WMain.Instance.randMatrix[currentStateBallInserting - 1, 0]
                                                         + WMain.Instance.randMatrix[currentStateBallInserting - 1, 1]))
        {
            // Draws from all indices but one and shifts draws at or above the current index up by
            // one, so the colour changes; e.g. with 4 types and current index 2, draws 0, 1, 2 map
            // to 0, 1, 3.
            int indexOfNextBall = rand.Next(0, WMain.Instance.currentLevel.typeOfballs.Length - 1);
            this.currentStateBallInserting = 1;
            if (indexOfNextBall < lastInsertedBallTypeIndex)
            {
                lastInsertedBallTypeIndex = indexOfNextBall;
            }
            else
            {
                lastInsertedBallTypeIndex = indexOfNextBall + 1;
            }
            this.lastInsertedBallType = WMain.Instance.currentLevel.typeOfballs[lastInsertedBallTypeIndex];
            return this.lastInsertedBallType;
        }
        else
        {
            this.currentStateBallInserting++;
            return this.lastInsertedBallType;
        }
    }

    public int GetPositionOfLastBallInPath()
    {
        WBall last = GetLastBallInPath();
        if(last == null)
            return 0;
        return last.positionInPath;
    }

    /// <summary>
    /// Walks chains from the back and returns the last ball of the first non-empty one, or null
    /// when every chain is empty.
    /// </summary>
    public WBall GetLastBallInPath()
    {
        for (LinkedListNode<WChain> c = this.chainOfAllBalls.linkedListImplementation.Last; c != null; c = c.Previous)
            if (c.Value.Count() != 0 && c.Value.Last.Value != null)
                return c.Value.Last.Value;       
        return null;
    }

    /// <summary>
    /// Called from Awake, so these class-level timers restart whenever a path is created.
    /// </summary>
    void ResetSpecialBallsTimers()
    {
        WDragonfly.ResetTimer();
        WFirefly.ResetTimer();
        WMine.ResetTimer();
        WSkull.ResetTimer();
        WPearl.ResetTimer();
    }

    /// <summary>
    /// Coloured power-ups are allowed only when their plain colour is in the level; fire, thunder
    /// and light balls always; the other listed types only when their level setting is non-zero;
    /// any other type is refused.
    /// </summary>
    bool SpecialBallInCurrentLevel(WBallType ballType)
    {
        switch(ballType)
        {
            case WBallType.red_reverse:
            case WBallType.blue_reverse:
            case WBallType.green_reverse:
            case WBallType.yellow_reverse:
            case WBallType.purple_reverse:
            case WBallType.red_slow:
            case WBallType.blue_slow:
            case WBallType.green_slow:
            case WBallType.yellow_slow:
            case WBallType.purple_slow:
            case WBallType.red_stop:
            case WBallType.blue_stop:
            case WBallType.green_stop:
            case WBallType.yellow_stop:
            case WBallType.purple_stop:
            case WBallType.red_plus5:
            case WBallType.blue_plus5:
            case WBallType.green_plus5:
            case WBallType.yellow_plus5:
            case WBallType.purple_plus5:
            case WBallType.rewind_ball:
                WBallType typ = WBall.UnspecialType(ballType);
                if (Array.Exists(WMain.Instance.currentLevel.typeOfballs, delegate (WBallType element) { return element == typ; }))
                {
                    return true;
                }
                else
                    return false;
            case WBallType.fire_ball:
            case WBallType.thunder_ball:
            case WBallType.light_ball:
                return true;
            case WBallType.firechakra_ball:
                if (WMain.Instance.currentLevel.chakraSpeedIncrease != 0)
                    return true;
                else
                    return false;
            case WBallType.mine_ball:
                if (WMain.Instance.currentLevel.mineAverageShow != 0)
                    return true;
                else
                    return false;
            case WBallType.ball_dragonFly:
                if (WMain.Instance.currentLevel.dragonflyAverageShow != 0)
                    return true;
                else
                    return false;
            case WBallType.firefly_ball:
                if (WMain.Instance.currentLevel.fireflyAverageShow != 0)
                    return true;
                else
                    return false;
            default:
                return false;
        }
    }

    void FixedUpdate()
    {
        // At the end of the level the face goes on only while the last balls enter, as the mouth chews.
        if (WEndLevel.IsEndGame() && !WEndLevel.EndGameBallsEntering())
            return;
        if (oci_zatvorene) //otvoriti
        {
            // Eyes stay closed for trajanje_treptaja seconds, then the blink timer restarts
            // from the moment they open.
            if (prethodno_trepnuo.AddSeconds(treptaj_na_svakih+trajanje_treptaja) < DateTime.Now)
            {
                // The levo_oko and desno_oko objects are shown while the eyes are closed and
                // hidden when they open.
                levo_oko.SetActive(false);
                desno_oko.SetActive(false);
                oci_zatvorene = false;
                prethodno_trepnuo = DateTime.Now;
            }
        }
        else//zatvoriti
        {
            if( prethodno_trepnuo.AddSeconds(treptaj_na_svakih) < DateTime.Now)
            {
                levo_oko.SetActive(true);
                desno_oko.SetActive(true);
                oci_zatvorene = true;
            }

        }

        // The mouth updates about once a second of fixed time, and every tick while it chews.
        accumulator += Time.fixedDeltaTime;
        // While end-game balls enter, the wait is skipped so the mouth animates every tick.
        if (accumulator < waitTime && !WEndLevel.EndGameBallsEntering())
        {
            return;
        }
        accumulator = 0;

        positionInPathOfLastBall = GetPositionOfLastBallInPath();
        // Below 80% of the path the mouth rests closed and nothing else runs this update.
        if (positionInPathOfLastBall < 0.8f * this.pathCordinatesArray.Length)
        {
            usta.GetComponent<SpriteRenderer>().sprite = WTextureResources.instance.pathHoleMouth1;
            usta.transform.localPosition = new Vector3(usta.transform.localPosition.x, otvorenost_usta_min, usta.transform.localPosition.z);
            return;

        }
        else if (positionInPathOfLastBall < 0.9f * this.pathCordinatesArray.Length)
        {
            usta.GetComponent<SpriteRenderer>().sprite = WTextureResources.instance.pathHoleMouth2;


        }
        else
        {
            usta.GetComponent<SpriteRenderer>().sprite = WTextureResources.instance.pathHoleMouth3;
        }

        if (WEndLevel.EndGameBallsEntering())
        {
           
            // The chew clock starts on the first end-game update.
            if (prethodno_otvaranje == DateTime.MinValue)
                prethodno_otvaranje = DateTime.Now;
            // While zvakanje_zatvaranje is set the mouth moves from widest back to rest over
            // duzina_zvakanja, otherwise from rest to widest; each phase flips the flag when its
            // time runs out.
            if (zvakanje_zatvaranje)//jel se vec zatvara graju svi smraci
            {
                
                if (prethodno_otvaranje.AddSeconds(duzina_zvakanja) < DateTime.Now)//zatvorena
                {
                    prethodno_otvaranje=DateTime.Now;
                    zvakanje_zatvaranje = false;
                }
                else
                {
                    // E.g. 0.25 s into this phase gives a fraction of 0.5 and a height of -0.29.
                    usta.transform.localPosition = new Vector3(
                        usta.transform.localPosition.x,
                        otvorenost_usta_min + ((1.0f - (float)((DateTime.Now - prethodno_otvaranje).TotalSeconds / duzina_zvakanja)) * (otvorenost_usta_max - otvorenost_usta_min)),
                        usta.transform.localPosition.z
                    );
                }
            }else//zatvaranje
            {
                if (prethodno_otvaranje.AddSeconds(duzina_zvakanja) < DateTime.Now)
                {
                    prethodno_otvaranje = DateTime.Now;
                    zvakanje_zatvaranje = true;

                }
                else
                {
                    usta.transform.localPosition = new Vector3(
                        usta.transform.localPosition.x,
                        otvorenost_usta_min + (((float)((DateTime.Now - prethodno_otvaranje).TotalSeconds / duzina_zvakanja)) * (otvorenost_usta_max - otvorenost_usta_min)),
                        usta.transform.localPosition.z
                    );
                }



            }



        }
        else
        {
            //jeli dalje od 0.8*duzina samo nek se zatvaraju dok dode do max

            if (positionInPathOfLastBall < this.pathCordinatesArray.Length)
            {
                // Outside the end game the opening follows the last ball linearly from rest at 80%
                // to widest at 100%; e.g. with 1000 points a last ball at 900 gives -0.2 + 0.5 ×
                // -0.18 = -0.29.
                usta.transform.localPosition = new Vector3(
                    usta.transform.localPosition.x,
                    otvorenost_usta_min + (((positionInPathOfLastBall - (this.pathCordinatesArray.Length * 0.8f)) / (this.pathCordinatesArray.Length * 0.2f)) * (otvorenost_usta_max - otvorenost_usta_min)),
                    usta.transform.localPosition.z
                );
            }

        }



    }//end of fixedupdate
}//end of class
