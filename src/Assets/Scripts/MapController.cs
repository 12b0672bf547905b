/*
 * Scrolls a 100-mission level map using only two background pages of 10 missions each. As the
 * content scrolls, a page that leaves the visible area is jumped two page widths to the other side
 * of its partner and renumbered, so the pair keeps showing neighbouring pages. initPageIndex and
 * lastDirection carry the page numbering between RefreshBg calls. RefreshMap resets them, together
 * with the page positions, each time the map is enabled. OnEnable also sets GameManager.isFromMap,
 * which HomeUI reads on its next Start to reopen level choice.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 挂载在ChooseRoleUI预制体下的脚本
/// </summary>
public class MapController : MonoBehaviour
{
    public static MapController Instance { get; private set; }

    public GameObject chooseLevelBg01, chooseLevelBg02;
    public RectTransform content;
    public Sprite normalOpen;
    public Sprite normalClose;
    public Sprite bossOpen;
    public Sprite bossClose;
    public GameObject tip;
    public Image tipBtn;
    public Text tipMessage;

    //总共的关卡数
    private int totleMession = 100;
    private RectTransform Bg01Rect;
    private RectTransform Bg02Rect;

    private LevelBgController Bg01Ctrl; 
    private LevelBgController Bg02Ctrl;

    //地图左右边界
    private float mapLeft;
    private float mapRight;

    //方向标识
    private bool lastDirection;

    //初始页码
    private int initPageIndex;

    //用作记录运动距离的参考点
    private Vector3 startPosition;
    //用作判断滚动边界的参考点
    private Vector3 initPosition;

    private GameManager _manager;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        _manager = MonoSingleton<GameManager>.Instance();
        Bg01Rect = chooseLevelBg01.GetComponent<RectTransform>();
        Bg02Rect = chooseLevelBg02.GetComponent<RectTransform>();

        Bg01Ctrl = chooseLevelBg01.GetComponent<LevelBgController>();
        Bg02Ctrl = chooseLevelBg02.GetComponent<LevelBgController>();

        // These are the visible map edges in world space, taken once from this object's rect;
        // RefreshBg compares the pages against them.
        mapLeft = transform.TransformPoint(GetComponent<RectTransform>().rect.min).x;
        mapRight = transform.TransformPoint(GetComponent<RectTransform>().rect.max).x;

        MonoSingleton<GameManager>.Instance().SetImageSprite(tipBtn, "Image_00050", true);
        tipMessage.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00028");
    }


    private void OnEnable()
    {
        _manager.isFromMap = true;
        RefreshMap();
    }


    public void ShowAndHideTip()
    {
        tip.SetActive(!tip.activeSelf);
    }

    /// <summary>
    /// 刷新地图
    /// </summary>
    private void RefreshMap()
    {
        content.anchoredPosition = new Vector2(0, content.anchoredPosition.y);
        // Content is sized for totleMession / 10 pages, which is 10 page widths for 100 missions,
        // so the scroll rect covers the full map although only two pages exist.
        content.offsetMax = new Vector2(Bg01Rect.rect.width * (totleMession / 10), content.offsetMax.y);

        Bg01Rect.anchoredPosition = new Vector2(0, Bg01Rect.anchoredPosition.y);
        Bg02Rect.anchoredPosition = new Vector2(Bg02Rect.rect.width, Bg02Rect.anchoredPosition.y);


        Bg01Ctrl.RefreshLevelBg(1);
        Bg02Ctrl.RefreshLevelBg(2);
        // 2 is the page last placed ahead. With lastDirection false, the next forward recycle adds
        // 1 and the next backward one subtracts 2.
        initPageIndex = 2;
        
        startPosition = GetMinToWorldPos();
        initPosition = GetMinToWorldPos();

        lastDirection = false;
    }

    public void ScrollCallback(Vector2 data)
    {
        //记录位置//如果滚动距离足够，判断需不需要切换
        Vector3 currentPosition = GetMinToWorldPos();
        var distance = currentPosition.x - startPosition.x;
        // Acts only once the content has moved left of where it started, so no page is recycled
        // while the map sits at or before its first page.
        if (Mathf.Abs(distance) > 0 && currentPosition.x < initPosition.x)
        {
            bool direction = distance < 0;
            RefreshBg(Bg01Rect, Bg01Ctrl, direction);
            RefreshBg(Bg02Rect, Bg02Ctrl, direction);
            startPosition = currentPosition;
        }

    }

    /// <summary>
    /// 刷新坐标类
    /// </summary>
    private void RefreshBg(RectTransform rect, LevelBgController ctrl, bool isLeft)
    {
        float left = rect.transform.TransformPoint(rect.rect.min).x;
        float right = rect.transform.TransformPoint(rect.rect.max).x;

        if (left > mapRight && !isLeft)
        {
            // After a forward move, initPageIndex names the page ahead, so the page placed behind
            // is two lower. After a backward move it already names the page behind, so the new one
            // is one lower. For example, with pages 2 and 3 shown and an index of 3, page 3 leaves
            // on the right, the index becomes 1, and that page is moved left and renumbered 1.
            if (!lastDirection)
            {
                initPageIndex -= 2;
            }
            else
            {
                initPageIndex--;
            }
            if (initPageIndex < 1)
            {
                // An index of 0 means the first page is already in place, so nothing moves. An
                // index of -1 is clamped to 1, and the page is still moved and numbered 1.
                if (initPageIndex == 0)
                {
                    initPageIndex = 1;
                    return;
                }
                if (initPageIndex == -1)
                {
                    initPageIndex = 1;
                }
            }

            lastDirection = true;
            rect.anchoredPosition -= new Vector2(2 * rect.rect.width, 0);
            ctrl.RefreshLevelBg(initPageIndex);
        }

        if (right < mapLeft)
        {
            if (isLeft)
            {
                if (lastDirection)
                {
                    initPageIndex += 2;
                }
                else
                {
                    initPageIndex++;
                }
                // No page is placed beyond the last one: the index is clamped to 10 for 100
                // missions and the page stays where it is.
                if (initPageIndex > totleMession / 10)
                {
                    initPageIndex = totleMession / 10;
                    return;
                }

                lastDirection = false;
                rect.anchoredPosition += new Vector2(2 * rect.rect.width, 0);
                ctrl.RefreshLevelBg(initPageIndex);
            }
        }
    }

    public void StartGame(int index)
    {
        _manager.levelIndex = index;
        transform.Find("ChooseRoleInMap").gameObject.SetActive(true);
    }

    private Vector3 GetMinToWorldPos()
    {
        return content.transform.TransformPoint(content.rect.min);
    }
}
