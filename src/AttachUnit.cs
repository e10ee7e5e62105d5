using System;
using AssemblyCSharp;
using UnityEngine;

public class AttachUnit : MonoBehaviour
{
    public int remove_time;

    public bool start_turn;

    public int elapsed;

    public Unit unit;

    public Vector2 unit_bfpos;

    void Start()
    {
    }

    void Update()
    {
        // Two separate timers run here. elapsed moves the unit to unit_bfpos with its trails off.
        if (this.elapsed > 0)
        {
            this.elapsed -= Mainn.delta;

            if (this.elapsed <= 0)
            {
                AssemblyCSharp.Loger.shared.addString(this.unit.anim_name.ToUpper() + ":start move by AttachUnit" + " to (" + this.unit_bfpos.x + ", " + this.unit_bfpos.y + ") from (" + this.unit.bf_position.x + ", " + this.unit.bf_position.y + ")");
                this.unit.disableTrails();
                this.unit.moveToCell(this.unit_bfpos, true);
            }
        }

        // remove_time turns the trails back on and removes this object. If start_turn is set, it
        // then starts the next turn. It waits while the help window stops the battle.
        if (this.remove_time > 0 && !HelpWindow.shared.opened)
        {
            this.remove_time -= Mainn.delta;

            if (this.remove_time <= 0)
            {
                this.unit.enableTrails();
                Mainn.shared.removeGameObject(this.gameObject);

                if (this.start_turn)
                {
                    AssemblyCSharp.Loger.shared.addString("GAME:start new turn by AttachUnit");
                    Battle.shared.turn();
                }
            }
        }
    }
}
