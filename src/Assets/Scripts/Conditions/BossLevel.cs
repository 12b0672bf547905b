/*
 * Shows the game's gameHardDegree as digit objects loaded from Resources, one object per digit,
 * each reparented beside an anchor in fontPos and moved onto that anchor.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossLevel : MonoBehaviour {
    public List<Transform> fontPos;
	// Use this for initialization
	void Start () {
       int level= GameManager.Instance().gameHardDegree;
        // Three digits use slots 0 to 2, two digits use slots 3 and 4, and one digit uses slot 1.
        // For example, 123 fills slots 0 to 2, 45 fills slots 3 and 4, and 7 sits in slot 1, so
        // fontPos needs at least five entries.
        if (level / 100 > 0)
        {
            var num1 = GetNum(level / 100);
            num1.transform.SetParent(fontPos[0].parent,false);
            num1.transform.position = fontPos[0].position;

            var num2 = GetNum((level%100) / 10);
            num2.transform.SetParent(fontPos[1].parent, false);
            num2.transform.position = fontPos[1].position;

            var num3 = GetNum(level %10);
            num3.transform.SetParent(fontPos[2].parent, false);
            num3.transform.position = fontPos[2].position;
        }
        else if(level/10>0)
        {
            var num1 = GetNum(level/ 10);
            num1.transform.SetParent(fontPos[3].parent, false);
            num1.transform.position = fontPos[3].position;

            var num2 = GetNum(level % 10);
            num2.transform.SetParent(fontPos[4].parent, false);
            num2.transform.position = fontPos[4].position;
        }
        else
        {
            var num1 = GetNum(level);
            num1.transform.SetParent(fontPos[1].parent, false);
            num1.transform.position = fontPos[1].position;
        }
    }

    /// <summary>
    /// Loads the prefab whose name ends in the digit and returns a new instance; it has no parent
    /// until the caller sets one.
    /// </summary>
    public GameObject GetNum(int num)
    {
        var obj = Resources.Load("Prefabs/InteractionItems/Diamond/Diamond_" + num) as GameObject;
        return GameObject.Instantiate(obj);
    }
}
