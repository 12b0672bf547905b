/*
 * Prepares the revive prompt on start by assigning the three button sprites by key and disabling
 * the ad option when no ad is currently available.
 */
using UnityEngine;
using UnityEngine.UI;

public class RevivePanel : MonoBehaviour {
    public Image hero;
    public Image adv;
    public Image buy;
	// Use this for initialization
	void Start () {
        GameManager gameManager = MonoSingleton<GameManager>.Instance();
        gameManager.SetImageSprite(hero, "Image_00038",true);
        gameManager.SetImageSprite(adv, "Image_00039", true);
        gameManager.SetImageSprite(buy, "Image_00040", true);
        bool isAvailable = AdsManager.instance.IsAvailable();
        adv.GetComponent<Button>().interactable = isAvailable;
    }
}
