/*
 * Attached to the chakra fire ball: while enabled it turns off the HUD booster buttons, and
 * DoChakraExplosion resumes game flow, fades the screen shadow, removes the shooter effect and, on
 * a hit, plays a one-second explosion.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class WChakraBallHandlerl : MonoBehaviour
{
	public GameObject ccs;
	public GameObject chakraScreenShadows;

	void OnEnable()
	{
		WHUD.instance.SetBoosterButtonsInteractable(false);
	}

	void OnDisable()
	{
		WHUD.instance.SetBoosterButtonsInteractable(true);
	}

	public void OnDestroy()
	{
	}

	/*
	*	miss means that user missed the target
	*/
	public void DoChakraExplosion(bool miss)
	{
		WMain.SetGameFlowByPowerUpActive();
		chakraScreenShadows.GetComponent<Animator>().Play("ChakraScreenShadow_Out");
		Destroy(ccs);

		if (!miss)
		{
			GameObject exp = GameObject.Instantiate(WTextureResources.instance.ChakraBlowExplosion);
			exp.transform.position = gameObject.transform.position;
			Destroy(exp, 1);
		}
	}

}
