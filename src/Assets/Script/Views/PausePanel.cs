/*
 * Pause menu. Start loads the sprites for the continue and exit buttons through GameManager and
 * wires up their clicks. Each handler reaches the main game view through GameManager's controller.
 * Continue resumes play, and exit leaves for the home scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour
{
    public Image goOnBtn;
    public Image exitGameBtn;

    // Use this for initialization
    void Start()
    {
        MonoSingleton<GameManager>.Instance().SetImageSprite(goOnBtn, "Image_00044",true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(exitGameBtn, "Image_00046",true);
        goOnBtn.GetComponent<Button>().onClick.AddListener(GoOnButton);
        exitGameBtn.GetComponent<Button>().onClick.AddListener(ExitGameButton);
    }

    void GoOnButton()
    {
        MonoSingleton<GameManager>.Instance().controller.GetMainGame().GameGoOnClick();
        // Continuing resumes play, so the panel removes itself here.
        Destroy(gameObject);
        
    }

    void RestartButton()
    {
        MonoSingleton<GameManager>.Instance().controller.GetMainGame().GameRestart();
    }

    void ExitGameButton()
    {
        MonoSingleton<GameManager>.Instance().controller.GetMainGame().GameExitOnClick();
    }
}
