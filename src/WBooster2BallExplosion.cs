/*
 * Dresses an explosion effect for one ball type and keeps it aimed at the thunder ball. OnEnabled2
 * is called explicitly, since Unity does not call a method of that name. It finds the
 * ThunderBallRoot clone, moves to that object's depth, then picks a ball texture and particle
 * colour by the type's colour family. From then on, LateUpdate turns the object every frame so its
 * local right axis points at the target.
 */
using UnityEngine;

public class WBooster2BallExplosion : MonoBehaviour
{
    public GameObject ballTexture;
    public WBallType _ballType;
    public GameObject lookAtTarget;
    public WBooster2BallExplosion()
    {
    }

    private void SetParticleColor(Color32 color)
    {
        // Reaches a fixed prefab path, child 0 then child 0 then child 1; alpha 128 makes the
        // particles about half transparent.
        this.gameObject.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<ParticleSystem>().startColor = color;
    }

    void LateUpdate()
    {
        if (lookAtTarget != null)
        {
            // Setting transform.right rotates the object so its local x axis faces the target.
            this.transform.right = lookAtTarget.transform.position - this.transform.position;
        }
    }

    public void OnEnabled2()
    {
        // A ThunderBallRoot clone must exist at this point, because the next line reads its
        // position.
        lookAtTarget = GameObject.Find("ThunderBallRoot(Clone)");

        // Local x and y are kept, and the target's world z is copied into local z.
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, lookAtTarget.transform.position.z);

        // The any type leaves the texture and particle colour unchanged.
        if (_ballType == WBallType.any)
        {

        }

        else if (_ballType == WBallType.red || _ballType == WBallType.red_reverse ||
            _ballType == WBallType.red_slow || _ballType == WBallType.red_stop
            || _ballType == WBallType.red_plus5)
        {
            ballTexture.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", WTextureResources.instance.redBallTexture);
            SetParticleColor(new Color32(255, 0, 0, 128));
        }

        else if (_ballType == WBallType.blue || _ballType == WBallType.blue_reverse ||
            _ballType == WBallType.blue_slow || _ballType == WBallType.blue_stop ||
            _ballType == WBallType.blue_plus5)
        {
            ballTexture.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", WTextureResources.instance.blueBallTexture);
            SetParticleColor(new Color32(15, 112, 185, 128));
        }

        else if (_ballType == WBallType.green || _ballType == WBallType.green_reverse ||
            _ballType == WBallType.green_slow || _ballType == WBallType.green_stop ||
            _ballType == WBallType.green_plus5)
        {
            ballTexture.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", WTextureResources.instance.greenBallTexture);
            SetParticleColor(new Color32(58, 149, 0, 128));
        }
        else if (_ballType == WBallType.yellow || _ballType == WBallType.yellow_reverse ||
            _ballType == WBallType.yellow_slow || _ballType == WBallType.yellow_stop ||
            _ballType == WBallType.yellow_plus5)
        {
            ballTexture.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", WTextureResources.instance.yellowBallTexture);
            SetParticleColor(new Color32(247, 183, 24, 128));
        }
        else if (_ballType == WBallType.purple || _ballType == WBallType.purple_reverse ||
            _ballType == WBallType.purple_slow || _ballType == WBallType.purple_stop ||
            _ballType == WBallType.purple_plus5)
        {
            ballTexture.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", WTextureResources.instance.purpleBallTexture);
            SetParticleColor(new Color32(95, 7, 196, 128));
        }
        else if (_ballType == WBallType.orange || _ballType == WBallType.orange_reverse ||
            _ballType == WBallType.orange_slow || _ballType == WBallType.orange_stop ||
            _ballType == WBallType.orange_plus5)
        {
            ballTexture.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", WTextureResources.instance.orangeBallTexture);
            SetParticleColor(new Color32(95, 7, 196, 128));
        }
        else if (_ballType == WBallType.fire_ball || _ballType == WBallType.thunder_ball || _ballType == WBallType.light_ball
            || _ballType == WBallType.firechakra_ball || _ballType == WBallType.rewind_ball)
        {

        }
        else 
        {
            //for random power ups
            ballTexture.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", WTextureResources.instance.blueBallTexture);
        }
    }
}
