/*
 * Moves the object along a wave path in local space. x is a cosine of amplitudeX at omegaX and y
 * is a sine of amplitudeY at omegaY, advanced each frame by speed. When rotation is on, the object
 * flips 180° about its own Y axis at the horizontal turning points, using direction so each flip
 * happens once per swing.
 */
using UnityEngine;
using System.Collections;

public class MapAnimeWaver : MonoBehaviour
{
    private float time;
    public float amplitudeX = 50f;
    public float amplitudeY = 3f;
    public float omegaX = 1.5f;
    public float omegaY = 4f;
    public float speed = 4f;
    public bool rotation = true;
    private bool direction = true;
    public float rand;
    int counter;
    float previousXValue;

    private float x;
    private float y;

    void Start()
    {
        StartCoroutine(MoveWavy());
    }

    void Update()
    {

    }

    public IEnumerator MoveWavy()
    {

        while (true)
        {
            // On the first frame previousXValue stays 0, so no flip test uses a real previous x.
            if (counter > 0)
            {
                previousXValue = x;
            }
            // At speed 4, time grows 0.4 per second. With omegaX 1.5, one horizontal cycle lasts
            // about 2π/0.6 ≈ 10.5 s.
            time += Time.deltaTime * speed / 10;

            x = amplitudeX * Mathf.Cos(omegaX * time);
            y = amplitudeY * Mathf.Sin(omegaY * time);

            // x rising while still negative means the left turning point has just passed.
            if (x < 0 && rotation && previousXValue < x && direction)
            {
                transform.Rotate(0f, 180f, 0f, Space.Self);
                direction = false;
            }

            // The counter guard blocks this flip until more frames than amplitudeX (50 by default)
            // have run.
            if (counter > amplitudeX && x > 0 && rotation && previousXValue > x && !direction)
            {
                transform.Rotate(0f, 180f, 0f, Space.Self);
                direction = true;
            }

            transform.localPosition = new Vector3(x, y, 0);
            counter++;
            yield return null;
        }
    }
}
