/*
 * Moves the map avatar from startPositon to endPosition once playerBoxMoving is set, playing a
 * jump and burst animation as it leaves the start, then returns it to the idle animation. After
 * landing and a further 1.5 second wait it hides the blocker popup, sets the current level to the
 * next unplayed one and opens that level's popup unless skipOpenPopup asks to skip it once.
 * Movement runs in FixedUpdate, while the landing steps are timed with Invoke.
 */
using UnityEngine;
using Spine.Unity;

public class WPlayerAvatar : MonoBehaviour
{
    public bool playerBoxMoving = false;
    public Vector3 endPosition;
    public Vector3 startPositon;
    /// <summary>
    /// One-shot flag, reset the next time the level popup would have opened.
    /// </summary>
    public static bool skipOpenPopup = false;
    bool jumpAnimationStarted = false;

    public SkeletonAnimation idleAnimation;
    public SkeletonAnimation jumpAnimation;
    public SkeletonAnimation burstAnimation;

    float elapsedTime = 0.0f;
    int indik = 0;

    public float frequency = 0.1f;
    float delayTime = 0.8f;
    float translationTime = 0.8f;

    void Start()
    {
        idleAnimation.state.SetAnimation(0, "IDLE_03_", true);
        idleAnimation.state.TimeScale = 1f;
        jumpAnimation.gameObject.SetActive(false);

        burstAnimation.state.SetAnimation(0, "animation", false);
        // Burst is posed at its start with time scale 0, so it stays frozen until the jump begins.
        burstAnimation.state.TimeScale = 0f;
    }

    void FixedUpdate()
    {
        if (playerBoxMoving)
        {
            // The jump starts only while the avatar sits exactly at the start position; moving
            // left flips the parent 180 degrees around Y.
            if ((this.startPositon == this.transform.localPosition) && (!jumpAnimationStarted))
            {
                idleAnimation.gameObject.SetActive(false);
                jumpAnimation.gameObject.SetActive(true);
                jumpAnimation.state.SetAnimation(0, "Skok4", false);
                jumpAnimation.state.TimeScale = 1f;

                burstAnimation.state.SetAnimation(0, "animation", false);
                burstAnimation.state.TimeScale = 1f;

                if (startPositon.x > endPosition.x)
                {
                    idleAnimation.transform.parent.rotation = Quaternion.Euler(0f, 180.0f, 0f);
                }
                jumpAnimationStarted = true;
                Invoke("ViolaLanded", jumpAnimation.skeletonDataAsset.GetSkeletonData(true).animations.ToArray()[0].duration);
            }

            // Movement waits for delayTime, which is counted down once and not restored.
            if (delayTime > 0)
            {
                delayTime -= Time.fixedDeltaTime;
                return;
            }
            // Move our position a step closer to the target.
            elapsedTime += Time.fixedDeltaTime;
            // Linear step: with translationTime 0.8, after 0.4 seconds the avatar is halfway.
            this.transform.localPosition = startPositon + (endPosition - startPositon) * (elapsedTime / translationTime);
            // Check if we've reached the destination
            if (elapsedTime >= translationTime || Vector3.Distance(transform.localPosition, endPosition) < 0.15f)
            {
                WDebug.Log("in update if");
                playerBoxMoving = false;
                this.transform.localPosition = endPosition;
            }
        }
    }
    void ViolaLanded()
    {
        jumpAnimation.gameObject.SetActive(false);
        idleAnimation.gameObject.SetActive(true);
        idleAnimation.state.SetAnimation(0, "IDLE_03_", true);
        idleAnimation.state.TimeScale = 1f;
        Invoke("WaitForAvatarAnimation", 1.5f);

    }
    void WaitForAvatarAnimation()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupBlocker);

        WFlags.playMovingPlayerAnimation = false;
        // The next level is one past the number of scored levels, capped at the total: 12 scored
        // of 100 gives 13, 100 of 100 stays 100.
        int levelReached = WPlayer.GetLevelScores().Count;
        int maxlevel = 0;
        if (WPlayer.GetLevelScores().Count < WMetaData.GetNumberOfAllLevels())
        {
            maxlevel = levelReached + 1;
        }
        else
            maxlevel = levelReached;

        WMetaData.currentLevel = maxlevel;
        if (!skipOpenPopup)
        {
            WSceneMap.pressedButton = maxlevel;
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelPlay, maxlevel);
        }
        else
            skipOpenPopup = false;

        if (WSceneMap.playGardenAvailableAnimation)
        {
            WDialogueManager.Instance.PlayPortalGardenAvailableAnimation();
            WSceneMap.playGardenAvailableAnimation = false;
        }
    }
}
