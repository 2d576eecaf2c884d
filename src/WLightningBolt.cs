/*
 * Draws a lightning bolt using one particle system. On enable it emits exactly zigs particles with
 * emission off, picks a random scale and per-axis time factors, and schedules self-destruction
 * after time seconds. Every LateUpdate, RenderBolt places particle i along the line from the
 * target to this object. It pushes each particle sideways with Perlin noise that grows toward this
 * object's end, then sets its size and a noise-driven alpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class WLightningBolt : MonoBehaviour
{
    public Transform target;
    Transform newTarget;

    [Range(10, 500)]
    public int zigs = 100;
    public float speed = 1f;
    public float scale = 1f;

    [Range(0.1f, 10.0f)]
    public float balance;

    float randomX;
    float randomY;
    float randomZ;
	float randomAlpha;
    Perlin noise;
    /// <summary>
    /// Cached 1/zigs, used as the step along the bolt.
    /// </summary>
    float oneOverZigs;

    private ParticleSystem mainParticleSystem;
    private ParticleSystem.Particle[] mainParticles;
    public ParticleSystem sparks;
    public Material mainParticlesystemMaterial;
	public float time;
    public float startSize;
	public float endSize;

	void OnEnable()
        {
            SetUpParticles();
        }

    	public void SetUpParticles()
        {
            target = GameObject.Find("LightningBoltTarget").transform;
            scale = UnityEngine.Random.RandomRange(0.5f, 2f);

            mainParticleSystem = GetComponent<ParticleSystem>();
            // The buffer length and maxParticles both equal zigs, so the render loop's index
            // always fits the array.
            mainParticles = new ParticleSystem.Particle[this.zigs];
            mainParticleSystem.maxParticles = zigs;
            oneOverZigs = 1.0f / zigs;
            mainParticleSystem.enableEmission = false;
            // All particles are emitted at once; their positions are overwritten every frame, so
            // emission settings do not shape the bolt.
            mainParticleSystem.Emit(this.zigs);
            mainParticleSystem.Play();

            if (noise == null) noise = new Perlin();
            randomX = UnityEngine.Random.Range(0f, 1f);
            randomY = UnityEngine.Random.Range(1f, 2f);
            randomZ = UnityEngine.Random.Range(2f, 3f);
			randomAlpha = UnityEngine.Random.Range(0.5f, 1f);

			// Each enable starts another timer that destroys the object after time seconds.
			StartCoroutine(DestroyBolt(time));
        }

    void LateUpdate()
    {
        RenderBolt();
    }

    #region public methods
    public void RenderBolt()
    {
        float timex = Time.time * speed * randomX;
        float timey = Time.time * speed * randomY;
        float timez = Time.time * speed * randomZ;
		float timeAlpha = Time.time * speed * 1.2f * randomAlpha;

        mainParticleSystem.GetParticles(mainParticles);

        for (int i = 0; i < mainParticleSystem.maxParticles; i++)
        {
            // t is i/zigs, so with zigs 100 particle 0 sits on the target and particle 99 at 0.99
            // of the way, never exactly on this object.
            Vector3 position = Vector3.Lerp(this.target.position, transform.position, oneOverZigs * i);
            Vector3 offset = new Vector3(noise.Noise(timex + position.x, timex + position.y, timex + position.z),
                                         noise.Noise(timey + position.x, timey + position.y, timey + position.z),
                                         0);
            // The offset is weighted by i/zigs: the target end does not move, and particle 50 of
            // 100 gets half the wobble.
            position += (offset * scale * ((float)i * oneOverZigs));

            float size = Mathf.Lerp(startSize, endSize, oneOverZigs * i);
            // Alpha comes from one-dimensional noise clamped to 0..1, so it is the same for every
            // particle in a frame.
            Color color = new Vector4(0.5f, 0.5f, 0.5f, Mathf.Clamp(noise.Noise(timeAlpha * 2.5f), 0, 1));

            mainParticles[i].position = position;
            mainParticles[i].startSize = size;
            mainParticles[i].color = color;

            // Spark alpha is six times the bolt alpha, so 0.1 becomes 0.6.
            sparks.startColor = new Vector4(1f, 1f, 1f, color.a * 6f);
        }

        mainParticleSystem.SetParticles(mainParticles, mainParticles.Length);
    }
    #endregion

    #region private methods
    private IEnumerator DestroyBolt(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }
    #endregion

}
