/*
 * On each enable, plays the explosion animation after a random wait of zero to delay seconds.
 */
using UnityEngine;

public class WBallExplosionCommon : MonoBehaviour 
{
	public float delay;
	void OnEnable()
	{
		float numberOfSecond = Random.Range(0, delay);
		Invoke("Playanim", numberOfSecond);
	}
	
	private void Playanim()
	{
		GetComponent<Animator>().Play("BallExplodeRegularNew");
	}

}
