/*
 * Moves the bullet along z each frame by speed times Mainn.delta times 0.00001, holding y at 0.1.
 * With speed 200 and a delta of 16, it moves 0.032 per frame. Once z passes 5.04, the bullet is
 * cached.
 */
using UnityEngine;

public class PalBulletScript2 : MonoBehaviour
{
    public int speed;

    public bool bullet_enabled;

    void Start()
    {
        this.speed = 200;

        this.bullet_enabled = true;
    }

    void Update()
    {
        if (!this.bullet_enabled)
        {
            return;
        }

        Vector3 v = this.gameObject.transform.localPosition;
        v.z += (this.speed * Mainn.delta) * 0.00001f;
        v.y = 0.1f;

        this.gameObject.transform.localPosition = v;

        if (v.z > 5.04f)
        {
            Mainn.shared.AddToCache(this.gameObject);
        }
    }
}
