/*
 * Popup that shows a message with an OK button. Show creates the prefab through UIManager, sets
 * its text and activates it. OK plays a confirm sound and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tip : MonoBehaviour
{
    [SerializeField] 
    private Text textMessage;

    public Image ok;
    // Start is called before the first frame update
    void Start()
    {
        GameManager.Instance().SetImageSprite(ok, "Image_00050", true);

        ok.GetComponent<Button>().onClick.AddListener(OnClose);
    }

    public void OnClose() 
    {
        AudioManager.Instance().PlayThreeLevelConfirm();

        Destroy(gameObject);
    }


    public static void Show(string message) 
    {
        Tip uiTip = UIManager.Instance().CreateUI<Tip>("Prefabs/UI/Tip");

        uiTip.textMessage.text = message;
        uiTip.gameObject.SetActive(true);
    }
}
