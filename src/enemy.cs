/*
 * An enemy unit on the battle grid. init loads stats for a type from game data, sets per-type
 * magic timing and, for BOSS, swaps in a boss lifebar. clone copies state into a new instance
 * without calling init, while copy pushes a saved state into a live unit and rebuilds its avatar,
 * lifebar and effects. Each frame updateMove, updateAttack or updateCast advances an animation and
 * a timer. When the move target or the timer's end is reached, the unit stays, and attackComplete
 * or castComplete applies the effect to cells at lower y in its column or to whole unit lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Json;
using AssemblyCSharp;

public class Enemy : Unit
{
	/// <summary>
	/// Type ids compared against _type: the shamans and BUG2 get delayed magic in init and their
	/// own branch in castComplete, and BOSS gets a boss lifebar and a summon cast.
	/// </summary>
	public const int SHAMAN_TROLL				= 7;
	public const int SHAMAN_HEAL				= 5;
	public const int SHAMAN_KING				= 10;
	public const int BOSS						= 13;
	public const int BUG						= 16;
	public const int BUG2						= 17;
	private int _attack;
	public int myTurn;
	public Vector2			nextPos;
	private bool _inMove;
	

	public Enemy (int type) : base ()
	{
		init (type);
	}
	
	private Enemy () : base ()
	{}
	
	/// <summary>
	/// Setting true starts the looping walk animation, while false only clears the flag; clone and
	/// copy write _inMove directly, so they start no animation.
	/// </summary>
	public bool inMove
	{
		get{return _inMove;}
		set{
			_inMove = value;
			if (value == true)
			{
				_avatar.playAnim("walk", false, true, 0.1f);
			}
		}
	}	
	
	public void init (int type)
	{
		JsonObject dt = GameDataCeeper.getEnemy(type);
		base.init (dt);
		
		// The lifebar already added to the GUI root is removed before the BossLifeBar is added, so
		// only one bar stays on screen.
		if (type == BOSS)
		{
			GUIManager.root.removeChild(_lifebar);
			_lifebar = new BossLifeBar(max_health);
			_lifebar.setMaxLife (health);
			_lifebar.life = health;
			GUIManager.root.addChild (_lifebar, false);
		}	
		
		_speed = (int)dt["speed"];
		canMagic = false;
		myTurn = 0;
		magicDelay = 1;
		
		// BUG2 also matches here and is overridden just below. Traced: SHAMAN_HEAL gives myTurn 2
		// and magicDelay 4, BUG2 gives 3 and 5, and any other type keeps 0 and 1.
		if (_type == SHAMAN_KING || _type == SHAMAN_TROLL || _type == SHAMAN_HEAL || _type == BUG2)
		{
			myTurn = 2;
			magicDelay = 4;
		}
		
		if (_type == BUG2)
		{
			myTurn = 3;
			magicDelay = 5;
		}
		
		inStun = false;
		inRage = false;
		inMobsCast = false;
		old_angle = avatar.rotationY;
	}
	
	
	/// <summary>
	/// Uses the private constructor, so init and its data lookup are skipped, then copies each
	/// field one by one; reference fields such as jsondata are shared with the source.
	/// </summary>
	public Enemy clone ()
	{
		Enemy nEnemy = new Enemy();
		
		nEnemy.jsondata			= jsondata;
		nEnemy.clicable			= clicable;
		nEnemy._health			= _health;
		nEnemy._max_health		= _max_health;
		nEnemy.a_points			= a_points;
		nEnemy.a_length			= a_length;
		nEnemy.a_type			= a_type;
		nEnemy._type			= _type;
		nEnemy._a_time			= _a_time;
		nEnemy._m_time			= _m_time;
		nEnemy.missle			= missle;
		nEnemy._casttime		= _casttime;
		nEnemy.magicPoint		= magicPoint;
		nEnemy.magic_missle		= magic_missle;
		nEnemy.missle_speed		= missle_speed;
		nEnemy.anim_name		= anim_name;
		// If the new instance has no lifebar, a NewLifeBar is made; its visibility, maximum and
		// current life are then taken from the source's bar.
		if (nEnemy._lifebar == null)
		{
			nEnemy._lifebar = new NewLifeBar(max_health);
		}
		nEnemy._lifebar.visible		= _lifebar.visible;
		nEnemy._lifebar.setMaxLife	(max_health);
		nEnemy._lifebar.life		= _lifebar.life;
		nEnemy.bf_position		= new Vector2 (bf_position.x, bf_position.y);
		nEnemy.isDead			= isDead;
		nEnemy._speed			= _speed;
		nEnemy._moveSpeed		= _moveSpeed;
		nEnemy._attack			= _attack;
		nEnemy.myTurn			= myTurn;
		nEnemy.poisonTurn		= poisonTurn;
		nEnemy.poisonEffect		= poisonEffect;
		nEnemy.magicDelay		= magicDelay;

		nEnemy.inMobsCast		= inMobsCast;
		nEnemy.inStun			= inStun;
		nEnemy.inRage			= inRage;
		nEnemy.onPoison			= onPoison;
		nEnemy.nextPos			= nextPos;
		nEnemy._inMove			= _inMove;
		nEnemy.canMagic			= canMagic;
		nEnemy.name				= name;
		
		nEnemy._premagic = _premagic;
		
		nEnemy._mresist = _mresist;
		nEnemy._aresist = _aresist;
		nEnemy._reheal = _reheal;
		nEnemy._getheal = _getheal;
		nEnemy._rage = _rage;
		nEnemy._triplet = _triplet;
		nEnemy._triplet_step = _triplet_step;
		nEnemy._revenge = _revenge;
		nEnemy._sacrifice = _sacrifice;
		
		nEnemy.turnKills = turnKills;
		
		return nEnemy;
	}
	
	/// <summary>
	/// Copies state into this live unit and rebuilds the avatar, lifebar and effects from the
	/// source. The boss check below reads type after _type has been copied, so it uses the
	/// source's type.
	/// </summary>
	public void copy (Enemy enemy)
	{
		jsondata			= enemy.jsondata;
		clicable			= enemy.clicable;
		_health				= enemy._health;
		_max_health			= enemy._max_health;
		a_points			= enemy.a_points;
		a_length			= enemy.a_length;
		a_type				= enemy.a_type;
		_type				= enemy._type;
		_a_time				= enemy._a_time;
		_m_time				= enemy._m_time;
		missle				= enemy.missle;
		_casttime			= enemy._casttime;
		magicPoint			= enemy.magicPoint;
		magic_missle		= enemy.magic_missle;
		missle_speed		= enemy.missle_speed;
		anim_name			= enemy.anim_name;
		// The old avatar is removed before a new one is built from the copied anim_name, so the
		// live unit shows the source's model.
		if (_avatar != null)
		{
			_avatar.remove ();
		}
		_avatar = Mainn.shared.addAnimationObject (anim_name);
		// The AnimationHelper component is optional; init runs only when the new avatar has one.
		_aHelper = _avatar.anim.GetComponent(typeof(AnimationHelper)) as AnimationHelper;
		if (_aHelper != null)
		{
			_aHelper.init();
		}
		
		if (_lifebar == null)
		{
			_lifebar = new NewLifeBar(enemy.max_health);
		}
		_lifebar.visible	= enemy._lifebar.visible;
		_lifebar.setMaxLife	(enemy.max_health);
		_lifebar.life		= enemy._lifebar.life;
		
		if (type == BOSS)
		{
			
			GUIManager.root.removeChild(_lifebar);
			_lifebar = new BossLifeBar(max_health);
			_lifebar.setMaxLife (max_health);
			_lifebar.life = health;
			GUIManager.root.addChild (_lifebar, false);
		}
		
		bf_position			= enemy.bf_position;
		// The scene position is rebuilt from the copied grid cell so the new avatar stands on that
		// cell.
		position			= bfPosToScenePos (bf_position);
		isDead				= enemy.isDead;
		_speed				= enemy._speed;
		_moveSpeed			= enemy._moveSpeed;
		_attack				= enemy._attack;
		myTurn				= enemy.myTurn;
		poisonTurn			= enemy.poisonTurn;
		poisonEffect		= enemy.poisonEffect;
		magicDelay			= enemy.magicDelay;
		
		inMobsCast			= enemy.inMobsCast;
		inStun				= enemy.inStun;
		inRage				= enemy.inRage;
		// The rage effect is attached to the freshly built avatar, since the previous avatar was
		// removed above.
		if (inRage)
		{
			rageEff = Mainn.shared.addGameObject("models/buffs/rage");
			avatar.addChild(rageEff);
		}
		onPoison			= enemy.onPoison;
		nextPos				= enemy.nextPos;
		_inMove				= enemy._inMove;
		canMagic			= enemy.canMagic;
		name				= enemy.name;
		
		
		if (enemy._premagic)
		{
			premagicStart();
		}
		
		_mresist = enemy._mresist;
		_aresist = enemy._aresist;
		_reheal = enemy._reheal;
		_getheal = enemy._getheal;
		_rage = enemy._rage;
		_triplet = enemy._triplet;
		_triplet_step = enemy._triplet_step;
		_revenge = enemy._revenge;
		_sacrifice = enemy._sacrifice;
		
		// The rage effect is cleared first, then turned on only when _triplet_step is 2 and
		// triplet is above zero.
		enableRageEff(false);
		if (_triplet_step == 2 && triplet > 0)
		{
			enableRageEff(true);
		}
		
		health = enemy._health;
		turnKills = enemy.turnKills;
	}
	
	/// <summary>
	/// Starts the attack animation once and counts atime down by the frame delta. attackComplete
	/// fires on the frame atime crosses zero, e.g. atime 50 with delta 16 fires on the fourth frame
	/// at -14; if atime is already zero or below, nothing happens.
	/// </summary>
	public override void updateAttack ()
	{
		if (_avatar.last_anim != "attack")
		{
			animateAttack ();
		}
		if (atime > 0)
		{
			atime -= Mainn.delta;
			if (atime <= 0)
			{
				attackComplete ();
			}
		}
	}
	
	public override void updateMove ()
	{
		if (_avatar.last_anim != "walk")
		{
			_avatar.playAnim ("walk", false, true, 0.1f);
		}
		Vector2 diff = new Vector2(move_pos.x - position.x, move_pos.z - position.z);
		// The arrival threshold is one frame's step: with moveSpeed 2 and delta 16 the step is
		// 0.032, so any closer distance snaps to move_pos instead of overshooting.
		if (diff.magnitude <= moveSpeed * Mainn.delta * 0.001f)
		{//end anim
			position = move_pos;
			foreach (AnimationObject shieldObject in _shields)
			{
				shieldObject.transform.localPosition = position;	
			}
			Vector2 oldpos = scenePosToBfPos (position);	
			Vector2 cellpos = scenePosToBfPos (move_pos);	
			updateLifebarPos ();
			updateMBubblePos ();
			
			// Both branches rotate toward move_pos using -X as the reference forward direction.
			Vector3 nForward = new Vector3 (-1f, 0f, 0f);
			rotate (move_pos, nForward);
			Loger.shared.addString (anim_name.ToUpper () + ": finish move to cell (" + cellpos.x + ", " + cellpos.y + "). avatar now on (" + oldpos.x + ", " + oldpos.y + ") and bf_pos=(" + bf_position.x + ", " + bf_position.y + ")");
			// On arrival the unit plays stay, then doStay, endTurn and enableTrails run in that
			// order.
			_avatar.playAnim ("stay", false, true, 0.1f);
			doStay ();
			endTurn (); 
			enableTrails ();
		}
		else
		{//move
			// Normalizing makes each step exactly the per-frame distance, whatever distance
			// remains.
			diff.Normalize();
			Vector3 nPos = new Vector3(position.x + diff.x * moveSpeed * Mainn.delta * 0.001f, position.y, position.z + diff.y * moveSpeed * Mainn.delta * 0.001f);
			position = nPos;
			foreach (AnimationObject shieldObject in _shields)
			{
				shieldObject.transform.localPosition = position;	
			}
			updateLifebarPos ();
			updateMBubblePos ();
			Vector3 nForward = new Vector3 (-1f, 0f, 0f);
			rotate (move_pos, nForward);
			
		}
	}
	
	/// <summary>
	/// Scans up to a_length cells below the unit in its column, stopping before row 0. Any unit
	/// whose runtime type differs from this one counts, e.g. py 5 with a_length 2 checks rows 4 and
	/// 3.
	/// </summary>
	public bool canAttack ()
	{
		bool ret = false;
		int px = (int)bf_position.x;
		int py = (int)bf_position.y;
		for (int iy=py-1; iy>py-a_length-1 && iy>0; iy--)
		{
			Unit un = Battle.shared.battleField[px, iy];
			if (un != null && un.GetType() != this.GetType())
			{
				ret = true;
			}
		}
		return ret;
	}
	
	public void attackComplete ()
	{	
		doStay ();
		int cx = (int)bf_position.x;
		int cy = (int)bf_position.y;
		
		// start is exclusive: cy 5 with a_length 2 gives start 2 and end 4, so rows 4 and 3 are
		// read. Unlike canAttack, row 0 is reached when start falls below it.
		int start = cy - a_length - 1;
		int end = cy - 1;
		Loger.shared.addString (anim_name.ToUpper () + ": attack from pos(" + cx + ", " + cy + ")");
		_targets = new List<Unit> ();
		Unit un = null;
		switch (a_type)
		{
		case AttackType.SINGLE:
			// Every cell in range is passed to addTarget, whether empty or not.
			for (int icy=end; icy>start; icy--)
			{
				un = Battle.shared.battleField[cx, icy];
				addTarget (un);
			}
			break;
		
		case AttackType.FIRST:
			un = null;
			// Steps down until a non-Enemy unit is found or the range ends; the last cell read is
			// passed even if empty or an Enemy.
			for (int i1=end; (un == null || un is Enemy) && i1>start; i1--)
			{
				un = Battle.shared.battleField[cx, i1];
			}
			
			addTarget (un);
			break;
		
		case AttackType.SMASH:
			un = null;
			int i2 = end;
			// Stops at the first occupied cell of any type. The loop's decrement still runs after
			// the hit, so i2 points at the cell behind it and that cell becomes the second target;
			// if nothing was found, the first target is null and i2 equals start.
			for (; un == null && i2>start; i2--)
			{
				un = Battle.shared.battleField[cx, i2];
			}
			addTarget (un);
			un = Battle.shared.battleField[cx, i2];
			addTarget (un);
			break;
		}
		
		attackUnits (_targets, a_points, false);
	}
	
	public override void updateCast ()
	{
		if (_avatar.last_anim != "cast")
		{
			// Any premagic effect is stopped as the cast animation begins.
			if (_premagic)
			{
				premagicStop();
			}
			animateCast ();
		}
		if (atime > 0)
		{
			atime -= Mainn.delta;
			if (atime <= 0)
			{
				castComplete ();
			}
		}
	}
	
	public void castComplete ()
	{
		doStay ();
		mbubble.hide ();
		updateMBubblePos ();
		Loger.shared.addString (anim_name.ToUpper () + ": cast magic from (" + bf_position.x + ", " + bf_position.y + ")");
		GameObject nGO;
		switch (_type)
		{
		case SHAMAN_TROLL:
			// Random.Range with int bounds excludes the upper one, so any listed enemy, this
			// shaman included, can be picked.
			int target = UnityEngine.Random.Range (0, Battle.shared.enemies.Count);
			Battle.shared.enemies [target].a_points += magicPoint;
			// The rage effect is created only when this shaman has none, and it is attached to the
			// target's avatar.
			if (rageEff == null)
			{
				rageEff = Mainn.shared.addGameObject("models/buffs/rage");
				Battle.shared.enemies [target].avatar.addChild(rageEff);
			}
			
			Battle.shared.enemies [target].inRage = true;
			SoundManager.playSound((string)jsondata["s_mattack"]);
			endTurn ();
			break;
		case SHAMAN_HEAL:
			// Enemy 0 is the default target. Traced: healer at index 0 with 50%, others at 80% and
			// 30% gives target 2. If no other enemy is lower than enemy 0, the target stays 0 even
			// when that is the healer.
			target = 0;
			float hp = Battle.shared.enemies [0].health_per_cent;
			int idx = Battle.shared.enemies.IndexOf(this);
			for (int i=0; i<Battle.shared.enemies.Count; i++)
			{
				Enemy targE = Battle.shared.enemies [i];
				if (targE.health_per_cent < hp &&  i != idx)
				{
					target = i;
					hp = targE.health_per_cent;
				}
			}
			Battle.shared.enemies [target].addHealth (magicPoint);
			// Health above max_health after healing is clamped back to max_health.
			if (Battle.shared.enemies [target].health > Battle.shared.enemies [target].max_health)
			{
				Battle.shared.enemies [target].health = Battle.shared.enemies [target].max_health;
			}
			
			nGO = Mainn.shared.addGameObject ("Models/effects/heal");
			nGO.transform.localPosition = Battle.shared.enemies [target].avatar.transform.localPosition;
			SoundManager.playSound((string)jsondata["s_mattack"]);
			endTurn ();
			break;
		case SHAMAN_KING:
			for (int i=0; i<Battle.shared.troops.Count; i++)
			{
				// Troops in row 0 are skipped.
				if (Battle.shared.troops [i].bf_position.y != 0)
				{
					nGO = Mainn.shared.addGameObject ("Models/effects/eff_lightining2");
					nGO.transform.localPosition = Battle.shared.troops [i].avatar.transform.localPosition;
					// A shield absorbs the whole hit by losing one shield. Otherwise damage is
					// magicPoint minus mresist, floored at zero: 10 against 4 gives 6, and 10
					// against 12 gives 0.
					if (Battle.shared.troops [i].shieldsCount > 0)
					{
						Battle.shared.troops [i].removeShield ();
					}
					else
					{
						int fdmg = magicPoint - Battle.shared.troops [i].mresist > 0 ? magicPoint - Battle.shared.troops [i].mresist : 0;
						Battle.shared.troops [i].addDamage(fdmg);
					}
				}
			}
			SoundManager.playSound((string)jsondata["s_mattack"]);
			endTurn ();
			break;
		case BUG2:
			// Only the hero in row 1 of this column is targeted; with none there the turn ends at once.
			Unit un = Battle.shared.battleField[(int)bf_position.x, 1];
			if (un != null && un.GetType () == typeof(Troop))
			{
				Troop trr = un as Troop;
				List<Unit> targs = new List<Unit> ();
				targs.Add(trr);
				Battle.shared.UnitShoot(this, targs, magicPoint, true, false, true, false, false);
				// An already poisoned troop has poisonTurn set to -1. Otherwise poison is applied
				// with its effect and the troop's a_points drop by 5. endTurn is called here only
				// when no troop is hit.
				if (trr.onPoison)
				{
					trr.poisonTurn = -1;
				}
				else
				{
					trr.onPoison = true;
					GameObject nGo = Mainn.shared.addGameObject("models/effects/spike_poison_eff");
					trr.poisonEffect = nGo;
					trr.avatar.addChild(nGo);
					trr.a_points -= 5;
				}
			}
			else
			{
				endTurn ();
			}
			break;
		case BOSS:
			// Two summon effects, both bound to this unit and to cell (1, 7): one at the boss's
			// avatar and one at that cell's scene position, with generateEnemies run between them.
			// This branch does not call endTurn.
			GameObject aGo = Mainn.shared.addGameObject("Models/effects/eff_summon");
			aGo.transform.localPosition = avatar.transform.localPosition;
			AttachUnit au = aGo.GetComponent (typeof(AttachUnit)) as AttachUnit;
			au.unit = this;
			au.unit_bfpos = new Vector2 (1f, 7f);
			Battle.shared.generateEnemies();
			
			aGo = Mainn.shared.addGameObject("Models/effects/eff_summon");
			aGo.transform.localPosition = bfPosToScenePos (new Vector3 (1f, 7f));
			au = aGo.GetComponent (typeof(AttachUnit)) as AttachUnit;
			au.unit = this;
			au.unit_bfpos = new Vector2 (1f, 7f);
			
			break;
		}
	}
}
