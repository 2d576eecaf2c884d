/*
 * Shows a friend's rank on a high-score row. SetRank hides the four medal objects and redniBroj,
 * then turns on the ones that match index.
 */
using UnityEngine;
using UnityEngine.UI;

public class WFriendHighScore : MonoBehaviour {

    public Image avatarImage;
    
    public GameObject[] medals;
    public GameObject redniBroj;

    public Text score;
    public Text playerName;

    //rang
    public int index;

    public void SetRank()
    {
        for (int i = 0; i < 4; i++)
        {
            medals[i].SetActive(false);
        }
        redniBroj.SetActive(false);

        // An index of 0, 1 or 2 shows only medal 0, 1 or 2. Any other value, including a negative
        // one, shows medal 3 together with redniBroj. medals needs at least four entries.
        switch(index)
        {
            case 0:
                medals[0].SetActive(true);
                redniBroj.SetActive(false);
                break;
            case 1:
                medals[1].SetActive(true);
                redniBroj.SetActive(false);
                break;
            case 2:
                medals[2].SetActive(true);
                redniBroj.SetActive(false);
                break;
            default:
                medals[3].SetActive(true);
                redniBroj.SetActive(true);
                break;
        }
    }
}
