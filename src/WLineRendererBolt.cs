/*
 * Animates electric bolts, drawn by several LineRenderers between this object and a target, and
 * shakes a ball sprite. OnEnable sets random time factors and sorting for each bolt, then builds
 * sineArray. That array rises to the midpoint and mirrors back, so the noise offset is zero at
 * both ends and largest in the middle. LateUpdate redraws every bolt each frame, and
 * ShakeEletricBall jitters the ball every 0.05 seconds. Outside tutorial mode the object replaces
 * itself with a special explosion after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

/// <summary>
/// OnEnable and LateUpdate also run in the editor because of this attribute.
/// </summary>
[ExecuteInEditMode]
public class WLineRendererBolt : MonoBehaviour
{
    public Transform target;

    public float animationTime;
    public int Ziggz;
    public float Scale;
	public float rangeX = 0.1f;
    public float Speed;

    private Perlin noise;
    private float OneOverZiggz;

    private float[] randomX;
    private float[] randomY;
    private float[] randomZ;

    public bool switchDirection = false;
    private Vector3 offset;
    public LineRenderer[] electricBolts;

    public float lineAlpha;

    public bool tutorial;
    public GameObject electroBall;
    public SpriteRenderer electricRim;

    public GameObject ballExplosionSpecial;
    private int[] _iterator;
    private int _sum;

    public int[] sineArray;

    /// <summary>
    /// Runs again on every enable, rebuilding the arrays; Ziggz must be at least 2, or the
    /// divisions below fail.
    /// </summary>
    void OnEnable()
    {
        randomX = new float[electricBolts.Length];
        randomY = new float[electricBolts.Length];
        randomZ = new float[electricBolts.Length];

        if (!tutorial)
        {
            // In tutorial mode the target assigned in the inspector is used instead of the one
            // found here.
            target = GameObject.Find("LightningBoltTarget").transform;
        }

        for (int i = 0; i < electricBolts.Length; i++)
        {
            electricBolts[i].SetVertexCount(Ziggz);
            electricBolts[i].sortingLayerName = "BallOver";
            electricBolts[i].sortingOrder = 20;
            randomX[i] = Random.Range(0.1f, 1);
            randomY[i] = Random.Range(1f, 2f);
            randomZ[i] = Random.Range(2f, 3f);
        }

        OneOverZiggz = 1.0f / Ziggz;
        if (noise == null) noise = new Perlin ();

        // _sum becomes 0+1+...+(Ziggz-1), so _sum/Ziggz is (Ziggz-1)/2, the middle index.
        _sum = 0;

        _iterator = new int[Ziggz];
        sineArray = new int[Ziggz];

        for (int i = 0; i < Ziggz; i++)
        {
            _iterator[i] = i;
            _sum += _iterator[i];

        }

        for (int i = 0; i < Ziggz; i++)
        {
            // With Ziggz 5, _sum is 10 and the middle is 2: indices 0 to 2 get 0,1,2, then 3 and 4
            // copy indices 1 and 0, giving [0,1,2,1,0].
            if (i <= (float)_sum / Ziggz)
            {
                sineArray[i] += i;
            }
            if (i > (float)_sum / Ziggz)
            {
                // The mirrored index lies below the middle, so it was already filled earlier in
                // this loop.
                sineArray[i] = sineArray[Ziggz - 1 - i];
            }
        }

        InvokeRepeating("ShakeEletricBall", 0f, 0.05f);
        StartCoroutine(DestroyMe());
    }

    #region private methods
    private void ShakeEletricBall()
    {
        electroBall.transform.localPosition = new Vector3(Random.Range(-rangeX, rangeX),
            Random.Range(-rangeX, rangeX), 0f);

        // The rim uses the lineAlpha left by the most recent RenderLine.
        electricRim.color = new Color( 1f, 1f, 1f, lineAlpha);
    }
    #endregion

    void LateUpdate()
    {
        for (int i = 0; i < electricBolts.Length; i++)
        {
            RenderLine(i);
        }
    }

    #region private methods
    private void RenderLine(int index)
    {
        float timex = Time.time * Speed * randomX[index];
        float timey = Time.time * Speed * randomY[index];
        float timez = Time.time * Speed * randomZ[index];

        Vector3[] points = new Vector3[Ziggz];


        for (int i = 0; i < Ziggz; i++)
        {

            Vector3 position = new Vector3();

            // If target is unset, the lerp throws and the empty catch leaves position at the
            // origin.
            try
            {
                if (switchDirection)
                {
                    // t is i/(Ziggz-1), so the first and last points sit exactly on the two ends;
                    // switchDirection swaps which end comes first.
                    position = Vector3.Lerp(this.transform.position, this.target.position, (float)i / (Ziggz - 1));
                }
                else
                {
                    position = Vector3.Lerp(this.target.position, this.transform.position, (float)i / (Ziggz - 1));
                }
            }
            catch
            {
            }

            offset = new Vector3(noise.Noise(timex + position.x, timex + position.y, timex + position.z),
                                    noise.Noise(timey + position.x, timey + position.y, timey + position.z),
                                    0);

            // The offset is weighted by sineArray[i]/Ziggz: with Ziggz 5 the middle point gets 2/5
            // of noise times Scale and the ends get none.
            position += (offset * Scale * ((float)(sineArray[i]) * OneOverZiggz));

            points[i] = position;

            // This is drawn again for each point, so only the last value reaches the colours below
            // and the rim.
            lineAlpha = Random.Range(0.3f, 1f);
            
        }
        // The start width is randomised every frame for flicker, while the end width stays at 0.1.
        electricBolts[index].SetWidth(Random.Range(0.1f, 1.7f), 0.1f);
        electricBolts[index].SetPositions(points);
        electricBolts[index].SetColors(new Vector4(1, 1, 1, lineAlpha), new Vector4(0, 1, 1, lineAlpha));

    }
    #endregion

    #region private methods
    private IEnumerator DestroyMe()
    {
        // In tutorial mode the coroutine ends at once, and the bolt stays until something else
        // removes it.
        if (!tutorial)
        {
            yield return new WaitForSeconds(1.5f);
            GameObject explSpec = Instantiate(ballExplosionSpecial);
            // The explosion has no parent, so it takes this object's local position as its world
            // position.
            explSpec.transform.localPosition = this.gameObject.transform.localPosition;
            Destroy(this.gameObject);
        }
    }
    #endregion
}
