/*
 * Makes the attached Image flash fully opaque on DoHarm, then fade linearly to transparent over
 * hurtTime seconds; Awake hides it first. With hurtTime 0.3, alpha is 0.5 at 0.15 s after a hit.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 受伤闪屏效果：角色受伤时"Hurt"图片闪一下后淡出
/// </summary>
public class DoHurt : MonoBehaviour
{
    public float hurtTime = 0.3f;
    private float _currentTime;
    private Image _image;

    void Awake()
    {
        _image = GetComponent<Image>();
        SetAlpha(0);
    }

    public void DoHarm()
    {
        _currentTime = hurtTime;
        SetAlpha(1);
    }

    void Update()
    {
        if (_currentTime > 0)
        {
            _currentTime -= Time.deltaTime;
            SetAlpha(Mathf.Clamp01(_currentTime / hurtTime));
        }
    }

    private void SetAlpha(float alpha)
    {
        if (_image == null) return;
        Color color = _image.color;
        color.a = alpha;
        _image.color = color;
    }
}
