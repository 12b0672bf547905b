/*
 * Plays the intro movie full screen, then switches to HomeScene after two end-of-frame waits; a
 * click or touch seen in Update switches at once.
 */
using System.Collections;
using UnityEngine;

public class PianTouMove : MonoBehaviour
{

    private GameManager _manager;

    void Start()
    {
        _manager = MonoSingleton<GameManager>.Instance();
        StartCoroutine("ChangeScene");

    }

    IEnumerator ChangeScene()
    {
        Debug.Log("play movie");
        Handheld.PlayFullScreenMovie("PianTouDongHua.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        _manager.SceneChange(Common.SceneType.HomeScene);
    }

    // Update is called once per frame
    void Update()
    {
        // A mouse press or any touch skips straight to the home scene.
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
        {
            _manager.SceneChange(Common.SceneType.HomeScene);
        }

    }
}
