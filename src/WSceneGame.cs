using UnityEngine;

// Управление сценой игры
// Задачи: обработка победы / поражения игрока
public class WSceneGame : WScene
{
    public bool isFromGame; 

    // Инициализация начальных параметров сцены
    private void Awake()
    {
        WSingletonePopupController.Instance.HideAllPopups();
        CheckAndSetBoosters();
    }

    private void Update()
    {
#if !WPUBLISH
        if (Input.GetKeyDown(KeyCode.Space))
        {
            PassLevel();
        }
#endif
        if (WSingletonePopupController.Instance.IsAnyPopupOpened() || WHUD.isBoosterUnlockedTutorialActive)
        {
            WMain.isGamePaused = true;
        }
        else
        {
            WMain.isGamePaused = false;
        }
    }

    private void CheckAndSetBoosters()
    {
        if (WMetaData.currentLevel >= WGameSettings.booster2UnlockLevel)
        {
            WHUD.showBoostersRoot = true;
            WHUD.showBooster2 = true;
        }
        else
        {
            WHUD.showBoostersRoot = false;
            WHUD.showBooster2 = false;
        }

        if (WMetaData.currentLevel >= WGameSettings.booster3UnlockLevel)
        {
            WHUD.showBooster3 = true;
        }
        else 
        {
            WHUD.showBooster3 = false;
        }

        if (WMetaData.currentLevel >= WGameSettings.booster1UnlockLevel)
        {
            WHUD.showBooster1 = true;
        }
        else
        {
            WHUD.showBooster1 = false;
        }

        if (WMetaData.currentLevel == WGameSettings.booster1UnlockLevel)
        {
            WHUD.booster1FirstUse = true;
        }

        if (WMetaData.currentLevel == WGameSettings.booster2UnlockLevel)
        {
            WHUD.booster2FirstUse = true;
        }

        if (WMetaData.currentLevel == WGameSettings.booster3UnlockLevel)
        {
            WHUD.booster3FirstUse = true;
        }
    }

    // Мгновенное прохождение уровня
    public void PassLevel()
    {
        WMain.Instance.currentLevel.timeForInsertingBalls = -1;
        WHUD.instance.IncreseScore(100000, Vector3.zero, "", new Color32( 0,0,0,0 ), "");
        WEndLevel.TimeEqualZero = true;
        

        if (WMetaData.GetCurrentLevelType() == LevelType.DESTROY_ALL)
        {
            WMain.Instance.DestroyAllBalls();
        }

        //Отключаем дракончика
        WMain.Instance.dragonFlyLeftToCollect = 0;

        WBallPool.InstanceShooter = null;
        //возвращаем шару из стрелка

        if (WMain.Instance.shooterFlyingBall != null)
        {
            WBallPool.InstanceShooter.Add(WMain.Instance.shooterFlyingBall);
            WMain.Instance.shooterFlyingBall = null;
        }


    }

    // Показать попап уровень пройден
    public static void OpenPopupLevelComplete()
    {
        WDebug.Log("LEVEL COMPLETED");
        if (!WSingletonePopupController.Instance.IsPopupOpened(WSingletonePopupController.PopupType.PopupLevelComplete))
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelComplete);
        }
    }
    // Показать попап уровень провален
    public static void OpenPopupLevelFailed()
    {
        WDebug.Log("LEVEL FAILED");
        WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelFailed);
    }
}
