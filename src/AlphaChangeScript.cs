/*
 * Fades a renderer's material in and then out. Alpha starts at 0 and rises by one per second while
 * lifetime, counted down in milliseconds, stays at zero or above. Once lifetime drops below zero,
 * alpha falls back to 0. setTime sets lifetime to the given time minus endtime.
 */
using UnityEngine;

public class AlphaChangeScript : MonoBehaviour
{
    private Color _color;

    public int endtime;

    public int lifetime;

    private Material _material;

    private Renderer _renderer;

    private bool incAlpha;

    void Start()
    {
        this.incAlpha = true;
        this._renderer = this.GetComponent(typeof(Renderer)) as Renderer;
        // The shared material is edited, so every renderer that uses this material fades with it.
        this._material = this._renderer.sharedMaterial;

        this._color = this._material.color;
        this._color.a = 0;
        this._material.color = this._color;
    }

    void Update()
    {
        this.lifetime = this.lifetime - (int)(UnityEngine.Time.deltaTime * 1000);

        if (this.lifetime < 0)
        {
            this.incAlpha = false;
        }

        if (this.incAlpha)
        {
            if (this._color.a < 1)
            {
                this._color.a += 1.0f * UnityEngine.Time.deltaTime;
                this._material.color = this._color;
            }
        }
        else 
        {
            if (this._color.a > 0)
            {
                this._color.a -= 1.0f * UnityEngine.Time.deltaTime;
                this._material.color = this._color;
            }
        }
    }

    public void setTime(int time)
    {
        this.lifetime = time - this.endtime;
    }
}
