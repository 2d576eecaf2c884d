/*
 * Pulses a CanvasGroup's alpha up and down between minAlpha and maxAlpha in a coroutine that steps
 * once per physics tick. It starts from a fixed or random opacity and keeps the group
 * non-interactive and transparent to raycasts.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CanvasGroup))]
public class FadeAnimation : MonoBehaviour
{

    public float frequency = 1;
    [Range(0, 1)]
    public float minAlpha;
    [Range(0, 1)]
    public float maxAlpha = 1;
    public bool random;
    public float startOpacity;
    CanvasGroup cg;

    void OnEnable()
    {
        // Clamps an inverted range so the bounce step below never becomes negative.
        if (minAlpha > maxAlpha)
        {
            minAlpha = maxAlpha;
        }
        if (random)
        {
            startOpacity = Random.value;
        }
        cg = GetComponent<CanvasGroup>();
        cg.interactable = cg.blocksRaycasts = false;
        cg.alpha = startOpacity;
        StartCoroutine(Glow());
    }

    IEnumerator Glow()
    {
        // Starts falling. An opacity below minAlpha flips to rising after the first step.
        bool rising = false;

        while (true)
        {
            if (rising)
                cg.alpha += frequency * Time.fixedDeltaTime * ((maxAlpha - minAlpha) * 2);
            else
                cg.alpha -= frequency * Time.fixedDeltaTime * ((maxAlpha - minAlpha) * 2);

            // Bounds are checked after stepping, so alpha can overshoot a bound by up to one step
            // before it turns.
            if (cg.alpha >= maxAlpha)
                rising = false;
            if (cg.alpha <= minAlpha)
                rising = true;

            yield return new WaitForFixedUpdate();
        }
    }
}
