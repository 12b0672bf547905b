/*
 * Turret controlled by the player. While the left mouse button is held it aims at the cursor
 * within -30 to 60 degrees and calls gun.DoFire each frame; the gun's own cooldown limits how
 * often it fires.
 */
using UnityEngine;

public class Tank : BaseEntity
{
    private Vector3 startPoint;

    public Gun gun;

    private float totalReloadTime;

    private float currentReloadTime;

    bool isFire = false;

    public override void OnEnter()
    {
        base.OnEnter();
        // Aiming is measured against this screen point, taken once on entry.
        startPoint = Camera.main.WorldToScreenPoint(transform.position);
        startPoint.z = 0;
        Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAAAAA");
        totalReloadTime = gun.totalReloadTime;
    }

    public override void GameRefresh(float dt)
    {
        if (manager.IsGameOn)
        {
            if (Input.GetMouseButtonUp(0))
            {
                // Releasing the button takes priority over pressing it in the same frame.
                isFire = false;
            }
            else if (Input.GetMouseButtonDown(0))
            {
                    isFire = true;
                    currentReloadTime = 0;
            }
            if (isFire)
            {
                Vector3 mousePos = Input.mousePosition;
                // Aims only when the cursor is to the right, which keeps the divisor positive.
                // Example: 100 right and 100 up gives 45°; 100 right and 200 up gives 63.4°,
                // clamped to 60.
                if (mousePos.x > startPoint.x)
                {
                    float angle = 180 / Mathf.PI * Mathf.Atan((mousePos.y - startPoint.y) / (mousePos.x - startPoint.x));
                    if (angle > 0)
                    {
                        angle = Mathf.Clamp(angle, 0, 60);
                    }
                    else if (angle < 0)
                    {
                        angle = Mathf.Clamp(angle, -30, 0);
                    }
                    transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
                }
                // Fires whether or not the aim was updated.
                gun.DoFire();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {

    }
}
