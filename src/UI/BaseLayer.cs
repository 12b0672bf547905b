/*
 * Base panel that routes Unity callbacks into overridable hooks. Awake calls OnDataInitialize,
 * Start calls OnViewInit, which refreshes the view, and OnDestroy calls OnViewExit.
 */
using UnityEngine;

/// <summary>
/// 窗体基类
/// </summary>
public class BaseLayer : MonoBehaviour, EventReceiver.IEventReceiver
{
    private bool _isDestory = false;

    private void Awake()
    {
        OnDataInitialize();
    }

    private void Start()
    {
        OnViewInit();
    }
    public virtual void OnViewRefresh()
    {

    }

    public virtual void OnViewExit()
    {
        // The flag makes event cleanup run once, whether OnViewExit is called directly or later
        // from OnDestroy.
        if (_isDestory == false)
        {
            _isDestory = true;
            EventDispatcher.CleanSelfEventHanler(this);
        }
    }

    private void OnDestroy()
    {
        OnViewExit();
    }

    //数据的初始化 只有窗体实例化时才会做一次 比如：配表数据初始化
    public virtual void OnDataInitialize()
    {
        // Subclasses that override this need to call the base method, or manager is never set.
        manager = MonoSingleton<GameManager>.Instance();
    }

    //显示面板时做的初始化
    public virtual void OnViewInit()
    {
        OnViewRefresh();
    }

    protected GameManager manager;

}
