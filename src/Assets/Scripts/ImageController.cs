/*
 * Lazily created singleton that loads a sprite from Resources at Images/<language>/<id>, where the
 * language part is the LanguageID enum member's name.
 */
using UnityEngine;

/// <summary>
/// 多语言图片, 读取 Resources/Images/语言/id
/// </summary>
public class ImageController
{
    private static ImageController _instance;

    public static ImageController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ImageController();
            }
            return _instance;
        }
    }

    private ImageController()
    { }

    /// <summary>
    /// 没有该图片时返回 null
    /// </summary>
    public Sprite GetSpriteResource(LanguageID lang, string id)
    {
        return Resources.Load<Sprite>("Images/" + lang + "/" + id);
    }
}
