/*
 * Runs the after-movement checks on a chain of chains. It finds neighbouring chains whose gap is
 * under one ball size and runs DoCombo on each such pair, then asks WEndLevel to check for and
 * handle the end of the game. Qualifying pairs are gathered first, so DoCombo is never called
 * while the list is being walked.
 */
using UnityEngine;
using System.Collections.Generic;
public class WChainChecker{

	public static void CheckEverything(WChainOfChains chainOfChains){
		// With no chains, the order check is skipped, but the end-game check still runs.
		if (chainOfChains.Count () != 0) {
			CheckOrder (chainOfChains);
		}
		WEndLevel.CheckIfEndGame();
		WEndLevel.HandleEndGame();
	}
	private static void CheckMovement(WChainOfChains chainOfChains){
		WMain.Instance.SetSpeedByGameFlow();
	}
	public static void CheckOrder(WChainOfChains chainOfChains, bool recheckHandled = false){
		int i = 0;
		List<LinkedListNode<WChain>> pendingCombo =  new List<LinkedListNode<WChain>>();
		LinkedListNode<WChain> node = chainOfChains.linkedListImplementation.First;
		while(node != null && node.Next != null) {
			// A pair qualifies when both chains have balls, the right chain's first ball is less
			// than one ball size past the left chain's last ball, and the left chain is not
			// inserting. For example, with the last ball at 100, the first ball at 120 and a size
			// of 30, the gap is 20.
			if(node.Value.Count() > 0 && node.Next.Value.Count() > 0 && 
				node.Next.Value.linkedListImplementation.First.Value.positionInPath - node.Value.linkedListImplementation.Last.Value.positionInPath < WMain.GetBallSizeInPath() &&
				node.Value.causeOfMovement != WChain.CauseOfMovement.BALLINSERTING && 
				node.Value.causeOfMovement != WChain.CauseOfMovement.BALLINSERTED // jedan blok
				){
				// An inserting right chain blocks the pair unless the game is ending.
				if (	(node.Next.Value.causeOfMovement != WChain.CauseOfMovement.BALLINSERTING && 
					 	node.Next.Value.causeOfMovement != WChain.CauseOfMovement.BALLINSERTED //drugi blok
     				 ) || WEndLevel.IsEndGame()) {
					// collisionHandled is indexed by the pair position i. recheckHandled forces a recheck of
					// pairs already handled.
					if ((recheckHandled || !WMain.collisionHandled [i])
					)	{
						pendingCombo.Add (node);
					}
				}
			}
			node = node.Next;
			i ++;
		}

		// DoCombo receives the left node of each pair.
		foreach (LinkedListNode<WChain> pendingNode in pendingCombo) {
			chainOfChains.DoCombo (pendingNode, true);
		}
	}
	/// <summary>
	/// Re-packs each chain so every in-path ball sits exactly one ball size after the previous one,
	/// starting from the first in-path ball.
	/// </summary>
	private static void CheckBallDistances(WChainOfChains chainOfChains){
		foreach (WChain chain in chainOfChains.linkedListImplementation) {
			int previousBallpath = 0;
			foreach (WBall ball in chain.linkedListImplementation) {
				if (ball.ballState != WBall.BallState.INPATH) {
					continue;
				}
				if (previousBallpath == 0) {
					previousBallpath = ball.positionInPath;
				} else {
					ball.positionInPath = previousBallpath;
				}
				ball.SetPositionOfBall ();
				previousBallpath += WMain.GetBallSizeInPath ();
			}
		}
	}
	/// <summary>
	/// Empty chains are collected first, but one is removed only if it is the current first chain
	/// in the list.
	/// </summary>
	private static void CheckEmptyChains(WChainOfChains chainOfChains){
		List<WChain> toRemove = new List<WChain> ();
		LinkedList<WChain> chainList = chainOfChains.linkedListImplementation;
		if (chainList == null) {
			return;
		}
		foreach (WChain chain in chainList) {
			if (chain.Count () == 0) {
				toRemove.Add (chain);
			}
		}
		if (toRemove.Count == 0) {
			return;
		}

		foreach (WChain chain in toRemove) {
			if (chain == chainList.First.Value) {
				chainList.Remove (chain);
			}
		}
		toRemove.Clear ();
	}
}
