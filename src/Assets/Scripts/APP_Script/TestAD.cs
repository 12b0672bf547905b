/*
 * Debug screen with test hooks. PayTest buys a test commodity and adds 1000 coin on success. The
 * left and right buttons record taps and reveal an object when they form one specific sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestAD : MonoBehaviour {
    public GameObject objects;
    public Button left;
    public Button right;
    public Text text;

    private List<string> list = new List<string>();
    // Use this for initialization
    void Start () {
        left.onClick.AddListener(LeftBtn);
        right.onClick.AddListener(RithBtn);
    }

    public void GoogleAD()
    {
    }
    public void UnityAD()
    {
    }
   
    public void PayTest()
    {
         SDKManager.Instance.Pay(new Commodity("test", 1000,0.01f), (state) =>
         {
             switch (state)
             {
                 case PayState.PaySuccess:
                     text.text = "支付成功";
                     UserManager.instance.coin += 1000;
                     break;
                 case PayState.PayFail:
                     text.text = "支付失败";
                     break;
             }
         });
    }
    
	public void LeftBtn()
    {
        list.Add("L");
        string str = string.Empty;
        for (int i = 0; i < list.Count; i++)
        {
            str +=  list[i];
        }
        // The tap list is never cleared and only a left tap checks it, so this matches only when
        // the first eleven taps form the pattern.
        if(str == "LLLRRRLLLRL")
        {
            objects.SetActive(true);
        }
        Debug.Log(str);
    }
    public void RithBtn()
    {
        list.Add("R");
    }
}
