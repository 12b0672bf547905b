/*
 * Spawns gift objects. TouchGift gives one gun gift or, if no gun type is set, one tool gift,
 * chosen by the serialized enums. RandomGift is a coroutine that keeps spawning random gun gifts
 * while the game is on. The first instance to run Start becomes Instance, and later instances
 * leave it unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftCreater : MonoBehaviour {
    public GameObject[] gunGifts;
    public GameObject[] toolGifts;

    public int randomGift = 12;

    public GiftGunType gunType = GiftGunType.none;
    public GiftToolType toolType = GiftToolType.none;

    public static GiftCreater Instance
    {
        get;
        private set;
    }

    private void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// roletouch 获取奖励
    /// </summary>
    public void TouchGift()
    {
        if (gunType == GiftGunType.none && toolType == GiftToolType.none)
            return;
        
        if (gunType != GiftGunType.none)
        {
            int index = -1;
            if (gunType == GiftGunType.Random)
            {
                // Random gun picks run from 1 to gunGifts.Length - 1 because the int overload of
                // Range excludes its upper bound, so entry 0 is never picked at random; a random
                // tool may be any entry.
                index = Random.Range(1, gunGifts.Length);
            }
            else
            {
                // A fixed choice uses the enum value as the array index; for example, IonGun gives
                // index 2.
                index = (int)gunType;
            }
            GunGift(index);
        }
        else if (toolType != GiftToolType.none)
        {
            int index = -1;
            if (toolType == GiftToolType.Random)
            {
                index = Random.Range(0, toolGifts.Length);
            }
            else
            {
                index = (int)toolType;
            }
            ToolGift(index);
        }
    }

    /// <summary>
    /// </summary>
    /// <param name="index"></param>
    void ToolGift(int index)
    {
        var gift = GameObject.Instantiate(toolGifts[index]);
        gift.transform.SetParent(this.transform.parent,false);
        gift.transform.position = this.transform.position;
    }

    public IEnumerator RandomGift()
    {
        while (GameManager.Instance().IsGameOn)
        {
            var index = Random.Range(1, gunGifts.Length);
            GunGift(index);
            // Spawns one gun gift and then waits 16.8 seconds; IsGameOn is rechecked only after
            // each wait.
            yield return new WaitForSeconds(16.8f);
        }
        StopAllCoroutines();
    }

    void GunGift(int index)
    {
        var gift = GameObject.Instantiate(gunGifts[index]);
        // The gift keeps the prefab's own position rather than the creator's position.
        var tempPos = gift.transform.position;
        gift.transform.SetParent(null, false);
        gift.transform.position = tempPos;

        var box = gift.GetComponent<Box>();
        if (box)
        {
            // Stores the index plus one; Box.DoDead subtracts one again before choosing the
            // weapon.
            box.gunIndex = index + 1;
        }

    }

    public enum GiftGunType
    {
        none = -2,
        Random = -1,
        PhotosphereGun = 0,
        ProjectileGun = 1,
        IonGun = 2,
        ScatterGun = 3,
        PropGun = 4,
    }

    public enum GiftToolType
    {
        none = -2,
        Random = -1,
        Invincible = 0,
        Magnet = 1,
        GoldX2 = 2,
        Blood = 3,
    }
}
