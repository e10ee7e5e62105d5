/*
 * Plays the named Animator state once, after a delay. Nothing counts down until setTime enables
 * the script with lifetime set to time minus endtime. Lifetime then drops by each frame's
 * milliseconds, and at zero or below anim is played and the script goes idle.
 */
using UnityEngine;

public class AnimAutoPlay : MonoBehaviour
{
    private bool _enabled;

    private Animator _animator;

    private bool _complete;

    public int lifetime;

    public int endtime;

    public string anim;

    void Start()
    {
        this._animator = this.GetComponent(typeof(Animator)) as Animator;
        this._complete = false;
    }

    void Update()
    {
        if (!this._enabled)
        {
            return;
        }

        if (this._complete)
        {
            return;
        }

        this.lifetime = this.lifetime - (int)(UnityEngine.Time.deltaTime * 1000);
        if (this.lifetime <= 0)
        {
            this._complete = true;
            this._animator.Play(this.anim);
        }
    }

    public void setTime(int time)
    {
        this._enabled = true;
        this.lifetime = time - this.endtime;
    }
}
