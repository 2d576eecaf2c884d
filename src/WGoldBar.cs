/*
 * Plays the gold bar shine animation over and over while the bar is enabled, waiting a random 1.5
 * to 3.5 seconds before each play.
 */
using UnityEngine;
using System.Collections;

public class WGoldBar : MonoBehaviour {

    Animator animator;

    void OnEnable()
    {
        animator = GetComponent<Animator>();
        StartCoroutine(BarShineLoop());
    }

    IEnumerator BarShineLoop()
    {
        float rnd = Random.Range(1.5f, 3.5f);
        yield return new WaitForSeconds(rnd);
        animator.Play("GoldBarLoop");
        StartCoroutine(BarShineLoop());
    }
}
