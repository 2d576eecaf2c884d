/*
 * Drives one ball of a chain along a level path, where positionInPath indexes pathCordinatesArray
 * entries holding x, y and a rotation angle in degrees. MoveInPath advances that index each step
 * and handles balls running off either end. A shot ball moves with Fly; on a hit,
 * FirstRotateToPositionInPath sets the shared currentAngle and currentAngleToAdd, and
 * RotateToPositionInPath and IsInPlaceOnPath use them. Static helpers classify WBallType values by
 * enum order and by the ones digit. Coroutines time power-ups and blink their sprite, and frozen
 * and gummy coats absorb hits before a ball is marked for destroying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WBall : MonoBehaviour {
	public static int idCounter = 0;
	public int myId;
	public WChain myChain;

	public enum BallState{
		WAITINGFORSHOT,
		WAITINGFORENTERING,
		FLYING,
		FLYINGINPATH,
		INPATH
	}
	/// <summary>
	/// SetPositionOfBall only places the ball on the path while this is INPATH.
	/// </summary>
	public BallState ballState = BallState.WAITINGFORENTERING;
	public WBallType type;		//type is for catching certain ball by the shooter...
	public WBallType Type {
		get {
			return type;
		}
		set {
			type = value;
		}
	}
	private Vector3 position;
	public int positionInPath;
	public Vector3 flyToPosition;
	public bool IsForDestroying;
	public bool InPool;
	public static readonly Vector3 defaultPosition = new Vector3(1000,1000,1000);


	public GameObject ballRollTexture;
	public GameObject ballShadowTexture;

	public GameObject powerUpSprite;
	public GameObject specialBallSprite;
	public GameObject dragonflySprite;
	public GameObject fireflySprite;
	public GameObject mineSpritesRoot;
	public GameObject[] defaultActive;

	/// <summary>
	/// Remaining ice layers; each Match3DestroyBall call removes one, and layer N shows
	/// frozenBallSprites[N - 1].
	/// </summary>
	public int frozen;
	public bool gummy;

	public bool IsSpecialEffectAttached;

	// Use this for initialization
	void Start () {
		// Records which children are active at start; the first pass counts them so the array can
		// be sized exactly.
		int count = 0;
		for (int i = 0; i < transform.childCount; i++) {
			if (transform.GetChild (i).gameObject.activeSelf)
				count++;
		}

		defaultActive = new GameObject[count];

		int index = 0;
		for (int i = 0; i < transform.childCount; i++) {
			if (transform.GetChild (i).gameObject.activeSelf) {
				defaultActive [index] = transform.GetChild (i).gameObject;
				index++;
			}
		}
	}

	/// <summary>
	/// Distance is taken in the plane, since the Vector2 conversion drops z; balls touch when their
	/// centres are within two radii plus a 0.05 margin.
	/// </summary>
	public static bool AreBallsCollided(WBall ball1, WBall ball2){
		if (ball1 == null || ball2 == null) {
			return false;
		}
		if (Math.Abs(Vector2.Distance (ball1.transform.position, ball2.transform.position)) > Math.Abs(WMaths.GetDubleRadiusOfBall () + 0.05f)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Compares path indices, so balls collide when they are at most one ball size apart in path
	/// steps.
	/// </summary>
	public static bool AreBallsCollidedInPath(WBall ball1, WBall ball2){
		if (ball1 == null || ball2 == null) {
			return false;
		}
		if (Math.Abs(ball1.positionInPath - ball2.positionInPath) > WMain.GetBallSizeInPath()) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// The signed angle centre→target→ball changes sign relative to the rotation step once the
	/// orbiting ball has swept past the target. For example, a positive step with a negative angle
	/// gives true. With a zero step this is always false.
	/// </summary>
	public bool IsInPlaceOnPath(Vector2 center, Vector2 target){
		float angle = WMaths.GetAngleBetweenThreeDots (center, target, new Vector2 (transform.position.x, transform.position.y));
		if ((currentAngleToAdd < 0 && angle > 0) || (currentAngleToAdd > 0 && angle < 0)) {
			return true;
		}
		return false;
	}

	//destroy ball if it is in endOfPath
	public bool MoveInPath(int stepsOfMoving){
		//if angle is 0 that means ball starts from center and then goes across circle to position in path, so position immediately + 1
		positionInPath += stepsOfMoving;
		// Parked balls are skipped, but positionInPath has already been advanced.
		if (transform.position == WGameSettings.positionOfDeadBalls) {
			return false;
		}
		// Off the end: clamp to the last index, hide the ball and flag the level as lost unless a
		// rewind is running. This still returns true.
		if (positionInPath >= myChain.myChainOfChains.myLevelPath.pathCordinatesArray.Length) {
			positionInPath = myChain.myChainOfChains.myLevelPath.pathCordinatesArray.Length - 1;
			gameObject.SetActive (false);
			if (WMain.rewindActive == false) {
				WEndLevel.BallLeftPath = true;
			}
			return true;
		}
		if (!gameObject.activeSelf) {
			gameObject.SetActive (true);
		}
		// Pushed back before the start: the type goes on reversedBalls, the dragonfly and created
		// counters are undone and the ball is parked, so it can be issued again.
		if (positionInPath < 0) {
			FixCounters (type);
			if (fireflySprite.activeSelf) {
				UnspecialMe ();
				type = type + 10;
			}
			myChain.myChainOfChains.myLevelPath.reversedBalls.Push (type);
			WMain.Instance.ballsCreated--;
			transform.position = WGameSettings.positionOfDeadBalls;
			return false;
		}

		// Scrolls the roll texture 0.0004 per step, so 5 steps shift it by 0.002. The path entry's
		// angle sets the rotation, and the shadow is reset to identity world rotation.
		Vector2 rollTextureOffset = ballRollTexture.GetComponent<Renderer>().material.mainTextureOffset;
		ballRollTexture.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(rollTextureOffset.x - stepsOfMoving * 0.0004f, 0);
		transform.rotation = Quaternion.AngleAxis (myChain.myChainOfChains.myLevelPath.pathCordinatesArray [positionInPath][2], Vector3.forward);
		
		ballShadowTexture.transform.rotation = Quaternion.identity;
		// At end of game, forces INPATH so SetPositionOfBall still places the ball.
		if (WEndLevel.IsEndGame ()) {
			ballState = BallState.INPATH;
		}
			
		SetPositionOfBall ();
		return true;
	}

	public void SetPositionOfBall(){
		// Depth falls linearly from 3 at the start toward 0 at the end; with 1000 entries, index
		// 500 gives z = 1.5.
		if (positionInPath < 0 || positionInPath >= myChain.myChainOfChains.myLevelPath.pathCordinatesArray.Length) {
			return;
		}
		if (ballState == BallState.INPATH) {
			transform.localPosition = new Vector3 (myChain.myChainOfChains.myLevelPath.pathCordinatesArray [positionInPath] [0], 
				myChain.myChainOfChains.myLevelPath.pathCordinatesArray [positionInPath] [1], 
				3.0f - 3.0f * (positionInPath) / myChain.myChainOfChains.myLevelPath.pathCordinatesArray.Length);
		}
	}


	/// <summary>
	/// fixes lvl dragonfly counter when deleting ball
	/// </summary>
	private void FixCounters(WBallType type){
		if (type == WBallType.ball_dragonFly) {
			WMain.Instance.dragonflyEntered--;
		}
	}


	public void Fly(){
		// Frame-rate independent movement along transform.right at 1.8 times the level's shot
		// speed per second.
		transform.localPosition += transform.right * Time.deltaTime * 1.8f * WMain.Instance.currentLevel.speedOfBallShot;
		return;
	}
	/// <summary>
	/// Current orbit angle in radians around the ball that was hit; currentAngleToAdd is the signed
	/// step applied on each rotation call.
	/// </summary>
	private double currentAngle;
	private double currentAngleToAdd;
	private const double DEG_TO_RAD = 0.01745329238474369; //Math.PI / 180
	public void FirstRotateToPositionInPath(bool isAfterBall){
		WBall tempUnmovedBall = WMain.Instance.collidedBallWithTheOneFromShooter;
		WBall tempOppositeBall = WMain.Instance.oppositeCollidedBall;
		// The target index is one ball size after or before the hit ball, depending on
		// addingAfter. If that falls outside the path, the ball goes back to the shooter pool.
		float orbitRadius = WMaths.GetDubleRadiusOfBall ();
		Vector2 position = transform.position;					//x of shooter ball
		Vector2 center = tempUnmovedBall.transform.position;	//x without shooter ball
		double ang = System.Math.Atan2(position.y-center.y, position.x-center.x);
		currentAngle = ang;
		double toAddRadians = WMain.Instance.currentLevel.speedOfBallShot * DEG_TO_RAD;
		double toAddRadiansNegative = -WMain.Instance.currentLevel.speedOfBallShot * DEG_TO_RAD;
		double angE = (ang + toAddRadians)%(2 * System.Math.PI);
		double angl = (ang + toAddRadiansNegative)%(2 * System.Math.PI);
		int currentIndex = tempUnmovedBall.positionInPath;
		currentIndex += WChainOfChains.addingAfter ? WMain.GetBallSizeInPath () : -WMain.GetBallSizeInPath ();
		if (currentIndex < 0 || currentIndex >= myChain.myChainOfChains.myLevelPath.pathCordinatesArray.Length) {
			WBallPool.InstanceShooter.Add (this);
			WMain.Instance.shooterFlyingBall = null;
			return;
		}
		float[] targetPositionInPath = myChain.myChainOfChains.myLevelPath.pathCordinatesArray [currentIndex];
		Vector2 targetPosition = new Vector2 (targetPositionInPath [0], targetPositionInPath [1]);
		float angle = WMaths.GetAngleBetweenThreeDots (center, targetPosition, new Vector2 (transform.position.x, transform.position.y));
		// When inserting before the hit ball with no opposite ball, the index is moved back by
		// size × (1 - |angle|/90). With a size of 20, an angle of 0 gives hit - 20, 45 gives hit -
		// 10 and 90 gives hit.
		if (isAfterBall == false && tempOppositeBall == null) {

			positionInPath = tempUnmovedBall.positionInPath - (int)(WMain.GetBallSizeInPath () - WMain.GetBallSizeInPath () * Math.Abs (angle) / 90);

		} else {
			positionInPath = tempUnmovedBall.positionInPath;
		}

		// The step is speedOfBallShot degrees in radians, and its sign follows the angle so the
		// ball orbits toward the target.
		if (angle >= 0) {
			currentAngle = (ang + toAddRadians) % (2 * System.Math.PI);
			currentAngleToAdd = toAddRadians;
		} else {
			currentAngle = (ang + toAddRadiansNegative) % (2 * System.Math.PI);
			currentAngleToAdd = toAddRadiansNegative;
		}
		RotateToPositionInPath (center);
	}

	/// <summary>
	/// Puts the ball on a circle of double ball radius at currentAngle + step, then advances by one
	/// step. The first call after FirstRotateToPositionInPath therefore lands at the start angle
	/// plus two steps.
	/// </summary>
	public void RotateToPositionInPath(Vector2 center){
		float orbitRadius = WMaths.GetDubleRadiusOfBall ();
		transform.localPosition = new Vector3 ((float)(center.x + orbitRadius*System.Math.Cos(currentAngle + currentAngleToAdd)), 
			(float)(center.y + orbitRadius*System.Math.Sin(currentAngle + currentAngleToAdd)), 0.0f);
		currentAngle += currentAngleToAdd;
	}


	public static bool IsFirefly(WBall ball)  {
		switch (ball.Type) {
		case WBallType.red_firefly:
		case WBallType.blue_firefly:
		case WBallType.green_firefly:
		case WBallType.yellow_firefly:
		case WBallType.purple_firefly:
		case WBallType.orange_firefly:
			return true;
		default:
			return false;
		}
	}
		
		
	public static bool IsSpecial(WBall ball){
		return IsSpecial (ball.Type);
	}
	
	/// <summary>
	/// Relies on enum order: every value declared above power_up counts as special.
	/// </summary>
	public static bool IsSpecial(WBallType ballType){
		return ballType > WBallType.power_up;
	}

	public void UnspecialMe(){
		Type = UnspecialType (Type);
	}

	/// <summary>
	/// Strips the firefly, reverse, slow, stop and plus5 variants back to their base colour; plain
	/// colours and other values come back unchanged.
	/// </summary>
	public static WBallType UnspecialType(WBallType ballType){
		switch (ballType) {
		case WBallType.red:
		case WBallType.blue:
		case WBallType.green:
		case WBallType.yellow:
		case WBallType.purple:
		case WBallType.orange:
		case WBallType.mine_ball:
			return ballType;
		case WBallType.red_firefly:
		case WBallType.red_reverse:
		case WBallType.red_slow:
		case WBallType.red_stop:
		case WBallType.red_plus5:
			return WBallType.red;
		case WBallType.blue_firefly:
		case WBallType.blue_reverse:
		case WBallType.blue_slow:
		case WBallType.blue_stop:
		case WBallType.blue_plus5:
			return WBallType.blue;
		case WBallType.green_firefly:
		case WBallType.green_reverse:
		case WBallType.green_slow:
		case WBallType.green_stop:
		case WBallType.green_plus5:
			return WBallType.green;
		case WBallType.yellow_firefly:
		case WBallType.yellow_reverse:
		case WBallType.yellow_slow:
		case WBallType.yellow_stop:
		case WBallType.yellow_plus5:
			return WBallType.yellow;
		case WBallType.purple_firefly:
		case WBallType.purple_reverse:
		case WBallType.purple_slow:
		case WBallType.purple_stop:
		case WBallType.purple_plus5:
			return WBallType.purple;
		case WBallType.orange_firefly:
		case WBallType.orange_reverse:
		case WBallType.orange_slow:
		case WBallType.orange_stop:
		case WBallType.orange_plus5:
			return WBallType.orange;
		default:
			return ballType;
		}
	}

	public static bool AreCompatibleTypes(WBall ball1, WBall ball2){
		return AreCompatibleTypes (ball1.Type, ball2.Type);
	}
	public static bool AreCompatibleTypes(WBall ball1, WBallType ball2Type){
		return AreCompatibleTypes (ball1.Type, ball2Type);
	}
	public static bool AreCompatibleTypes(WBallType ball1Type, WBall ball2){
		return AreCompatibleTypes (ball1Type, ball2.Type);
	}
	/// <summary>
	/// Values match when equal, or when both are below 200 and share a last decimal digit. For
	/// example, 3 and 123 match, 3 and 124 do not, and 203 matches only itself.
	/// </summary>
	public static bool AreCompatibleTypes(WBallType ball1Type, WBallType ball2Type){
		if (ball1Type == ball2Type) {
			return true;
		}

		int ball1 = (int)ball1Type;
		int ball2 = (int)ball2Type;
		if (ball1 < 200 && ball2 < 200 && ball1 % 10 == ball2 % 10) {
			return true;
		}

		return false;
	}

	public static bool AreCompatibleTypesInPath(WBall ball1, WBall ball2){
		if (ball1.ballState != BallState.INPATH || ball2.ballState != BallState.INPATH) {
			return false;
		}
		return AreCompatibleTypes (ball1.type, ball2.type);
	}

	public static bool AreEqualTypes(WBall ball1, WBall ball2){
		return AreEqualTypes (ball1.Type, ball2.Type);
	}
	public static bool AreEqualTypes(WBall ball1, WBallType ball2Type){
		return AreEqualTypes (ball1.Type, ball2Type);
	}
	public static bool AreEqualTypes(WBallType ball1Type, WBall ball2){
		return AreEqualTypes (ball1Type, ball2.Type);
	}
	public static bool AreEqualTypes(WBallType ball1Type, WBallType ball2Type){
		return ball1Type == ball2Type;
	}

	/// <summary>
	/// Builds the member name "&lt;type&gt;_&lt;powerUp&gt;" and parses it; Enum.Parse throws if no
	/// such member exists.
	/// </summary>
	public static WBallType GetPowerUpedType(WBallType currentBallType, string powerUp){
		if (IsSpecial (currentBallType)) {
			return currentBallType;
		}
		return (WBallType) Enum.Parse(typeof(WBallType), currentBallType.ToString() + "_" + powerUp);	//ball_red_slow
	}

	/// <summary>
	/// Only values from 101 to 180 are treated; the name is cut at its first underscore, so a value
	/// named red_slow becomes red.
	/// </summary>
	public static WBallType UnPowerUpType(WBallType currentBallType){
		if ((int)currentBallType < 101 || (int)currentBallType > 180) {
			return currentBallType;
		}
		string wholeString = currentBallType.ToString ();
		int index = wholeString.IndexOf ("_");
		if (index < 2 || index > currentBallType.ToString ().Length - 1) {
			return currentBallType;
		}
		return (WBallType)Enum.Parse (typeof(WBallType), currentBallType.ToString ().Substring (0, index));
	}
	public void PowerUpCoroutine(float timeOfPower, string typeOfPowerUp){
		StartCoroutine (DoPowerUpCoroutine (timeOfPower, typeOfPowerUp));
	}
	private IEnumerator DoPowerUpCoroutine(float timeOfPower, string typeOfPowerUp){
		const float step = 0.2f;
		float timer = 0;
		// Each 0.2 s wait adds to the timer only while the game is not paused, so a 5 s power-up
		// needs 25 unpaused ticks.
		while (timer < timeOfPower) {
			if (WMain.isGamePaused == false) {
				timer += step;
			}
			yield return new WaitForSeconds (step);
		}
		type = UnPowerUpType (type);

		// Clearing the sprite also ends PowerUpSpriteBlink, which stops once the sprite is null.
		powerUpSprite.GetComponent<SpriteRenderer> ().sprite = null;
	}

	/// <summary>
	/// 1 means fading in, 2 means fading out and 0 means stopped.
	/// </summary>
	private int blinkstate;
	private const float step = 0.15f;
	private float timePassed = 0;

	/// <summary>
	/// With duration 5, alpha stays at 1 between 1 s and 4 s. Outside that span it steps by 0.15
	/// per frame, bouncing between 0 and 1.
	/// </summary>
	public IEnumerator PowerUpSpriteBlink(float durationOfPower = 5) {
		blinkstate = 1; //begin of showing
		timePassed = 0;
		DateTime previousTime = System.DateTime.Now;
		while (true) {
			if (WEndLevel.IsEndGame()) {
				yield break;
			}
			var sr = powerUpSprite.GetComponent<SpriteRenderer>();
			if (sr.gameObject.activeSelf == false || sr == null || sr.sprite == null) {
				blinkstate = 0; //end
				yield break;
			}

			if (!WMain.isGamePaused) { 
				// Counts wall-clock time only while unpaused; previousTime is reset every frame,
				// so paused time is never added.
				timePassed += (float)(System.DateTime.Now - previousTime).TotalSeconds;
				float toSet = 0;
				if (timePassed > 1 && timePassed < durationOfPower - 1) { //here is change - dont wait
					toSet = 1;
				} else { 
					toSet = sr.color.a;
					if (blinkstate == 1) {   //We are Showing
						toSet = sr.color.a + step;
						if (toSet > 1) {//here is change
							toSet = 1; //alpha 1
							blinkstate = 2; //hide
						}
					} else if (blinkstate == 2) {  //We are Hiding
						toSet = sr.color.a - step;
						if (toSet < 0f) {
							toSet = 0f; //alpha 0
							blinkstate = 1; //show
						}
					}
				}
				sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, toSet);
			}
			previousTime = System.DateTime.Now;
			yield return null;
		}
	}

	public void SetFrozenSprite() {
		specialBallSprite.GetComponent<SpriteRenderer>().sprite = frozen > 0 ? WTextureResources.instance.frozenBallSprites[frozen - 1] : null;
	}

	public void SpawnFrozenFX() {
		// Attaches the shatter effect to the ball and removes it after its first child's particle
		// duration.
		var shatter = GameObject.Instantiate(WTextureResources.instance.IceShatterFX, gameObject.transform);
		shatter.transform.localPosition = new Vector3(0, 0, -1.0f);
		Destroy(shatter, shatter.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().duration);
	}

	public void SetGummySprite() {
		specialBallSprite.GetComponent<SpriteRenderer>().sprite = gummy ? WTextureResources.instance.gummyBallSprite : null;
		// Each call rotates a further -45 degrees, so repeated calls accumulate.
		specialBallSprite.transform.Rotate(new Vector3(0,0,-45));
	}
	public bool IsDestroyable(){
		return IsDestroyable(Type);
	}
	public static bool IsDestroyable(WBallType ballType){
		// Thresholds rely on enum order: values above can_t_remove_this cannot be destroyed, and
		// values below can_t_remove_from_match are not destroyable by matching.
		if (ballType > WBallType.can_t_remove_this) {
			return false;
		}
		return true;
	}
	public static bool IsMatch3Destroyable(WBallType ballType){
		if (ballType < WBallType.can_t_remove_from_match) {
			return false;
		}
		return true;
	}

	public int GetBallSpeed(){
		if (myChain != null) {
			return myChain.Speed;
		}
		return WMain.Instance.GetForwardSpeed ();
	}

	/// <summary>
	/// Power-ups lie strictly between the power_up and special_balls enum markers.
	/// </summary>
	public static bool IsPowerup(WBall ball){
		return ball.Type > WBallType.power_up && ball.Type < WBallType.special_balls;
	}
	public static bool IsPowerup(WBallType type){
		return type > WBallType.power_up && type < WBallType.special_balls;
	}

	public bool Match3DestroyBall(bool afterTime = false, float time = 0){
		// Coats absorb hits first, each one stripping a single ice layer or the gummy coat and
		// returning false. Only an uncoated ball is marked for destroying, at once or after the
		// delay.
		if (frozen > 0) {
			WSingletoneAudioController.Instance.PlaySound ("frozenBall");
			--frozen;
			SetFrozenSprite ();
			SpawnFrozenFX ();
			return false;
		} else if (gummy) {
			gummy = false;
			SetGummySprite ();
			return false;
		}
		if (afterTime == false) {
			IsForDestroying = true;
		} else {
			DestroyAfterTime (time);
		}
		return true;
	}
	public void DestroyAfterTime(float time){
		StartCoroutine (DestroyBallAfterTime (time));
	}

	private IEnumerator DestroyBallAfterTime(float time){
		yield return new WaitForSeconds (time);
		// After the delay, sets the flag and notifies WRechainer with zero arguments.
		IsForDestroying = true;
		WRechainer.SomethingDestroyed (0, 0, 0, default(Vector3));
	}
}
