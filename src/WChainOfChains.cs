using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ordered list of ball segments along one level path, first node nearest the path start. Each
/// segment records this instance as its owner, and many methods below share state through static
/// fields and fields on WMain, so the order of calls matters.
/// </summary>
public class WChainOfChains : WLinkedList<WChain>
{
    /// <summary>
    /// The index of last ball destroyed in part of the tunnel
    /// </summary>
    public static int indexOfLastDestroyedBall;
    public static bool isBallCollided = false;
    public static bool addingAfter = false;
    private static System.Random randomGenerator = new System.Random();

    public WLevelPath myLevelPath;
    public WChain newChainRight;

    /// <summary>
    /// Instance constructor
    /// </summary>
    /// <param name="levelPath">level path</param>
    public WChainOfChains(WLevelPath levelPath)
    {
        myLevelPath = levelPath;
    }

    /// <summary>
    /// Adds to front of first chain or creates a new chain and adds ball onto him, sets ball ownership to this chain
    /// </summary>
    /// <param name="ball">ball</param>
    public void AddFirst(WBall ball)
    {
        if (Count() > 0)
        {
            First.Value.AddFirst(ball);
        }
        else
        {
            WChain chain = new WChain(this);
            chain.AddFirst(ball);
            AddFirst(chain);
        }
    }

    /// <summary>
    /// Adds chain to front of chain of chains, sets the chains ownership
    /// </summary>
    /// <param name="value">chain</param>
    public override void AddFirst(WChain value)
    {
        base.AddFirst(value);
        value.myChainOfChains = this;

    }

    /// <summary>
    /// Adds chain to chain of chains, sets the chains ownership
    /// </summary>
    /// <param name="node">chain</param>
    public override void AddFirst(LinkedListNode<WChain> node)
    {
        base.AddFirst(node);
        node.Value.myChainOfChains = this;
    }

    /// <summary>
    /// Adds to end of last chain or creates a new chain and adds ball onto him, sets ball ownership to this chain
    /// </summary>
    /// <param name="ball">ball</param>
    public void AddLast(WBall ball)
    {
        if (Count() > 0)
        {
            Last.Value.AddLast(ball);
        }
        else
        {
            WChain chain = new WChain(this);
            chain.AddLast(ball);
            AddLast(chain);
        }
    }

    /// <summary>
    /// Adds chain to chain of chains, sets the chains ownership
    /// </summary>
    /// <param name="value">chain</param>
    public override void AddLast(WChain value)
    {
        base.AddLast(value);
        value.myChainOfChains = this;
    }

    /// <summary>
    /// Adds chain to chain of chains, sets the chains ownership
    /// </summary>
    /// <param name="node">chain</param>
    public override void AddLast(LinkedListNode<WChain> node)
    {
        base.AddLast(node);
        node.Value.myChainOfChains = this;
    }

    /// <summary>
    /// Count of balls in this instance of chain of chains
    /// </summary>
    /// <returns>numberOfBalls</returns>
    public int CountOfBalls()
    {
        int numberOfBalls = 0;
        foreach (WChain chain in linkedListImplementation)
        {
            // Stops at the first non-empty segment whose head has reached or passed the last path
            // coordinate. Balls in that segment and in every later one are not counted.
            if (chain.Count() != 0 && chain.First.Value.positionInPath >= myLevelPath.pathCordinatesArray.Length - 1)
            {
                return numberOfBalls;
            }
            numberOfBalls += chain.Count();
        }
        return numberOfBalls;
    }

    /// <summary>
    /// Checks whether the flying ball has hit a ball of this chain of chains; a hit starts the ball's effect or its insertion,
    /// otherwise the ball flies on. Only the first pass of a tick moves the ball and fires the mega fire ball
    /// </summary>
    /// <param name="firstPass">true on the first pass</param>
    public void CheckIfFlyingBallStartedColiding(bool firstPass)
    {
        WBall ballA = WMain.Instance.shooterFlyingBall;

        /*Check collision with path, if detected start inserting the flying ball into correct position*/
        if (SetCollidedWith(ballA))
        {
            WGap.PopupateGaps();
            WSingletoneAudioController.Instance.PlaySound("ballHitPath");
            ballA.transform.localPosition = new Vector3(ballA.transform.localPosition.x, ballA.transform.localPosition.y, -7f);
            // A normal shot ball that hits a mine triggers the mine and never gets inserted.
            // Special balls skip this and keep their own effect.
            if (WMain.Instance.collidedBallWithTheOneFromShooter.Type == WBallType.mine_ball)
            {
                if (!WBall.IsSpecial(ballA.Type))
                {
                    WMine.Explode(ballA, WMain.Instance.collidedBallsNode); //THIS explodes the balls
                    return; // end now
                }
            }

            /*Check for special balls behaviour*/
            switch (ballA.Type)
            {
                case WBallType.thunder_ball:
                    WBallsDestroyer.DestroyInAngle(ballA.transform.position, WGameSettings.ThunderAngle);
                    WBallPool.InstanceShooter.Add(ballA); //add to pool
                    WMain.Instance.shooterFlyingBall = null; //ball is null, so new one is selected
                    break;
                case WBallType.megawokafire_ball:
                    // The mega fire effect runs only on the first pass, so calling this method a
                    // second time in the same frame does not trigger it twice.
                    if (firstPass == true)
                    {
                        WMain.isGamePaused = true;
                        if (ballA.transform.Find("MegaCylevexFireBomb") != null) ballA.transform.Find("MegaCylevexFireBomb").GetComponent<WMegaCylevexFireBall>().DestroyBalls();
                        ballA.Fly();
                    }
                    break;
                case WBallType.fire_ball:
                    WMain.isGamePaused = true;
                    if (ballA.transform.Find("MegaCylevexBombBall") != null) ballA.transform.Find("MegaCylevexBombBall").GetComponent<Animator>().Play("BombExplosion_2"); //explode bomb
                    break;
                case WBallType.firechakra_ball:
                    WMain.Instance.stats.destroyerBallType = WBallType.firechakra_ball;
                    WBallsDestroyer.DestroyInRadius(ballA.transform.position, 2.5);
                    ballA.GetComponentInChildren<WChakraBallHandlerl>().DoChakraExplosion(false);
                    WBallPool.InstanceShooter.Add(ballA); //add to pool
                    WMain.Instance.shooterFlyingBall = null; //ball is null, so new one is selected
                    WMain.Instance.comboCounter = 0;
                    WMain.SetGameFlowByPowerUpActive(); //game should be fast again
                    WMain.Instance.SetSpeedByGameFlow();
                    break;
                case WBallType.colorBomb_ball:
                    if (WMain.Instance.shooterFlyingBall.transform.Find("ColorBomb") != null) WMain.Instance.shooterFlyingBall.transform.Find("ColorBomb").GetComponent<WColorBomb>().DetachAndExplode(WMain.Instance.collidedBallWithTheOneFromShooter.Type); //animate bomb explosion
                    WBallsDestroyer.DestroyAllSameColor(WBall.UnspecialType(WMain.Instance.collidedBallWithTheOneFromShooter.Type));
                    if (WMain.Instance.collidedBallWithTheOneFromShooter.Type == WBallType.mine_ball) WMine.Explode(WMain.Instance.shooterFlyingBall, WMain.Instance.collidedBallsNode);
                    WBallPool.InstanceShooter.Add(ballA); //add to pool
                    WMain.Instance.shooterFlyingBall = null; //ball is null, so new one is selected
                    WMain.Instance.comboCounter = 0;
                    break;
                default:
                    ballA.ballState = WBall.BallState.FLYINGINPATH;
                    WBall ballB = WMain.Instance.collidedBallWithTheOneFromShooter;
                    WChain chainAB = WMain.Instance.collidedBallsChain;
                    LinkedListNode<WChain> chainABNode = linkedListImplementation.Find(chainAB);

                    if (WBall.AreCompatibleTypes(ballA, ballB) && ballB.frozen > 0)
                    {
                        WSingletoneAudioController.Instance.PlaySound("frozenBall");
                        ballB.frozen--;
                        ballB.SetFrozenSprite();
                        ballB.SpawnFrozenFX();

                    }
                    // Sets addingAfter as a side effect. The split below depends on that, so this
                    // call must come before it. The returned position is not used here.
                    int flyToPosition = GetFlyToPosition();

                    if (addingAfter)
                    {
                        // newChainRight receives the balls after ballB, and the shot ball becomes
                        // its head. It is always created, even when empty, so AddFirst below has a
                        // segment to add to.
                        SplitRightAfter(chainAB, ballB);
                        if (newChainRight != null && newChainRight.Count() > 0) WMain.Instance.oppositeCollidedBall = newChainRight.First.Value;
                        else WMain.Instance.oppositeCollidedBall = null;
                        newChainRight.AddFirst(ballA);
                    }
                    else
                    {
                        // ballB moves to the new right segment, and the shot ball is appended to
                        // the left segment in front of it.
                        SplitRightBefore(chainAB, ballB);
                        if (chainAB != null && chainAB.Count() > 0)
                        {
                            WMain.Instance.oppositeCollidedBall = chainAB.Last.Value;
                            Debug.Log("ima opposite");
                        }
                        else
                        {
                            WMain.Instance.oppositeCollidedBall = null;
                            Debug.Log("nema opposite");
                        }
                        chainAB.AddLast(ballA);
                    }
                    // The right segment is linked after the collided segment even when it only
                    // holds the shot ball. Later merges rely on the two being neighbours.
                    AddAfter(chainABNode, newChainRight);

                    // chainABNode comes from Find on the segment as it was before the split. Find
                    // returns null if collidedBallsChain is not in this list.
                    chainABNode.Value.insertingRight = true;
                    newChainRight.causeOfMovement = WChain.CauseOfMovement.BALLINSERTING;
                    newChainRight.SetSpeedUpInsertBall_Angle();
                    ballA.FirstRotateToPositionInPath(addingAfter);
                    isBallCollided = true;
                    break;
            }
        }
        else
        {
            // Only the first pass moves the ball. This keeps it from moving twice per frame when
            // several paths are checked.
            if (firstPass) ballA.Fly();

            isBallCollided = false;
            WGap.ClearGaps();
        }
    }

    /*Calculate where to place the the flying ball*/
    private int GetMiddlePositionForInsert()
    {
        WBall oppositeBall = WMain.Instance.oppositeCollidedBall;
        WBall flyingBall = WMain.Instance.shooterFlyingBall;
        WBall collidedBall = WMain.Instance.collidedBallWithTheOneFromShooter;
        int targetCordinate = 0;
        int oppositeCordinate = 0;

        // There is a neighbouring ball across the insertion gap, and it still lies on the path.
        if (oppositeBall != null && oppositeBall.positionInPath < myLevelPath.pathCordinatesArray.Length) //if another ball was with that one
        {
            if (WChainOfChains.addingAfter)
            {
                // The offset of 640 path points sets the visual target ahead of the insertion
                // point. The stored path position is the midpoint between the two balls. Example:
                // neighbour at 1000 and collided ball at 1100 give a target of 1050.
                oppositeCordinate = collidedBall.positionInPath + 640;
            }
            else
            {
                oppositeCordinate = oppositeBall.positionInPath + 640;
            }
            targetCordinate = (oppositeBall.positionInPath + collidedBall.positionInPath) / 2;
        }
        else //was alone
        {
            oppositeCordinate = WChainOfChains.addingAfter ? collidedBall.positionInPath + 640 : collidedBall.positionInPath - 640;
            targetCordinate = oppositeCordinate;
        }

        // Returns 0 without touching the flying ball when the midpoint falls off the path.
        if (targetCordinate < 0 || targetCordinate >= myLevelPath.pathCordinatesArray.Length) return 0;

        // Only targetCordinate is range-checked. oppositeCordinate, which is 640 further along,
        // can exceed the array bounds near the end of the path.
        flyingBall.flyToPosition = new Vector3(myLevelPath.pathCordinatesArray[oppositeCordinate][0], myLevelPath.pathCordinatesArray[oppositeCordinate][1], -3f); //calculate position on path
        flyingBall.positionInPath = targetCordinate;
        return targetCordinate;
    }

    /*Calculates where to fly, picks the closer of the neighbouring points on the path*/
    private int GetFlyToPosition()
    {
        WBall ballA = WMain.Instance.shooterFlyingBall;
        WBall ballB = WMain.Instance.collidedBallWithTheOneFromShooter;
        int position = ballB.positionInPath;
        int pathSize = myLevelPath.pathCordinatesArray.Length;
        int ballSizeInPath = WMain.GetBallSizeInPath();
        
        // Both candidate slots are clamped to the path bounds. At either end the candidate equals
        // the collided position itself.
        int forwardPosition = position + ballSizeInPath >= pathSize ? position : position + ballSizeInPath;
        int backwardPosition = position - ballSizeInPath < 0 ? position : position - ballSizeInPath;
        
        Vector3 forward = new Vector3(myLevelPath.pathCordinatesArray[forwardPosition][0], myLevelPath.pathCordinatesArray[forwardPosition][1], -3f); //calculate position on path
        Vector3 backward = new Vector3(myLevelPath.pathCordinatesArray[backwardPosition][0], myLevelPath.pathCordinatesArray[backwardPosition][1], -3f); //calculate position on path
        
        float forwardDist = Vector3.Distance(ballA.transform.position, forward );
        float backwardDist = Vector3.Distance(ballA.transform.position, backward);
        
        // A tie goes to the forward side, so addingAfter is true when both distances are equal.
        if (forwardDist > backwardDist)
        {
            addingAfter = false;
        }
        else
        {
            addingAfter = true;
        }
        
        return addingAfter ? forwardPosition : backwardPosition;
        
    }

    /*Checks for ball end state, aka when ball finishes fitting into its place, if so adjust its local scale which was previously small to its proper size*/
    public void CheckIfFlyingBallEndedFitting()
    {
        WBall ballA = WMain.Instance.shooterFlyingBall;
        WBall ballB = WMain.Instance.collidedBallWithTheOneFromShooter;
        // The path index is not clamped here, so the collided ball must sit at least one ball size
        // away from both ends. SetCollidedWith rejects hits that are closer to the ends than this.
        int position = addingAfter ? ballB.positionInPath + WMain.GetBallSizeInPath() : ballB.positionInPath - WMain.GetBallSizeInPath(); //calculate position offset
        Vector3 target = new Vector3(myLevelPath.pathCordinatesArray[position][0], myLevelPath.pathCordinatesArray[position][1], -3f); //calculate position on path

        if (ballA.IsInPlaceOnPath(ballB.transform.position, target))
        {
            WSingletoneAudioController.Instance.PlaySound("ballInPath");
            ballA.ballState = WBall.BallState.INPATH;
            WMain.Instance.insertedBall = ballA.Type;
            // The flying ball was drawn smaller while in flight. Its full scale is restored only
            // once it has settled on the path.
            ballA.transform.localScale = Vector3.one;
            isBallCollided = false;
        }
        else
        {
            WMain.Instance.shooterFlyingBall.RotateToPositionInPath(ballB.transform.position); //otherwise just keep rotating
            ballA.flyToPosition = target;
        }
    }

    /*Comes down to 2 occurences, user or end game, take into account the causeOfMovement when comparing chains and specifics of all possible collisions*/
    public void CheckComboAndCollision(bool endGameFlag = false)
    {
        int i = 0;
        for (LinkedListNode<WChain> chainANode = linkedListImplementation.First; chainANode != null; chainANode = chainANode.Next)
        {
            // Only neighbouring segments whose touching end balls are both settled on the path are
            // compared. Empty segments and balls still flying are skipped.
            if (chainANode.Next != null && chainANode.Value.Last != null && chainANode.Next.Value.First != null && chainANode.Value.Last.Value.ballState == WBall.BallState.INPATH && chainANode.Next.Value.First.Value.ballState == WBall.BallState.INPATH)
            {
                if (WBall.AreBallsCollidedInPath(chainANode.Value.Last.Value, chainANode.Next.Value.First.Value))
                {
                    // collisionHandled is indexed by segment position in this list, so it must
                    // have at least as many slots as there are segments.
                    WMain.collisionHandled[i] = true;
                    if (endGameFlag)
                    {
                        CombineWithNext(chainANode);
                    }
                    //Ako je shooter ball direktno uleteo izmedju inserta sa desna, i dalje mora biti doCombo, iako na desnoj strani dolazi do backwarda
                    else if ((chainANode.Value.Last.Value == WMain.Instance.shooterFlyingBall && chainANode.Value.causeOfMovement != WChain.CauseOfMovement.BALLINSERTING) ||
                        (chainANode.Next.Value.First.Value == WMain.Instance.shooterFlyingBall && chainANode.Next.Value.causeOfMovement != WChain.CauseOfMovement.BALLINSERTING))
                    {
                        DoCombo(chainANode, true, true);

                    }
                    else
                    {
                        // The movement causes are OR-ed into one bit mask, so each case label
                        // below is a pair of causes, or one cause when both segments share it.
                        // Example: a mask of 4 with neither cause being 4 cannot happen, so 4
                        // means both segments have the cause with value 4. Changing a
                        // CauseOfMovement value silently remaps every case here.
                        int causeOfMovements = (int)chainANode.Value.causeOfMovement | (int)chainANode.Next.Value.causeOfMovement;

                        switch (causeOfMovements)
                        {
                            case 32:
                            case 33:
                            case 34:
                            case 36:
                            case 40:
                            case 65:
                            case 66:
                            case 68:
                            case 72:
                            case 48:
                            case 80:
                            case 96:
                                DoCombo(chainANode, chainANode.Next.Value.causeOfMovement == WChain.CauseOfMovement.COMBOBACKWARD, false);
                                break;
                            case 4:
                                if (WBall.IsSpecial(chainANode.Value.Last.Value) || WBall.IsSpecial(chainANode.Next.Value.First.Value))
                                {
                                    CombineWithPrevious(chainANode.Next);
                                }
                                else
                                {
                                    DoCombo(chainANode, false, false);
                                }
                                break;
                            case 1:
                            case 2:
                            case 12:
                            case 16:
                            case 17:
                            case 18:
                            case 20:
                            case 24:
                                // The mask loses which side had which cause, so the raw enum
                                // values are compared to decide the merge direction. The segment
                                // with the higher value absorbs the other.
                                if (chainANode.Value.causeOfMovement < chainANode.Next.Value.causeOfMovement)
                                {
                                    CombineWithPrevious(chainANode.Next);
                                }
                                else
                                {
                                    CombineWithNext(chainANode);
                                }
                                break;
                            case 64:
                                if (chainANode.Value.causeOfMovement == WChain.CauseOfMovement.BALLINSERTED)
                                {
                                    CombineWithNext(chainANode);
                                }
                                else
                                {
                                    DoCombo(chainANode, false, false);
                                }
                                break;
                            case 8:
                                if (chainANode.Value.causeOfMovement == WChain.CauseOfMovement.BALLINSERTING)
                                {
                                    CombineWithNext(chainANode);
                                }
                                break;
                            case 0:
                            case 3:
                            case 5:
                            case 6:
                                CombineWithNext(chainANode);
                                break;
                            case 9:
                            case 10:
                                break;
                            default:
                                // Any unlisted mask is only logged, and the segments stay apart.
                                WDebug.Log("Error: Unknown type of chain collision" + WChain.CauseOfMovementToString(causeOfMovements));
                                break;


                        }
                    }
                }
            }
            i++;
        }
    }

    /// <summary>
    /// This one is called in case of the combo, explosion and resulting balls getting squished in a a single place
    /// </summary>
    /// <param name="chain">chain of chainA and chainB</param>
    /// <param name="afterCOMBO">if true decrease speed, false keep</param>
    /// <param name="specialCase">used to distinguish if combo is null and insertedBallType is valid</param>
    public void DoCombo(LinkedListNode<WChain> chain, bool afterCOMBO = false, bool specialCase = false)
    {
        chain.Value.insertingRight = false;
        chain.Next.Value.insertingRight = false;
        WBallType typeToLookFor = WBallType.any;

        if (!specialCase && afterCOMBO)
        {
            // After a backward combo, matching uses the colour at the contact point. Otherwise it
            // uses the type of the last inserted ball.
            typeToLookFor = chain.Value.Last.Value.Type;
        }
        else
        {
            typeToLookFor = WMain.Instance.insertedBall;
        }

        int destroyed = 0;
        // These two loops count the matching run across the contact point, stopping at the first
        // frozen or incompatible ball on each side. The total includes both sides, so a run of 2+1
        // reaches 3.
        for (LinkedListNode<WBall> ballA = chain.Value.Last; ballA != null && ((ballA.Value.frozen == 0 && WBall.AreCompatibleTypes(ballA.Value.Type, typeToLookFor))); ballA = ballA.Previous)
        {
            destroyed++;
        }
        for (LinkedListNode<WBall> ballA = chain.Next.Value.First; ballA != null && ((ballA.Value.frozen == 0 && WBall.AreCompatibleTypes(ballA.Value.Type, typeToLookFor))); ballA = ballA.Next)
        {
            destroyed++;
        }

        // MaxSpeed of the right segment is saved before merging. It is passed to
        // SetSetBackwardAfterNoCOMBO as its first argument.
        int nextChainMaxSpeed = chain.Next.Value.MaxSpeed;

        if ((!afterCOMBO || specialCase))
        {
            //Check for skull bomb
            if (WSkull.CheckSkull(chain, addingAfter))
            {
            }
            //Check for mine bomb
            if (WMine.CheckMine(chain, addingAfter))
            {
            }
        }

        // A combo needs at least 3 matching balls. After a backward combo, types that
        // IsMatch3Destroyable accepts are excluded.
        if ((!afterCOMBO || !WBall.IsMatch3Destroyable(typeToLookFor)) && destroyed >= 3)
        {
            if ((!afterCOMBO || specialCase))
            {
                WMain.Instance.comboCounter = 0; //reset combo sequence counter
                // currentBallToShoot is read here, so it cannot be null when a combo comes from a
                // direct shot. The flying ball is gone when its insertion ended without it.
                if (WMain.Instance.shooterFlyingBall != null) WGap.CheckGapNew(WMain.Instance.shooterFlyingBall.transform.position, WShooter.instance.currentBallToShoot.transform.position);
            }
            else if (!specialCase) WMain.Instance.comboCounter++; //increment combo sequence counter

            Vector3 position = new Vector3();
            for (LinkedListNode<WBall> ballA = chain.Value.Last; ballA != null && ballA.Value != null && ballA.Value.frozen == 0 && WBall.AreCompatibleTypes(typeToLookFor, ballA.Value); ballA = ballA.Previous)
            {
                if (ballA.Value.Match3DestroyBall(false))
                {
                    position += ballA.Value.transform.position;
                }
            }
            for (LinkedListNode<WBall> ballA = chain.Next.Value.First; ballA != null && ballA.Value != null && ballA.Value.frozen == 0 && WBall.AreCompatibleTypes(typeToLookFor, ballA.Value); ballA = ballA.Next)
            {
                if (ballA.Value.Match3DestroyBall(false))
                {
                    position += ballA.Value.transform.position;
                }
            }
            // Which side stops depends on the game flow. In forward and slow flow the segment
            // behind the gap halts. In backward flow the front segment halts.
            switch (WMain.GF)
            {
                case WMain.GameFlow.FORWARD:
                case WMain.GameFlow.SLOW:
                    chain.Next.Value.SetStop();
                    break;
                case WMain.GameFlow.BACKWARD:
                    chain.Value.SetStop();
                    break;
                case WMain.GameFlow.STANDING:
                    chain.Next.Value.SetStop();
                    chain.Value.SetStop();
                    break;
            }
            if (afterCOMBO && chain.Value.causeOfMovement != WChain.CauseOfMovement.BALLINSERTING)
            {
                chain.Value.SetSetBackwardAfterNoCOMBO(nextChainMaxSpeed, WMain.ForwardSpeed);
            }
            WRechainer.SomethingDestroyed(destroyed, 0, 0, position); //combo haappened
        }
        else
        {
            int speed = 0;
            // A segment that is still inserting never gets the backward-after-no-combo treatment.
            if(chain.Value.causeOfMovement == WChain.CauseOfMovement.BALLINSERTING) afterCOMBO = false;
            chain.Value.SetStop();
            chain.Next.Value.SetStop();
            switch (WMain.GF) //in any other case merge chainA and chainB togeter and game flow them
            {
                case WMain.GameFlow.FORWARD:
                    CombineWithNext(chain);
                    int forwardSpeed = WMain.Instance.GetForwardSpeed();
                    // Only the frontmost segment keeps moving forward after the merge. Any other
                    // merged segment gets speed 0.
                    speed = chain.Value == chain.Value.myChainOfChains.First.Value ? forwardSpeed : 0;

                    if (afterCOMBO)
                    {
                        chain.Value.SetSetBackwardAfterNoCOMBO(nextChainMaxSpeed, speed);
                    }
                    else if (chain.Value == chain.Value.myChainOfChains.First.Value)
                    {
                        chain.Value.SetSetSpeedForward(speed);
                    }
                    break;
                case WMain.GameFlow.STANDING:
                    CombineWithNext(chain);
                    if (afterCOMBO)
                    {
                        chain.Value.SetSetBackwardAfterNoCOMBO(nextChainMaxSpeed, 0);
                    }
                    break;
                case WMain.GameFlow.SLOW:
                    CombineWithNext(chain);
                    speed = chain.Value == chain.Value.myChainOfChains.First.Value ? WMain.SlowSpeed : 0;
                    if (afterCOMBO)
                    {
                        chain.Value.SetSetBackwardAfterNoCOMBO(nextChainMaxSpeed, speed);
                    }
                    else if (chain.Value == chain.Value.myChainOfChains.First.Value)
                    {
                        chain.Value.SetSetSpeedForward(speed);
                    }
                    break;
                case WMain.GameFlow.BACKWARD:
                    CombineWithPrevious(chain.Next);
                    // In backward flow the merged segment reverses only if it is the last one,
                    // using rewind speed when rewind is active.
                    speed = chain.Next.Value == chain.Value.myChainOfChains.Last.Value ? WMain.rewindActive ? WMain.RewindSpeed : WMain.BackwardSpeed : 0;

                    if (afterCOMBO)
                    {
                        chain.Next.Value.SetSetBackwardAfterNoCOMBO(nextChainMaxSpeed, speed);
                    }
                    else if (chain.Next.Value == chain.Value.myChainOfChains.Last.Value)
                    {
                        chain.Next.Value.SetSetSpeedBackward(speed);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Finds the ball in path the flying ball collided with and remembers it, its node, its chain and the level path
    /// </summary>
    /// <param name="ballCollided">flying ball</param>
    /// <returns>true if a collision was found</returns>
    public bool SetCollidedWith(WBall ballCollided)
    {
        if (ballCollided == null)
        {
            return false;
        }
        for (LinkedListNode<WChain> chainNode = linkedListImplementation.First; chainNode != null; chainNode = chainNode.Next)
        {
            for (LinkedListNode<WBall> ballNode = chainNode.Value.linkedListImplementation.First; ballNode != null; ballNode = ballNode.Next)
            {
                if (WBall.AreBallsCollided(ballNode.Value, ballCollided) && PathCrossOK(ballNode.Value.positionInPath, myLevelPath.pathCrosses))
                {
                    // Hits within 1.5 ball sizes of the start, or within one ball size of the end,
                    // are ignored. This keeps the insert offsets above inside the path array.
                    if (ballNode.Value.positionInPath < WMain.GetBallSizeInPath() * 1.5f || ballNode.Value.positionInPath >= myLevelPath.pathCordinatesArray.Length - WMain.GetBallSizeInPath())
                    {
                        return false;
                    }
                    WMain.Instance.collidedBallWithTheOneFromShooter = ballNode.Value;
                    WMain.Instance.collidedBallsNode = ballNode;
                    //if the next ball is collided too and is closer, take that one
                    if (ballNode.Next != null && ballNode.Next.Value != null && WBall.AreBallsCollided(ballNode.Next.Value, ballCollided) &&
                        Math.Abs(Vector2.Distance(ballNode.Value.transform.position, ballCollided.transform.position)) > Math.Abs(Vector2.Distance(ballNode.Next.Value.transform.position, ballCollided.transform.position)))
                    {
                        WMain.Instance.collidedBallsNode = ballNode.Next;
                        WMain.Instance.collidedBallWithTheOneFromShooter = ballNode.Next.Value;
                    }
                    WMain.Instance.collidedBallsChainNode = chainNode;
                    WMain.Instance.collidedBallsChain = chainNode.Value;
                    WMain.Instance.collidedLevelPath = myLevelPath;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Checks that the position in path is not too close to any of the path crosses
    /// </summary>
    /// <param name="ballPositionInPath">position in path</param>
    /// <param name="pathCrosses">positions of path crosses</param>
    /// <returns>true if far enough from all crosses</returns>
    private bool PathCrossOK(int ballPositionInPath, int[] pathCrosses)
    {
        foreach (int pathCross in pathCrosses)
        {
            // Hits within 1.5 ball sizes of any path crossing are rejected, on the path side
            // nearest the crossing.
            if (Math.Abs(ballPositionInPath - pathCross) < 1.5 * WMain.GetBallSizeInPath())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Moves all balls of every chain by the chain speed, lining them up behind the first ball
    /// </summary>
    public void MoveAllBalls()
    {
        int ballSizeInPath = WMain.GetBallSizeInPath();
        foreach (WChain chain in linkedListImplementation)
        {
            if (chain.First == null || chain.First.Value == null)
            {
                continue;
            }
            // Every ball is re-spaced from the head at exactly one ball size apart before it
            // moves, so the head's position defines the whole segment.
            int position = chain.First.Value.positionInPath;
            foreach (WBall ball in chain.linkedListImplementation)
            {
                ball.positionInPath = position;
                // A failed move, such as running past the path end, marks the ball for destruction
                // and requests a rechain.
                if (!ball.MoveInPath(chain.Speed))
                {
                    ball.IsForDestroying = true;
                    WRechainer.SomethingDestroyed(0, 0, 0, Vector3.zero);
                }
                position += ballSizeInPath;
            }
        }
    }

    /// <summary>
    /// Moves all balls after the given ball into a new right chain
    /// </summary>
    /// <param name="chain">chain</param>
    /// <param name="ball">ball</param>
    public void SplitRightAfter(WChain chain, WBall ball)
    {
        newChainRight = new WChain(this);
        // Balls are peeled from the tail until ball is last. If ball is not in the segment, the
        // whole segment moves over.
        while (chain.Count() > 0 && chain.Last.Value != ball)
        {
            newChainRight.AddFirst(chain.RemoveLast());
        }
    }

    /// <summary>
    /// Moves the given ball and all balls after it into a new right chain
    /// </summary>
    /// <param name="chain">chain</param>
    /// <param name="ball">ball</param>
    public void SplitRightBefore(WChain chain, WBall ball)
    {
        SplitRightAfter(chain, ball);
        if (chain.Count() > 0 && chain.Last.Value == ball)
        {
            newChainRight.AddFirst(chain.RemoveLast());
        }
    }

    /// <summary>
    /// Splits balls before ballLeft into a new left chain and balls after ballRight into a new right chain
    /// </summary>
    /// <param name="chainNode">chain</param>
    /// <param name="ballLeft">left border ball</param>
    /// <param name="ballRight">right border ball</param>
    /// <returns>true if any new chain was added</returns>
    public bool SplitOver(LinkedListNode<WChain> chainNode, WBall ballLeft, WBall ballRight)
    {
        WChain newChainLeft = null;
        bool splitted = false;
        // The lock only guards against callers that lock the same list. Callers that skip the lock
        // are not held back.
        lock (linkedListImplementation)
        {
            newChainLeft = null;
            WChain chain = chainNode.Value;
            if (ballLeft != null)
            {
                newChainLeft = new WChain(this);
                // Splitting happens at both borders. ballLeft and ballRight stay in the middle
                // segment, and empty side segments are discarded.
                while (chain.Count() > 0 && chain.First != null && chain.First.Value != ballLeft)
                {
                    WBall ball = chain.RemoveFirst().Value;
                    newChainLeft.AddLast(ball);
                }
            }
            newChainRight = null;
            if (ballRight != null)
            {
                newChainRight = new WChain(this);
                while (chain.Count() > 0 && chain.Last != null && chain.Last.Value != ballRight)
                {
                    WBall ball = chain.RemoveLast().Value;
                    newChainRight.AddFirst(ball);
                }
            }
            if (newChainLeft != null && newChainLeft.Count() > 0)
            {
                AddBefore(chainNode, newChainLeft);
                splitted = true;
            }
            if (newChainRight != null && newChainRight.Count() > 0)
            {
                AddAfter(chainNode, newChainRight);
                splitted = true;
            }
            return splitted;
        }
    }

    /// <summary>
    /// Moves all balls of the next chain onto the end of this chain
    /// </summary>
    /// <param name="chainNode">chain</param>
    public void CombineWithNext(LinkedListNode<WChain> chainNode)
    {
        // chainNode is dereferenced before the null check below, so a null node throws here.
        chainNode.Value.insertingRight = false;
        lock (linkedListImplementation)
        {
            if (chainNode == null)
            {
                return;
            }
            LinkedListNode<WChain> nextChainNode = chainNode.Next;
            if (nextChainNode == null)
            {
                return;
            }
            nextChainNode.Value.insertingRight = false;
            // The emptied next segment stays in the list, so removing empty segments is left to
            // the rechain step.
            while (nextChainNode.Value.Count() > 0)
            {
                WBall ball = nextChainNode.Value.RemoveFirst().Value;
                chainNode.Value.AddLast(ball);
            }
            WRechainer.SomethingDestroyed(0, 0, 0, Vector3.zero);
        }
    }

    /// <summary>
    /// Moves all balls of the previous chain onto the front of this chain
    /// </summary>
    /// <param name="chainNode">chain</param>
    public void CombineWithPrevious(LinkedListNode<WChain> chainNode)
    {
        chainNode.Value.insertingRight = false;
        lock (linkedListImplementation)
        {
            if (chainNode == null)
            {
                return;
            }
            LinkedListNode<WChain> previousChainNode = chainNode.Previous;
            if (previousChainNode == null)
            {
                return;
            }
            previousChainNode.Value.insertingRight = false;
            while (previousChainNode.Value.Count() > 0)
            {
                // Balls are taken from the tail so the previous segment's order is kept at the
                // front of this one.
                WBall ball = previousChainNode.Value.RemoveLast().Value;
                chainNode.Value.AddFirst(ball);
            }
            WRechainer.SomethingDestroyed(0, 0, 0, Vector3.zero);
        }
    }

    /// <summary>
    /// Returns random ball
    /// </summary>
    /// <returns>ball random</returns>
    public WBall GetRandomBall()
    {
        // The class's one generator is shared, so calls in quick succession do not repeat their
        // picks. Only segments holding balls are chosen, and null is returned when there is none.
        WChain[] chains = Array.FindAll(ToArray(), chain => chain.Count() > 0);
        if (chains.Length == 0) return null;
        int chainIndex = randomGenerator.Next(chains.Length);
        WChain randomChain = chains[chainIndex];
        int ballIndex = randomGenerator.Next(randomChain.Count());
        WBall randomBall = randomChain.ToArray()[ballIndex];

        return randomBall;
    }

    /// <summary>
    /// Returns random nonspecial ball without special effect attached
    /// </summary>
    /// <returns></returns>
    public WBall GetRandomNonspecialBall()
    {
        WChain[] chainArray = ToArray();
        if (chainArray.Length == 0)
        {
            return null;
        }
        int chainIndex_start = randomGenerator.Next(0, chainArray.Length);
        int chainIndex = chainIndex_start;
        int chainsChecked = 0;
        // Each segment and ball is visited at most once in a ring, starting at a random offset.
        // The method returns null when every ball is special or has an effect attached.
        while (chainIndex != chainIndex_start || chainsChecked == 0)
        {
            chainsChecked++;
            WChain chain = chainArray[chainIndex];
            WBall[] ballArray = chain.ToArray();
            if (ballArray.Length == 0)
            {
                chainIndex = (chainIndex + 1) % chainArray.Length;
                continue;
            }
            int ballIndex_start = randomGenerator.Next(0, ballArray.Length);
            int ballIndex = ballIndex_start;
            int ballsChecked = 0;
            while (ballIndex != ballIndex_start || ballsChecked == 0)
            {
                ballsChecked++;
                if (!WBall.IsSpecial(ballArray[ballIndex]) && !ballArray[ballIndex].IsSpecialEffectAttached)
                {
                    return ballArray[ballIndex];
                }
                ballIndex = (ballIndex + 1) % ballArray.Length;
            }
            chainIndex = (chainIndex + 1) % chainArray.Length;
        }

        return null;
    }

    /// <summary>
    /// Set speed and rotation speed, uses game flow to determine what values to set
    /// </summary>
    public void SetSpeedByGameFlow()
    {
        if (linkedListImplementation.Count == 0) return;
        WChain chainLeft = null;

        switch (WMain.GF)
        {
            case WMain.GameFlow.STANDING:
                foreach (WChain chainRight in linkedListImplementation)
                {
                    if (chainRight.IsSimpleMovement())
                    {
                        // In standing flow nothing moves forward. A segment is pulled back only
                        // when it can match the segment behind it and it is not the one receiving
                        // an insert.
                        if (chainLeft != null && chainLeft.Count() > 0 && chainRight.Count() > 0 && !chainRight.insertingRight && WBall.AreCompatibleTypesInPath(chainLeft.Last.Value, chainRight.First.Value))
                        {
                            chainRight.SetComboBackward(WMain.ComboBackwardDecreaseSpeed, chainLeft); //if the first ball in right chain and last ball in left chain has the same color, move them back
                        }
                        else
                        {
                            chainRight.SetStop();
                        }
                    }

                    chainLeft = chainRight;
                }
                break;
            case WMain.GameFlow.FORWARD:
                foreach (WChain chainRight in linkedListImplementation)
                {
                    if (chainRight.IsSimpleMovement())
                    {
                        if (chainLeft == null)
                        {
                            // Only the first segment is driven. End-game entry speed takes
                            // precedence over speed-up mode, which takes precedence over normal
                            // forward speed.
                            chainRight.SetSetSpeedForward(WEndLevel.EndGameBallsEntering() ? WMain.EndGameSpeed : WMain.Instance.IsInSpeedUpMode ? WMain.Instance.SpeedUpModeSpeed : WMain.ForwardSpeed);
                        }
                        else
                        {
                            if (chainLeft.Count() > 0 && chainRight.Count() > 0 && !chainRight.insertingRight && WBall.AreCompatibleTypesInPath(chainLeft.Last.Value, chainRight.First.Value))
                            {
                                chainRight.SetComboBackward(WMain.ComboBackwardDecreaseSpeed, chainLeft);
                            }
                            else
                            {
                                chainRight.SetStop();
                            }
                        }
                    }
                    chainLeft = chainRight;
                }
                break;
            case WMain.GameFlow.BACKWARD:
                // When the last segment is still inserting, the one before it leads the reversal
                // instead, and the inserting segment is left untouched.
                if (linkedListImplementation.Count >= 2 && linkedListImplementation.Last.Value.causeOfMovement == WChain.CauseOfMovement.BALLINSERTING)
                {
                    linkedListImplementation.Last.Previous.Value.SetSetSpeedBackward(WMain.rewindActive ? WMain.RewindSpeed : WMain.BackwardSpeed);
                    for (LinkedListNode<WChain> chainRight = linkedListImplementation.Last.Previous.Previous; chainRight != null && chainRight.Value != null; chainRight = chainRight.Previous)
                    {
                        if (chainRight.Value.IsSimpleMovement())
                        {
                            if (chainRight.Previous != null && chainRight.Previous.Value.Count() > 0 && chainRight.Value.Count() > 0 && !chainRight.Value.insertingRight && WBall.AreCompatibleTypesInPath(chainRight.Previous.Value.Last.Value, chainRight.Value.First.Value))
                            {
                                chainRight.Value.SetComboBackward(WMain.ComboBackwardDecreaseSpeed, chainRight.Previous.Value);
                            }
                            else
                            {
                                chainRight.Value.SetStop();
                            }
                        }
                    }
                }
                else
                {
                    foreach (WChain chainRight in linkedListImplementation)
                    {
                        if (chainRight.IsSimpleMovement())
                        {
                            if (chainLeft != null && chainLeft.Count() > 0 && chainRight.Count() > 0 && !chainRight.insertingRight && WBall.AreCompatibleTypesInPath(chainLeft.Last.Value, chainRight.First.Value))
                            {
                                chainRight.SetComboBackward(WMain.ComboBackwardDecreaseSpeed, chainLeft);
                            }
                            else if (chainRight == Last.Value)
                            {
                                chainRight.SetSetSpeedBackward(WMain.rewindActive ? WMain.RewindSpeed : WMain.BackwardSpeed);
                            }
                            else
                            {
                                chainRight.SetStop();
                            }
                        }
                        chainLeft = chainRight;
                    }

                }
                break;
            case WMain.GameFlow.SLOW:
                foreach (WChain chainRight in linkedListImplementation)
                {
                    if (chainRight.IsSimpleMovement())
                    {
                        if (chainLeft == null)
                        {
                            chainRight.SetSetSpeedForward(WMain.SlowSpeed);
                        }
                        else if (chainLeft.Count() > 0 && chainRight.Count() > 0 && !chainRight.insertingRight && WBall.AreCompatibleTypesInPath(chainLeft.Last.Value, chainRight.First.Value))
                        {
                            chainRight.SetComboBackward(WMain.ComboBackwardDecreaseSpeed, chainLeft);
                        }
                        else
                        {
                            chainRight.SetStop();
                        }
                    }
                    chainLeft = chainRight;
                }
                break;
        }
    }
}
