/*
 * Awards a gap bonus when a shot crosses an empty stretch between two chains on a level path.
 * PopupateGaps splits each gap into line segments of at most gapStep path points and stores each
 * segment with the gap's full length. CheckGapNew tests the shot line against each segment and
 * scores the first crossing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WGap 
{
	private const int gapStep = 3000;

	struct GapData
	{
		public Vector2 left;
		public Vector2 right;
		public int distance;
	}
	
	private static List<GapData> listOfGaps = new List<GapData>();

	public static void ClearGaps()
	{
		listOfGaps.Clear();
	}
	
	public static void PopupateGaps()
	{
		if (listOfGaps != null)
		{
			listOfGaps = new List<GapData>();
		}
		else
		{
			ClearGaps();
		}
		
		foreach (WLevelPath path in WMain.Instance.levelPaths)
		{
			if(path.chainOfAllBalls.Count() > 0)
			{
				for (LinkedListNode<WChain> p = path.chainOfAllBalls.linkedListImplementation.First;  p != null && p.Next != null; p = p.Next)
				{
					
					// Only neighbouring chains that both hold balls form a gap, measured from the
					// last ball of one to the first ball of the next.
					if(p.Value != null && p.Value.Count() > 0 && p.Next.Value != null && p.Next.Value.Count() > 0)
					{
						int left = p.Value.Last.Value.positionInPath;
						int right =p.Next.Value.First.Value.positionInPath;
						int distance = Math.Abs(left - right);

						// Example: left 1000 and right 7500 give segments 1000–4000, 4000–7000 and
						// 7000–7500, each carrying distance 6500; when left is not below right, no
						// segment is added.
						for (int i = left; i < right; i+= gapStep){
							
							Vector2 snapshotleft = new Vector2(path.pathCordinatesArray[i][0],
							                                   path.pathCordinatesArray[i][1]);
						
							int segmentEnd = (i + gapStep > right) ? right : i + gapStep;
							
							Vector2 snapshotright = new Vector2(path.pathCordinatesArray[segmentEnd][0],
							                                    path.pathCordinatesArray[segmentEnd][1]);
						
							listOfGaps.Add(new GapData(){left = snapshotleft, right = snapshotright, distance = distance});
						}
					}
				}
			}
		}
	}

	public static void CheckGapNew(Vector3 flyingBallPosition, Vector3 shooterballPosition)
	{
		if (listOfGaps == null || listOfGaps.Count == 0)
		{
			return;
		}
		
		foreach (GapData gd in listOfGaps)
		{
			Vector3 intersection = WMaths.get_line_intersection (flyingBallPosition, shooterballPosition, gd.left, gd.right);
			
			// Vector3.zero from get_line_intersection is treated as no crossing.
			if (intersection != Vector3.zero)
			{
				// A crossing within one ball radius of the flying ball is skipped, and the scan
				// moves to the next segment.
				if (Vector2.Distance(flyingBallPosition, intersection) < WMaths.GetRadiusOfBall())
				{
					continue;
				}

				WSingletoneAudioController.Instance.PlaySound("bonus_gap");
				// The lookup key is the rounded gap size as an invariant-culture string, such as
				// 1.5 or 3.
				WHUD.instance.IncreseScore(WGameSettings.gapValuesAndSize[round_gap_size(gd.distance).ToString(System.Globalization.CultureInfo.InvariantCulture)], intersection, WLocalization.Get("gap_bonus"), Color.blue);

				return;
			}
		}
	}

	private static float round_gap_size(float gap_size){
		// Example: distance 2560 gives 3.0, which is above 1.5 and stays 3; distance 1000 gives
		// 0.6, which is raised to 1.5; results from 10 upward are capped at 10.
		float result = (float) Math.Round((gap_size-640)/640,1);
		if(result > 1.5)
		{
			result = (float)Math.Round(result);

			if(result >= 10)
			{
				result = 10;
			}
		}
		else
		{
			result = 1.5f;
		}
		return result;
	}
}
