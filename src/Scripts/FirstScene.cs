/*
 * Splash screen: sets the background sprite, waits three seconds, fades the background and title
 * to transparent over one second, then loads VideoScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FirstScene : MonoBehaviour
{
    public Image startBg;
    public Image title;
    float runingTime;
    float value = 0;
    float time = 1;
    float delay = 3;

    // Use this for initialization
    void Start()
    {
        Debug.Log("*********************FirstScene*************************");
        MonoSingleton<GameManager>.Instance().SetImageSprite(startBg,"Image_00001", true);
    }
    // Update is called once per frame
    void Update()
    {
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
        }
        else
        {
            if (value < 1)
            {
                runingTime += Time.deltaTime;
                // Fade progress runs from 0 to 1; half a second into the fade, value is 0.5 and
                // both images get alpha 127.
                value = Mathf.Clamp01(runingTime / time);

                Color diffuseVec = new Color32(255, 255, 255, (byte)(255 * (1 - value)));
                startBg.color = diffuseVec;
                title.color = diffuseVec;
            }
            else
            {
                // Reached every frame once the fade is done, until the scene change takes effect.
                SceneManager.LoadScene("VideoScene");
            }
        }
        
    }
}
