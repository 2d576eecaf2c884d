/*
 * Decides the end of a level and acts on it through static state. Initialize resets every flag for
 * a new level. CheckIfEndGame settles the result once, testing loss before win, and HandleEndGame
 * shows the matching popup once. After SetEndGameBallsEntering stops all but the first chain on
 * each path, HandleEndGameBallsEntering keeps moving the balls until none remain, then clears the
 * ball pools and opens the complete or failed popup. Break forces an end with cause BREAK.
 */
using UnityEngine;

public class WEndLevel
{
    public enum EndGameCause { NONE, WIN, LOOSE, BREAK };

    public static EndGameCause endGameCause;
    private static bool endGame = false;
    private static bool endGameBallsEntering = false;

    public static bool BallLeftPath;
    public static bool TimeEqualZero;

    private static bool endGameHandled;

    public static void SetEndGameBallsEntering(){
        foreach(WLevelPath lp in WMain.Instance.levelPaths) {
            foreach(WChain chain in lp.chainOfAllBalls.linkedListImplementation) {
                // Only each path's first chain keeps moving, at EndGameSpeed; every other chain is
                // stopped.
                if (chain == lp.chainOfAllBalls.First.Value) {
                    // continue moving
                    chain.SetSetSpeedForward(WMain.EndGameSpeed);
                    continue;
                }

                // stop moving
                chain.SetStop();
            }
        }
        endGameBallsEntering = true;
    }

    public static bool EndGameBallsEntering(){
        // Requires an end result as well as the entering flag.
        return IsEndGame() && endGameBallsEntering;
    }

    /// <summary>
    /// Must run at level start, because all state here is static and would otherwise carry over
    /// from the last level.
    /// </summary>
    public static void Initialize() {
        endGame = false;
        endGameCause = EndGameCause.NONE;
        BallLeftPath = false;
        TimeEqualZero = false;
        endGameHandled = false;        
        endGameBallsEntering = false;
    }

    public static EndGameCause GetEndGameCause() {
        return endGameCause;
    }

    public static bool IsEndGame() {
        return endGame;
    }

    public static void CheckIfEndGame() {
        if (IsEndGame()) {
            return;
        }

        // Loss is tested first, so a ball that left the path ends the level as LOOSE even when the
        // score is met.
        if (CheckLoose()) {
            endGame = true;
            endGameCause = EndGameCause.LOOSE;
        } else if (CheckWin()) {
            endGame = true;
            endGameCause = EndGameCause.WIN;
        }
    }

    private static bool CheckLoose() {
        if (IsEndGame()) {
            return true;
        }

        if (WMain.isGamePaused) {
            return false;
        }
        
        // Reset on every call, and only the score-based losses below set it again. HandleEndGame
        // uses it for DESTROY_ALL to choose the failed popup over the rewind popup.
        WPopupLevelFailed.notEnoughPoints = false;

        if (AnyBallLeftPath()) {
            return true;
        }
        
        switch(WMetaData.GetCurrentLevelType()) {
            case LevelType.DESTROY_ALL:
                if (BallsInsertingTimePassed() && NoBallsOnPath() && !EnoughPoints()) {
                    WPopupLevelFailed.notEnoughPoints = true;
                    return true;
                }
                break;
            case LevelType.DRAGONFLY:
                if (DragonflyCollected() && !EnoughPoints()) {
                    WPopupLevelFailed.notEnoughPoints = true;
                    return true;
                }
                break;
            case LevelType.DESMOND:
                // A Desmond level is lost when every stand is gone but the score is under the
                // one-star threshold; this case leaves notEnoughPoints false.
                if (!EnoughPoints() && DesmondDefeated()) {
                    return true;
                }
                break;
            case LevelType.TIMED:
                if (LevelTimePassed()  && !EnoughPoints()) {
                        WPopupLevelFailed.notEnoughPoints = true;
                    return true;
                }
                break;
        }
        return false;
    }

    private static bool CheckWin() {        
        if (IsEndGame()) {
            return false;
        }

        if (WMain.isGamePaused) {
            return false;
        }
        
        if (AnyBallLeftPath()) {
            return false;
        }
        
        switch(WMetaData.GetCurrentLevelType()) {
            case LevelType.DESTROY_ALL: 
                if (BallsInsertingTimePassed() && NoBallsOnPath() && EnoughPoints()) {
                    // A side effect inside the check. It runs once, because the win makes
                    // IsEndGame true and CheckIfEndGame then stops calling this.
                    WMain.Instance.StartCurveClearBonusCoroutine();
                    return true;
                }
            break;
            case LevelType.DRAGONFLY:
                if (DragonflyCollected() && EnoughPoints()) {
                    return true;
                }
            break;
            case LevelType.TIMED:
                if (LevelTimePassed() && EnoughPoints()) {
                    return true;
                }
            break;
            case LevelType.DESMOND:
                if (EnoughPoints()  && DesmondDefeated()) {
                    return true;
                }
            break;
        }
        return false;
    }

    public static bool CheckIfShouldInsertBalls() {

        // Insertion stops during the end-game drain. In DESTROY_ALL it also stops once the
        // insertion time has passed, and in DRAGONFLY once that time has passed and enough
        // dragonflies have entered.
        if (EndGameBallsEntering() 
            || (WMetaData.GetCurrentLevelType() == LevelType.DESTROY_ALL && WMain.Instance.currentLevel.timeForInsertingBalls < (WHUD.instance.tempTimeInLevel))
            || (WMetaData.GetCurrentLevelType() == LevelType.DRAGONFLY && WMain.Instance.currentLevel.timeForInsertingBalls < (WHUD.instance.tempTimeInLevel) && WMain.Instance.dragonflyEntered >= WMain.Instance.currentLevel.dragonflyToCollect)) {
            return false;
        }

        return true;
    }
    
    private static bool AnyBallLeftPath() {
        return BallLeftPath;
    }

    private static bool BallsInsertingTimePassed() {
        if (WMain.Instance.currentLevel.timeForInsertingBalls < (WHUD.instance.tempTimeInLevel)) {
            return true;
        }

        return false;
    }

    private static bool EnoughPoints() {
        // The threshold is the first entry of the level's scoreStars, the one-star score.
        return WMain.Instance.scoreInCurrentLevel >= WMetaData.allLevels[WMetaData.currentLevel].scoreStars[0];
    }

    private static bool LevelTimePassed() {
        return TimeEqualZero;
    }

    private static bool NoBallsOnPath() {
        int count = 0;

        foreach(WLevelPath lp in WMain.Instance.levelPaths) {
            count += lp.chainOfAllBalls.CountOfBalls();
        }

        if (count == 0) {
            return true;
        }

        return false;
    }

    private static bool DragonflyCollected() {
        if (WMain.Instance.dragonFlyLeftToCollect == 0) {
            return true;
        }

        return false;
    }

    private static bool DesmondDefeated() {
        return WDesmond.Instance.GetNumerOfStandsLeft() == 0;
    }
    
    public static void HandleEndGame() {
        // Popup logic runs once per level, because only Initialize resets endGameHandled.
        if (!IsEndGame() || endGameHandled) {
            return;
        }

        switch (WMetaData.GetCurrentLevelType()) {
            case LevelType.DESTROY_ALL:
                // A DESTROY_ALL win shows no popup here, and HandleEndGameBallsEntering skips it
                // too.
                if (endGameCause == WEndLevel.EndGameCause.WIN) {
                
                } else if (endGameCause == WEndLevel.EndGameCause.LOOSE) {
                    if (WPopupLevelFailed.notEnoughPoints) {
                        WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelFailed);
                    } else {
                        WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelRewind);
                    }
                }
                break;
            case LevelType.DRAGONFLY:
                if (endGameCause == WEndLevel.EndGameCause.WIN) {
                    WHUD.instance.UpdateTimeInOfLevelInHud(); // it's possible that time in level isn't updated (?!) so we update it manualy
                    WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupDragonflyLevelCleared);
                } else if (endGameCause == WEndLevel.EndGameCause.LOOSE && (WMain.Instance.dragonFlyLeftToCollect > 0)) {
                    // A loss with dragonflies still uncollected offers a rewind; a loss after all
                    // were collected, which means too few points, shows the failed popup.
                    WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelRewind);
                } else {
                    WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelFailed);
                }
                break;
            case LevelType.TIMED:
                if (endGameCause == WEndLevel.EndGameCause.WIN) {
                    WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupTimeIsUp);
                } else if (endGameCause == WEndLevel.EndGameCause.LOOSE) {
                    // A TIMED loss from running out of time gets a different popup from a loss
                    // caused by a ball leaving the path.
                    if (TimeEqualZero) {
                        WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupTimeIsUp);
                    } else {
                        WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelRewind);
                    }
                }
                break;
            case LevelType.DESMOND:
                 if (endGameCause == WEndLevel.EndGameCause.WIN) {
                    // A Desmond win plays the character's defeat animation instead of opening a
                    // popup, and keeps the current map part.
                    WDesmond.Instance.DesmondCahracterAnimator.Play("DesmondBossLevel_desmondLose");

                    // Don't decrease map part
                    WSceneMap.decreaseCurrentMapPart = false;
                 } else if (endGameCause == WEndLevel.EndGameCause.LOOSE) {
                     
                     WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelRewind);

                    // Decrease map part
                    WSceneMap.decreaseCurrentMapPart = true;
                 }
                 break;
        }

        endGameHandled = true;
    }

    public static void HandleEndGameBallsEntering() {
        // The drain is finished once no path holds a ball.
        if (NoBallsOnPath()) {
            endGameBallsEntering = false;
            WMain.Instance.gameIsStarted = false;
            
            // Both pools are emptied and then set to null, so nothing may use them until they are
            // created again.
            WBallPool.InstancePath.Clear();
            WBallPool.InstanceShooter.Clear();
            WBallPool.InstancePath = null;
            WBallPool.InstanceShooter = null;
            
            switch (GetEndGameCause()) {
                case (EndGameCause.WIN):
                    if (WMetaData.GetCurrentLevelType() != LevelType.DESTROY_ALL) {
                        WSceneGame.OpenPopupLevelComplete();
                    }
                    break;
                case (EndGameCause.LOOSE):
                case (EndGameCause.BREAK):
                    WSceneGame.OpenPopupLevelFailed();
                    break;
            }
        } else {
            // On a Desmond win the remaining balls stay where they are while the defeat animation
            // plays.
            if (WMetaData.GetCurrentLevelType() == LevelType.DESMOND && endGameCause == EndGameCause.WIN) {
                // do nothing, because desmond is loosing
            } else {
                foreach(WLevelPath lp in WMain.Instance.levelPaths) {
                    if (lp.chainOfAllBalls.Count() > 0) {
                        // Each call during the drain advances the balls and still checks combos,
                        // collisions and chain order.
                        lp.MoveAllBalls();
                        lp.chainOfAllBalls.CheckComboAndCollision(true);
                        WChainChecker.CheckOrder(lp.chainOfAllBalls, true);
                    }
                }
            }
        }
    }

    public static void Break() {
        // Sets the end directly and skips the loss and win checks; BREAK leads to the failed popup
        // once the balls are drained.
        endGame = true;
        endGameCause = EndGameCause.BREAK;
    }

    
}
