using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
public class WMetaData : WScene {

	public GameObject prefabLevelPath;  
	public static int currentLevel = 40;
	public static float ScreenWorldWidth;
	public static float ScreenWorldHeight;

	public Transform addonRoot;
	public GameObject bkgRoot;
	public static Dictionary<int, LevelData> allLevels;

	public static Vector3[] flowerCordinates;
	public static Vector3[] shooterCordinates;

	public static bool levelPlayedinSession = false;

    public const float tempMultiply = 0.01f;
    public const float tempScreenWidth = 6.83f;
    public const float tempScreenHeight = 3.84f;

    private int rndCount = 0;
    private int lastBallRandom = 0;

	void Awake () {
		levelPlayedinSession = true;
        WAnalyticsController.Instance.EvLevelStart(currentLevel);


		WEndLevel.Initialize();

		// Clear is called before the pool references are nulled, so both pools must exist when
		// Awake runs.
		WBallPool.InstancePath.Clear();
		WBallPool.InstanceShooter.Clear();
		WBallPool.InstancePath = null;
		WBallPool.InstanceShooter = null;
		// Ball ids restart at zero for each level load.
		WBall.idCounter = 0;
		// LoadCurrentLevel must run first inside this call, since the later loaders read
		// WMain.Instance.currentLevel.
		LoadAllDataForCurrentLevel();
		SetMainCamera();
        WSingletoneAudioController.Instance.PlayMusic("musicGameLoop1");
    }

    public static Dictionary<int, LevelData> GetAllLevelsData() {
        if (allLevels == null) {
            allLevels = new Dictionary<int, LevelData>();
        }
        return allLevels;
    }

    // Mends one fault per call and says so, for a caller that repeats until none is left: star scores out of order are swapped.
    public static bool CheckLevelForErrors(LevelData level) {
        for (int i = 1; i < level.scoreStars.Length; i++) {
            if (level.scoreStars[i] < level.scoreStars[i - 1]) {
                WDebug.LogWarning("level star scores out of order: " + level.scoreStars[i - 1] + " > " + level.scoreStars[i]);
                int score = level.scoreStars[i];
                level.scoreStars[i] = level.scoreStars[i - 1];
                level.scoreStars[i - 1] = score;
                return true;
            }
        }
        return false;
    }

    public static void SetAllLevelsData(Dictionary<int, LevelData> data) {
        if (data != null)
            allLevels = data;
    }

    public static LevelType GetCurrentLevelType() {
        if (allLevels == null) {
            SetAllLevelsData(DeserializeLevelsDataFromJSON(WSceneMap.currentMapPart));
        }
        return allLevels[currentLevel].levelType;
    }

    public static bool IsHardLevel() {
        if (allLevels == null) {
            SetAllLevelsData(DeserializeLevelsDataFromJSON(WSceneMap.currentMapPart));
        }
        return allLevels[currentLevel].hardLevel;
    }

    // provjerava se da li je trenutan nivo posljednji na mapi
    public static bool isLastLevelInMapPart() {
        foreach (int lvl in WGameSettings.mapLevelParts) {
            if( currentLevel == lvl) {
                return true;
            }
        }
        return false;
    }

// provjerava se da li su je nivo posljednji na mapi
    public static bool isLastLevelInMapPart(int lvl) {
        // The loop starts at 1, so entry 0 of mapLevelParts is never treated as a map-part end by
        // this overload.
        for (int i = 1; i < WGameSettings.mapLevelParts.Count; i++) {
            if (lvl == WGameSettings.mapLevelParts[i]) {
                return true;
            }
        }
        return false;
    }

    private void LoadAllDataForCurrentLevel() {
		LoadCurrentLevel();
		LoadCurrentLevelPaths();
		LoadCurrentBackground();
		LoadCurrentAddon();
		LoadBallTypesForShooter();
	}

	private void LoadBackgroundForPath(int backgroundNumber) {
		int bkgIndex = 0, bkgSubIndex = 0;
		Sprite[] sprites = Resources.LoadAll<Sprite>("Backgrounds/bkg"+bkgIndex);
		WMain.Instance.Background.GetComponent<SpriteRenderer>().sprite = sprites[bkgSubIndex];
	}

	public static void SetMainCamera() {
        WDebug.Log("SetMainCamera\nScreen.width: " + Screen.width + ", Screen.height: " + Screen.height);
        Vector2 mainCam = new Vector2(Screen.width, Screen.height);
        Vector2 mainCamPos = Camera.main.ScreenToWorldPoint(mainCam);
        ScreenWorldWidth = System.Math.Abs(mainCamPos.x);
        ScreenWorldHeight = System.Math.Abs(mainCamPos.y);
        WDebug.Log("SetMainCamera1 - ScreenWorldWidth: " + ScreenWorldWidth + ", ScreenWorldHeight: " + ScreenWorldHeight);

        // When the world height exceeds the width, both are rescaled by the pixel height/width
        // ratio and swapped across.
        if (ScreenWorldHeight > ScreenWorldWidth) {
            float oldHeight = ScreenWorldHeight;
            float oldWidth = ScreenWorldWidth;
            float ratio = (float)Screen.height / Screen.width;
            WDebug.Log("SetMainCamera2 - tempRatio: " + ratio);
            ScreenWorldHeight = oldWidth * ratio;
            ScreenWorldWidth = oldHeight * ratio;
            WDebug.Log("SetMainCamera3 - ScreenWorldWidth: " + ScreenWorldWidth + ", ScreenWorldHeight: " + ScreenWorldHeight);
        }
    }

	private void LoadCurrentLevel() {
		// Level 0 is mapped to 1, so the level lookup always gets a level number of at least 1.
		currentLevel = (currentLevel == 0) ? 1 : currentLevel;	// za testiranje
		WMain.Instance.currentLevel = WLevel.LoadLevel(currentLevel);
		WHUD.instance.tempTimeInLevel = WMain.Instance.currentLevel.timeToCompleteLevel;
		WMain.PopupTimeIsUpShown = false;
		WMain.Instance.dragonFlyLeftToCollect = WMain.Instance.currentLevel.dragonflyToCollect;
		WMain.Instance.dragonflyEntered = 0;
		WLevel.FixSpeedUpParams(WMain.Instance.currentLevel);
		SetRandomesFactorMatrix();
		// A speed of 0 selects the fixed default table. Any other value derives every speed from
		// it. For example, a speed of 30 gives Slow 15, Start 450, End 360 and increases of 20;
		// the increases use integer division.
		SetSpeed(WMain.Instance.currentLevel.speedOfBallInPath == 0);					// postavlja speed ako je default zadate 0
	}

	// postavlja uspavanje kada je zadati speed 0 za te nivoe se postavlja default speed
	public void SetSpeed (bool defaultSpeed) {
		if (WMain.Instance.currentLevel.speedOfBallInPath == 0) {
			WMain.ForwardSpeed = WGameSettings.ForwardSpeedDefault;  
			WMain.BackwardSpeed = WGameSettings.BackwardSpeedDefault;  
			WMain.SlowSpeed = WGameSettings.SlowSpeedDefault;  
			WMain.RewindSpeed = WGameSettings.RewindSpeedDefault;  
			WMain.BackwardAfterInsertSpeed = WGameSettings.BackwardAfterInsertSpeedDefault;  
			WMain.BackwardAfterNoComboSpeed = WGameSettings.BackwardAfterNoComboSpeedDefault;  
			WMain.StartGameSpeed = WGameSettings.StartGameSpeedDefault;  
			WMain.EndGameSpeed	= WGameSettings.EndGameSpeedDefault; 
			WMain.InsertBallIncreaseSpeed = WGameSettings.InsertBallIncreaseSpeedDefault;  
			WMain.NoComboIncrease = WGameSettings.NoComboIncreaseDefault; 
			WMain.ComboBackwardDecreaseSpeed = WGameSettings.ComboBackwardDecreaseSpeedDefault; 
			WMain.ComboBackwardMinSpeed = WGameSettings.ComboBackwardMinSpeedDefault;
		}
		else {
			WMain.ForwardSpeed 				 = WMain.Instance.currentLevel.speedOfBallInPath;
			WMain.BackwardSpeed 			 = -WMain.Instance.currentLevel.speedOfBallInPath;
			WMain.SlowSpeed 				 = WMain.Instance.currentLevel.speedOfBallInPath / 2;
			WMain.RewindSpeed 				 = WGameSettings.RewindSpeedDefault;  
			WMain.BackwardAfterInsertSpeed   = -5 * WMain.Instance.currentLevel.speedOfBallInPath;
			WMain.BackwardAfterNoComboSpeed  = -2 * WMain.Instance.currentLevel.speedOfBallInPath;
			WMain.StartGameSpeed 			 = 15 * WMain.Instance.currentLevel.speedOfBallInPath;
			WMain.EndGameSpeed				 = 12 * WMain.Instance.currentLevel.speedOfBallInPath;
			WMain.InsertBallIncreaseSpeed    = 2 * (WMain.Instance.currentLevel.speedOfBallInPath / 3);
			WMain.NoComboIncrease 			 = 2 * (WMain.Instance.currentLevel.speedOfBallInPath / 3);
			WMain.ComboBackwardDecreaseSpeed = 2 * (WMain.Instance.currentLevel.speedOfBallInPath / 3);
			WMain.ComboBackwardMinSpeed 	 = WGameSettings.ComboBackwardMinSpeedDefault; 
		}		
	}

	// postavlja matricu za odredjeni nivo
	private void SetRandomesFactorMatrix() {
		int[] randFactorArray = WMain.Instance.currentLevel.randomesFactorForBallsInPath;
        // The last entry of randomesFactorForBallsInPath sets the matrix height, so the array must
        // be sorted ascending with every value between 1 and that last value; a larger earlier
        // value throws IndexOutOfRange. An empty array throws as well.
        WMain.Instance.matrixLength = randFactorArray[randFactorArray.Length - 1];			// stavlja se duzinu na vrijednost posljednjeg clana array

		WMain.Instance.randMatrix = new int[WMain.Instance.matrixLength, 2];				// matrica koja biti dimenzija nx2 gdje je prva kolona kolika je vjerovatnoca odredjenog inta, a druga koja je posle toga
		for (int i = 0; i < randFactorArray.Length; i++) {
			// Column 0 counts how many times each value appears in the factor array. For example,
			// {1,1,2,3} gives counts 2,1,1 in rows 0..2.
			WMain.Instance.randMatrix[randFactorArray[i] - 1, 0]++;
		}
		int countBelow = 0;
		// Column 1 is filled from the bottom up with the total count of all rows below. For the
		// {1,1,2,3} example this gives row 2 = 0, row 1 = 1, row 0 = 2.
		for (int i = WMain.Instance.matrixLength - 1; i >= 0; i--) {						
			WMain.Instance.randMatrix[i, 1] = countBelow;
			countBelow = countBelow + WMain.Instance.randMatrix[i, 0];
		}
	}

	// ucitava se trenutni nivo iz json-a
	// provjerava se najprije koliko ima puteva i za svaki od njih se kreiraju level path i koordinate shootera
	private void LoadCurrentLevelPaths() {
		TextAsset trenutniNivo;
		trenutniNivo = Resources.Load<TextAsset> ("Game/PathsJSON/extractedpath" + WMain.Instance.currentLevel.pathIndex);

		LevelElements deserializedLevelData = JsonConvert.DeserializeObject<LevelElements>(trenutniNivo.ToString());
		WShooter.instance.SetShooterPositions(deserializedLevelData.shooterPositions);
		shooterCordinates = new Vector3[deserializedLevelData.shooterPositions.Length];
		for (int i = 0; i < deserializedLevelData.shooterPositions.Length; i++) {
			shooterCordinates[i] = new Vector3(deserializedLevelData.shooterPositions[i].x * tempMultiply - tempScreenWidth, deserializedLevelData.shooterPositions[i].y * -tempMultiply + tempScreenHeight);
		}

		flowerCordinates = new Vector3[deserializedLevelData.flowerCoordinates.Length];
		for (int i = 0; i < deserializedLevelData.flowerCoordinates.Length; i++) {
			flowerCordinates[i] = new Vector3(deserializedLevelData.flowerCoordinates[i].x * tempMultiply - tempScreenWidth, deserializedLevelData.flowerCoordinates[i].y * -tempMultiply + tempScreenHeight);
		}
		BallPath[] listOfPaths = deserializedLevelData.paths;
		WMain.Instance.levelPaths = new WLevelPath[listOfPaths.Length];
		for (int i = 0; i < listOfPaths.Length; i++) {
			GameObject levelPath = Instantiate<GameObject>(prefabLevelPath);
			levelPath.name = "LevelPath" + (i + 1);
			levelPath.transform.parent = WMain.Instance.Background.transform.parent;
			levelPath.transform.position = new Vector3(0, 0, 0);

			string index = 3 + "_" + i;
			WMain.Instance.levelPaths[i] = levelPath.GetComponent<WLevelPath>();
			WMain.Instance.levelPaths[i].pathCordinatesArray = GetPathCordinatesArray (listOfPaths[i], i);
			WMain.Instance.levelPaths[i].pathCrosses = CalculatePathCrosses(WMain.Instance.levelPaths[i].pathCordinatesArray);

			// The pools get 100 path balls and 10 shooter balls for each path, so they grow with
			// the path count. The pools are set to null in Awake just before this runs.
			WBallPool.InstancePath.InstantiateNewDeadBalls(100);
			WBallPool.InstanceShooter.InstantiateNewDeadBalls(10);
		}
        WDesmond.LoadData(deserializedLevelData.desmondCoordinates, WMain.Instance.currentLevel.desmondPositionUsed, WMain.Instance.currentLevel.desmondHealth, WMain.Instance.currentLevel.desmondJumpTime, WMain.Instance.currentLevel.desmondJumpOnEveryHit);
    }

	// funkcija vrati array svaki clan koje je array float od 2 elementa (x i y cordinata) od pocetne tacke do zavrsne
	private float[][] GetPathCordinatesArray(BallPath ballPath, int pathIndex) {
		List<Vector2> cordinatesFromJson = ProcessJson(ballPath);
		return SetPointsOfPath(cordinatesFromJson);
	}

	private Vector3[] GetCordinatesOfShooterForCurrentLevel(int numberOfPath) {
		switch (numberOfPath) {
		case 1:
			return new Vector3[] { new Vector3(0.981f, -0.350f) };
		case 2:
			return new Vector3[] { new Vector3(0.633f, -0.058f) };
		case 3:
			return new Vector3[] { new Vector3(0.917f, -0.357f) };
		case 4:
			return new Vector3[] { new Vector3(0.640f, -0.095f) };
		case 5:
			return new Vector3[] { new Vector3(0.780f, -0.430f) };
		case 6:
			return new Vector3[] { new Vector3(1.590f, -0.510f) };
		case 7:
			return new Vector3[] { new Vector3(0.560f, 0.030f) };
		case 8:
			return new Vector3[] { new Vector3(0.540f, -2.91f) };
		case 9:
			return new Vector3[] { new Vector3(3.240f, 0.100f) };
		case 10:
			return new Vector3[] { new Vector3(1.670f, -0.130f) };
		case 11:
			return new Vector3[] { new Vector3(1.940f, 0.390f) };
		case 12:
			return new Vector3[] { new Vector3(1.44f, 0f) };
		case 13:
			return new Vector3[] { new Vector3(1.31f, 0.39f) };
		case 14:
			return new Vector3[] { new Vector3(1.56f, 0f) };
		case 15:
			return new Vector3[] { new Vector3(1.19f, 0.37f) };
		case 16:
			return new Vector3[] { new Vector3(1.19f, 0.37f) };
		case 17:
			return new Vector3[] { new Vector3(2.96f, 0.07f) };
		case 18:
			return new Vector3[] { new Vector3(2.41f, -0.15f) };
		case 19:
			return new Vector3[] { new Vector3(0.51f, 0.06f) };
		case 20:
			return new Vector3[] { new Vector3(0.14f, -0.09f) };
		case 21:
			return new Vector3[] { new Vector3(2.96f, 0.07f) };
		case 22:
			return new Vector3[] { new Vector3(1.87f, 2.81f) };
		case 23:
			return new Vector3[] { new Vector3(0.94f, 0.00f) };
		case 24:
			return new Vector3[] { new Vector3(1.34f, 0.54f) };
		case 25:
			return new Vector3[] { new Vector3(1.04f, -0.28f) };
		case 26:
			return new Vector3[] { new Vector3(0.57f, -0.43f) };
		case 27:
			return new Vector3[] { new Vector3(0.57f, -0.43f) };
		case 28:
			return new Vector3[] { new Vector3(0.84f, -2.79f) };
		case 29:
			return new Vector3[] { new Vector3(1.40f, 0.00f) };
		case 30:
			return new Vector3[] { new Vector3(1.19f, 0.37f) };
		case 31:
			return new Vector3[] { new Vector3(0.3f, 0.42f) };
		case 32:
			return new Vector3[] { new Vector3(1.31f, -0.58f) };
		case 33:
			return new Vector3[] { new Vector3(0.67f, -0.22f) };
		case 34:
			return new Vector3[] { new Vector3(1.98f, -0.61f) };
		case 35:
			return new Vector3[] { new Vector3(0.64f, 0.00f) };
		case 36:
			return new Vector3[] { new Vector3(0.64f, 0.05f) };
		case 37:
			return new Vector3[] { new Vector3(2.04f, -0.23f) };
		case 38:
			return new Vector3[] { new Vector3(0.72f, -0.26f) };
		case 39:
			return new Vector3[] { new Vector3(1.45f, 0.40f) };
		case 40:
			return new Vector3[] { new Vector3(0.87f, 1.38f) };
        case 41:
            return new Vector3[] { new Vector3(1.18f, 0.03f) };
		case 42:
			return new Vector3[] { new Vector3(1.67f, -0.13f) };
		case 43:
			return new Vector3[] { new Vector3(1.44f, -0.80f) };
		case 44:
			return new Vector3[] { new Vector3(1.78f, -0.33f) };
		case 45:
			return new Vector3[] { new Vector3(0.65f, -0.74f) };
		case 46:
			return new Vector3[] { new Vector3(1.19f, -0.58f) };
		case 48:
			return new Vector3[] { new Vector3(1.34f, -1.03f) };
		case 49:
			return new Vector3[] { new Vector3(-1.19f, -2.03f) };
		case 50:
			return new Vector3[] { new Vector3(-0.37f, -0.92f) };
		case 51:
			return new Vector3[] { new Vector3(1.12f, -0.07f) };
		case 52:
			return new Vector3[] { new Vector3(0.98f, -3.44f) };
        case 54:
			return new Vector3[] { new Vector3(1.10f, 0.47f) };
		case 55:
			return new Vector3[] { new Vector3(1.00f, -0.20f) };
		case 56:
			return new Vector3[] { new Vector3(-1.17f, 1.09f) };
		case 58:
			return new Vector3[] { new Vector3(0.76f, 0.18f) };
		case 59:
			return new Vector3[] { new Vector3(3.15f, -3.24f) };
		case 60:
			return new Vector3[] { new Vector3(0.25f, -0.66f) };
		case 61:
			return new Vector3[] { new Vector3(0.64f, 0.38f) };
		case 62:
			return new Vector3[] { new Vector3(1.26f, 0.95f) };
        case 63:
			return new Vector3[] { new Vector3(1.28f, -0.84f) };
		case 64:
			return new Vector3[] { new Vector3(4.5f, 2.37f) };
		case 65:
			return new Vector3[] { new Vector3(1.89f, 0.45f) };
		case 66:
			return new Vector3[] { new Vector3(-0.34f, 1.21f) };
		case 67:
			return new Vector3[] { new Vector3(2.05f, -0.03f) };
		case 68:
			return new Vector3[] { new Vector3(1.07f, 0.08f) };
		case 69:
			return new Vector3[] { new Vector3(2.73f, -0.07f) };
		case 70:
			return new Vector3[] { new Vector3(0.48f, -0.10f) };
		case 71:
			return new Vector3[] { new Vector3(2.01f, 0.38f) };
		case 72:
			return new Vector3[] { new Vector3(0.85f, -0.36f) };
		case 73:
			return new Vector3[] { new Vector3(1.74f, -0.97f) };
		case 74:
			return new Vector3[] { new Vector3(0.57f, 3.04f) };
		case 75:
			return new Vector3[] { new Vector3(0.37f, 0.14f) };
		case 76:
			return new Vector3[] { new Vector3(0.96f, -0.15f) };
		case 77:
			return new Vector3[] { new Vector3(1.30f, -0.03f) };
		case 78:
			return new Vector3[] { new Vector3(1.24f, -0.14f) };
		case 79:
			return new Vector3[] { new Vector3(0.27f, -0.41f) };
		case 80:
			return new Vector3[] { new Vector3(3.00f, -0.50f) };
		case 81:
			return new Vector3[] { new Vector3(0.10f, 0.85f) };
		case 82:
			return new Vector3[] { new Vector3(-0.06f, -1.00f) };
		case 83:
			return new Vector3[] { new Vector3(2.02f, -0.87f) };
		case 85:
			return new Vector3[] { new Vector3(3.81f, -0.94f), new Vector3(-1.13f, 1.47f) };
		case 86:
			return new Vector3[] { new Vector3(1.25f, 0.05f) };
		case 87:
			return new Vector3[] { new Vector3(1.68f, 0.75f) };
		case 88:
			return new Vector3[] { new Vector3(0.92f, -1.90f) };
		case 89:
			return new Vector3[] { new Vector3(3.78f, -0.10f), new Vector3(-0.96f, -0.14f) };
		case 90:
			return new Vector3[] { new Vector3(3.45f, 1.10f), new Vector3(-1.23f, -1.75f) };
		case 91:
			return new Vector3[] { new Vector3(1.34f, 0.00f) };
		case 92:
			return new Vector3[] { new Vector3(0.92f, 0.38f) };
		case 93:
			return new Vector3[] { new Vector3(1.31f, 1.33f) };
		case 94:
			return new Vector3[] { new Vector3(0.97f, 1.48f) };
		case 95:
			return new Vector3[] { new Vector3(1.48f, -0.73f) };
		case 96:
			return new Vector3[] { new Vector3(1.27f, 0.00f) };
		case 97:
			return new Vector3[] { new Vector3(-0.02f, -0.72f) };
		case 98:
			return new Vector3[] { new Vector3(2.25f, 0.32f) };
		case 99:
			return new Vector3[] { new Vector3(3.51f, 0.12f), new Vector3(-1.14f, 0.05f) };
		case 100:
			return new Vector3[] { new Vector3(1.52f, -0.28f) };
		case 101:
			return new Vector3[] { new Vector3(-1.18f, 0.81f), new Vector3(3.74f, -1.40f) };
		case 102:
			return new Vector3[] { new Vector3(3.09f, 0.09f) };
		case 103:
			return new Vector3[] { new Vector3(3.04f, 1.54f), new Vector3(-1f, -1.79f) };
		case 105:
			return new Vector3[] { new Vector3(1.20f, -0.69f) };
		case 106:
			return new Vector3[] { new Vector3(0.31f, -1.07f) };
		case 107:
			return new Vector3[] { new Vector3(0.99f, 1.32f) };
		case 108:
			return new Vector3[] { new Vector3(3.16f, -0.26f), new Vector3(-0.71f, 0.22f) };
		case 109:
			return new Vector3[] { new Vector3(-0.17f, -0.99f) };
		case 110:
			return new Vector3[] { new Vector3(1.90f, -0.83f) };
		default:
			return new Vector3[] { new Vector3(0, 0) };
		}
	}

	// met predefinisanih nivoa
	private float[][] SetPointsOfPath(List<Vector2> cordinatesFromJson) {
		List<Vector2> tempPoints = new List<Vector2>();
		// Points are read as a cubic Bezier chain: the start point, then every third point after
		// it, which are the segment ends; the handles are dropped. With 10 points this keeps
		// indices 0, 3, 6 and 9. Fewer than 4 points yields an empty list.
		for (int i = 0; i < (cordinatesFromJson.Count - 1) / 3; i++) {
			if (i == 0) {
				tempPoints.Add(cordinatesFromJson[0]);
			}
			tempPoints.Add(cordinatesFromJson[i * 3 + 3]);											// uzima svaku treću iz jsona tako da se dobaiju svi osnovni broji
		}  

		List<float[]> points = new List<float[]>();												// poteze se cordinate puta
		// Each quadratic segment uses a kept point as its control and the midpoints between
		// neighbours as its ends. Only the first segment starts, and the last segment ends, on the
		// real end points. Fewer than 3 kept points gives no segments.
		for (int j = 0; j < tempPoints.Count - 2; j++) {
			Vector2 StartPoint = new Vector2();
			Vector2 EndPoint = new Vector2();
			if (j == 0) {
				StartPoint = new Vector2(tempPoints[0].x, tempPoints[0].y);
			}
			else {
				StartPoint = new Vector2((tempPoints[j].x + tempPoints[j + 1].x) / 2, (tempPoints[j].y + tempPoints[j + 1].y) / 2);
			}
			Vector2 ControlPoint = new Vector2(tempPoints[j + 1].x, tempPoints[j + 1].y);
			if (j <= (tempPoints.Count - 4)) {
				EndPoint = new Vector2((tempPoints[j + 1].x + tempPoints[j + 2].x) / 2, (tempPoints[j + 1].y + tempPoints[j + 2].y) / 2);
			}
			else {
				EndPoint = new Vector2(tempPoints[j + 2].x, tempPoints[j + 2].y);
			}

			// GetSteps is called before getAnchorPoint in every segment; the loop takes the
			// anchors for the current segment by step number.
			float steps = WMaths.GetSteps(StartPoint, ControlPoint, EndPoint, WGameSettings.lengthOfOneStepInPath);

			for (int i = 1; i <= steps; i++) {
				points.Add(WMaths.getAnchorPoint(i));
			}
		}
		return points.ToArray();
	}

	// met predefinisanih nivoa
	// funckija procesira json level sa kojim se ulazi u level
	private List<Vector2> ProcessJson(BallPath ballPath) {		
		List<Vector2> tempPoints = new List<Vector2>();
		for (int i = 0; i < ballPath.points.Length; i++) {
			// Source pixels are turned into world units: x*0.01 - 6.83 and -y*0.01 + 3.84. For
			// example, (683, 384) maps to the origin. The y axis is flipped because the data grows
			// downward.
			tempPoints.Add(new Vector2(ballPath.points[i].x * tempMultiply - tempScreenWidth, ballPath.points[i].y  * -tempMultiply + tempScreenHeight));
		}
		return tempPoints;
	}

	// algoritam je sledeci
	// da bi se proveravalo presjecanje u toom levelu da li se ikada ukrstali uzima se prvo, kontrolom je promjenjena skala lvla na lijeve 14 i 1/4 vode
	// odnosno 0,1 mijenja se u 1;
	// slijedi da se cijeli taj lijevi dio podjeli na 16 jednakih kockica i svaka od kockica dijeli se na 9 jednakih djelova
	// cijela visina je 9, odnosno 9 polja 
	// formira se matrica unutar kockica javljat ce se broj koji predstavlja koja je tacka na putanji
	// nakon svakog sledeceg broji se da li je u tom kockastom djelu formirana matrica vec popunjeno brojem, ako nije popunjava se brojem
	// za svaku sledecu se uzima i provjerava se zbog slucaja kao sto je kod petice kada se cels petica zavrsi u jednom djelu ali se ne sijece ni sa jednim drugim djelom
	// provjerava se sledeci broj,
	// ako se broj vec nalazi u tom polju a razlika je dovoljno velika, presjek se dobija jer se putanja vratila u neko od starijih polja
	private int[] CalculatePathCrosses(float[][] testPutanja, int width = 320) {
		// The division is integer: 320/16*9 = 180. A width that is not a multiple of 16 is rounded
		// down before the multiply.
		int height = width / 16 * 9;			// visina je 9/16 sirine
		float ratioWidth = width / 1366f;
		
		List<int> tempCrosses = new List<int>();

		int[][] matrix = new int[width][];				// sastoji od niza nizova, jer 2d array nema mogucnosti da se pusti u json u splitanoj varijanti
		for (int i = 0; i < width; i++) {
			matrix[i] = new int[height];
		}

		int tpx = 0;
		int tpy = 0;

		int oldTpx = 0;
		int oldTpy = 0;
		for (int i = 0; i < testPutanja.Length; i++) {
			// This undoes the JSON-to-world mapping in ProcessJson, giving back source pixels,
			// then scales them by width/1366 onto the grid. For example, world x 0 gives 683 px,
			// which becomes cell 160 when width is 320.
			tpx = (int)((testPutanja[i][0] + tempScreenWidth) / tempMultiply * ratioWidth);
			tpy = (int)((testPutanja[i][1] - tempScreenHeight) / -tempMultiply * ratioWidth);
			// Consecutive samples that stay in the same cell are skipped, so a path does not count
			// a crossing with itself while it lingers in one cell.
			if ((tpx != oldTpx) || (tpy != oldTpy)) { 																				// sug ige iste lokacije ne provjerava
				if ((tpx >= 0) && (tpx < width) && (tpy >= 0) && (tpy < height)) { 													// sugurnosni deo provjerava da li xu njz tnutar granica
					if (matrix[tpx][tpy] != 0) { 																						// provjerava da li se dati broj pojavljivao prije u kockastim granicama
						// A cell that was last hit fewer than 1000 samples ago is treated as the
						// same stretch of track and not a crossing. In that case the stored index
						// is also left unchanged, because continue skips the overwrite.
						if ((i - matrix[tpx][tpy]) < 1000) {																			// razlika treba da bude bar 1000 tacaka na putanji
							continue;																									// ako je razlika manja od 1000 preskace se
						}
						// The stored value is the earlier sample index, so each cross is an index
						// into pathCordinatesArray. Index 0 also marks an empty cell, so a revisit
						// to the cell of the very first sample is never reported.
						tempCrosses.Add(matrix[tpx][tpy]);																			// ako je visoke razlike broj se upisuje da se pojavio
					}
					// The latest sample index replaces the old one, so later crossings are
					// measured against the most recent pass through this cell.
					matrix[tpx][tpy] = i;
				}
			}
			oldTpy = tpy;
			oldTpx = tpx;
		}
		return tempCrosses.ToArray();
	}
	
	private int[] GetPathCrosses(string pathNum) {
		int[] crosses = new int[0];
        switch (pathNum) {
		case "0_0":
				crosses = new int[2];
			break;
		default:
				
			break;
		}		
		return crosses;
	}

	// ucitavanje addona pozadine
	private void LoadCurrentBackground () {

        Sprite imageBkg = Resources.Load<Sprite>("Backgrounds/bkg" + WMain.Instance.currentLevel.backgroundIndex);
        bkgRoot.GetComponent<SpriteRenderer>().sprite = imageBkg;
    }

	// ucitava se addons za trenutni level
	void LoadCurrentAddon() {
		Debug.Log("Usli smo u ucitavanje addona za trenutni nivo");
		Debug.Log("pathIndex za trenutni nivo je = " + WMain.Instance.currentLevel.pathIndex);
		Debug.Log("bkgIndex za trenutni nivo je = " + WMain.Instance.currentLevel.backgroundIndex);
		GameObject tempAddon = Resources.Load<GameObject>("PathAddons/Map" + WMain.Instance.currentLevel.backgroundIndex + "/" + WMain.Instance.currentLevel.pathIndex + "_" + WMain.Instance.currentLevel.backgroundIndex + "pathAddons");
		// A level without an addon prefab is allowed and simply adds nothing.
		if (!tempAddon) {
			return;
		}
		else {
			GameObject currentAddon = Instantiate<GameObject>(tempAddon);
			currentAddon.transform.parent = addonRoot;
		}
	}

	public static int GetNumberOfAllLevels() {
		return 80;
	}


	public static Dictionary<int, LevelData> DeserializeLevelsDataFromJSON(int mapArea) {
		string pathName = "Game/LevelsDataJSON/levelsData" + mapArea;
		WDebug.Log("path = " + pathName);
		TextAsset allLevelsData = Resources.Load<TextAsset>(pathName);
		List<LevelData> allLevelsList = JsonConvert.DeserializeObject<List<LevelData>>(allLevelsData.ToString());
		WDebug.Log("deserijalizacije done");
		Dictionary<int, LevelData> dictionaryOfLevels = new Dictionary<int, LevelData>();
        // Levels are keyed by global number: the first level of map part N follows
        // mapLevelParts[N-1]. mapArea must be 1 or more, and a duplicate key would throw in Add.
        int tempStartIndexLvl = WGameSettings.mapLevelParts[(mapArea - 1)] + 1;
        for (int i = 0; i < allLevelsList.Count; i++) {
            dictionaryOfLevels.Add(tempStartIndexLvl + i, allLevelsList[i]);
        }
        return dictionaryOfLevels;
    }

    // funkcija koja vraca da li je trenutni nivo zadnji na mapi
    public static bool IsCurrentLevelLastOnCurrentMap() {
        // currentMapPart is used straight as an index here, whereas the loader indexes with
        // mapArea - 1 for the start.
        if (WGameSettings.mapLevelParts[(WSceneMap.currentMapPart)] == currentLevel)
            return true;
        return false;
    }

	// pronalazi sve type ballove ubacene u trenutnom levelu i smjesta ih u shooter koji onda kao implemenatiran interface pronalazi te ballove i ubacuje ih 
	private void LoadBallTypesForShooter() {
		WShooter.instance.typeOfballsLeft = new WBallType[WMain.Instance.currentLevel.typeOfballs.Length];
		for (int i = 0; i < WMain.Instance.currentLevel.typeOfballs.Length; i++) {
			WShooter.instance.typeOfballsLeft[i] = WMain.Instance.currentLevel.typeOfballs[i];
		}
        // The shooter's list is a shuffled copy, so the order of the level data stays unchanged.
        WRandomExtensions.Shuffle(new System.Random(), WShooter.instance.typeOfballsLeft);
    }

    public WBallType GetRandomBallForPath() {
        int[] tempFactor = { 0 };
        // tempFactor holds only 0, so rndCount is always set to -1 here and every call draws a new
        // type.
        if (rndCount <= 0) {
            rndCount = tempFactor[Random.Range(0, tempFactor.Length)];
            rndCount--;
            int randomIndex = Random.Range(0, WMain.Instance.currentLevel.typeOfballs.Length);
            // Redraws until the type differs from the previous one; with a single type the
            // previous one is allowed again.
            while (randomIndex == lastBallRandom && WMain.Instance.currentLevel.typeOfballs.Length > 1) {
                randomIndex = Random.Range(0, WMain.Instance.currentLevel.typeOfballs.Length);
            }
            lastBallRandom = randomIndex;
            return WMain.Instance.currentLevel.typeOfballs[lastBallRandom];
        }
        else {
            rndCount--;
            return WMain.Instance.currentLevel.typeOfballs[lastBallRandom];
        }
    }



	private void OnDrawGizmos() {
		if (WMain.Instance.levelPaths == null)
			return;
		foreach (WLevelPath lp in WMain.Instance.levelPaths) {
			if (lp.pathCrosses == null) {
				// A path with no crosses stops drawing for all paths after it. Each path's spheres
				// are placed on its own coordinates.
				break;
			}
			for (int i = 0; i < lp.pathCrosses.Length; i++) {
				Gizmos.color = new Color(1, 0, 0, 0.5f);
				Gizmos.DrawSphere(new Vector2(lp.pathCordinatesArray[lp.pathCrosses[i]][0], lp.pathCordinatesArray[lp.pathCrosses[i]][1]), 0.25f);
			}
		}
	}
}
