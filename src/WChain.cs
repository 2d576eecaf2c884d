/*
 * Moves a chain of balls as one unit along a level path, holding a signed speed and a movement
 * cause. The per-frame behaviour comes from two optional callbacks that run before and after the
 * fixed update. Each setup method (start slow-down, backward after no combo, angle-based
 * insertion, combo backward) sets the speed and the cause, then installs a matching before/after
 * pair. The after callback ends the pair, or switches to a plain game-flow speed, once its goal is
 * met. The callbacks are also stored by method name, so the copy constructor can reinstall them on
 * a new chain, and adding a ball links that ball back to this chain.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class WChain : WLinkedList<WBall> {
	/// <summary>
	/// Values are bit flags, so causes can be combined and printed by CauseOfMovementToString.
	/// BOOSTERACTIVATED is 7, the union of the three plain movements. IsSimpleMovement compares by
	/// numeric order against BACKWARD (4), so any value from 0 to 4 counts as simple.
	/// </summary>
	public enum CauseOfMovement {NOMOVEMENT = 0,FORWARD = 1 , SLOW = 1<<1, BACKWARD = 1<<2, BALLINSERTING = 1<<3, BACKAFTERNOCOMBO = 1<<4, COMBOBACKWARD = 1<<5, BALLINSERTED = 1 <<6, FORDESTROYING = 1<<7, BOOSTERACTIVATED = FORWARD | SLOW | BACKWARD} ; // BOOSTERACTIVATED: above it a chain moves for more than plain movement

	public delegate void UpdateDelegate();
	public WChainOfChains myChainOfChains;
	/// <summary>
	/// Signed step along the path per fixed update. The backward setups drive it below zero, down
	/// to -140 after no combo or to WMain.ComboBackwardMinSpeed in a combo.
	/// </summary>
	private int chainSpeed;

	public CauseOfMovement causeOfMovement;
	public int MaxSpeed;

	/// <summary>
	/// Static, so it is shared by every chain; the start slow-down sets it once its goal speed is
	/// reached.
	/// </summary>
	public static bool ballsEntered = false;
	public bool insertingRight;

	/// <summary>
	/// Invoked through MyFixedUpdateBefore and MyFixedUpdateAfter; null means no behaviour for that
	/// phase.
	/// </summary>
	private WChain.UpdateDelegate myFixedUpdateBefore;
	private WChain.UpdateDelegate myFixedUpdateAfter;


	/// <summary>
	/// Target speed for the ramping setups; each ramp clamps Speed to it so an equality test can
	/// end the ramp.
	/// </summary>
	private int goalSpeed;


	private int increase;
	/// <summary>
	/// Set only by the copy constructor; once a ball is inserted, a combo starts with this chain if
	/// it is moving back.
	/// </summary>
	private WChain collidedChainLeft;

	/// <summary>
	/// Per-update speed step. In combo backward, a negative value also acts as the signal for
	/// SetComboBackwardUpdateAfter to stop the chain.
	/// </summary>
	private int decrease;

	private WChain chainToComboWith;

	private DateTime startTime;

	private int speedUpMode;

	/// <summary>
	/// Start slow-down step: from 200 to a goal of 50, the ramp takes 15 updates once it begins.
	/// </summary>
	private const int dcrs = 10;
	private float timeToWaitAfterNoCombo;

	/// <summary>
	/// Kept beside the delegates so the copy constructor can rebuild them through SetDelegate; null
	/// means none.
	/// </summary>
	private string updateAfterDelegateName;
	private string updateBeforeDelegateName;

	public WChain(WChainOfChains chainOfChains) {
		
		myChainOfChains = chainOfChains;

			
	}
	/// <summary>
	/// Copies the motion state of otherChain, then sets both neighbour references to
	/// lastAddedChain. The delegates are reinstalled by name rather than copied, because a copied
	/// delegate would still be bound to otherChain's instance methods.
	/// </summary>
	public WChain (WChainOfChains chainOfChains, WChain otherChain, WChain lastAddedChain){
		myChainOfChains = chainOfChains;

		chainSpeed = otherChain.chainSpeed;
		causeOfMovement = otherChain.causeOfMovement;
		MaxSpeed = otherChain.MaxSpeed;
		goalSpeed = otherChain.goalSpeed;
		increase = otherChain.increase;
		decrease = otherChain.decrease;
		startTime = otherChain.startTime;
		speedUpMode = otherChain.speedUpMode;
		timeToWaitAfterNoCombo = otherChain.timeToWaitAfterNoCombo;
		insertingRight = otherChain.insertingRight;

		this.collidedChainLeft = lastAddedChain;
		this.chainToComboWith = lastAddedChain;


		SetUpdateBeforeDelegate(otherChain.updateBeforeDelegateName);
		SetUpdateAfterDelegate(otherChain.updateAfterDelegateName);
	}
	public int Speed{
		get{return chainSpeed;}
		set{chainSpeed = value;}
	}
	/// <summary>
	/// Appends each set flag with a leading space: 5 (FORWARD and BACKWARD) gives " FORWARD
	/// BACKWARD". NOMOVEMENT appears only when cause is exactly 0.
	/// </summary>
	public static string CauseOfMovementToString(int cause){
		string compound = string.Empty;
		if(((CauseOfMovement)cause) == CauseOfMovement.NOMOVEMENT)
			compound += " NOMOVEMENT";
		if(((CauseOfMovement)(cause&(int)CauseOfMovement.FORWARD)) == CauseOfMovement.FORWARD)
			compound += " FORWARD";
		if(((CauseOfMovement)(cause&(int)CauseOfMovement.BACKWARD)) == CauseOfMovement.BACKWARD)
			compound += " BACKWARD";
		if(((CauseOfMovement)(cause&(int)CauseOfMovement.COMBOBACKWARD)) == CauseOfMovement.COMBOBACKWARD)
			compound += " COMBOBACKWARD";
		if(((CauseOfMovement)(cause&(int)CauseOfMovement.BALLINSERTING)) == CauseOfMovement.BALLINSERTING)
			compound += " BALLINSERTING";
		if(((CauseOfMovement)(cause&(int)CauseOfMovement.BALLINSERTED)) == CauseOfMovement.BALLINSERTED)
			compound += " BALLINSERTED";
		if(((CauseOfMovement)(cause&(int)CauseOfMovement.FORDESTROYING)) == CauseOfMovement.FORDESTROYING)
			compound += " FORDESTROYING";
		if(((CauseOfMovement)(cause&(int)CauseOfMovement.SLOW)) == CauseOfMovement.SLOW)
			compound += " SLOW";
		if(((CauseOfMovement)(cause&(int)CauseOfMovement.BACKAFTERNOCOMBO)) == CauseOfMovement.BACKAFTERNOCOMBO)
			compound += " BACKAFTERNOCOMBO";
		return compound;
	}
	/// <summary>
	/// A null or empty name clears only the stored name; the delegate already installed stays in
	/// place.
	/// </summary>
	public void SetUpdateBeforeDelegate(string otherDelegateName){
		if(string.IsNullOrEmpty(otherDelegateName)){
			this.updateBeforeDelegateName = null;
			return;
		}
		SetDelegate(otherDelegateName);
	}
	public void SetUpdateAfterDelegate(string otherDelegateName){
		if(string.IsNullOrEmpty(otherDelegateName)){
			this.updateAfterDelegateName = null;
			return;
		}
		SetDelegate(otherDelegateName);
	}

	/// <summary>
	/// Maps stored method names back to this instance's methods; any other name is only logged and
	/// installs nothing.
	/// </summary>
	private void SetDelegate(string delegateName){
		switch (delegateName) {
		case "SetSlowDownBEGINNINGUpdateBefore":
			this.SetFixedUpdateBeforeDelegate (SetSlowDownBEGINNINGUpdateBefore);
			break;
		case "SetSlowDownBEGINNINGUpdateAfter":
			this.SetFixedUpdateAfterDelegate (SetSlowDownBEGINNINGUpdateAfter);
			break;
		case "SetSetBackwardAfterNoCOMBONewUpdateBefore":
			this.SetFixedUpdateBeforeDelegate (SetSetBackwardAfterNoCOMBONewUpdateBefore);
			break;
		case "SetSetBackwardAfterNoCOMBONewUpdateAfter":
			this.SetFixedUpdateAfterDelegate (SetSetBackwardAfterNoCOMBONewUpdateAfter);
			break;
		case "SetSpeedUpInsertBallUpdateBefore_Angle":
			this.SetFixedUpdateBeforeDelegate (SetSpeedUpInsertBallUpdateBefore_Angle);
			break;
		case "SetSpeedUpInsertBallUpdateAfter_Angle":
			this.SetFixedUpdateAfterDelegate (SetSpeedUpInsertBallUpdateAfter_Angle);
			break;
		case "SetComboBackwardUpdateBefore":
			this.SetFixedUpdateBeforeDelegate (SetComboBackwardUpdateBefore);
			break;
		case "SetComboBackwardUpdateAfter":
			this.SetFixedUpdateAfterDelegate (SetComboBackwardUpdateAfter);
			break;
		default:
			WDebug.Log ("WChain default ne treba da se desi");
			break;
		}
	}
	public void MyFixedUpdateBefore(){
		if (this.myFixedUpdateBefore != null)
			this.myFixedUpdateBefore ();
	}
	/// <summary>
	/// Records the method name so the callback can be restored later; only the names listed in
	/// SetDelegate round-trip.
	/// </summary>
	public void SetFixedUpdateBeforeDelegate(UpdateDelegate d){
		this.updateBeforeDelegateName = d.Method.Name;
		this.myFixedUpdateBefore = d;
	}
	public void MyFixedUpdateAfter(){
		if (this.myFixedUpdateAfter != null)
			this.myFixedUpdateAfter ();
	}
	public void SetFixedUpdateAfterDelegate(UpdateDelegate d){
		this.updateAfterDelegateName = d.Method.Name;
		this.myFixedUpdateAfter = d;
	}

	#region Single Corutines
	/// <summary>
	/// The plain speed setters drop both callbacks, so no ramp left running can overwrite the new
	/// speed.
	/// </summary>
	public void SetSetSpeedForward(int setSpeed) {
		Speed = setSpeed;
		causeOfMovement = CauseOfMovement.FORWARD;
		RemoveAllDelegates ();
	}
	public void SetSetSpeedSlow() {
		Speed = WMain.SlowSpeed;
		causeOfMovement = CauseOfMovement.SLOW;
		RemoveAllDelegates ();
	}
	public void SetSetSpeedBackward(int setSpeed) {
		Speed = setSpeed;
		causeOfMovement = CauseOfMovement.BACKWARD;
		RemoveAllDelegates ();
	}
	public void SetStop() {
		Speed = 0;
		causeOfMovement = CauseOfMovement.NOMOVEMENT;
		RemoveAllDelegates ();
	}
	public void SetSlowDownBEGINNING(int startSpeed, int goalSpeed) {
		
		causeOfMovement = CauseOfMovement.FORWARD;
		Speed = startSpeed;
		this.goalSpeed = goalSpeed;
		
		SetFixedUpdateBeforeDelegate(SetSlowDownBEGINNINGUpdateBefore);
		SetFixedUpdateAfterDelegate(SetSlowDownBEGINNINGUpdateAfter);
	}
	public void SetSlowDownBEGINNINGUpdateBefore(){
		// The ramp waits until the level's initial number of balls has been created, keeping the
		// start speed until then.
		if (WMain.Instance.ballsCreated >= WMain.Instance.currentLevel.numberOfBallOnStartInit) {
			Speed -= dcrs;
			if (Speed <= goalSpeed) {
				Speed = goalSpeed;
			} 
		}
	}
	/// <summary>
	/// At goal, it re-enables the booster buttons, marks that the balls have entered, ends the
	/// start slow-down and drops the callbacks.
	/// </summary>
	public void SetSlowDownBEGINNINGUpdateAfter(){
		if (Speed == goalSpeed) {
			for (int i = 0; i < WHUD.instance.boosterBtns.Length; i++) {
				WHUD.instance.SetBoosterButtonsInteractable (true);
				ballsEntered = true;
			}
			WMain.Instance.IsStartSlowDownOn = false;
			RemoveAllDelegates ();
		} 
	}
	/// <summary>
	/// The speed starts at minSpead, clamped to no lower than -140, and rises by NoComboIncrease
	/// each update up to goalSpeed. With minSpead -200, a step of 20 and a goal of 0, it starts at
	/// -140 and reaches 0 after 7 updates.
	/// </summary>
	public void SetSetBackwardAfterNoCOMBO(int minSpead, int goalSpeed) {
		causeOfMovement = CauseOfMovement.BACKAFTERNOCOMBO;
		decrease = WMain.NoComboIncrease;
		Speed = minSpead;
		if (minSpead < -140) {
			Speed = -140;
		}
		this.goalSpeed = goalSpeed;
		timeToWaitAfterNoCombo = WGameSettings.TimeToWaitAfterNoCombo;

		SetFixedUpdateBeforeDelegate(SetSetBackwardAfterNoCOMBONewUpdateBefore);
		SetFixedUpdateAfterDelegate(SetSetBackwardAfterNoCOMBONewUpdateAfter);
	}
	public void SetSetBackwardAfterNoCOMBONewUpdateBefore() {
		// While the speed is about to cross zero from below and wait time is left, the chain is
		// held at 0. The wait is counted down with frame time. timeToWaitAfterNoCombo is reset to
		// WGameSettings.TimeToWaitAfterNoCombo (0) on entry, so no pause happens unless it is set elsewhere.
		if (Speed <= 0 && Speed + decrease >= 0 && timeToWaitAfterNoCombo > 0) {
			Speed = 0;
			timeToWaitAfterNoCombo -= Time.deltaTime;
			return;
		}
		// The clamp makes the speed land exactly on goalSpeed, which the after callback tests with
		// equality.
		Speed += decrease;
		if (Speed > goalSpeed) {
			Speed = goalSpeed;
		}
	}
	/// <summary>
	/// At goal, control goes to the speed for the current game flow. The final RemoveAllDelegates
	/// also covers a flow not listed in the switch.
	/// </summary>
	public void SetSetBackwardAfterNoCOMBONewUpdateAfter() {
		if (Speed == goalSpeed) {
			switch (WMain.GF) {
			case WMain.GameFlow.FORWARD:
				SetSetSpeedForward (WMain.Instance.GetForwardSpeed ());
				break;
			case WMain.GameFlow.STANDING:
				SetStop ();
				break;
			case WMain.GameFlow.SLOW:
				SetSetSpeedSlow ();
				break;
			case WMain.GameFlow.BACKWARD:
				SetSetSpeedBackward (WMain.BackwardSpeed);
				break;
			}
			RemoveAllDelegates ();
		}
	}

	/// <summary>
	/// Speed stays 0 during insertion; the before callback instead places the first ball directly
	/// each update.
	/// </summary>
	public void SetSpeedUpInsertBall_Angle() {
		Speed = 0;
		SetFixedUpdateBeforeDelegate(SetSpeedUpInsertBallUpdateBefore_Angle);
		SetFixedUpdateAfterDelegate(SetSpeedUpInsertBallUpdateAfter_Angle);
	}
	void SetSpeedUpInsertBallUpdateBefore_Angle() {
		WBall ball = WMain.Instance.shooterFlyingBall;
		// Without a flying ball, the insertion ends and the callbacks are dropped.
		if (ball == null) {
			RemoveAllDelegates();
			return;
		}
		double bSiPP = WMain.GetBallSizeInPath();
		WBall collidedBall = WMain.Instance.collidedBallsNode.Value;

		// The target slot is one ball size after the collided ball when adding after, or one ball
		// size before it otherwise.
		int whereHeShouldBe = 
			collidedBall.positionInPath + 
		    (WChainOfChains.addingAfter 
		    	? WMain.GetBallSizeInPath() 
		    	: -WMain.GetBallSizeInPath()); 

		float[] wHSBCordinates = myChainOfChains.myLevelPath.pathCordinatesArray[whereHeShouldBe];
		Vector2 whereHeShouldBeV2 = new Vector2(wHSBCordinates[0], wHSBCordinates[1]);

		double ball1r = 
			WMaths.GetDubleRadiusOfBall();
		double ball2r = 
			ball1r;

		// Law of cosines with both sides set to the same WMaths value r. This gives cosAlpha = 1 -
		// d²/(2r²), where d is the distance from the flying ball to the slot: d = 0 gives 1, and d
		// = r gives 0.5.
		double cosAlphaNumerator = 
			System.Math.Pow(ball1r, 2) + 
			System.Math.Pow(ball2r, 2) - 
			System.Math.Pow(Vector2.Distance(ball.transform.position, whereHeShouldBeV2),2);
		double cosAlpha = cosAlphaNumerator/(2*ball1r*ball2r);

		// While the flying ball is farther than r from the slot, the first ball sits at the
		// collided ball's position.
		if (cosAlpha < 0.5) {
			this.First.Value.positionInPath = collidedBall.positionInPath;
			return;
		}
		int bSiPPint;
		if(WChainOfChains.addingAfter){
			// The first ball slides from the collided position to the slot as the ball nears: with
			// a size of 30, cosAlpha 0.5 gives collided + 0, and cosAlpha 1 gives collided + 30.
			bSiPPint = collidedBall.positionInPath + (int)(2*cosAlpha*bSiPP) - (int)bSiPP;
		}else{
			// When adding before, the first ball is offset from the flying ball's own path
			// position: it sits at -size at cosAlpha 0.5 and at +size at cosAlpha 1.
			bSiPPint = ball.positionInPath - WMain.GetBallSizeInPath() + (int)(2*cosAlpha*WMain.GetBallSizeInPath());
		}
		this.First.Value.positionInPath = bSiPPint;
		 
		return;
	}
	public void SetSpeedUpInsertBallUpdateAfter_Angle() {
		WBall ball = WMain.Instance.shooterFlyingBall;
		// Ends the insertion once the flying ball is gone or already in the path, marking the
		// chain as BALLINSERTED.
		if (ball == null || ball.ballState == WBall.BallState.INPATH) /*for RemoveBall*/ {
			causeOfMovement = CauseOfMovement.BALLINSERTED;
			RemoveAllDelegates();
			if (this.collidedChainLeft != null && this.collidedChainLeft.Count () != 0) {
				// A combo with the left neighbour runs only while that neighbour is moving back
				// from a combo or after no combo.
				if(this.collidedChainLeft.causeOfMovement == CauseOfMovement.COMBOBACKWARD || this.collidedChainLeft.causeOfMovement == CauseOfMovement.BACKAFTERNOCOMBO){
					this.collidedChainLeft.insertingRight = false;
					if (ball != null) ball.ballState = WBall.BallState.INPATH;
					myChainOfChains.DoCombo (myChainOfChains.Find (collidedChainLeft), false, false);
				}
			}

			// Only the head chain moves after insertion: the first chain for FORWARD and SLOW, the
			// last chain for BACKWARD. Every other chain gets speed 0.
			switch (WMain.GF) {
			case WMain.GameFlow.FORWARD:
				if(myChainOfChains.First.Value == this){
					chainSpeed = WMain.ForwardSpeed;
				} else {
					chainSpeed = 0;
				}
				break;
			case WMain.GameFlow.BACKWARD:
				if(myChainOfChains.Last.Value == this){
					chainSpeed = WMain.rewindActive? WMain.RewindSpeed : WMain.BackwardSpeed;
				} else {
					chainSpeed = 0;
				}
				break;
			case WMain.GameFlow.STANDING:
				chainSpeed = 0;
				break;
			case WMain.GameFlow.SLOW:
				if(myChainOfChains.First.Value == this){
					chainSpeed = WMain.SlowSpeed;
				} else {
					chainSpeed = 0;
				}
				break;
			}
			return;
		}
		return;
	}

	/// <summary>
	/// Speed starts at 0 and falls by decrease each update until this chain's front would meet the
	/// end of chainToComboWith.
	/// </summary>
	public void SetComboBackward(int decrease, WChain chainToComboWith) {
		this.chainToComboWith = chainToComboWith;
		causeOfMovement = CauseOfMovement.COMBOBACKWARD;

		this.decrease = decrease;
		Speed = 0;

		SetFixedUpdateBeforeDelegate(SetComboBackwardUpdateBefore);
		SetFixedUpdateAfterDelegate(SetComboBackwardUpdateAfter);
	}
	public void SetComboBackwardUpdateBefore() {
		// With nothing to close on, the chain stops, and the negative decrease keeps the after
		// callback consistent.
		if (Count () == 0 || chainToComboWith == null || chainToComboWith.Count() == 0) {
			SetStop();
			RemoveAllDelegates();
			decrease = -1; // act like the chain is now stopped
			return;
		}
		// Both positions are predicted for after this update, using each chain's current speed.
		int chainToComboWithEndPosition = chainToComboWith.Last.Value.positionInPath + chainToComboWith.chainSpeed;
		int thispathstart1 = First.Value.positionInPath + this.chainSpeed - decrease;
		//thispathstart1 je pozicija penjlog trenutka (posle update-a)

		int diff = thispathstart1 - chainToComboWithEndPosition;

		// If the gap would fall under one ball size, the speed is set so the front lands exactly
		// one ball size after the other chain's last ball. For example, with the other end at 500,
		// a size of 30 and the first ball at 560, the speed is -30, landing at 530.
		if (diff < WMain.GetBallSizeInPath()) {
			decrease = WMain.GetBallSizeInPath() - diff;
			chainSpeed = chainToComboWithEndPosition + WMain.GetBallSizeInPath() - First.Value.positionInPath;
			//Ovo gore osigurava da cemo sada dodirnuti 

			decrease = -1;
		} else {
			// Otherwise it accelerates backward, clamped at ComboBackwardMinSpeed, and MaxSpeed
			// records the current speed.
			Speed -= decrease;
			if (Speed < WMain.ComboBackwardMinSpeed) {
				Speed = WMain.ComboBackwardMinSpeed;
			}
			this.MaxSpeed = this.Speed;
		}
	}
	/// <summary>
	/// Stops the chain after the single touching move flagged by the negative decrease.
	/// </summary>
	public void SetComboBackwardUpdateAfter() {
		if (decrease < 0) {
			SetStop();
		}
	}
	#endregion
	#region Dynamic Methods
	/// <summary>
	/// Clears both the names and the delegates, so a later copy constructor will not reinstall
	/// them.
	/// </summary>
	public void RemoveAllDelegates(){
		updateBeforeDelegateName = null;
		updateAfterDelegateName = null;
		myFixedUpdateBefore = null;
		myFixedUpdateAfter = null;
	}
	 
	#endregion
	#region Special Ball Related Methods
	/// <summary>
	/// Returns the first special ball's type in chain order, or WBallType.any if the chain holds
	/// none.
	/// </summary>
	public static WBallType GetSpecialBallType(WChain chain) {
		foreach (WBall ball in chain.linkedListImplementation) {
			if (WBall.IsSpecial(ball)) {
				return ball.Type;
			}
		}
		return WBallType.any;
	}
	public static WBallType GetSpecialBallType(List<WBall> chain) {
		foreach (WBall ball in chain) {
			if (WBall.IsSpecial(ball)) {
				return ball.Type;
			}
		}
		return WBallType.any;
	}
	/// <summary>
	/// Returns the world position of the first special ball, or the zero vector if there is none.
	/// </summary>
	public static Vector3 GetSpecialBallPosition(WChain chain) {
		foreach (WBall ball in chain.linkedListImplementation) {
			if (WBall.IsSpecial(ball)) {
				return ball.transform.position;
			}
		}
		return new Vector3();
	}
	public static Vector3 GetSpecialBallPosition(List<WBall> chain) {
		foreach (WBall ball in chain) {
			if (WBall.IsSpecial(ball)) {
				return ball.transform.position;
			}
		}
		return new Vector3();
	}
	#endregion

	/// <summary>
	/// Every add override sets the ball's myChain so each ball can reach its owning chain.
	/// </summary>
	public override void AddFirst(WBall value) {
		base.AddFirst(value);
		value.myChain = this;
	}
	public override void AddFirst(LinkedListNode<WBall> node) {
		base.AddFirst (node);
		node.Value.myChain = this;
	}
	public override void AddLast(WBall value) {
		base.AddLast(value);
		value.myChain = this;
	}
	public override void AddLast(LinkedListNode<WBall> node) {
		base.AddLast (node);
		node.Value.myChain = this;
	}
	public bool IsSimpleMovement(){
		return causeOfMovement <= CauseOfMovement.BACKWARD;
	}

	/// <summary>
	/// Same scan as GetSpecialBallType, but it matches powerup balls.
	/// </summary>
	public static WBallType GetPowerupBallType(List<WBall> chain) {
		foreach (WBall ball in chain) {
			if (WBall.IsPowerup(ball)) {
				return ball.Type;
			}
		}
		return WBallType.any;
	}
	public static WBallType GetPowerupBallType(WChain chain) {
		foreach (WBall ball in chain.linkedListImplementation) {
			if (WBall.IsPowerup(ball)) {
				return ball.Type;
			}
		}
		return WBallType.any;
	}
}
