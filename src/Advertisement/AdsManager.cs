using UnityEngine;
using System;

#if UNITY_EDITOR
#elif UNITY_IOS
#endif

public class AdsManager
{
    public enum Vendor
    {
        Unity,
        Admob,
    }

    public enum PlayResult
    {
        Success,
        NoReady,
        Skipped,
        Failed
    }

    static AdsManager _instance;
    Vendor[] VendorList = { Vendor.Admob,Vendor.Unity };

    AdsManager()
    {
    }

    public static AdsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdsManager();
                Admob.Init();
            }
            return _instance;
        }
    }

    public void PlayAds(System.Action<PlayResult> callback)
    {
        SDKManager.Instance.PlayAD(state =>
        {
            switch (state)
            {
                case AdPlayState.Fail:
                    callback(PlayResult.Failed);
                    break;
                case AdPlayState.Success:
                    callback(PlayResult.Success);
                    break;
            }
        });
    }

    public bool IsAvailable()
    {
        return true;
    }
}
