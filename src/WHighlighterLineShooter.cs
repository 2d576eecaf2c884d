/*
 * Draws the aiming line from the shooter toward the pointer, tinted with the current ball's
 * colour. Each unpaused frame, CheckAndSet casts an XY-plane ray from the shooter to the mouse's
 * world position. It then ends the line at the nearest path ball close to that ray, or 500 units
 * out when none qualifies. SetLineRenderer flattens both endpoints to z 0.
 */
using UnityEngine;
using System.Collections.Generic;
public class WHighlighterLineShooter : MonoBehaviour
{
    public GameObject line;
    void Start()
    {
        SetOrderOver();
    }

    /// <summary>
    /// Gives the perpendicular distance from point to the ray's line. Ray stores a unit direction,
    /// so the cross product's magnitude equals that distance.
    /// </summary>
    public static float DistanceToLine(Ray ray, Vector3 point)
    {
        return Vector3.Cross(ray.direction, point - ray.origin).magnitude;
    }

    void CheckAndSet()
    {
        // With no ball loaded nothing is updated, so the line keeps its last endpoints.
        if (WShooter.instance.currentBallToShoot != null)
        {
            int numberOfAprooved = 0;
            List<WBall> ballsInRange = new List<WBall>();
            line.GetComponent<LineRenderer>().startColor = WTextureResources.instance.GetColorByBallType(WShooter.instance.currentBallToShoot.Type);
            line.GetComponent<LineRenderer>().endColor = WTextureResources.instance.GetColorByBallType(WShooter.instance.currentBallToShoot.Type);
            SetOrderOver();
            Vector2 mousPozition = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
            Vector2 shooterPozition = new Vector2(this.transform.position.x, this.transform.position.y);
            Ray ray = new Ray(shooterPozition, mousPozition - shooterPozition);
            foreach (WLevelPath path in WMain.Instance.levelPaths)
            {
                foreach (WChain chaun in path.chainOfAllBalls.linkedListImplementation)
                {
                    foreach (WBall ball in chaun.linkedListImplementation)
                    {
                        // A ball counts when the ray point at the ball's own distance from the
                        // shooter lies within 0.32 units of it. For example, with the shooter at
                        // (0,0) aiming along +x, a ball at (3,0.3) is 3.015 away; the ray point
                        // (3.015,0) is about 0.30 from it, so the ball qualifies.
                        if (Vector2.Distance(ray.GetPoint(Vector2.Distance(shooterPozition, ball.transform.position)), ball.transform.position) < 0.32f)
                        {

                            numberOfAprooved++;
                            ballsInRange.Add(ball);
                        }
                    }
                }
            }
            if (numberOfAprooved == 0)
                SetLineRenderer(ray.GetPoint(500));
            else
            {
                // Of the qualifying balls, the one closest to the shooter wins, so the line stops
                // at the first ball it would meet.
                Vector2 nearestBall = new Vector2(ballsInRange[0].transform.position.x, ballsInRange[0].transform.position.y);
                float nearestDistance = Vector2.Distance(ballsInRange[0].transform.position, shooterPozition);
                foreach (WBall ball in ballsInRange)
                {
                    float newDistance = Vector2.Distance(ball.transform.position, shooterPozition);
                    if (newDistance < nearestDistance)
                    {
                        nearestDistance = newDistance;
                        nearestBall = new Vector2(ball.transform.position.x, ball.transform.position.y);
                    }
                }

                SetLineRenderer(ray.GetPoint(Vector2.Distance(shooterPozition, nearestBall)));
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (!WMain.isGamePaused)
        {
            CheckAndSet();
        }
    }
    public void SetLineRenderer(Vector3 cords)
    {
        line.GetComponent<LineRenderer>().SetPosition(0, new Vector3(this.transform.position.x, this.transform.position.y, 0));
        line.GetComponent<LineRenderer>().SetPosition(1, new Vector3(cords.x, cords.y, 0));
    }
    void SetOrderOver()
    {
        line.GetComponent<LineRenderer>().sortingLayerName = "Balls";
        line.GetComponent<LineRenderer>().sortingOrder = 50;
    }

    void SetOrderUnder()
    {
        line.GetComponent<LineRenderer>().sortingLayerName = "Balls";
        line.GetComponent<LineRenderer>().sortingOrder = 1;
    }
}
