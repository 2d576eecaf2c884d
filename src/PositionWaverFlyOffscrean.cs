/*
 * Drifts the object upward each frame. Once its y plus its parent's y passes Screen.height + 100,
 * it snaps back to its starting local position, repeating forever.
 */
using UnityEngine;
using UnityEngine.UI;

public class PositionWaverFlyOffscrean : MonoBehaviour
{
    public Image inputColor;
    public float yMovingSpeed = 10f;
    Vector3 startPositionCordinate;

    void Start()
    {
        startPositionCordinate = transform.localPosition;
    }

    void Update()
    {
        MoveByYCord();
    }

    private void MoveByYCord()
    {
        // MoveTowards toward a point 10 units above moves by deltaTime*yMovingSpeed, capped at 10
        // units per frame. x and z are kept.
        transform.localPosition = new Vector3(transform.localPosition.x, Vector3.MoveTowards(transform.localPosition, new Vector3(transform.localPosition.x, transform.localPosition.y + 10, 0), Time.deltaTime * yMovingSpeed).y, transform.localPosition.z);

        if (transform.localPosition.y + transform.parent.localPosition.y > Screen.height + 100)
        {
            transform.localPosition = startPositionCordinate;
        }
    }
}
