/*
 * Runs a callback about every five seconds from a component added at runtime by CutDown, keeping
 * one static reference so DestroyAdsRefres can remove the most recent one.
 */
using System;
using UnityEngine;


public class RefreshAds : MonoBehaviour {

    private float time = 5;
    private System.Action action;
    static RefreshAds ads;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // The action fires on the frame after the timer reaches zero, and resetting to exactly 5
        // drops the overshoot.
        if(time>0)
        {
            time -= Time.deltaTime;
        }
        else
        {
            Debug.Log("*********************每隔5秒刷新*********************");
            if (action != null)
                action();
            time = 5;
        }
    }

    static void CutDown(GameObject g,System.Action fiveSecAction)
    {
        RefreshAds refreshAds = g.AddComponent<RefreshAds>();
        refreshAds.action = fiveSecAction;
        ads = refreshAds;
    }
    static void DestroyAdsRefres()
    {
        Debug.Log("销毁 RefreshAds");
        GameObject.Destroy(ads);
        ads.action = null;
        ads = null;
    }
}
