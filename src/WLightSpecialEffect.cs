/*
 * Runs a short flicker. A coroutine started in Awake reorders the effect objects every frame and
 * leaves the first NUMBER_OF_SHOWN_EFFECTS active. It destroys the object once summed frame time
 * passes SPECIAL_EFFECT_DURATION. Awake copies WShooter.instance's rotation, so the shooter must
 * already exist.
 */
using System;
using System.Collections;
using UnityEngine;

public class WLightSpecialEffect : MonoBehaviour
{
    public const int NUMBER_OF_EFFECTS = 10;
    public const int NUMBER_OF_SHOWN_EFFECTS = 3;
    public const float SPECIAL_EFFECT_DURATION = 0.4f;

    public GameObject[] SpecialLightEffects;

    private float tempTimeInLevel;
    private System.Random rnd;

    public void Awake()
    {
        this.rnd = new System.Random();
        this.tempTimeInLevel = 0;

        gameObject.transform.rotation = WShooter.instance.transform.rotation;
        gameObject.transform.localPosition = new Vector3(0, 0, 0);

        StartCoroutine(LightningEffect());
    }


    private IEnumerator LightningEffect()
    {

        while (true)
        {
            this.rnd.Shuffle(SpecialLightEffects);  // randomise Items so the Items is set different
            // SpecialLightEffects needs at least NUMBER_OF_EFFECTS entries; a shorter array throws
            // here.
            for (int i = 0; i < WLightSpecialEffect.NUMBER_OF_EFFECTS; i++)
            {
                SpecialLightEffects[i].SetActive((i < WLightSpecialEffect.NUMBER_OF_SHOWN_EFFECTS) ? true : false);
            }

            tempTimeInLevel += Time.deltaTime;
            if (tempTimeInLevel > SPECIAL_EFFECT_DURATION)
            {
                Destroy(this.gameObject);
                yield break;
            }

            yield return null;
        }
    }
}
