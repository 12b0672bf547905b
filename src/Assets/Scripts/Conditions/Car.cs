/*
 * Car entity that damages the role on contact, is wrecked by invincible roles and by transport
 * objects, and can show damage stages. A normal role hit either leaves a broken prop behind or,
 * with enableBlow, spins the car away using DOTween. DoHurt swaps in damaged sprites as hit points
 * fall and, at zero, destroys the car and reports to its creator through DoDestory.
 */
using UnityEngine;
using DG.Tweening;

public class Car : BaseEntity {
    public bool autoChangeImage;
    BoxCollider2D _topTrigger;

    string spriteName;
    public bool enableBroken;
    int brokenNum;

    public AudioClip deadMusicEffect;
    public Vector3 moveAway = new Vector3(15.19f, 6.2f, 0);

    public override void OnEnter()
    {
        base.OnEnter();
        // The base sprite name is cached here because DoHurt builds the damaged-sprite resource
        // paths from it.
        if (enableBroken)
        {
            render = transform.GetComponent<SpriteRenderer>();
            spriteName = render.sprite.name;
        }
    }

    public override void Init()
    {
        base.Init();
        // Requires a child named CarTop that carries a BoxCollider2D.
        _topTrigger = transform.Find("CarTop").GetComponent<BoxCollider2D>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag(Common.Tags.Border) && other.gameObject.name.Equals("Left"))
        {
            DoDestory();
        }
        else if (other.gameObject.CompareTag(Common.Tags.RoleBoddy))
        {
            var role = other.gameObject.GetComponent<RoleController>();
            if (role == null)
            {
                // CarTop is switched to a trigger only when the contact came from a child of the
                // role.
                role = other.transform.parent.GetComponent<RoleController>();
                _topTrigger.isTrigger = true;
            }
            if (role.isInvincible)
            {
                // Twice the full Hp is dealt, which is enough to drop any current health at or
                // below Hp to zero or less.
                DoHurt(Hp * 2);
            }
            else
            {
                this.isColliderRight = true;
                role.DoHurt(this.damage);
                if (autoDestory)
                {
                    // autoDestory leaves a PropBroken entity at the car's position under
                    // BackGround/Road; the car itself is not destroyed here.
                    var render = MonoSingleton<GameManager>.Instance().ProduceEntity(Common.EntityType.PropBroken);
                    render.transform.SetParent(GameObject.Find("BackGround/Road").transform,false);
                    render.transform.position = this.transform.position;
                }
                else if (enableBlow)
                {
                    // Four half-second turns alternate between 180 and 360 degrees. A two-second
                    // move to moveAway and a nine-second shrink start at the same moment, so the
                    // car keeps shrinking after it arrives.
                    var seqFrame = DOTween.Sequence();
                    seqFrame.Append(this.transform.DORotate(new Vector3(0, 0, 180), 0.5f)).Append(this.transform.DORotate(new Vector3(0, 0, 360), 0.5f)).Append(this.transform.DORotate(new Vector3(0, 0, 180), 0.5f)).Append(this.transform.DORotate(new Vector3(0, 0, 360), 0.5f));
                    seqFrame.Insert(0, this.transform.DOMove(moveAway, 2));
                    seqFrame.Insert(0, this.transform.DOScale(Vector3.zero, 9));
                }
            }
        }
        else if (other.CompareTag(Common.Tags.Transport))
        {
            var monster = other.gameObject.GetComponent<BaseEntity>();
            if(monster.enableHurt)
                monster.DoHurt(this.damage);
            this.DoHurt(Hp * 2);
        }
    }

    public override void DoHurt(float damage,bool isShow = true)
    {
        base.DoHurt(damage, isShow);
        // Example with Hp 90: a hit that leaves 50 shows _b0 and sets brokenNum to 1, a later hit
        // that leaves 20 shows _b1, and reaching 0 spawns PropBroken and destroys the car. A first
        // hit straight down to 20 still shows _b0, and _b1 appears only on the next hit.
        if (enableBroken)
        {
            if (curHp <= 0)
            {
                var carBroken = MonoSingleton<GameManager>.Instance().ProduceEntity(Common.EntityType.PropBroken);
                carBroken.transform.SetParent(GameObject.Find("BackGround/Road").transform, false);
                carBroken.transform.position = this.transform.position;
                DoDestory();
            }
            else if (brokenNum == 1 && curHp <= Hp / 3)
            {
                var obj = Resources.Load("Prefabs/Sprites/" + spriteName + "_b1") as GameObject;
                render.sprite = obj.GetComponent<SpriteRenderer>().sprite;
            }
            else if (brokenNum == 0 && curHp <= Hp * 2 / 3)
            {
                var obj = Resources.Load("Prefabs/Sprites/" + spriteName + "_b0") as GameObject;
                render.sprite = obj.GetComponent<SpriteRenderer>().sprite;
                brokenNum++;
            }
        }
    }

    public void DoDestory()
    {
        if (deadMusicEffect != null)
        {
            AudioManager.Instance().PlayEffect(deadMusicEffect, 1);
        }

        if (monstorCreator != null)
        {
            // The second argument is true only when curHp is exactly zero.
            monstorCreator.MonsterDoDestory(false, curHp == 0);
        }

        Destroy(this.transform.gameObject);
    }

}
