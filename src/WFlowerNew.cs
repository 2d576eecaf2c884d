/*
 * A bonus flower that lives for a set time and is removed either when that time runs out or when a
 * flying shooter ball comes within 0.6 units of it. FlowerCoroutine starts the lifetime, and
 * FixedUpdate tests the distance on each physics step. A hit scores points that rise with the
 * shared WFlowers.hittedFlowersCounter, consumes the ball and reports the flower's slot to
 * WFlowers. The flower also turns and swaps its idle animation when the screen orientation
 * changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WFlowerNew : MonoBehaviour
{
	/// <summary>
	/// Slot reported to WFlowers.FlowerDestroyed when the flower ends, either by expiring or by
	/// being hit.
	/// </summary>
	public int positionIndexOnLevel;

    public GameObject flowerBlow;

    public Color32 glowPlavaVerzija;
    public Color32 ffliesPlavaVerzija;

    public Color32 glowBraonVerzija;
    public Color32 ffliesBraonVerzija;

    WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;


    public void FlowerCoroutine(float timeOfLife)
    {
        StartCoroutine(StartFlower(timeOfLife));
    }

    IEnumerator StartFlower(float timeOfLife)
    {
        WSingletoneAudioController.Instance.PlaySound("flowerAppear");

        yield return new WaitForSeconds(timeOfLife);
        // Reached only if the flower was not hit first, because destroying the GameObject stops
        // its coroutines.
        WFlowers.FlowerDestroyed(positionIndexOnLevel);

        Destroy(gameObject);

    }
    void Awake(){
        // Applies the current orientation at spawn. currState is not updated here, so Update may
        // apply the same absolute angles again.
        OnChangeState(WSceneController.Instance.GetState());
    }

    void FixedUpdate()
    {

        if (!WMain.isGamePaused)
        {
            var shooterFlyingBall = WMain.Instance.shooterFlyingBall;

            // Skipped while another ball collision is being handled or when the ball is not in
            // flight.
            if (shooterFlyingBall != null && !WChainOfChains.isBallCollided && shooterFlyingBall.ballState == WBall.BallState.FLYING)
            {
                if (Vector2.Distance(shooterFlyingBall.transform.position, new Vector2(transform.position.x, transform.position.y)) < 0.6f)
                {
                    TriggerBallAndFlowerCollision(shooterFlyingBall);
                }
            }
        }
    }

    void Update() {
        WSceneController.ScreenOrientationState nextState = WSceneController.Instance.GetState();

        if (currState != nextState) {
            currState = nextState;
            OnChangeState(currState);
        }
    }

    private void OnChangeState(WSceneController.ScreenOrientationState state) {
        if (state == WSceneController.ScreenOrientationState.PORTRAIT) {
            transform.gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
            transform.gameObject.transform.GetComponent<Animator>().Play("FlowerIdle2");
        } else if (state == WSceneController.ScreenOrientationState.LANDSCAPE) {
            transform.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            transform.gameObject.transform.GetComponent<Animator>().Play("FlowerIdle");
        } 
    }

    

    void TriggerBallAndFlowerCollision(WBall collidedBall)
    {
		WMain.Instance.stats.collectedFlowers += 1;

        int score = 0;
        if(WFlowers.hittedFlowersCounter < 5)
        {
            // A counter of 0 to 4 gives 500, 750, 1000, 1250 and 1500; from the sixth hit on, the
            // score stays at 1500. The counter is static and shared by all flowers.
            score = 500 + (int)((WFlowers.hittedFlowersCounter / 2f) * 500);
        }
        else
        {
            score = 1500;
        }
        WFlowers.hittedFlowersCounter++;

        // A fire chakra ball explodes instead of showing the flower burst. The burst is destroyed
        // after one second.
        if(collidedBall.Type == WBallType.firechakra_ball)
        {
            collidedBall.GetComponentInChildren<WChakraBallHandlerl>().DoChakraExplosion(false);
        }
        else
        {
            GameObject flower_blow = Instantiate(flowerBlow);
            flower_blow.transform.position = transform.position;
            Destroy(flower_blow, 1);
        }
        // The label sits above the flower in landscape and to its left in portrait, matching the
        // 90 degree turn.
        if(WSceneController.state == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            WHUD.instance.IncreseScore(0, transform.position + new Vector3(0, 0.5f, 0), WLocalization.Get("bonus_charm"), new Color32(), "");
        }
        else
        {
            WHUD.instance.IncreseScore(0, transform.position + new Vector3(-0.5f, 0, 0), WLocalization.Get("bonus_charm"), new Color32(), "");
        }
        
        WHUD.instance.IncreseScore(score, transform.position, "", new Color32(), "");
        WGap.PopupateGaps();
        WGap.CheckGapNew(collidedBall.transform.position, WShooter.instance.transform.position);
        

        WSingletoneAudioController.Instance.PlaySound("flowerHit");
        WSingletoneAudioController.Instance.PlayVO("vo_excellent");
        WFlowers.FlowerDestroyed(positionIndexOnLevel);
        // Destroy takes effect at the end of the frame, so the lines below still run and return
        // the ball to the shooter pool.
        Destroy(this.gameObject);


        WBallPool.InstanceShooter.Add(collidedBall);
        WMain.Instance.shooterFlyingBall = null;
    }

    



}
