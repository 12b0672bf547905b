/*
 * Placeholder that, on Start, replaces itself with one prop chosen from propList by a weighted
 * roll, placed at its own position, and then destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoodProps : MonoBehaviour {
    GameObject propos;
    GameManager _manager;

    public List<GameObject> propList = new List<GameObject>();
    public List<int> propProbability = new List<int>();
    public int maxNum;
    int _count;
	// Use this for initialization
	void Start () {
        _manager = GameManager.Instance();
        _count = propList.Count;
        RefreshContent();
	}
	
    public void RefreshContent()
    {
        if (propos != null)
        {
            Destroy(propos);
            propos = null;
        }

        int proNum = (int)_manager.GetRandomNum(maxNum);
        int index = _count;
        for(int i =0;i<_count;i++)
        {
            // propProbability holds rising thresholds matched to propList, and the first threshold
            // at or above the roll wins. Example: thresholds 30, 70 and 100 with a roll of 45
            // choose entry 1.
            if (proNum <= propProbability[i])
            {
                index = i;
                break;
            }
        }
        var specialDoor = Instantiate(propList[index]);
        specialDoor.transform.SetParent(this.transform.parent, false);
        specialDoor.transform.position = this.transform.position;

        Destroy(this.gameObject);
    }
}
