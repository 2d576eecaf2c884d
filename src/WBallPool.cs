/*
 * Keeps two lazily created pools of WBall objects, one for path balls and one for shooter balls,
 * so balls are recycled instead of destroyed. Each pool wraps a WQueue, a singly linked FIFO that
 * instantiates 50 balls when it is built. Add strips power-up children from a ball, parks it at
 * the dead-ball position and enqueues it unless it is already pooled. Remove dequeues a ball and
 * resets its per-use flags. Dequeue refills the queue whenever it is below the minimum, so a pull
 * is served from pre-made balls.
 */
using UnityEngine;

/// <summary>
/// The purpose of this class is to have queque of instantiated balls and to FORGET the balls in the important moments:
/// 1. Balls shot by player MUST be instantiated. this class does that.
/// 2. When we destroy a shot ball we actually put it in quequ and Forget it. So we can NOT destroy since we never instantiate. 
/// </summary>
public class WBallPool
{
    /// <summary>
    /// Built with path true, so its fresh balls start in WAITINGFORENTERING; the shooter pool's
    /// start in WAITINGFORSHOT.
    /// </summary>
    private static WBallPool instancePath;

    private static WBallPool instanceShooter;

    WQueue myQueue;

    /// <summary>
    /// Building the queue instantiates 50 balls at once, so WMain.Instance with its ballPrefab and
    /// BallsRoot must already exist.
    /// </summary>
    private WBallPool(bool path)
    {
        myQueue = new WQueue(path);
    }

    public static WBallPool InstancePath
    {
        get
        {
            if (instancePath == null)
            {
                instancePath = new WBallPool(true);
            }
            return instancePath;
        }

        // Setting null makes the next get build a fresh pool, which instantiates another 50 balls.
        set { instancePath = value; }
    }

    public static WBallPool InstanceShooter
    {
        get
        {
            if (instanceShooter == null)
            {
                instanceShooter = new WBallPool(false);
            }
            return instanceShooter;
        }

        set { instanceShooter = value; }
    }

    /// <summary>
    /// howMuch is a target total, not an amount to add; see WQueue.InstantiateNewObjects.
    /// </summary>
    public void InstantiateNewDeadBalls(int howMuch)
    {
        myQueue.InstantiateNewObjects(howMuch);
    }

    public void Add(WBall ball)
    {
        // Power-up children are handled first, before the loop further down deactivates every
        // child.
        if (ball.GetComponentInChildren<WMegaCylevexFireBall>() != null)
        {
            ball.GetComponentInChildren<WMegaCylevexFireBall>().DestroyME();
        }

        if (ball.GetComponentInChildren<WBooster3Bomb>() != null)
        {
            ball.GetComponentInChildren<WBooster3Bomb>().DestroyMe();
        }

        if (ball.GetComponentInChildren<WColorBomb>() != null)
        {
            GameObject.Destroy(ball.GetComponentInChildren<WColorBomb>().gameObject);
        }

        if (ball.GetComponentInChildren<WChakraBallHandlerl>() != null)
        {
            var cbh = ball.GetComponentInChildren<WChakraBallHandlerl>();
            // The chakra explosion is triggered before its handler object is destroyed, and game
            // flow is then recalculated.
            cbh.DoChakraExplosion(true);
            GameObject.Destroy(ball.GetComponentInChildren<WChakraBallHandlerl>().gameObject);
            WMain.SetGameFlowByPowerUpActive();
        }

        if (ball.Type == WBallType.ball_dragonFly)
        {
            // Only the first dragonfly child found is destroyed; a mine child below is just
            // deactivated and stays in the hierarchy.
            foreach (Transform child in ball.transform)
            {
                if (child.GetComponent<WDragonFlyBall>() != null)
                {
                    GameObject.Destroy(child.GetComponent<WDragonFlyBall>().gameObject);
                    break;
                }
            }
            ball.IsSpecialEffectAttached = false;
        }
        else if (ball.Type == WBallType.mine_ball)
        {
            foreach (Transform child in ball.transform)
            {
                if (child.GetComponent<WMine>() != null)
                {
                    child.gameObject.SetActive(false);
                    break;
                }
            }
            ball.IsSpecialEffectAttached = false;
        }

        ball.fireflySprite.SetActive(false);
        ball.IsSpecialEffectAttached = false;
        // Every remaining child is deactivated here; Remove turns back on only the objects listed
        // in defaultActive.
        for (int i = 0; i < ball.transform.childCount; i++)
        {
            ball.transform.GetChild(i).gameObject.SetActive(false);
        }

        // The path index is recorded only for balls on the path whose chain, chain-of-chains and
        // level path are all set.
        if (ball.ballState == WBall.BallState.INPATH && ball.myChain != null &&
            ball.myChain.myChainOfChains != null && ball.myChain.myChainOfChains.myLevelPath != null)
        {
            ball.myChain.myChainOfChains.myLevelPath.indexOfLastDestroyedBall = ball.positionInPath;
        }

        ball.transform.position = WGameSettings.positionOfDeadBalls;
        // The InPool guard stops a ball added twice from sitting in the queue twice, which would
        // hand the same ball out to two callers.
        if (!ball.InPool)
        {
            myQueue.Enqueue(ball);
        }
        ball.InPool = true;
    }

    public WBall Remove()
    {
        // Only IsForDestroying, frozen, gummy, defaultActive and InPool are reset; state and
        // position are left for the caller to set.
        var retVal = myQueue.Dequeue();
        retVal.IsForDestroying = false;
        retVal.frozen = 0;
        retVal.gummy = false;
        for (int i = 0; i < retVal.defaultActive.Length; i++)
            retVal.defaultActive[i].SetActive(true);
        retVal.InPool = false;

        return retVal;
    }

    public void Clear()
    {
        myQueue.Clear();
    }

}

/// <summary>
/// Singly linked FIFO of balls: first is where Dequeue reads, last is where Enqueue appends, and
/// count is kept by hand.
/// </summary>
public class WQueue
{
    /// <summary>
    /// Floor the queue is refilled to before each Dequeue.
    /// </summary>
    private static readonly int MIN_NUMBER_OF_ELEMENTS = 50; //settings

    private class WQueueElement
    {
        public WBall ball;
        public WQueueElement next;

        public WQueueElement(WBall ball, WQueueElement next)
        {
            this.ball = ball;
            this.next = next;
        }
    }

    WQueueElement first;//first in queue, FIFO using these references.
    WQueueElement last;//last in queue, when adding new we need last.

    private int count;//need count
    private bool path;

    public WQueue(bool path)
    {
        this.path = path;
        // The first node is made outside the loop so the loop always has a last node to append to.
        this.first = this.last = new WQueueElement(InstanitateBall(), null);

        //we take one away because we had to add one above to be able to set up a queue. bearable.
        for (int i = 0; i < MIN_NUMBER_OF_ELEMENTS - 1; i++)
        {
            this.last.next = new WQueueElement(InstanitateBall(), null);
            this.last = this.last.next;
        }

        this.count = MIN_NUMBER_OF_ELEMENTS;
    }

    public void InstantiateNewObjects(int howMuch)
    {
        // Converts a target size into the number still missing; for example count 50 and howMuch
        // 80 creates 30 balls. A negative result skips the loop and leaves count as it is.
        howMuch -= count;

        for (int i = 0; i < howMuch; i++)
        {
            this.last.next = new WQueueElement(InstanitateBall(), null);
            this.last = this.last.next;
        }
        this.count += Mathf.Max(howMuch, 0);
    }

    /// <summary>
    /// Spawns a ball at the dead-ball position under BallsRoot and gives it the next id from the
    /// static counter.
    /// </summary>
    private WBall InstanitateBall()
    {
        GameObject newGO;

        newGO = GameObject.Instantiate(WMain.Instance.ballPrefab,
            WGameSettings.positionOfDeadBalls, Quaternion.identity);

        newGO.transform.parent = WMain.Instance.BallsRoot.transform;

        var newBall = newGO.GetComponent<WBall>();
        newBall.myId = WBall.idCounter++;
        int iter = 0;
        foreach (Transform child in newGO.transform)
        {
            var sr = child.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                // Sorting order is id*10 plus child index, so ball id 3's third child gets 32;
                // iter counts every child, and ten or more children would overlap the next id's
                // range.
                sr.sortingOrder = (newBall.myId * 10) + iter;
            }
            iter++;
        }

        if (this.path)
        {
            newBall.ballState = WBall.BallState.WAITINGFORENTERING;
        }
        else
        {
            newBall.ballState = WBall.BallState.WAITINGFORSHOT;
        }

        // New balls begin life inside the queue, so they are marked as pooled.
        newBall.InPool = true;

        return newBall;
    }

    public void Enqueue(WBall ball)
    {
        // After Clear, last is null and the ball is dropped without being queued.
        if (last == null)
        {
            return;
        }

        this.count++;

        this.last.next = new WQueueElement(ball, null);

        this.last = this.last.next;
    }

    public WBall Dequeue()
    {
        // Because the argument is a target total, a count of 49 creates exactly 1 ball, reaching
        // 50 before this removal brings it back to 49.
        if (!HasEnoughElements())
        {
            InstantiateNewObjects(MIN_NUMBER_OF_ELEMENTS);
        }

        this.count--;

        WBall retVal = first.ball;
        // first cannot be null here, since count is at least 50 before removal.
        this.first = this.first.next;
        return retVal;
    }

    private bool HasEnoughElements()
    {
        return count >= MIN_NUMBER_OF_ELEMENTS;
    }

    /// <summary>
    /// Only the references are dropped; the ball GameObjects themselves are not destroyed here.
    /// </summary>
    public void Clear()
    {
        this.first = this.last = null;
        this.count = 0;
    }

}
