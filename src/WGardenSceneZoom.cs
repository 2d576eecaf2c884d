/*
 * Pinch and mouse-wheel zoom for the garden ScrollRect's content, keeping a uniform scale between
 * minScale, which fits the content to the canvas along the current orientation's axis, and
 * maxScale. Both bounds are recomputed each frame so an orientation change takes effect at once.
 * Start sets the static instance that WGardenElement uses to run NiceZoomOut after an upgrade.
 */
using UnityEngine;
using System.Collections;


public class WGardenSceneZoom : MonoBehaviour {

	public static WGardenSceneZoom instance;


	public RectTransform content;
	public UnityEngine.UI.ScrollRect scrollRect;
	public RectTransform canvas;

	/// <summary>
	/// Running sum of wheel input, held within ±MaxToClamp.
	/// </summary>
	private float ZoomAmount = 0f;
	public float perspectiveZoomSpeed = 0.5f;
	public float orthoZoomSpeed = 0.5f;
	private float MaxToClamp = 10f;
	private float ROTSpeed = 10f;
	private float wheelZoomSpeed = 0.1f;
	private float scale = 0;
	private float minScale = 0.61f;
	private float maxScale = 1.0f;

	private float scaleSpeed = 0.1f;
	private float zoomSensitivity;

	void Start ()
	{
		instance = this;

		// Converts pinch distance in pixels to scale change, e.g. on a 1080-pixel-wide screen
		// fingers spreading 108 pixels add 0.1 to the scale.
		zoomSensitivity = 1.0f/Screen.width;

		if(WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
		{
			// E.g. canvas 1080 wide and content 2160 wide gives minScale 0.5, so the content never
			// gets narrower than the canvas.
			minScale = canvas.rect.width / content.rect.width;
			maxScale = 1.5f;
		}else
		{
			minScale = canvas.rect.height / content.rect.height;
			maxScale = 1f;
		}

		StartCoroutine(NiceZoomOut());
	}


	void Update () 
	{

		if(WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
		{
			minScale = canvas.rect.width / content.rect.width;
			maxScale = 1.5f;
		}else
		{
			minScale = canvas.rect.height / content.rect.height;
			maxScale = 1f;
		}

		if(Input.touchCount >= 2)
		{
			// Scrolling is off while pinching so the fingers' motion does not also pan the
			// content.
			scrollRect.vertical = scrollRect.horizontal = false;
			
			var touchZero = Input.GetTouch(0);
			var touchOne = Input.GetTouch(1);
			
			var touchZeroPreviousPos = touchZero.position - touchZero.deltaPosition;
			var touchOnePreviousPos = touchOne.position - touchOne.deltaPosition;

			var prevTouchDeltaMag = (touchZeroPreviousPos - touchOnePreviousPos).magnitude;
			var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
			
			var deltaMagDiff = prevTouchDeltaMag - touchDeltaMag;
			// Spreading fingers makes deltaMagDiff negative, so scale is positive and the content
			// grows.
			scale = -deltaMagDiff * zoomSensitivity;

			if(content.transform.localScale.x + scale <= maxScale)
			{
				if(content.transform.localScale.x + scale >= minScale)
				{
					// Scaling the position by the same factor keeps the point under the canvas
					// origin fixed; it is skipped when the new scale would leave the bounds.
					content.transform.position  = new Vector3(content.transform.position.x * (1 + scale), content.transform.position.y * (1 + scale), content.transform.position.z);
				}
			}
			// Applied even out of bounds; the clamp below pulls it back.
			content.transform.localScale += new Vector3(scale, scale, scale);
		}
		else
		{
			scrollRect.vertical = scrollRect.horizontal = true;
		}

		ZoomAmount += Input.GetAxis("Mouse ScrollWheel");

		ZoomAmount = Mathf.Clamp(ZoomAmount, -MaxToClamp, MaxToClamp);

		// A wheel step of 0.1 with ZoomAmount 0.1 gives min(0.1, 9.9) = 0.1, so scale changes by
		// 0.01.
		var wheelStep = Mathf.Min(Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")), MaxToClamp - Mathf.Abs(ZoomAmount));
		scale = wheelStep * wheelZoomSpeed * Mathf.Sign(Input.GetAxis("Mouse ScrollWheel"));

		if(scale != 0)
		{
			if(content.transform.localScale.x + scale <= maxScale)
			{
				if(content.transform.localScale.x + scale >= minScale)
				{
					content.transform.position  = new Vector3(content.transform.position.x * (1 + scale), content.transform.position.y * (1 + scale), content.transform.position.z);
				}
			}
			content.transform.localScale += new Vector3(scale, scale, scale);
		}

		if(content.transform.localScale.x < minScale)
		{
			content.transform.localScale = new Vector3(minScale, minScale);
		}
		if(content.transform.localScale.x > maxScale)
		{
			content.transform.localScale = new Vector3(maxScale, maxScale);
		}

		// The clamps above leave z at 0; this restores a uniform scale on all three axes.
		content.transform.localScale = new Vector3(content.transform.localScale.x, content.transform.localScale.x, content.transform.localScale.x);
			// Keeps the view inside the content after the scale change.
			scrollRect.horizontalNormalizedPosition = Mathf.Clamp(scrollRect.horizontalNormalizedPosition, 0f, 1f);
			scrollRect.verticalNormalizedPosition = Mathf.Clamp(scrollRect.verticalNormalizedPosition, 0f, 1f);
		    
	}

	/// <summary>
	/// Shrinks the scale by 4% per fixed step and snaps to minScale once the next step would pass
	/// it; a scale above maxScale snaps down at once. From 1.0 with minScale 0.61 it takes 12 steps
	/// to about 0.613, then snaps.
	/// </summary>
	public IEnumerator NiceZoomOut()
	{
		float zoomSpeed = 0.04f;

		while(true)
		{
			if(content.transform.localScale.x * (1 - zoomSpeed) < minScale)
			{
				content.transform.localScale = new Vector3(minScale, minScale, minScale);
				break;
			}else if(content.transform.localScale.y * (1 - zoomSpeed) > maxScale)
			{
				content.transform.localScale = new Vector3(maxScale, maxScale, maxScale);
				break;
			}else
			{
				content.transform.localScale = content.transform.localScale * (1 - zoomSpeed);
			}

			yield return new WaitForFixedUpdate();
		}
	}
}
