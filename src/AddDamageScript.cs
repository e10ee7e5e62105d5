/*
 * Counts elapsed down by Mainn.delta each frame. When it reaches zero or below, it applies dmg to
 * each target that is not dead and ends the owner's turn. Nothing happens while elapsed is zero or
 * below.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddDamageScript : MonoBehaviour
{
    public Unit owner;

    public int elapsed;

    public int dmg;

    public List<Unit> targets;

    void Start()
    {
    }

    void Update()
    {
        if (elapsed > 0)
        {
            elapsed -= Mainn.delta;

            if (elapsed <= 0)
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    if (!targets[i].isDead)
                    {
                        targets[i].addDamage(dmg);
                    }
                }

                owner.endTurn();
            }
        }
    }
}
