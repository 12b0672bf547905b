/*
 * Holds static callbacks for rewarded-ad events that share one result listener and a reward flag.
 * Most callbacks only log, while closing an ad can report a result and then asks for the next
 * video.
 */
using UnityEngine;
using System;

public static class Admob
{
    static Action<AdsManager.PlayResult> currentListener;
    static bool isReceiveReward;

    public static void Init()
    {
        
    }

    static void RequestRewardedVideo()
    {
       
    }

    static void OnAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("===== on ad loaded");
    }

    static void OnAdOpening(object sender, EventArgs args)
    {
        Debug.Log("===== on ad opening");
    }

    static void OnAdStarted(object sender, EventArgs args)
    {
        Debug.Log("===== on ad started");
    }

    static void OnAdClosed(object sender, EventArgs args)
    {
        Debug.Log("===== on ad closed");
        // Closing without the reward flag set counts as a skip, and currentListener must be
        // non-null here or the call throws.
        if (!isReceiveReward)
        {
            currentListener(AdsManager.PlayResult.Skipped);
        }
        RequestRewardedVideo();
    }

    static void OnAdLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("===== on ad leaving application");
    }

    
}
