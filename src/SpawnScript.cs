/*
 * Places a unit on the battlefield with a spawn effect. Start plays sound, or steam_disapp if
 * sound is null or empty. setUnit hides the avatar below the scene, registers the unit at its
 * field cell and places the effect above that cell. After 250 of Mainn.delta, the unit moves into
 * the cell. After 2000, the script clears the unit's spawnscript link and destroys itself as a
 * component.
 */
using System;
using AssemblyCSharp;
using UnityEngine;

public class SpawnScript : MonoBehaviour
{
    private Unit _unit;

    public int _elapsed;

    private Vector2 _bf_pos;

    private int _time;

    public string sound;

    void Start()
    {
        this._time = 2000;

        if (this.sound == null || this.sound.Length < 1)
        {
            SoundManager.playSound("steam_disapp");
        }else
        {
            SoundManager.playSound(this.sound);
        }
    }

    public void setUnit(Unit unit, Vector3 pos)
    {
        this._unit = unit;
        // The cast drops z, leaving x and y as the field cell; setFieldPos truncates them to ints.
        this._bf_pos = (Vector2)pos;
        this._elapsed = 250;

        this._unit.avatar.transform.localPosition = new Vector3(0, -10, 0);

        Battle.shared.setFieldPos(this._unit, (int)this._bf_pos.x, (int)this._bf_pos.y);
        Vector3 battlepos = Unit.bfPosToScenePos(pos);
        battlepos.y = 0.5f;
        this.gameObject.transform.localPosition = battlepos;

        this._unit.spawnscript = this.gameObject;
    }

    void Update()
    {
        if (this._elapsed > 0)
        {
            this._elapsed -= Mainn.delta;

            if (this._elapsed <= 0)
            {
                AssemblyCSharp.Loger.shared.addString(this._unit.anim_name.ToUpper() + ": start move by SpawnScript to (" + this._bf_pos.x + ", " + this._bf_pos.y + ")");
                this._unit.moveToCell(this._bf_pos, true);
            }
        }

        this._time = this._time - Mainn.delta;

        if (this._time <= 0)
        {
            this._unit.spawnscript = null;
            Destroy(this);
        }
    }
}
