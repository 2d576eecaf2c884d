/*
 * Runs the Desmond boss level. LoadData fills the static desmondData from the level arrays, and
 * Awake spawns one stand per entry plus the character. Update then switches the character between
 * FLYING, where it teleports to a target stand, and STANDING, where a flying shooter ball that
 * reaches it takes one health from the current stand and awards points. Three lists,
 * desmondData.instances, InstancesStandInGame and initialHealthIncrement, share indexes and lose
 * the same entry when a stand reaches zero. GetNumerOfStandsLeft reports how many stands remain.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class WDesmond : MonoBehaviour {

	/// <summary>
	/// Static so that LoadData can fill it before Awake runs; Awake and Start both read it, so it
	/// must be set first.
	/// </summary>
	public static WDesmond.DesmondData desmondData;
	/// <summary>
	/// Index of the stand the character is on or flying to. It indexes all three parallel stand
	/// lists.
	/// </summary>
	public static int currentDesmondInstanceIndex;
	
	public GameObject instanceStand;
	public GameObject instanceDesmondCharacter;
	public Animator DesmondCahracterAnimator;

	// Stand related
	public List<GameObject> InstancesStandInGame;
	/// <summary>
	/// Part of the health bar removed per hit, 1/health for each stand; a stand with 4 health loses
	/// 0.25 of its bar per hit.
	/// </summary>
	public List<float> initialHealthIncrement;
	/// <summary>
	/// False during Awake, so the first UpdateScoreForStand call for each stand sets its bar to 1;
	/// Start sets it, so later calls subtract instead.
	/// </summary>
	private bool startCalculatingHealth;

	// Desmond Character
	private GameObject DesmondCharactedInGame;

	// Character flying
	private Vector3 flyToPosition;
	private static System.Random randomGenerator = new System.Random();
	private DesmondStates currentState;
	private float nextTimeToFly;

	/// <summary>
	/// Points per hit, computed once in Start from the one-star score and the total stand health.
	/// </summary>
	private int bonusPointForHittedStand;

	private WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;
	private WSceneController.ScreenOrientationState firstState = WSceneController.ScreenOrientationState.NONE;

	private static WDesmond instance;
	public static WDesmond Instance { get { return instance; } }

	private enum DesmondStates {
		FLYING = 1,
		STANDING
	}

	private static int counterremoved = 0;
	
	public class DesmondData {
		public List<DesmondInstance> instances;
		public float randomJumpTime;
		public bool desmondJumpOnEveryHit;

		public DesmondData() {
			instances = new List<DesmondInstance>();
			randomJumpTime = 0f;
			desmondJumpOnEveryHit = false;
		}

		public class DesmondInstance {
			public Vector2 position;
			public int health;

			public DesmondInstance(Vector2 p, int h) {
				position = p;
				health = h;
			}
		}
	}


	// INITIAL FUNCTIONS BEFORE FIRST UPDATE
	void Awake() {
		instance = this;

		/// LOAD STANDS
		initialHealthIncrement = new List<float>();
		InstancesStandInGame = new List<GameObject>();
		int i = 0;

		foreach (var standInstance in desmondData.instances) {
			GameObject newStand = GameObject.Instantiate(instanceStand);
			newStand.transform.SetParent(gameObject.transform);
			newStand.transform.localPosition = standInstance.position;
			InstancesStandInGame.Add(newStand);
			initialHealthIncrement.Add(1f / standInstance.health);
			UpdateScoreForStand(i++);
		}

		/// LOAD DESMOND CHARACTER
		currentDesmondInstanceIndex = 0;
		DesmondCharactedInGame = GameObject.Instantiate(instanceDesmondCharacter);
		DesmondCharactedInGame.transform.SetParent(gameObject.transform);
		// The character starts at the first level path's position, then flies to stand 0.
		DesmondCharactedInGame.transform.localPosition = new Vector3(WMain.Instance.levelPaths[0].transform.position.x, WMain.Instance.levelPaths[0].transform.position.y, 0);
		DesmondCahracterAnimator = DesmondCharactedInGame.GetComponent<Animator>();
		currentState = DesmondStates.FLYING;
		SetFlyToPosition();	
	}	

	void Start(){
		
		int totalStandHealth = 0;
		foreach (var standInstance in desmondData.instances) {
			totalStandHealth += standInstance.health;
		}
		if (totalStandHealth != 0) {
			var startPoint = WMetaData.allLevels[WMetaData.currentLevel].scoreStars[0]; // start point, one star
			var scorePerHit = startPoint / totalStandHealth;			
			// Rounds the per-hit share down to a multiple of 1000, then adds 1000. A one-star
			// score of 50000 over 12 total health gives 4166, then 4000, then 5000 per hit. With
			// no health the bonus stays 0.
			bonusPointForHittedStand = scorePerHit - (scorePerHit % 1000) + 1000;
		}			
		
		startCalculatingHealth = true;

	}

	private void SetFlyToPosition() {
		try {
			flyToPosition = InstancesStandInGame[currentDesmondInstanceIndex].transform.position;
			// A z of -3 sets the target depth; IsDesmondInPlace compares the full vector, z
			// included.
			flyToPosition = new Vector3(flyToPosition.x, flyToPosition.y, -3f);	
		} catch (Exception) {
			WDebug.Log("asdasda");
		}
		
	}

	
	void Update () {
		if (WMain.isGamePaused) {
			return;
		}

		switch(currentState) {
			case DesmondStates.FLYING:
				/// MOVING TOWARDS NEXT STAND
				DesmondCahracterAnimator.Play("DesmondBossLevel_Teleport_out");
 				if (IsDesmondInPlace()) {
					currentState = DesmondStates.STANDING;
					SetNextFlyingTime();
				}
				break;
			case DesmondStates.STANDING:
				
				// Collision is only checked while standing, so a ball cannot hit the character
				// mid-flight.
				if (desmondData.instances.Count > 1 && ShouldFlyToNextStand()) {
					SetNextRandomStand();
					currentState = DesmondStates.FLYING;
					SetFlyToPosition();
				} else {
					/// CHECK COLLISION
					CheckIfHit();
				}
				break;
		}

		/// CHECK ORIENTATION CHANGE 
		WSceneController.ScreenOrientationState nextState = WSceneController.Instance.GetState();

        // Skipped while paused, because the early return above comes first.
        if (currState != nextState) {
            currState = nextState;
            OnChangeState(currState);
        }
	}



    private void OnChangeState(WSceneController.ScreenOrientationState state) {
        if (state == WSceneController.ScreenOrientationState.PORTRAIT) {
			DesmondCharactedInGame.transform.localEulerAngles = new Vector3(0, 0, 90);
        } else if (state == WSceneController.ScreenOrientationState.LANDSCAPE) {
			DesmondCharactedInGame.transform.localEulerAngles = new Vector3(0, 0, 0);
		}

		foreach(var standInGame in InstancesStandInGame) {
			if (state == WSceneController.ScreenOrientationState.PORTRAIT) {
				// Rotate is relative, so portrait and landscape must alternate to keep the label
				// upright; currState starts at LANDSCAPE, so the first portrait switch turns it
				// +90.
				standInGame.transform.GetChild(2).GetChild(0).transform.Rotate(0, 0, 90);
			} else if (state == WSceneController.ScreenOrientationState.LANDSCAPE) {
				standInGame.transform.GetChild(2).GetChild(0).transform.Rotate(0, 0, -90);
			}
		}
    }

	public void FlyTowardsNextStand() {
		// Snapping the character onto the target is what lets IsDesmondInPlace return true.
		DesmondCharactedInGame.transform.localPosition = flyToPosition;
		DesmondCahracterAnimator.Play("DesmondBossLevel_Teleport_in");
	}


	private bool IsDesmondInPlace() {
		if (DesmondCharactedInGame.transform.position == flyToPosition) {
			return true;
		}
		return false;
	}

	private void SetNextFlyingTime() {
		// A jump time of 0 turns off timed jumps: ShouldFlyToNextStand treats a nextTimeToFly of 0
		// as never.
		if (desmondData.randomJumpTime == 0) {
			nextTimeToFly = 0;
		} else {
			// The next jump is bounded by half and one and a half times randomJumpTime after now;
			// for example 2 to 6 for a jump time of 4.
			nextTimeToFly = WMain.Instance.TimerInstance.TimeFORWARD 
			+ WRandomExtensions.GetRandomNumber(randomGenerator, (desmondData.randomJumpTime / 2), (3 * desmondData.randomJumpTime / 2));
		}
		
	}

	private void SetNextRandomStand(bool afterRemoval = false) {
		// After a removal the old index may no longer fit the list, so any remaining stand may be
		// chosen.
		if (afterRemoval) {
			var randomValue = randomGenerator.Next(0, InstancesStandInGame.Count);
			currentDesmondInstanceIndex = randomValue;
		} else {
			// Draws from Count-1 values and shifts any value at or above the current index up by
			// one, so the character always moves to a different stand. With Count 4 and current
			// index 2, it picks 0, 1 or 3.
			var randomValue = randomGenerator.Next(0, InstancesStandInGame.Count - 1);
			if (randomValue < currentDesmondInstanceIndex) {
				currentDesmondInstanceIndex = randomValue;
			} else {
				currentDesmondInstanceIndex = randomValue + 1;
			}
		}
		
		

	}

	private bool ShouldFlyToNextStand() {
		if (InstancesStandInGame.Count <= 1) {
			return false;
		}
		
		if (nextTimeToFly == 0) {
			return false;
		}
		
		if (WMain.Instance.TimerInstance.TimeFORWARD > nextTimeToFly) {
			return true;
		}
		return false;
	}

	private void CheckIfHit() {
		WBall flyingBall = WMain.Instance.shooterFlyingBall;

		if (flyingBall == null) {
			return;
		}

		if (desmondData.instances.Count > 0 && IsCurrentStandCollidedWithFlyingBall(flyingBall)) {

			// Guard for an index that no longer fits the list: the character picks a fresh stand
			// instead of applying the hit.
			if (desmondData.instances.Count <= currentDesmondInstanceIndex) {
				WDebug.Log("znaci da je u medjuvremenu unisten taj stand");
				
				SetNextRandomStand(true);
				currentState = DesmondStates.FLYING;
				SetFlyToPosition();

				return;
			}

			desmondData.instances[currentDesmondInstanceIndex].health -= 1;
			DesmondCahracterAnimator.Play("DesmondBossLevel_hit");
			UpdateScoreForStand(currentDesmondInstanceIndex);

			// The ball goes back to the shooter pool and the flying reference is cleared, so one
			// ball hits only once.
			WBallPool.InstanceShooter.Add(flyingBall);
			WMain.Instance.shooterFlyingBall = null;

			// DODAVANJE POENA
			WHUD.instance.IncreseScore(bonusPointForHittedStand, InstancesStandInGame[currentDesmondInstanceIndex].transform.position + new Vector3(0, 1, 0), string.Empty, Color.green, string.Empty);

			if (desmondData.instances[currentDesmondInstanceIndex].health == 0) {
				WMain.Instance.stats.desmondStandsDestroyed += 1;

	/// BRISANJE  STANDA
	counterremoved++;
	WDebug.Log("removeAt + " + counterremoved);
				/// BRISANJE GET LIST VREDNOSTI
				desmondData.instances.RemoveAt(currentDesmondInstanceIndex);
				// Runs before InstancesStandInGame.RemoveAt so the index still points at the
				// destroyed stand's GameObject. That object stays in the scene with its sprite
				// swapped.
				FixDestroyedSprite();

				InstancesStandInGame.RemoveAt(currentDesmondInstanceIndex);
				initialHealthIncrement.RemoveAt(currentDesmondInstanceIndex);

				/// AKO JOS IMA STANDOVA
				if (desmondData.instances.Count > 0) {
					SetNextRandomStand(true);
					currentState = DesmondStates.FLYING;
					SetFlyToPosition();
				}
				
			} else if (desmondData.desmondJumpOnEveryHit && desmondData.instances.Count > 1) {
				/// DESMOND SKACE NA NOVI STAND
				SetNextRandomStand();
				// With jump-on-every-hit set, a stand that survives a hit sends the character to
				// another stand at once.
				currentState = DesmondStates.FLYING;
				SetFlyToPosition();
			}
		}
	}

	private void FixDestroyedSprite() {
		// Turns on the first sprite child and turns off the second, both under the stand's first
		// child.
		InstancesStandInGame[currentDesmondInstanceIndex].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
		InstancesStandInGame[currentDesmondInstanceIndex].transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
	}

	private bool IsCurrentStandCollidedWithFlyingBall(WBall flyingBall) {
		// A hit counts when the ball's center is within ball radius plus 0.55 of the character's
		// position, not the stand's.
		if (Math.Abs(Vector2.Distance(flyingBall.transform.position, DesmondCharactedInGame.transform.position)) > Math.Abs(WMaths.GetRadiusOfBall() + GetStandRadius())) {
			return false;
		}
		return true;
	}

	private float GetStandRadius() {
		return 0.55f;
	}

	// For updating score of stand on displayed on top of the image of stand
	// and for updating the healthBarFromal
	private void UpdateScoreForStand(int index) {
		var score = desmondData.instances[index].health;
		// A stand at zero health shows an empty label.
		InstancesStandInGame[index].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = score == 0 ? string.Empty : score.ToString();

		if (startCalculatingHealth) {
			// Subtracts one hit's share from the bar image, the second child under child 2's
			// second child.
			InstancesStandInGame[index].transform.GetChild(2).GetChild(1).GetChild(1).GetComponent<Image>().fillAmount -= initialHealthIncrement[index];
		}
		
		if (!startCalculatingHealth) {
			InstancesStandInGame[index].transform.GetChild(2).GetChild(1).GetChild(1).GetComponent<Image>().fillAmount = 1;
		}
	}

	public int GetNumerOfStandsLeft() {
		return desmondData.instances.Count;
	}

	/// Called when level is loaded
	public static void LoadData(Vector2[] cooridnates, bool[] desmondPositionUsed, int[] desmondHealth, int desmondJumpTime, bool desmondJumpOnEveryHit) {
		
		// The three arrays are indexed together up to the coordinates' length, and an entry counts
		// only when it is marked used and has positive health. Other level types or empty input
		// leave desmondData null.
		if (WMetaData.GetCurrentLevelType() == LevelType.DESMOND &&
			cooridnates != null && cooridnates.Length > 0 && 
			desmondPositionUsed != null && desmondPositionUsed.Length > 0 &&
			desmondHealth != null && desmondHealth.Length > 0) {

			desmondData = new DesmondData();
			desmondData.randomJumpTime = desmondJumpTime;
			desmondData.desmondJumpOnEveryHit = desmondJumpOnEveryHit;
			for (int i = 0; i < cooridnates.Length; i ++) {
				if (desmondPositionUsed[i] && desmondHealth[i] > 0) {
					// Maps level coordinates into local space: x is scaled and shifted left by
					// tempScreenWidth, and y is scaled, flipped and shifted up by
					// tempScreenHeight.
					desmondData.instances.Add(new DesmondData.DesmondInstance(new Vector2((cooridnates[i].x * WMetaData.tempMultiply) - WMetaData.tempScreenWidth, (cooridnates[i].y * -WMetaData.tempMultiply) + WMetaData.tempScreenHeight), desmondHealth[i]));
				}
			}

			LoadDesmondAddons();

		} else {
			desmondData = null;
		}
	}


	private static void LoadDesmondAddons() {
		// Instantiated at the origin with no parent set.
		GameObject desmondAddons = GameObject.Instantiate(WTextureResources.instance.DesmondPrefab);
		desmondAddons.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	
}
