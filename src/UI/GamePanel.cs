/*
 * Sets localized sprites on the game screen's level header and nine combo images when the panel
 * starts, taking each sprite from GameManager by key.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 游戏界面
/// </summary>
public class GamePanel : MonoBehaviour
{
    public Image levelHead;
    public Image combo;
    public Image combo0;
    public Image combo1;
    public Image combo2;
    public Image combo3;
    public Image combo4;
    public Image combo5;
    public Image combo6;
    public Image combo7;
    
    
    void Start()
    {
        GameManager instance = MonoSingleton<GameManager>.Instance();
        instance.SetImageSprite(levelHead, "Image_00027");
        // The keys run in order from Image_00029 for combo to Image_00037 for combo7.
        instance.SetImageSprite(combo, "Image_00029");
        instance.SetImageSprite(combo0, "Image_00030");
        instance.SetImageSprite(combo1, "Image_00031");
        instance.SetImageSprite(combo2, "Image_00032");
        instance.SetImageSprite(combo3, "Image_00033");
        instance.SetImageSprite(combo4, "Image_00034");
        instance.SetImageSprite(combo5, "Image_00035");
        instance.SetImageSprite(combo6, "Image_00036");
        instance.SetImageSprite(combo7, "Image_00037");
    }


}
