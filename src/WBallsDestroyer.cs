/*
 * Marks balls on every level path for destruction when a chosen condition holds, then reports the
 * count and summed position to WRechainer once. Each public Destroy method first stores its
 * parameters in static fields and then passes a condition method that reads them, so these fields
 * act as hidden arguments and calls must not interleave. Unless destroyAll is set, a frozen ball
 * loses one frozen level and a gummy ball loses its gum instead of being destroyed. The geometric
 * conditions use the sign of a 2D cross product to place a ball left or right of a line.
 */
using UnityEngine;

public class WBallsDestroyer: MonoBehaviour {

	
	private static Vector3 position;
	private static int counter;
	private static int N;
	
	private static Vector3 areaPosition;
	private static double areaRadius;

	private static Vector3 touchPosition;
	private static Vector3 leftPoint, rightPoint, upLeftPoint, upRightPoint, downLeftPoint, downRightPoint;

	private static int sum = 0;

	/// <summary>
	/// Returns true when the ball should be marked; a condition may also have side effects, as
	/// ConditionIsEverySecond does.
	/// </summary>
	public delegate bool ConditionDelegate(WBall ball);

	public static void DestroyAllBallsIfCondition(ConditionDelegate condition, bool destroyAll = false)
	{
		// Reset on each call because sum and position are static and would otherwise carry over
		// from the previous destroy.
		sum = 0;
		position = new Vector3();

		foreach (WLevelPath path in WMain.Instance.levelPaths)
		{
			DestroyAllBallsInPathIfCondition(condition, path, destroyAll);
		}
		
		// When no ball matched, WRechainer is not called.
		if (sum > 0)
		{
			WRechainer.SomethingDestroyed(0, 0, sum, position);
		}
	}
	
	public static void DestroyAllBallsInPathIfCondition(ConditionDelegate condition, WLevelPath levelPath, bool destroyAll)
	{
		foreach (WChain chain in levelPath.chainOfAllBalls.linkedListImplementation)
		{
			WPearl.SuperInit();
		    foreach (WBall ball in chain.linkedListImplementation)
		   	{
				if (condition(ball))
				{
					if (!destroyAll)
					{
						// Frozen and gummy are checked before IsDestroyable, and a ball is spent
						// on only one of them per call: a ball with frozen 2 drops to 1 and
						// survives.
						if (ball.frozen > 0)
						{
							WSingletoneAudioController.Instance.PlaySound("frozenBall");
							ball.frozen--;
							ball.SetFrozenSprite();
							ball.SpawnFrozenFX();
							continue;
						}

						if (ball.gummy)
						{
							ball.gummy = false;
							ball.SetGummySprite();
							continue;
						}
					
						if (!ball.IsDestroyable())
						{
							continue;
						}
						
					}
					
					ball.IsForDestroying = true;

					sum++;
					// Positions are summed, not averaged; the caller receives the total together
					// with sum.
					position += ball.transform.position;

					// Only when the destroyer ball type is firechakra_ball is each marked ball's
					// type recorded.
					if (WMain.Instance.stats.destroyerBallType == WBallType.firechakra_ball)
					{
						WMain.Instance.stats.AdToDictWithChackra(ball.type);
					}
				}
				
			}
		}
	}

	/// <summary>
	/// Compares against the unspecial type of the ball the shooter's ball collided with, read from
	/// WMain at call time.
	/// </summary>
	public static bool ConditionIsSameColor(WBall ball)
	{
		return ConditionIsColor(ball, WBall.UnspecialType(WMain.Instance.collidedBallWithTheOneFromShooter.Type));
	}

	public static bool ConditionIsColor(WBall ball, WBallType type)
	{
		// A special target type fails here, so passing one matches nothing.
		if(WBall.AreCompatibleTypes(ball, type) && !WBall.IsSpecial(type))
		{
			return true;
		}
		
		return false;
	}


	public static bool ConditionIsEverySecond(WBall ball)
	{
		// Post-increment: the first ball checked sees 0 and is kept, the second sees 1 and is
		// taken, and so on across all chains and paths; each ball taken also gets a lightning
		// bolt.
		if(counter++ % 2 == 1)
		{
			Instantiate(WMain.Instance.LighningBoltPrefab, ball.specialBallSprite.gameObject.transform.position, Quaternion.identity);
			return true;
		}
		return false;
	}

	public static bool ConditionIsInArea(WBall ball)
	{
		// Vector2.Distance ignores z, so the test is in the x-y plane; a ball exactly at the
		// radius is excluded.
		if(Vector2.Distance(ball.transform.position, areaPosition) < areaRadius)
		{
			return true;
		}
		
		return false;
	}

	public static bool ConditionIsInAngle(WBall ball)
	{
		// The ball must lie right of the line from the shooter to leftPoint and left of the line
		// to rightPoint; DestroyInAngle must set both points first.
		if(isRight(WShooter.instance.gameObject.transform.position, leftPoint, ball.transform.position) &&
		   isLeft (WShooter.instance.gameObject.transform.position, rightPoint, ball.transform.position))
		{
			return true;
		}
		
		return false;
	}

	public static bool ConditionIsInRectangle(WBall ball)
	{
		// Each test checks one edge of the rectangle built in DestroyInWidth; all four must hold,
		// and a ball exactly on an edge fails because its cross product is zero.
		if(isRight (downLeftPoint,  upLeftPoint,  ball.transform.position) &&
		   isLeft  (downRightPoint, upRightPoint, ball.transform.position) &&
		   isLeft  (downLeftPoint,  downRightPoint, ball.transform.position) &&
		   isRight (upLeftPoint,    upRightPoint, ball.transform.position))
		{
			return true;
		}
		
		return false;
	}

	public static void DestroyAllSameColor(WBallType type)
	{
		DestroyAllBallsIfCondition(ball => ConditionIsColor(ball, type));
	}

	public static void DestroyEverySecond()
	{
		// Resets the alternation so every call starts by keeping the first ball.
		counter = 0;
		DestroyAllBallsIfCondition(ConditionIsEverySecond);
	}
	
	public static void DestroyInRadius(Vector3 position, double radius)
	{
		areaPosition = position;
		areaRadius = radius;

		DestroyAllBallsIfCondition(ConditionIsInArea);
	}

	/// <summary>
	/// angle is passed to RotatePoint, which feeds it to Mathf.Sin and Mathf.Cos, so it is taken in
	/// radians.
	/// </summary>
	public static void DestroyInAngle(Vector3 touchPosition, float angle = 10)
	{
		WBallsDestroyer.touchPosition = touchPosition;
		leftPoint  = RotatePoint(WShooter.instance.transform.position, -angle, touchPosition);
		rightPoint = RotatePoint(WShooter.instance.transform.position, +angle, touchPosition); 

		DestroyAllBallsIfCondition(ConditionIsInAngle);
	}
	
	public static void DestroyInWidth(Vector3 positionOfShooter, Vector3 positionOfShooterBall, float width = 4)
	{

		leftPoint  = RotatePoint(positionOfShooter, 90 * Mathf.Deg2Rad, positionOfShooterBall); //left and right are in relation to shooter to target position of flyingball
		rightPoint = RotatePoint(positionOfShooter, -90 * Mathf.Deg2Rad, positionOfShooterBall);

		// Example: shooter at (0,0) and ball at (0,1) give leftPoint (-1,0), so with width 4 the
		// bottom corners are (-4,0) and (4,0) and the top corners are (-4,10) and (4,10); both
		// sizes scale with the shooter-to-ball distance because the vectors are not normalized.
		Vector3 leftPointClose = leftPoint - positionOfShooter;
		downLeftPoint = positionOfShooter + width * leftPointClose;
		downRightPoint = positionOfShooter - width * leftPointClose;

		Vector3 flyingClose = positionOfShooterBall - positionOfShooter;
		upLeftPoint  = downLeftPoint  + 10 * flyingClose;
		upRightPoint = downRightPoint + 10 * flyingClose;

		DestroyAllBallsIfCondition(ConditionIsInRectangle);
	}
	
	/// <summary>
	/// Sign of the 2D cross product of (b-a) and (c-a), ignoring z: positive means c is left of the
	/// directed line from a to b in a y-up frame.
	/// </summary>
	public static bool isLeft(Vector3 a, Vector3 b, Vector3 c){
		return ((b.x - a.x)*(c.y - a.y) - (b.y - a.y)*(c.x - a.x)) > 0;
	}
	
	public static bool isRight(Vector3 a, Vector3 b, Vector3 c){
		return ((b.x - a.x)*(c.y - a.y) - (b.y - a.y)*(c.x - a.x)) < 0;
	}
	
	public static bool isOnLine(Vector3 a, Vector3 b, Vector3 c){
		return ((b.x - a.x)*(c.y - a.y) - (b.y - a.y)*(c.x - a.x)) == 0 ;
	}
	
	/// <summary>
	/// Rotates p counterclockwise around pivot by angle radians in the x-y plane, keeping p's z.
	/// </summary>
	private static Vector3 RotatePoint(Vector3 pivot, float angle, Vector3 p)
	{
		float Sin = Mathf.Sin(angle);
		float Cos = Mathf.Cos(angle);
		
		p.x -=  pivot.x;
		p.y -= pivot.y;
		
		float xnew = p.x * Cos - p.y * Sin;
		float ynew = p.x * Sin + p.y * Cos;
		
		p.x = xnew + pivot.x;
		p.y = ynew + pivot.y;
		
		return p;
	}

}
