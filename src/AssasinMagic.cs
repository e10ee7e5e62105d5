/*
 * Runs a hidden multi-hit attack for unit. go() spawns a hide effect and moves the unit's
 * animation far off the field. Update then hits the next target every 300 to 400 ms, adding
 * shadow-hit and poison effects and dealing damage minus mresist. After the last target it waits
 * 550 ms and spawns a reappear effect, then waits 200 ms more, restores the animation, ends the
 * unit's turn and removes itself. setTargets must run before Update, because Update reads
 * _targets.
 */
using System;
using System.Json;
using System.Collections.Generic;
using UnityEngine;
using AssemblyCSharp;

public class AssasinMagic : MonoBehaviour
{
    private const int _attack_time = 300;

    private const int _comebaack_time = 550;

    private const int _show_time = 200;

    public int damage;

    private int wait_time;

    private List<Unit> _targets;

    private int index;

    public Vector3 oldpos;

    public Unit unit;

    private int _comeback_wait;

    private int _show_wait;

    private bool _wait_hide;

    private bool _wait_show;

    void Start()
    {
        this._wait_hide = false;

        this._comeback_wait = _comebaack_time;
        this._show_wait = _show_time;
        this._wait_show = false;
    }

    public void setTargets(List<Unit> targets)
    {
        this._targets = targets;
        this.index = 0;
        // Random.value lies in [0, 1], so the next hit comes 300 to 400 ms later.
        this.wait_time = _attack_time + (int)(UnityEngine.Random.value * 100);
    }

    public void go()
    {
        GameObject effect = Mainn.shared.addGameObject("Models/effects/eff_hide");
        effect.transform.localPosition = this.unit.avatar.transform.localPosition;

        oldpos = this.unit.avatar.anim.transform.localPosition;
        // oldpos holds the starting position so Update can put the animation back once the attack
        // ends.
        this.unit.avatar.anim.transform.localPosition = new Vector3(-500, 0, -500);
    }

    void Update()
    {
        // The phases run in order: hits, then _wait_hide, then _wait_show. During _wait_hide, 550
        // ms pass before the reappear effect. During _wait_show, 200 ms pass before the animation
        // is restored and the turn ends. While hiding, Update returns early so no hit runs.
        if (this._wait_hide)
        {
            this._comeback_wait = this._comeback_wait - Mainn.delta;
            if (this._comeback_wait <= 0)
            {
                GameObject effect = Mainn.shared.addGameObject("Models/effects/eff_hide");
                SpawnScript spawnscript = effect.GetComponentInChildren(typeof(SpawnScript)) as SpawnScript;
                spawnscript.sound = "steam_disapp";
                Vector3 v = this.oldpos;
                v.y = v.y + 0.25f;
                effect.transform.localPosition = v;

                this._wait_show = true;
                this._wait_hide = false;
            }

            return;
        }

        if (this._wait_show)
        {
            this._show_wait = this._show_wait - Mainn.delta;
            if (this._show_wait < 0)
            {
                this._wait_show = false;
                this.unit.avatar.anim.transform.localPosition = this.oldpos;
                this.unit.endTurn();
                Mainn.shared.removeGameObject(this.gameObject);

                return;
            }
        }

        this.wait_time = this.wait_time - Mainn.delta;
        if (this.wait_time < 0)
        {
            this.wait_time = _attack_time + (int)(UnityEngine.Random.value * 100);

            if (this.index < this._targets.Count)
            {
                Unit target = this._targets[this.index];

                GameObject effect = Mainn.shared.addGameObject("Models/effects/hit_shadowattack");
                Vector3 pos = target.avatar.transform.localPosition;
                pos.y = 0.3f;
                effect.transform.localPosition = pos;

                AssemblyCSharp.SoundManager.playSound3D((string)this.unit.jsondata["s_mhit"], pos);

                Enemy targetEnemy = target as Enemy;
                targetEnemy.onPoison = true;
                GameObject poisonEffect = Mainn.shared.addGameObject("models/effects/eff_poison");
                targetEnemy.poisonEffect = poisonEffect;
                targetEnemy.avatar.addChild(poisonEffect);

                // Damage is clamped at zero. For example, damage 40 against mresist 50 deals 0,
                // and against mresist 15 deals 25.
                int dmg = this.damage - targetEnemy.mresist < 0 ? 0 : this.damage - targetEnemy.mresist;

                // A killing hit adds to turnKills and, if sacrifice is positive, heals the unit by
                // that amount. The check runs before addDamage, so health is still the value
                // before the hit.
                if (dmg >= targetEnemy.health)
                {
                    this.unit.turnKills += 1;

                    if (this.unit.sacrifice > 0)
                    {
                        this.unit.addHealth(this.unit.sacrifice);
                    }
                }

                target.addDamage(dmg);
            }

            // index advances on every timer tick, and reaching Count starts the hide phase.
            this.index++;

            if (this.index >= this._targets.Count)
            {
                this._wait_hide = true;
            }
        }
    }
}
