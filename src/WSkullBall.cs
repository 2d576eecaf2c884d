/*
 * Scrolls the skull's back texture at a rate tied to its parent ball's speed, and can tint two
 * shine sprites after neighbouring balls; OnEnable requires a parent holding WBall.
 */
using UnityEngine;
using System.Collections.Generic;

public class WSkullBall : MonoBehaviour {

	public GameObject parent;
	public WBall parentBall;

	public Renderer ballBack;

	public float tempBAllSpeed;

	public float rollingSpeed = 0.005f;

	public SpriteRenderer shineLeft;
	public SpriteRenderer shineRight;

	public void OnEnable () {
		parent = gameObject.transform.parent.gameObject;
		parentBall = parent.GetComponent<WBall> ();
	}

	private void SetEdgesColors(){
		// Needs parentBall to be in myChain; a side with no neighbour keeps its current colour.
		LinkedListNode<WBall> ballNode = parentBall.myChain.Find (parentBall);
		WBall leftBall = null;

		if (ballNode.Previous != null && ballNode.Previous.Value != null) {
			leftBall = ballNode.Previous.Value;
		}

		WBall rightBall = null;
		if (ballNode.Next != null && ballNode.Next.Value != null) {
			rightBall = ballNode.Next.Value;
		}

		if (leftBall != null) {
			shineLeft.color = WTextureResources.instance.GetColorByBallType (leftBall.Type);
			WDebug.Log (leftBall.Type);
		}
			
		if (rightBall != null) {
			shineRight.color = WTextureResources.instance.GetColorByBallType (rightBall.Type);
			WDebug.Log (rightBall.Type);
		}
	}

	void Update () {
		if (WMain.isGamePaused)
			return;
		
		// A ball speed of 2 gives 0.1, shifting offset x by 0.1 times 0.005, 0.0005, per frame; y
		// is reset to 0.
		tempBAllSpeed = parentBall.GetBallSpeed() / 20.0f;
		MoveTextures (tempBAllSpeed);
	}

	private void MoveTextures (float ballSpeed) {
		Vector2 mainOffset = ballBack.material.mainTextureOffset;
		ballBack.material.mainTextureOffset = new Vector2(mainOffset.x - ballSpeed * rollingSpeed, 0.0f);
	}

	private void OnDisable () {
		// Disabling the object destroys it, so it cannot be re-enabled.
		Destroy (gameObject);
	}
}
