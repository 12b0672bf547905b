/*
 * Plays an intro video and moves to the home scene either when playback reaches its end or when
 * the skip button is pressed.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class VideoScene : MonoBehaviour {

    public VideoPlayer player;
    public Button buttonSkip;
    // Use this for initialization
    void Start () {
        Debug.Log("****************VideoScene**********************");
        // Raised when the player reaches the end of the clip.
        player.loopPointReached += (source) =>
            {
                NextScene();
            };
        buttonSkip.onClick.AddListener(NextScene);
    }

    void NextScene()
    {
        Debug.Log ("skip video");
        MonoSingleton<GameManager>.Instance().SceneChange(Common.SceneType.HomeScene);
    }
}
