/*
 * Builds a player-side combat unit from game data looked up by a type id, then drives its
 * per-frame attack, cast and move updates on the shared grid `Battle.shared.battleField`, indexed
 * as [row, column]. `updateAttack` and `updateCast` count `atime` down by `Mainn.delta` and, once
 * it crosses zero, call `attackComplete` or `castComplete`. Those methods collect targets into the
 * inherited `_targets` list and pass them to `attackUnits` or `Battle.shared.UnitShoot`, or end
 * the turn. `clone` takes a detached snapshot of a troop and `copy` writes such a snapshot back
 * onto a live troop, rebuilding its avatar, lifebar and shields. `setPreItem` counts down
 * temporary item bonuses and removes each one when it expires.
 */
using UnityEngine;
using System;
using System.Json;
using System.Collections.Generic;
using AssemblyCSharp;

public class Troop : Unit{
	public bool inRotation;   // флаг, крутится ли бойцом персонаж в процессе боя
// blessings
	
	public const int healthItemPoints = 20;
	public const int damageItemPoints = 5;
	
	/// <summary>
	/// Bonus sizes for the big items; `setPreItem` takes 50 off `_max_health` or 10 off `a_points`
	/// when the matching big item runs out.
	/// </summary>
	public const int bigHealthItemPoints = 50;
	public const int bigDamageItemPoints = 10;
		
	/// <summary>
	/// Item durations, counted in calls to `setPreItem`; the live counters are the `cur...Length`
	/// fields, which are decremented there.
	/// </summary>
	public const int healthItemLength = 3;
	public const int damageItemLength = 3;
	
	public const int bigHealthItemLength = 4;
	public const int bigDamageItemLength = 4;
	public const int heroItemLength = 4;
// константы
	public const int PIKEMAN = 0;
	/// <summary>
	/// Base type ids 0..7 are matched against `_type` in `castComplete` and against `type` in
	/// `attackComplete`; NUN is 1 and HUNTRESS is 2.
	/// </summary>
	public const int HUNTRESS = 2;
	public const int NUN = 1;
	public const int WITCHER = 3;
	public const int DWARF = 4;
	public const int VALCIRIA = 5;
	public const int PALADIN = 6;
	public const int ASASIN = 7;
	
	/// <summary>
	/// Upgrade ids are base * 10 + level, except PIKEMAN, whose 0 * 10 + level would give 1..9 and
	/// clash with base ids such as NUN = 1 and HUNTRESS = 2, so it uses 101..109 instead.
	/// </summary>
	public const int PIKEMAN_UP1 = 101;
	public const int HUNTRESS_UP1 = 21;
	public const int NUN_UP1 = 11;
	public const int WITCHER_UP1 = 31;
	public const int DWARF_UP1 = 41;
	public const int VALCIRIA_UP1 = 51;
	public const int PALADIN_UP1 = 61;
	public const int ASASIN_UP1 = 71;
	
	public const int PIKEMAN_UP2 = 102;
	public const int HUNTRESS_UP2 = 22;
	public const int NUN_UP2 = 12;
	public const int WITCHER_UP2 = 32;
	public const int DWARF_UP2 = 42;
	public const int VALCIRIA_UP2 = 52;
	public const int PALADIN_UP2 = 62;
	public const int ASASIN_UP2 = 72;
	
	public const int PIKEMAN_UP3 = 103;
	public const int HUNTRESS_UP3 = 23;
	public const int NUN_UP3 = 13;
	public const int WITCHER_UP3 = 33;
	public const int DWARF_UP3 = 43;
	public const int VALCIRIA_UP3 = 53;
	public const int PALADIN_UP3 = 63;
	public const int ASASIN_UP3 = 73;
	
	public const int PIKEMAN_UP4 = 104;
	public const int HUNTRESS_UP4 = 24;
	public const int NUN_UP4 = 14;
	public const int WITCHER_UP4 = 34;
	public const int DWARF_UP4 = 44;
	public const int VALCIRIA_UP4 = 54;
	public const int PALADIN_UP4 = 64;
	public const int ASASIN_UP4 = 74;
	
	public const int PIKEMAN_UP5 = 105;
	public const int HUNTRESS_UP5 = 25;
	public const int NUN_UP5 = 15;
	public const int WITCHER_UP5 = 35;
	public const int DWARF_UP5 = 45;
	public const int VALCIRIA_UP5 = 55;
	public const int PALADIN_UP5 = 65;
	public const int ASASIN_UP5 = 75;
	
	public const int PIKEMAN_UP6 = 106;
	public const int HUNTRESS_UP6 = 26;
	public const int NUN_UP6 = 16;
	public const int WITCHER_UP6 = 36;
	public const int DWARF_UP6 = 46;
	public const int VALCIRIA_UP6 = 56;
	public const int PALADIN_UP6 = 66;
	public const int ASASIN_UP6 = 76;
	
	public const int PIKEMAN_UP7 = 107;
	public const int HUNTRESS_UP7 = 27;
	public const int NUN_UP7 = 17;
	public const int WITCHER_UP7 = 37;
	public const int DWARF_UP7 = 47;
	public const int VALCIRIA_UP7 = 57;
	public const int PALADIN_UP7 = 67;
	public const int ASASIN_UP7 = 77;
	
	public const int PIKEMAN_UP8 = 108;
	public const int HUNTRESS_UP8 = 28;
	public const int NUN_UP8 = 18;
	public const int WITCHER_UP8 = 38;
	public const int DWARF_UP8 = 48;
	public const int VALCIRIA_UP8 = 58;
	public const int PALADIN_UP8 = 68;
	public const int ASASIN_UP8 = 78;
	
	public const int PIKEMAN_UP9 = 109;
	public const int HUNTRESS_UP9 = 29;
	public const int NUN_UP9 = 19;
	public const int WITCHER_UP9 = 39;
	public const int DWARF_UP9 = 49;
	public const int VALCIRIA_UP9 = 59;
	public const int PALADIN_UP9 = 69;
	public const int ASASIN_UP9 = 79;
	
	/// <summary>
	/// Selector values for `upgrade`; any other value leaves the troop unchanged.
	/// </summary>
	public const int UP_HEALTH = 0;
	public const int UP_ATTACK = 1;
	public const int UP_MAGIC = 2;
// тип, относящий правила пополнения
	public int acost, mcost, hcost;
	/// <summary>
	/// These six values are read from the troop's JSON in `init` and are carried over by both
	/// `clone` and `copy`.
	/// </summary>
	public int asize, msize, hsize;
	/// <summary>
	/// Set to false in `init`; neither `clone` nor `copy` carries it over.
	/// </summary>
	public bool needMBubble;
	/// <summary>
	/// Looks up the data for `type` and initialises the base unit from it through `init`.
	/// </summary>
	public Troop(int type):base(){
		init(type);
	}
	
	/// <summary>
	/// Used only by `clone`. It skips `init`, so no game data is read here and `clone` fills in the
	/// fields itself.
	/// </summary>
	private Troop():base(){
	}
	
	public void init(int type){
		// `base.init` must run first: the lines after it use `_avatar` and `a_points`, which are
		// expected to be set up from the same JSON object.
		JsonObject jtroop = GameDataCeeper.getTroop(type);
		base.init(jtroop);
		
		this.acost = (int)jtroop["acost"];
		this.mcost = (int)jtroop["mcost"];
		this.hcost = (int)jtroop["hcost"];
		this.asize = (int)jtroop["asize"];
		this.msize = (int)jtroop["msize"];
		this.hsize = (int)jtroop["hsize"];
		this._avatar.transform.name += "_troop";
		this.onDamageItem = false;
		this.onHealthItem = false;
		// Records the attack value before any item bonus is applied.
		this.preItemAttack = a_points;
		this.needMBubble = false;
	}
	
	public Troop clone(){
		// Builds the snapshot with the private constructor, so no avatar is created for it; `copy`
		// makes a fresh avatar when the snapshot is written back.
		Troop newer = new Troop();
		newer.jsondata = this.jsondata;
		newer.clicable = this.clicable;
	// общие поля
		newer._health = this._health;
		newer._max_health = this._max_health;
		newer.a_points = this.a_points;
		newer.a_length = this.a_length;
		newer.a_type = this.a_type;
		newer._type = this._type;
		newer._a_time = this._a_time;
		newer._m_time = this._m_time;
		newer.missle = this.missle;
		newer._casttime = this._casttime;
		newer.magic_missle = this.magic_missle;
		newer.missle_speed = this.missle_speed;
		newer.anim_name = this.anim_name;
		// The snapshot gets its own lifebar, sized to the current maximum and showing the same
		// life and visibility.
		if (newer._lifebar == null){
			newer._lifebar = new NewLifeBar(max_health);
		}
		newer._lifebar.visible = this._lifebar.visible;
		newer._lifebar.setMaxLife(max_health);
		newer._lifebar.life = this._lifebar.life;
		newer.bf_position = new Vector2(this.bf_position.x, this.bf_position.y);
		newer.isDead = this.isDead;
		newer.name = this.name;
		newer.name = this.name;
		newer.description = this.description;
		newer.magicName = this.magicName;
		newer.magicPoint = this.magicPoint;
	// поля типа
		newer.acost = this.acost;
		newer.mcost = this.mcost;
		newer.hcost = this.hcost;
		newer.asize = this.asize;
		newer.msize = this.msize;
		newer.hsize = this.hsize;
	// new filds 08.07
		newer.onDamageItem = this.onDamageItem;
		newer.preItemAttack = this.preItemAttack;
		newer.inRotation = this.inRotation;
		newer.canMagic = this.canMagic;
		
		
		// Each copy gets a new magic bubble rather than sharing the source's.
		newer.mbubble = new magicBubble("ultaSprite");
		newer._premagic = this._premagic;
		
		newer._mresist = this._mresist;
		newer._aresist = this._aresist;
		newer._reheal = this._reheal;
		newer._getheal = this._getheal;
		newer._rage = this._rage;
		newer._triplet = this._triplet;
		newer._triplet_step = this._triplet_step;
		newer._revenge = this._revenge;
		newer._sacrifice = this._sacrifice;
		
		newer.turnKills = this.turnKills;
		// Shield objects are not duplicated; only their count is stored, and `copy` re-adds that
		// many shields.
		newer.cloneCountOfShields = this._shields.Count;
		
		return newer;
			
	}
	/// <summary>
	/// Restores a live troop from a snapshot made by `clone`. Scene objects are rebuilt instead of
	/// copied: the avatar, the animation helper, the lifebar cells, the premagic effect, the rage
	/// effect and the shields.
	/// </summary>
	public void copy(Troop troop){
		this.jsondata = troop.jsondata;
		this.clicable = troop.clicable;
		this._health = troop._health;
		this._max_health = troop._max_health;
		this.a_points = troop.a_points;
		this.a_length = troop.a_length;
		this.a_type = troop.a_type;
		this._type = troop._type;
		this._a_time = troop._a_time;
		this._m_time = troop._m_time;
		this.missle = troop.missle;
		this._casttime = troop._casttime;
		this.magic_missle = troop.magic_missle;
		this.missle_speed = troop.missle_speed;
		this.anim_name = troop.anim_name;
		// переинициализируем анимацию
		if (this._avatar != null){
			this._avatar.remove();	
		}
			
		this._avatar = Mainn.shared.addAnimationObject(anim_name);
		this._avatar.transform.name +="_troop";
		// The helper is fetched from the new avatar's animation object and initialised only when
		// that component is present.
		this._aHelper = (this._avatar.anim.GetComponent(typeof(AnimationHelper))) as AnimationHelper;
		if (this._aHelper != null){
			this._aHelper.init();
		}
		
		if (this._lifebar == null){
			this._lifebar = new NewLifeBar(troop.max_health);
		}
		this._lifebar.visible = troop._lifebar.visible;
		this._lifebar.setMaxLife(troop.max_health);
		this._lifebar.life = troop._lifebar.life;
		this._lifebar.updateCells();
		
		this.bf_position = new Vector2(troop.bf_position.x, troop.bf_position.y);
		this.isDead = troop.isDead;
		this.name = troop.name;
		this.name = troop.name;
		this.description = troop.description;
		this.magicName = troop.magicName;
		this.magicPoint = troop.magicPoint;
	// поля типа
		this.acost = troop.acost;
		this.mcost = troop.mcost;
		this.hcost = troop.hcost;
		this.asize = troop.asize;
		this.msize = troop.msize;
		this.hsize = troop.hsize;
		
		this._avatar.transform.name +="_troop";
	// new filds 08.07
		this.onDamageItem = troop.onDamageItem;
		this.preItemAttack = troop.preItemAttack;
		this.inRotation = troop.inRotation;
		this.canMagic = troop.canMagic;
		
		
		this.mbubble = new magicBubble("ultaSprite");
		
		// Premagic state is restored by restarting its effect through `premagicStart`, not by
		// assigning the flag.
		if (troop._premagic){
			this.premagicStart();
		}
		
		this._mresist = troop._mresist;
		this._aresist = troop._aresist;
		this._reheal = troop._reheal;
		this._getheal = troop._getheal;
		this._rage = troop._rage;
		this._triplet = troop._triplet;
		this._triplet_step = troop._triplet_step;
		this._revenge = troop._revenge;
		this._sacrifice = troop._sacrifice;
		
		// The rage effect is switched off first, then switched back on only when `_triplet_step`
		// is 2 and `triplet` is positive, so a restored troop never keeps a stale effect.
		this.enableRageEff(false);
		if (this._triplet_step == 2 && this.triplet > 0){
			this.enableRageEff(true);
		}
		
		// Health is set through the property after the lifebar has been rebuilt and resized to the
		// new maximum.
		this.health = troop._health;
		
		this.turnKills = troop.turnKills;
		// Current shields are removed and cleared, then rebuilt from the snapshot's count. For
		// example, 2 shields now and a stored count of 1 leaves exactly 1 shield.
		foreach (AnimationObject obj in this._shields){
			obj.remove();	
		}
		this._shields.Clear();
		for (int t = 0; t < troop.cloneCountOfShields; t ++ ){
			this.addShield();	
		}
	}
	
	/// <summary>
	/// Applies a permanent upgrade. For example, with `_max_health` 100, UP_HEALTH and size 10
	/// raise it to 110, resize the lifebar and refill health to 110. Attack and magic upgrades only
	/// add to their points.
	/// </summary>
	public void upgrade(int upType, int size){
		switch (upType){
			case Troop.UP_HEALTH:
				this._max_health += size;
				this._lifebar.setMaxLife(this._max_health);
				this.health = this._max_health;
				break;
			case Troop.UP_ATTACK:
				this.a_points += size;
				break;	
			case Troop.UP_MAGIC:
				this.magicPoint += size;
				break;	
		}
	}
	
	/// <summary>
	/// The attack animation starts only when it is not already playing and `needAtackAnim` finds
	/// something in range.
	/// </summary>
	public override void updateAttack(){
		if (this._avatar.last_anim != "attack" && needAtackAnim()){
			animateAttack();
		}
		
		// `atime` is set outside this method. When it is already zero or below, nothing fires;
		// otherwise `attackComplete` runs once, on the frame the timer crosses zero.
		if (this.atime > 0){
			this.atime -= Mainn.delta;
			if (this.atime <= 0){
				this.attackComplete();
			}
		}
		
	}
	/// <summary>
	/// Mirrors `updateAttack` for casts, but starts the cast animation without any range check.
	/// </summary>
	public override void updateCast (){
		if (this._avatar.last_anim != "cast"){
			// The premagic effect is stopped before the cast animation begins.
			if (this._premagic){
				this.premagicStop();	
			}
			animateCast();	
		}
		
		if (this.atime > 0){
			this.atime -= Mainn.delta;
			if (this.atime <= 0){
				this.castComplete();
			}
		}
		
	}
	
	public override void updateMove(){
		if (this._avatar.last_anim != "walk"){
			_avatar.playAnim("walk", false, true, 0.1f);
		}
		
	// моделируем срелочку к точке назначения
	// находим растояние точки
		
		Vector2 arrow = new Vector2(this.move_pos.x - this.position.x, this.move_pos.z - this.position.z);
		// Movement happens in the x/z plane. Each frame's step is `moveSpeed * Mainn.delta *
		// 0.001`; for example, speed 2 with delta 16 gives 0.032. When the remaining distance is
		// no more than one step, the unit snaps to `move_pos`, which keeps it from overshooting.
		if (arrow.magnitude <= moveSpeed * Mainn.delta * 0.001f){
			this.position = this.move_pos;
			// Shields follow the unit's position on both the arrival path and the stepping path.
			foreach (AnimationObject obj in _shields){
				obj.transform.localPosition = this.position;	
			}
			// These grid coordinates are used only in the log line below.
			Vector2 current = (Vector2)Unit.scenePosToBfPos(this.position);
			Vector2 target = (Vector2)Unit.scenePosToBfPos(this.move_pos);
			this.updateLifebarPos();
			this.updateMBubblePos();
			Vector3 rot = new Vector3(0,0,0);
			this.rotate(this.move_pos, rot);
			Loger.shared.addString(this.anim_name.ToUpper() + ": finish move to cell (" + target.x + ", " + target.y + "). avatar now on (" + current.x + ", " + current.y + ") and bf_pos=("+ this.bf_position.x +", " + this.bf_position.y + ")");
			// On arrival the unit switches to a looping stay animation, turns its trails on and
			// returns before the stepping code below runs.
			this.doStay();
			this._avatar.playAnim("stay", true, true, 0.35f);

			this.enableTrails();

			return;
		}
		
		// The normalised direction is scaled by the step length; height (y) stays unchanged.
		arrow.Normalize();
		
		
		Vector3 newPos = new Vector3(this.position.x + arrow.x * this.moveSpeed * Mainn.delta * 0.001f,
									this.position.y,
									this.position.z + arrow.y * this.moveSpeed * Mainn.delta * 0.001f);
		this.position = newPos;
		foreach (AnimationObject obj in _shields){
				obj.transform.localPosition = this.position;	
			}
		
		this.updateLifebarPos();
		this.updateMBubblePos();
		
		Vector3 rot2 = new Vector3(0,0,0);
		this.rotate(this.move_pos, rot2);
	}

	
	/// <summary>
	/// A dry run of the target scan in `attackComplete`. It returns true when the same rule would
	/// find at least one occupied cell, and it changes no state apart from logging.
	/// </summary>
	public bool needAtackAnim(){
		bool res = false;
		// cell координаты юнита в боевом массиве
		Loger.shared.addString(this.anim_name.ToUpper() + ": i check if i need attack from (" +this.bf_position.x +", " + this.bf_position.y  + ")");
		int px = (int)this.bf_position.x;
		int pz = (int)this.bf_position.y;
		
		
		// Scans row `px` from column pz + 1 to pz + a_length. For example, pz 1 and a_length 2
		// check columns 2 and 3. Any unit counts as a target here, without a type check.
		int right_bound = pz + this.a_length + 1;
		int left_bound = pz + 1;
		List<Unit> targets = new List<Unit>();
		Unit target = null;
		
		// SINGLE takes every occupied cell in range, FIRST takes the nearest occupied one, and
		// SMASH takes the nearest plus the cell directly behind it.
		switch (this.a_type){
			case AttackType.SINGLE:
				for (int i = left_bound; i < right_bound; i ++){
					target = Battle.shared.battleField[px,i];
					if (target != null){
						targets.Add(target);	
					}
				}
				break;
			case AttackType.FIRST:
				int j = left_bound;
				while (target == null && j < right_bound){
					target = Battle.shared.battleField[px,j];
					j ++;	
				}
				if (target!= null){
					targets.Add(target);	
				}
					
				break;
			
			case AttackType.SMASH:
				target = null;
				j = left_bound;
				while (target == null && j < right_bound){
					target = Battle.shared.battleField[px,j];
					j ++;	
				}
				if (target!= null){
					targets.Add(target);	
				}
		
				// `j` already points one past the first hit, so this reads the next column even
				// when that column lies beyond the attack range.
				if (target != null){
					target = Battle.shared.battleField[px, j];
					if (target != null){
						targets.Add(target);	
					}
				}
				
				
				break;	
		}
		
		if (targets.Count > 0){
			res = true;
			targets.Clear();	
		} 
		
		if (res)
			Loger.shared.addString(this.anim_name.ToUpper() + ": i need attack from (" + this.bf_position.x +", " + this.bf_position.y + ")");
		else
			Loger.shared.addString(this.anim_name.ToUpper() + ": i NOT need attack from (" + this.bf_position.x +", " + this.bf_position.y + ")");
				
		
		return res;
	}
	/// <summary>
	/// Resolves the attack once the timer ends: it returns the unit to standing, rebuilds
	/// `_targets` with the same range rules as `needAtackAnim`, and hits the targets with
	/// `a_points`.
	/// </summary>
	protected void attackComplete(){
		Loger.shared.addString(this.anim_name.ToUpper() + ": i attack from (" +this.bf_position.x +", " + this.bf_position.y  + ")");
		this.doStay();
		// cell координаты юнита в боевом массиве
		
		int px = (int)this.bf_position.x;
		int pz = (int)this.bf_position.y;
		
		
		int right_bound = pz + this.a_length + 1;
		int left_bound = pz + 1;
		
		int k = 0;
		
		
		this._targets = new List<Unit>();
		
		Unit target = null;
		switch (this.a_type){
			case AttackType.SINGLE:
				// Only ASASIN types are capped. ASASIN and ASASIN_UP1 hit 2 targets, UP2..UP6 hit
				// 3 and UP7..UP9 hit 7. For example, an ASASIN_UP2 with 5 occupied cells in range
				// hits the 3 nearest.
				int counter = 0;
				int max = 2;
				if (this.type == Troop.ASASIN || this.type == Troop.ASASIN_UP1){
					max = 2;	
				}
				if (this.type == Troop.ASASIN_UP2 || this.type == Troop.ASASIN_UP3 || this.type == Troop.ASASIN_UP4 || this.type == Troop.ASASIN_UP5 || this.type == Troop.ASASIN_UP6){
					max = 3;	
				}
				if (this.type == Troop.ASASIN_UP7 || this.type == Troop.ASASIN_UP8 || this.type == Troop.ASASIN_UP9){
					max = 7;
				}	
				for (k = left_bound; k < right_bound; k ++){
					target = Battle.shared.battleField[px,k];
					if (target != null){
						
						if (
							(this.type == Troop.ASASIN || 
							this.type == Troop.ASASIN_UP1 || 
							this.type == Troop.ASASIN_UP2 || 
							this.type == Troop.ASASIN_UP3 || 
							this.type == Troop.ASASIN_UP4 || 
							this.type == Troop.ASASIN_UP5 || 
							this.type == Troop.ASASIN_UP6 || 
							this.type == Troop.ASASIN_UP7 || 
							this.type == Troop.ASASIN_UP8 || 
							this.type == Troop.ASASIN_UP9) 
							&& counter >= max ){
							// Once the cap is reached, the remaining cells are skipped rather than
							// ending the loop.
							continue;
						}
						addTarget(target);
						counter ++;
						
					}
				}
				break;
			case AttackType.FIRST:
				k = left_bound;
				while (target == null && k < right_bound){
					target = Battle.shared.battleField[px,k];
					k ++;	
				}
					
				// The value passed here can be null when the range is empty.
				addTarget(target);
				break;
			
			case AttackType.SMASH:
				target = null;
				k = left_bound;
				while (target == null && k < right_bound){
					target = Battle.shared.battleField[px,k];
					k ++;	
				}
					
				addTarget(target);
		
				if (target != null){
					target = Battle.shared.battleField[px, k];
					addTarget(target);				
				}
				
				
				break;	
		}
		
		// This is the same call `magicAttack` makes, but with the last argument false.
		this.attackUnits(this._targets, this.a_points, false);
	}
	
	/// <summary>
	/// The three arguments are ignored; it forwards to the parameterless `attack`.
	/// </summary>
	protected void attack(int a_type, int points, int a_length){
		this.attack();
	}
	
	/// <summary>
	/// Resolves a finished cast. It hides the magic bubble, returns the unit to standing and
	/// chooses the spell by `_type`. Some branches end the turn themselves, while others hand off
	/// to `attackUnits`, `UnitShoot` or a spawned effect.
	/// </summary>
	public void castComplete(){
		this.mbubble.hide();
		// cell координаты юнита в боевом массиве
		int px = (int)this.bf_position.x;
		int pz = (int)this.bf_position.y;
		
		
		int right_bound = pz + this.a_length + 1;
		int left_bound = pz + 1;
		
		int k = 0;
		
		
		Loger.shared.addString(this.anim_name.ToUpper() + ": cast magic from pos (" + px + ", " + pz + ")");
		this._targets = new List<Unit>();
		
		this.doStay();
		switch (_type){
			case Troop.PIKEMAN:
			case Troop.PIKEMAN_UP1:
			case Troop.PIKEMAN_UP2:
			case Troop.PIKEMAN_UP3:
			case Troop.PIKEMAN_UP4:
			case Troop.PIKEMAN_UP5:
			case Troop.PIKEMAN_UP6:
			case Troop.PIKEMAN_UP7:
			case Troop.PIKEMAN_UP8:
			case Troop.PIKEMAN_UP9:
				// Magic strike on the nearest unit up to 5 columns ahead in the troop's own row.
				this.magicAttack(AttackType.FIRST, this.magicPoint, 5);
				break;
			case Troop.HUNTRESS:
			case Troop.HUNTRESS_UP1:
			case Troop.HUNTRESS_UP2:
			case Troop.HUNTRESS_UP3:
			case Troop.HUNTRESS_UP4:
			case Troop.HUNTRESS_UP5:
			case Troop.HUNTRESS_UP6:
			case Troop.HUNTRESS_UP7:
			case Troop.HUNTRESS_UP8:
			case Troop.HUNTRESS_UP9:
				// With no enemies at all, the turn ends at once and the method returns.
				if (Battle.shared.enemies.Count <= 0){
					endTurn();	
					return;
				}
				
				List<Enemy> enems = new List<Enemy>();
				// Volley covers enemy cells in columns 0..2 and rows 2..6 and sends one shot per
				// enemy that is not in a mob cast; shoots counts those in flight, and with none
				// sent the turn ends here.
				for (int j = 2; j < 7; j ++){
						for (int ii = 0; ii < 3; ii ++){
						Unit temp = Battle.shared.battleField[ii, j];
						if (temp as Enemy != null){
							Enemy enem = temp as Enemy;
							enems.Add(enem);	
						}
					}
				}
				
				
				if (enems.Count == 0){
					endTurn();	
				} else {
					
					
					for (int j = 0; j < enems.Count; j ++){
						if (!enems[j].inMobsCast){
							List<Unit> ts = new List<Unit>();
							Loger.shared.addString(this.anim_name.ToUpper() + ": i attack by magic " + enems[j].anim_name.ToUpper() + " on (" + enems[j].bf_position.x + ", " + enems[j].bf_position.y +")");
							ts.Add(enems[j]);
							// `shoots` is raised once for each shot sent, and each shot carries a
							// one-element target list.
							this.shoots ++;
							Battle.shared.UnitShoot(this, ts, this.magicPoint, true, true, true, false, false);
						}
					}
					if (this.shoots == 0){
						endTurn();
					}
					Loger.shared.addString(this.anim_name.ToUpper() + ": i send " + this.shoots + " shoots");
				}
				
				break;
			
			case Troop.NUN:
			case Troop.NUN_UP1:
				// NUN and NUN_UP1 heal the 2 most injured troops, and UP2/UP3 heal 3. All of these
				// end the turn straight away, with no projectile.
				int count = 2;
				this.healerMagic(count);
				endTurn();
				break;
			case Troop.NUN_UP2:
			case Troop.NUN_UP3:
				count = 3;
				this.healerMagic(count);
				endTurn();
				break;	
			case Troop.NUN_UP4:
			case Troop.NUN_UP5:
			case Troop.NUN_UP6:
			case Troop.NUN_UP7:
			case Troop.NUN_UP8:
			case Troop.NUN_UP9:
				// UP4 and above heal every troop by `magicPoint` and place a heal effect half a
				// unit above each one.
				foreach (Troop tr in Battle.shared.troops){
					tr.addHealth(this.magicPoint);
					Vector3 pos = tr.avatar.transform.localPosition;
					pos.y += .5f;
					GameObject eff = Mainn.shared.addGameObject("Models/effects/heal");
					eff.transform.localPosition = pos;
				}
				SoundManager.playSound((string)this.jsondata["s_mattack"]);
				endTurn();
				break;
				
			case Troop.DWARF:
			case Troop.DWARF_UP1:
			case Troop.DWARF_UP2:
			case Troop.DWARF_UP3:
			case Troop.DWARF_UP4:
			case Troop.DWARF_UP5:
			case Troop.DWARF_UP6:
			case Troop.DWARF_UP7:
			case Troop.DWARF_UP8:
			case Troop.DWARF_UP9:
				if (Battle.shared.enemies.Count <= 0){
					endTurn();	
					return;
				}
				// A random enemy is drawn again until one is found that is not in a mob cast; when
				// every enemy is casting, the turn ends instead.
				int r = -1;
				if (Battle.shared.enemies.Count > 1 && Battle.shared.enemies.Exists(e => !e.inMobsCast)){
					r = UnityEngine.Random.Range(0, Battle.shared.enemies.Count);
					// This loop always ends, because the `Exists` check above guarantees that at
					// least one enemy is not in a mob cast.
					while (Battle.shared.enemies[r].inMobsCast ){
						r = UnityEngine.Random.Range(0, Battle.shared.enemies.Count);
					}
				} else {
					if (Battle.shared.enemies[0].inMobsCast){
						endTurn();
						return;
					}
					r = 0;	
				}
				Loger.shared.addString(this.anim_name.ToUpper() + ": i attack by magic " + Battle.shared.enemies[r].anim_name.ToUpper() + " on (" + Battle.shared.enemies[r].bf_position.x + ", " + Battle.shared.enemies[r].bf_position.y +")");
				addTarget(Battle.shared.enemies[r]);
				this.shoots ++;
				// A single shot at the chosen enemy uses `_targets`, which `addTarget` filled just
				// above.
				Battle.shared.UnitShoot(this, _targets, this.magicPoint, true, true, true, false, false);
				break;
			
			case Troop.PALADIN:
			case Troop.PALADIN_UP1:
			case Troop.PALADIN_UP2:
			case Troop.PALADIN_UP3:
			case Troop.PALADIN_UP4:
			case Troop.PALADIN_UP5:
			case Troop.PALADIN_UP6:
			case Troop.PALADIN_UP7:
			case Troop.PALADIN_UP8:
			case Troop.PALADIN_UP9:
				List<Unit> units = new List<Unit>();
				
				// Paladin takes every Enemy in columns 2..6 of its own row that is not in a mob
				// cast and sends them together in one `UnitShoot` call. Its flag pattern differs
				// from the huntress and dwarf calls. With no targets, the turn ends.
				k = 2;
				
				while (k < 7){
					if (Battle.shared.battleField[px,k] != null){
						Enemy tg = Battle.shared.battleField[px,k] as Enemy;
						if (tg != null && !tg.inMobsCast){
							Loger.shared.addString(this.anim_name.ToUpper() + ": i attack by magic " + tg.anim_name.ToUpper() + " on (" + tg.bf_position.x + ", " + tg.bf_position.y +")");
							units.Add(tg);
						}
					}
					k ++;
				}
				
				if (units.Count > 0){
					this.shoots ++;
					Battle.shared.UnitShoot(this, units, this.magicPoint, true, false, true, true,  false);
				} else {
					endTurn();
				}
				
				return;
				
			case Troop.WITCHER:
			case Troop.WITCHER_UP1:
			case Troop.WITCHER_UP2:
			case Troop.WITCHER_UP3:
			case Troop.WITCHER_UP4:
			case Troop.WITCHER_UP5:
			case Troop.WITCHER_UP6:
			case Troop.WITCHER_UP7:
			case Troop.WITCHER_UP8:
			case Troop.WITCHER_UP9:
				
				// The loop runs once, for k = pz, so it reads only the cell at (px, pz) and places
				// a hit effect on the unit found there, if any.
				Unit T = null;
				k = pz;
				while (T == null && k < pz + 1){
					T = Battle.shared.battleField[px,k];
					k ++;	
				}
				
				if (T!= null){
					GameObject weff = Mainn.shared.addGameObject("Models/effects/effhit_huntercast");
					weff.gameObject.transform.localPosition = T.avatar.transform.localPosition;
				}
				
				// A length of 1 limits the strike to column pz + 1.
				this.magicAttack(AttackType.FIRST, this.magicPoint, 1);	
				return;
			case Troop.VALCIRIA:
			case Troop.VALCIRIA_UP1:
			case Troop.VALCIRIA_UP2:
			case Troop.VALCIRIA_UP3:
			case Troop.VALCIRIA_UP4:
			case Troop.VALCIRIA_UP5:
			case Troop.VALCIRIA_UP6:
			case Troop.VALCIRIA_UP7:
			case Troop.VALCIRIA_UP8:
			case Troop.VALCIRIA_UP9:
				
				// `magicChakram` fills `_targets` by chaining from enemy to enemy, starting
				// leftward; all of them are then hit with `magicPoint` in one call.
				bool goLeft = true;	
				this.magicChakram(px, pz, goLeft);
				this.attackUnits(this._targets, this.magicPoint, true);
				break;
			
			case Troop.ASASIN:
			case Troop.ASASIN_UP1:
			case Troop.ASASIN_UP2:
			case Troop.ASASIN_UP3:
			case Troop.ASASIN_UP4:
			case Troop.ASASIN_UP5:
			case Troop.ASASIN_UP6:
			case Troop.ASASIN_UP7:
			case Troop.ASASIN_UP8:
			case Troop.ASASIN_UP9:
				// The assassin cast allows up to 7 targets, independent of the type-based cap used
				// for normal attacks.
				int max = 7;
				this.asasinMagic(px, max);
				break;	
				
		}
		
	}
	
	/// <summary>
	/// Collects up to `maxTargets` Enemies that are not in a mob cast from columns 2..6 of row
	/// `px`. Since only five cells are scanned, a cap of 7 is never reached. The targets go to a
	/// spawned `AssasinMagic` component, which carries out the cast; with no targets the turn ends.
	/// </summary>
	private void asasinMagic(int px, int maxTargets){
		List<Unit> units = new List<Unit>();
		int k = 2;
		while (k < 7){
			if (Battle.shared.battleField[px,k] != null){
				Enemy tg = Battle.shared.battleField[px,k] as Enemy;
				if (tg != null && !tg.inMobsCast && units.Count < maxTargets){
					Loger.shared.addString(this.anim_name.ToUpper() + ": i attack by magic " + tg.anim_name.ToUpper() + " on (" + tg.bf_position.x + ", " + tg.bf_position.y +")");
					units.Add(tg);
				}
			}
			k ++;
		}
				
		if (units.Count > 0){
			GameObject obj = Mainn.shared.addGameObject("Models/assmagic");
			// The poison damage is stored on the battle before the effect starts, as well as on
			// the component.
			Battle.shared.poisonDamage = this.magicPoint;
			AssasinMagic am = (obj.GetComponent(typeof(AssasinMagic))) as AssasinMagic;
			am.unit = this;
			am.damage = this.magicPoint;
			am.setTargets(units);
			am.go();
		} else {
			endTurn();
		}
	}
	
	/// <summary>
	/// Heals the `count` troops with the lowest `health_per_cent`. Count is clamped to the number
	/// of troops, so with no troops the sound plays and nothing is healed.
	/// </summary>
	private void healerMagic(int count){
		if (count > Battle.shared.troops.Count){
			count = Battle.shared.troops.Count;
		}
		Troop [] tgs = new Troop[count];
		SoundManager.playSound((string)this.jsondata["s_mattack"]);
		List<Troop> tmp = new List<Troop>();
		for (int l = 0; l < Battle.shared.troops.Count; l ++){
			tmp.Add(Battle.shared.troops[l]);	
		}
		// Each pass picks the lowest ratio left in `tmp` (the earliest entry wins a tie), removes
		// it and stores it from the end of `tgs` backwards. For example, troops at 80%, 30% and
		// 50% with count 2 give tgs[1] = 30% and tgs[0] = 50%.
		while (count > 0){
			Troop less = tmp[0];
			for (int ff = 0; ff < tmp.Count; ff ++){
				if (tmp[ff].health_per_cent < less.health_per_cent && System.Array.IndexOf(tgs, tmp[ff]) < 0){
					less = tmp[ff];
				}
			}
			tmp.Remove(less);
			count --;
			tgs[count] = less;
		}
					
		for (int ff = 0; ff < tgs.Length; ff ++){
			tgs[ff].addHealth(this.magicPoint);
			Vector3 pos = tgs[ff].avatar.transform.localPosition;
			pos.y += .5f;
			GameObject eff = Mainn.shared.addGameObject("Models/effects/heal");
			eff.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Runs one of the three attack shapes with magic values. `a_length` and `a_points` are swapped
	/// for the magic values while the targets are chosen and hit, then restored.
	/// </summary>
	private void magicAttack(int m_type, int m_points, int m_length){
		int oLength = this.a_length;
		int oPoints = this.a_points;
		// The range uses `m_length`. For example, pz 0 with m_length 5 scans columns 1..5.
		this.a_length = m_length;
		this.a_points = m_points;	
		// cell координаты юнита в боевом массиве
		int px = (int)this.bf_position.x;
		int pz = (int)this.bf_position.y;
		
		
		int right_bound = pz + this.a_length + 1;
		int left_bound = pz + 1;
		this._targets = new List<Unit>();
		Unit target = null;
		int k = 0;
		switch (m_type){
			case AttackType.SINGLE:
				k = left_bound;
				while (k < right_bound){
					target = Battle.shared.battleField[px,k];
					Loger.shared.addString(this.anim_name.ToUpper() + ": i attack by magic " + target.anim_name.ToUpper() + " on (" + target.bf_position.x + ", " + target.bf_position.y +")");
					addTarget(target);
					k ++;	
				}
				break;
			case AttackType.FIRST:
				k = left_bound;
				while (target == null && k < right_bound){
					target = Battle.shared.battleField[px,k];
					k ++;	
				}
				if (target != null){
					Loger.shared.addString(this.anim_name.ToUpper() + ": i attack by magic " + target.anim_name.ToUpper() + " on (" + target.bf_position.x + ", " + target.bf_position.y +")");	
					addTarget(target);
				}
			break;	
			case AttackType.SMASH:
				target = null;
				k = left_bound;
				while (target == null && k < right_bound){
					target = Battle.shared.battleField[px,k];
					k ++;	
				}
					
				Loger.shared.addString(this.anim_name.ToUpper() + ": i attack by magic " + target.anim_name.ToUpper() + " on (" + target.bf_position.x + ", " + target.bf_position.y +")");	
				addTarget(target);
		
				if (target != null){
					target = Battle.shared.battleField[px, k];
					Loger.shared.addString(this.anim_name.ToUpper() + ": i attack by magic " + target.anim_name.ToUpper() + " on (" + target.bf_position.x + ", " + target.bf_position.y +")");
					addTarget(target);				
				}
			break;	
		}
		// `attackUnits` runs before the restore, so anything it reads from `a_points` sees
		// `m_points`.
		this.attackUnits(this._targets, m_points, true);						
	
		
		this.a_length = oLength;
		this.a_points = oPoints;
	}
	
	/// <summary>
	/// Called once per step of item duration. Each active item counter drops by one, and when it
	/// reaches zero the bonus is taken back. For example, a counter of 3 removes 20 max health on
	/// the third call. `_max_health` changes also resize the lifebar.
	/// </summary>
	public void setPreItem(){
		if (this.onHealthItem){
			this.curHealthItemLength --;
			if (this.curHealthItemLength <= 0){
				this._max_health -= Troop.healthItemPoints;
				this._lifebar.setMaxLife(this._max_health);
				this.onHealthItem = false;
			}
		}
		
		if (this.onDamageItem){
			this.curDamageItemLength --;
			if (this.curDamageItemLength <= 0){
				this.a_points -= Troop.damageItemPoints;
				this.onDamageItem = false;
			}
		}
		
		if (this.onBigHealthItem){
			this.curBigHealthItemLength --;
			if (this.curBigHealthItemLength <= 0){
				this._max_health -= Troop.bigHealthItemPoints;
				this._lifebar.setMaxLife(this._max_health);
				this.onBigHealthItem = false;
			}
		}
		
		if (this.onBigDamageItem){
			this.curBigDamageItemLength --;
			if (this.curBigDamageItemLength <= 0){
				this.a_points -= Troop.bigDamageItemPoints;
				this.onBigDamageItem = false;
			}
		}
		
		// The hero item grants abilities rather than points, so when it expires TRIPLET and
		// FLYTRIPLET are removed.
		if (this.onHeroItem){
			this.curHeroItemLength--;
			if (this.curHeroItemLength <= 0){
				this.removeAbility(Ability.TRIPLET);	
				this.removeAbility(Ability.FLYTRIPLET);	
				this.onHeroItem = false;
			}
		}
	}
	
	/// <summary>
	/// Collects the chakram path into `_targets`. It first finds the nearest occupied cell past
	/// column `pz` in row `px` (columns run up to 7). It then looks for an Enemy in that same
	/// column in the rows above and below, adds it, and recurses from that enemy with the direction
	/// flipped.
	/// </summary>
	private void magicChakram(int px, int pz, bool goLeft){
		
		Loger.shared.addString(this.anim_name.ToUpper() + ": i throw magic chackram from (" +this.bf_position.x +", " + this.bf_position.y +")");
		int columns = 8;
		int startZ = pz;
		bool goRight = !goLeft;
		
		Unit T = null;
		
		int i = startZ;
			
		// The column only increases, and each recursion starts past the column just hit, so the
		// chain is at most 8 columns deep.
		while (T == null && i < columns){
			i = i + 1;
			if (i < columns){
				T = Battle.shared.battleField[px,i];
			}
		}
		
		// The unit found is cast to Enemy and added only if it is not in a mob cast.
		if (T != null){
			Enemy eT = T as Enemy;
			if (!eT.inMobsCast){
				Loger.shared.addString(this.anim_name.ToUpper() + ": i attack by magic " + eT.anim_name.ToUpper() + " on (" + eT.bf_position.x + ", " + eT.bf_position.y +")");
				addTarget(T);	
			}
			Unit TL = null;
			Unit TR = null;
			
			int j = px;
			
			// TL scans rows below `px` down to 0, and TR scans rows above it up to 2. Only units
			// whose exact type is Enemy are accepted, so subclasses are skipped.
			while (TL == null && j > 0){
				j = j - 1;
				T = Battle.shared.battleField[j,i];
				if (T != null && T.GetType() == typeof(Enemy)){
					TL = T;
				}
			}
			j = px;
			while (TR == null && j < 3){
				j = j + 1;
				if (j < 3){
					T = Battle.shared.battleField[j,i];
				}
				if (T != null && T.GetType() == typeof(Enemy)){
					TR = T;
				}	
			}
			
			// When both sides have an enemy, `goLeft` decides, and the recursion passes the
			// opposite flag. For example, from (1,0) with enemies at (1,3), (0,3) and (2,3), going
			// left adds (0,3) and then continues rightward from (0,3).
			if (TL != null && TR != null){
				if (goLeft){
					addTarget(TL);
					this.magicChakram((int)TL.bf_position.x, (int)TL.bf_position.y, false);	
				} else {
						addTarget(TR);
						this.magicChakram((int)TR.bf_position.x, (int)TR.bf_position.y, true);
				}
			} else if (TL != null){
				addTarget(TL);
				this.magicChakram((int)TL.bf_position.x, (int)TL.bf_position.y, false);	
			} else if (TR != null){
				addTarget(TR);
				this.magicChakram((int)TR.bf_position.x, (int)TR.bf_position.y, true);
			}
		}	
	}
	
}
