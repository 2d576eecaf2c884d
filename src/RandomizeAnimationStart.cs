/*
 * Delays enabling the Animator by offset seconds, or by a random 0–1 s when random is set, then
 * starts it at the configured speed.
 */
using UnityEngine;

public class RandomizeAnimationStart : MonoBehaviour
{
	void Start()
    {
        // Disabled first so nothing plays before the delayed start.
        GetComponent<Animator>().enabled = false;

        if (random)
        {
            offset = Random.value;
        }
        Invoke("StartAnimation",offset);
    }

    void StartAnimation()
    {
        GetComponent<Animator>().speed = speed;
        GetComponent<Animator>().enabled = true;
    }
    

    public float offset;
    public bool random;
    public float speed = 1;
}
