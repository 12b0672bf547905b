/*
 * Bridges payments, rewarded video and exit to the Android activity through JNI. Each request
 * stores the caller's callback, and that callback is invoked when the matching result method
 * receives a numeric string. Start registers the static instance, so Instance is null until Start
 * has run. Each stored callback is replaced by the next request of its kind.
 */
using System;
using UnityEngine;

public class SDKManager : MonoBehaviour {
    
    System.Action<PayState> resultAction;
    System.Action<AdPlayState> resultAdAction;

    static SDKManager instance;
    public static SDKManager Instance { get { return instance; }}

	void Start () {
        // Survives scene loads so that result messages can still reach it.
        DontDestroyOnLoad(this);
        instance = this;
    }
    /// <summary>
    /// 购买道具
    /// </summary>
    /// <param name="commodity">购买的道具</param>
    /// <param name="action">购买商品以后的回调</param>
    public void Pay(Commodity commodity,System.Action<PayState> action) {
        resultAction = action;
        Debug.Log("*******************支付商品*************************");

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        // The price is sent as text, and the outcome arrives later through PayResult.
        jo.Call("Pay", commodity.CommodityName,commodity.CommoityPriec.ToString());
    }
    /// <summary>
    /// 支付回调
    /// </summary>
    /// <param name="result"></param>
    public void PayResult(string result) {
        if (!string.IsNullOrEmpty(result)){
            // Non-numeric text throws here, null or empty text is ignored, and codes other than 0
            // or 1 call nothing.
            int resultCode = Convert.ToInt32(result);
            Debug.Log("支付结果 ======>" + (PayState)resultCode);

            switch ((PayState)resultCode)
            {
                case PayState.PaySuccess:
                    if (resultAction != null) resultAction((PayState.PaySuccess));
                    break;
                case PayState.PayFail:
                    if (resultAction != null) resultAction(PayState.PayFail);
                    break;
            }
        }
    }
    //播放视频
    public void PlayAD(System.Action<AdPlayState> action)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The outcome arrives later through PlayVideoResult.
        jo.Call("PlayAD");
        resultAdAction = action;
    }

    public void PlayVideoResult(string result)
    {
        // Unlike PayResult, this throws on empty or non-numeric text instead of ignoring it.
        int state = int.Parse(result);
        Debug.Log("state========>"+result);
        switch ((AdPlayState)state)
        {
            case AdPlayState.Success:
                Debug.Log("播放视频成功");
                if (resultAdAction != null){
                    Debug.Log("播放视频成功，，，，，，，，，，，，，，，，，，，，，，");
                    resultAdAction((AdPlayState.Success));
                }
                break;
            case AdPlayState.Fail:
                Debug.Log("播放视频失败");
                if (resultAdAction != null)
                    resultAdAction((AdPlayState.Fail));
                break;
        }

    }
    public void Exit()
    {
        AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		// Application.Quit runs only when the native side answers through ExitResult.
		jo.Call("exit");
    }

    public void ExitResult()
    {
        // Has no effect inside the Unity editor.
        Application.Quit();
    }
}
