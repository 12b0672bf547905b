/*
 * Alert dialog that Show creates through UIManager, fills with a message and activates. The player
 * either closes it or jumps to the coin shop, and both paths play a sound and destroy the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class DlgAlert : MonoBehaviour {
	[SerializeField]
	Text textMessage;

	public Image ok;
	public Image gotoShop;

	// Use this for initialization
	void Start () {
        MonoSingleton<GameManager>.Instance().SetImageSprite(ok, "Image_00051", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(gotoShop, "Image_00064", true);        
    }

	#region Logic
	public void OnClose()
	{
        MonoSingleton<AudioManager>.Instance().PlayThreeLevelConfirm();

        Destroy(gameObject);
	}

	public void GoToShop()
	{
        MonoSingleton<AudioManager>.Instance().PlayThreeLevelConfirm();
        // The shop is created first and then this alert is destroyed, so the shop replaces it on
        // screen.
        MonoSingleton<UIManager>.Instance().CreateUI("Prefabs/UI/CoinShop");
        Destroy(gameObject);
	}

	public static void Show(string message)
	{
		DlgAlert dlg = MonoSingleton<UIManager>.Instance().CreateUI<DlgAlert>("Prefabs/UI/DlgAlert");
		dlg.textMessage.text = message;
		dlg.gameObject.SetActive(true);
	}
	#endregion
}
