/*
 * Makes a sprite pulse in size and drift within a circle around its local origin, stepping by a
 * fixed vector each frame and choosing a new inward-pointing one once it passes R minus r.
 */
using UnityEngine;

public class WFireflyTutorial : MonoBehaviour {
	private const float R = 45f;
	private float R_minus_r;
	private float r = 12f;

	private const float MAX_STEP = 1.5f;
	private Vector3 dirrectionMovement;

	private const float scaleMin = 0.8f;
	private const float scaleMax = 1f;
	private float scaleFactor = 1f;
	private float currentScale = 1f;

	private static System.Random randomGenerator = new System.Random();

	void Start () {
		ChangeR ();
		scaleFactor = randomGenerator.GetRandomNumber (scaleMin, scaleMax);
		dirrectionMovement = GetRandomVector ();
	}

	/// <summary>
	/// r and currentScale get the same factor, so r stays 12 times currentScale; at scale 0.8 the
	/// boundary is 45 minus 9.6, 35.4.
	/// </summary>
	private void ChangeR () {
		transform.localScale *= scaleFactor;
		currentScale *= scaleFactor;
		r *= scaleFactor;
		R_minus_r = R - r;
	}

	void Update () {
		// Between 0.8 and 1 the last factor is kept, so 0.9 gives 0.9, 0.81, 0.729, then a factor
		// from 1 to 1.01 is drawn.
		if (currentScale > 1f) {
			scaleFactor = randomGenerator.GetRandomNumber(0.99f, 1.00f);
		} else if (currentScale < scaleMin) { 
			scaleFactor = randomGenerator.GetRandomNumber(1f, 1.01f);
		}
		ChangeR ();

		var dist = Vector2.Distance(new Vector3(), new Vector3(transform.localPosition.x, transform.localPosition.y, 0));
		if (dist > R_minus_r) {
			dirrectionMovement = GetRandomVector ();
		}
		transform.localPosition += dirrectionMovement;
	}

	private Vector3 GetRandomVector () {
		float x, y;
		if (gameObject.transform.localPosition.x > 0) {
			x = randomGenerator.GetRandomNumber (-MAX_STEP, 0.0f);
		} else {
			x = randomGenerator.GetRandomNumber (0.0f, MAX_STEP);
		}

		if (gameObject.transform.localPosition.y > 0) {
			y = randomGenerator.GetRandomNumber (-MAX_STEP, 0.0f);
		} else {
			y = randomGenerator.GetRandomNumber (0.0f, MAX_STEP);
		}

		return new Vector3(x, y, 0.0f);
	}
}
