/*
 * Yes/no dialog that Show creates, fills with text and gives a callback. The callback receives 1
 * for OK and 0 for close, and then the dialog plays a sound and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class DlgConfirm : MonoBehaviour {
	public Text textMessage;
	System.Action<int> onDlgResult;

	public Image ok;
	public Image cancel;

	// Use this for initialization
	void Start () {
        MonoSingleton<GameManager>.Instance().SetImageSprite(ok, "Image_00050", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(cancel, "Image_00051", true);
    }

	#region Logic
	public void OnClickOK()
	{
		// The callback is optional; with none the dialog still closes.
		if (onDlgResult != null)
		{
			onDlgResult(1);
		}

        MonoSingleton<AudioManager>.Instance().PlayThreeLevelBack();
        Destroy(gameObject);
	}

	public void OnClose()
	{
		if (onDlgResult != null)
		{
			onDlgResult(0);
		}

        MonoSingleton<AudioManager>.Instance().PlayThreeLevelConfirm();
        Destroy(gameObject);
	}

	public static void Show(string message, System.Action<int> cb)
	{
		DlgConfirm dlg = MonoSingleton<UIManager>.Instance().CreateUI<DlgConfirm>("Prefabs/UI/DlgConfirm");
		dlg.textMessage.text = message;
		// Set right after creation, before any click can reach OnClickOK or OnClose.
		dlg.onDlgResult = cb;
		dlg.gameObject.SetActive(true);
	}
	#endregion
}
