/*
 * Spawns a bullet_pal object at this object's position and enables its PalBulletScript2. This
 * happens once in Start and again on each later OnEnable, which first resets this object to the
 * origin. The bullet spawned from OnEnable is kept in palbullet2. On the next Update it is snapped
 * to this object's position and then released.
 */
using UnityEngine;

public class PalBulletScript1 : MonoBehaviour
{
    private GameObject palbullet2;

    private bool inited;

    void Start()
    {
        if (!this.inited)
        {
            this.inited = true;
        }

        GameObject bullet = Mainn.shared.addGameObject("models/bullet_pal");
        bullet.transform.localPosition = this.gameObject.transform.localPosition;

        PalBulletScript2 bulletscript = bullet.GetComponent<PalBulletScript2>();
        bulletscript.enabled = true;
    }

    void OnEnable()
    {
        if (this.inited)
        {
            this.gameObject.transform.localPosition = new Vector3(0, 0, 0);

            this.palbullet2 = Mainn.shared.addGameObject("models/bullet_pal");
            this.palbullet2.transform.localPosition = this.gameObject.transform.localPosition;

            PalBulletScript2 bulletscript = this.palbullet2.GetComponent<PalBulletScript2>();
            bulletscript.enabled = true;
        }
    }

    void Update()
    {
        if (this.palbullet2 != null)
        {
            this.palbullet2.transform.localPosition = this.transform.localPosition;

            this.palbullet2 = null;
        }
    }
}
