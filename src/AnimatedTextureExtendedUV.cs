/*
 * Animates a sprite sheet by setting the material's texture offset and scale to one cell per
 * frame. Update adds each frame's milliseconds to time, and each time a full 1000/fps period has
 * built up it moves frame by _step. The frame setter wraps, clamps or stops at the ends and writes
 * the UV offset. backAnim picks the step direction. Start shows frame 1, and OnEnable restarts
 * from frame 0 once Start has run.
 */
using System;
using UnityEngine;

public class AnimatedTextureExtendedUV : MonoBehaviour
{
    public int rowNumber;

    public int colNumber;

    public int colCount = 4;

    public int rowCount = 4;

    public int totalCells = 4;

    private int _last_index;

    public int fps = 10;

    private int time;

    private Vector2 offset;

    public bool stop;

    private int _step;

    public bool looped;

    private bool _backAnim;

    /// <summary>
    /// Setting backAnim also sets _step to -1 or 1, so Update moves the frame backward or forward.
    /// </summary>
    public bool backAnim
    {
        get 
        {
            return this._backAnim;
        }
        set 
        {
            this._backAnim = value;

            if (value)
            {
                this._step = -1;
            }else
            {
                this._step = 1;
            }
        }
    }

    private int _frame;

    /// <summary>
    /// Assigning the frame already shown returns early and leaves the material untouched.
    /// </summary>
    public int frame
    {
        get
        {
            return this._frame;
        }
        set
        {
            if (this._frame == value)
            {
                return;
            }

            this._frame = value;

            // Past the last cell: a backward animation clamps to the last cell, a one-shot stops on
            // the last cell, and a looped one wraps.
            if (this._frame >= this.totalCells)
            {
                if (this._backAnim)
                {
                    this._frame = this.totalCells - 1;
                }
                else 
                {
                    if (!this.looped)
                    {
                        this.stop = true;
                        this._frame = this.totalCells - 1;
                    }
                    else 
                    {
                        this._frame = this._frame - this.totalCells;
                    }
                }
            }

            // Below zero, a backward one-shot stops on cell 0 and a backward loop wraps: frame -1
            // with 4 cells becomes 3. A forward animation clamps to 0.
            if (this._frame < 0)
            {
                if (this._backAnim)
                {
                    if (!this.looped)
                    {
                        this.stop = true;
                        this._frame = 0;
                    }else
                    {
                        this._frame = this.totalCells + this._frame;
                    }
                }
                else
                {
                    this._frame = 0;
                }
            }

            // cellSize is (1/colCount, 1/rowCount). On a 4x4 sheet with colNumber and rowNumber 0, frame
            // 5 is column 1, row 1, with offset (0.25, 0.5).
            float sizeX = 1f / this.colCount;
            float sizeY = 1f / this.rowCount;

            Vector2 cellSize = new Vector2(sizeX, sizeY);

            int colI = this._frame % this.colCount;
            int rowI = this._frame / this.colCount;

            float offsetX = ((float)colI + (float)this.colNumber) * cellSize.x;
            float offsetY = 1.0f - cellSize.y - ((float)rowI + (float)this.rowNumber) * cellSize.y;

            Vector2 cellOffset = new Vector2(offsetX, offsetY);
            this.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", cellOffset);
            this.GetComponent<Renderer>().material.SetTextureScale("_MainTex", cellSize);
        }
    }

    private bool _inited;

    void Start()
    {
        if (!this._inited)
        {
            this._inited = true;
        }
        this.time = 0;

        this._step = 1;

        this.backAnim = false;

        // _frame starts at 0, so assigning 1 is a change and runs the setter. Assigning 0 would
        // return early and leave the material unset.
        this.frame = 1;
    }

    void OnEnable()
    {
        // _inited is set only in Start, so an OnEnable that runs before Start does nothing.
        if (this._inited)
        {
            this.stop = false;
            this.frame = 0;
        }
    }

    void Update()
    {
        if (this.stop)
        {
            return;
        }

        int elapsedTimeMilliSeconds = (int)Math.Round(UnityEngine.Time.deltaTime * 1000);

        this.time += elapsedTimeMilliSeconds;
        // This uses integer division: fps 10 gives 100 ms and fps 3 gives 333 ms. fps must be
        // above zero because it is the divisor.
        int remiderMilliSeconds = (1000 / this.fps);
        if (this.time >= remiderMilliSeconds)
        {
            // Subtracting the period keeps the leftover time. Only one step is taken per Update,
            // even if time holds several periods.
            this.time -= remiderMilliSeconds;
            this.frame += this._step;
        }
    }
}
