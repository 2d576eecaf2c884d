/*
 * Plays a colour-matched explosion for a bomb ball and removes the object once it leaves view.
 * DetachAndExplode tints the flashes and particles with the colour of the given ball type,
 * unparents the object and starts the explode animation. Update then destroys the object when its
 * collider is outside the camera frustum.
 */
using UnityEngine;

public class WColorBomb : MonoBehaviour
{
    #region Singleton Part

    private Camera cam;
    private Plane[] planes;
    private Collider _collider;

    public static WColorBomb instance;
    public SpriteRenderer flash1;
    public SpriteRenderer flash2;
    public ParticleSystem colorFlies;
    public ParticleSystem blastSplash;

    void OnEnable()
    {
        if (!instance) instance = this;

        cam = GameObject.Find("Main Camera").GetComponent<Camera>();
        _collider = GetComponent<Collider>();
        // The frustum planes are computed once here, so Update tests against the camera as it was
        // when this object was enabled.
        planes = GeometryUtility.CalculateFrustumPlanes(cam);
    }

    public void DetachAndExplode(WBallType ballType)
    {
        Color32 color = WTextureResources.instance.GetColorByBallType(ballType);
        // Unparenting keeps the explosion in place and alive when its former parent moves or is
        // destroyed.
        gameObject.transform.parent = null;
        flash1.color = color;
        flash2.color = color;
        colorFlies.startColor = color;
        blastSplash.startColor = color;
        GetComponent<Animator>().Play("ColorBomb_explode");
    }

    #endregion

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!GeometryUtility.TestPlanesAABB(planes, _collider.bounds))
        {
            Destroy(gameObject);
        }
    }
}
