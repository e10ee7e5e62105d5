/*
 * Times out an effect object. elapsed counts down by Mainn.delta unless the object is paused. At
 * zero or below, the object is deactivated if auto_disable is set; otherwise it is handed to
 * Mainn.shared.AddToCache. The first Start stores the initial elapsed and pause values so each
 * later OnEnable can restore them when the object is reused.
 */
using AssemblyCSharp;
using UnityEngine;

public class AutoRemoveEffect : MonoBehaviour
{
    public bool auto_disable;

    public bool pause;

    public int elapsed;

    public int _time;

    private int _default_time;

    private bool _default_pause;

    private bool _inited;

    public AnimationObject animationObject;

    void Start()
    {
        if (!this._inited)
        {
            this._inited = true;
            this._default_time = this.elapsed;
            this._default_pause = this.pause;
        }

        this._time = this.elapsed;
    }

    void OnEnable()
    {
        if (this._time > 0)
        {
            this.elapsed = this._time;
        }

        // Once Start has run, the stored defaults override the value just copied from _time.
        if (this._inited)
        {
            this.elapsed = this._default_time;
            this.pause = this._default_pause;
        }
    }

    void Update()
    {
        if (this.pause)
        {
            return;
        }

        if (this.elapsed > 0)
        {
            this.elapsed = this.elapsed - Mainn.delta;

            if (this.elapsed <= 0)
            {
                if (this.auto_disable)
                {
                    this.gameObject.SetActive(false);
                }else
                {
                    Mainn.shared.AddToCache(this.gameObject);
                }
            }
        }
    }
}
