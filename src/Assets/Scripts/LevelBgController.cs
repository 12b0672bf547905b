/*
 * Numbers mission slots per page: slot i of page p shows mission (p-1)*10+i+1, so page 2 starts at
 * 11.
 */
using UnityEngine;
using UnityEngine.UI;
public class LevelBgController : MonoBehaviour
{
    public MissionInfo[] missionArray;
    public void RefreshLevelBg(int pageIndex)
    {
        for (int i = 0; i < missionArray.Length; i++)
        {
            missionArray[i].RefreshMissionInfo((pageIndex - 1) * 10 + (i + 1));
        }
    }
}
