/*
 * Shifts this object along its own x axis by 25 units per second of frame time: right for state 0,
 * left for any other state.
 */
using UnityEngine;

public class WCamera : MonoBehaviour {

    void Start()
    {
    }

    void Update()
    {
    }

    public void ChangeCameraView(int state) {

        if (state == 0) {
            transform.Translate(new Vector3(25 * Time.deltaTime, 0,0));
        }else{
            transform.Translate(new Vector3(-25 * Time.deltaTime, 0, 0));
        }
    }
}
