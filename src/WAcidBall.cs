/*
 * Resets the object's world rotation to identity every frame, keeping it upright.
 */
using UnityEngine;

public class WAcidBall : MonoBehaviour
{
	void Start ()
    {
		
	}
	
	void Update ()
    {
        transform.rotation = Quaternion.identity;
	}
    
}
