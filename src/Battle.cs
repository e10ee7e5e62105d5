/*
 * Runs a turn-based fight on a 3-by-8 grid held in battleField, indexed [column, row]: troops hold
 * rows 0 and 1, and enemies spawn mostly in rows 4 to 6 and walk toward lower rows. A single
 * Battle, created on the first read of shared, owns the troop and enemy lists, the grid, in-flight
 * attacks, effects, corpses and a queue of enemies keyed by turn number. Update uses Mainn.delta
 * to pace troop creation and enemy spawning, updates units and projectiles, and handles hover
 * highlighting. A round runs through turn, troopsTurn, TroopEndTurn once every troop has ended,
 * enemyesTurn, enemyEndTurn and allEnemiesEndTurn, and then onTurnEnd, which spawns the next
 * group, snapshots the state into saveData and may start automove. The grid cell a unit sits in
 * must match its bf_position, because moves, deaths and spawns read one to update the other.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using AssemblyCSharp;
using System.Json;

/// <summary>
/// All battle state lives on one instance. The private constructor stores itself in _instance, and
/// removeAllUnits reaches the lists through that field directly, so shared must have been read
/// before removeAllUnits is called.
/// </summary>
public class Battle
{
	private bool isFirstUpdate=true;

	/// <summary>
	/// Static flag that is true from turn() until onTurnEnd clears it. rotate and setRotating
	/// refuse swaps while it is set, and a snapshot saved with it true makes loadTroops rerun the
	/// enemy turn.
	/// </summary>
	public static bool inTurn;
	public List<Enemy> enemies;
	public List<Troop> troops;
	/// <summary>
	/// Indexed [column 0-2, row 0-7]. Row 0 is the troop back line, which heals instead of
	/// attacking, and row 1 is the troop front line. Enemies stand and move in rows 2 to 7. A null
	/// cell is empty.
	/// </summary>
	public Unit[,] battleField;
	public string units;
	
	public bool inRotation;
	
	/// <summary>
	/// First troop picked for a swap. The next pick in setRotating either cancels it or hands both
	/// troops to rotate. It is null when no swap is pending.
	/// </summary>
	private Troop _inRotation;
	
	private static Battle _instance;
	
	private bool _camIsBehind;
	
	/// <summary>
	/// The hover and selection markers are reused rather than recreated, and they are hidden by
	/// parking them at -1000 on both ground axes.
	/// </summary>
	private AnimationObject _hightlight;
	private AnimationObject _selected_quad;
	
	public bool endless;
	
	/// <summary>
	/// Troop creation delays, compared against sums of Mainn.delta in Update. The first troop
	/// appears after PRE_TROOP_GENERATION_TIME, each later one after NEXT_TROOP_GENERATION_TIME,
	/// and startBattle follows PRE_ENEMY_GENERATION_TIME after the last. allEnemiesEndTurn also
	/// uses that last value as a cap on EnemyTurnTxt.elapsed.
	/// </summary>
	private const int PRE_TROOP_GENERATION_TIME=1000;
	private const int NEXT_TROOP_GENERATION_TIME=350;
	private const int PRE_ENEMY_GENERATION_TIME=1500;
	
	/// <summary>
	/// Troop creation state read by Update. _troopTime accumulates time, _troopCount is the index
	/// into troopTypes of the next slot, and _troopCreating stays true until every slot has been
	/// handled.
	/// </summary>
	private int _troopTime;
	private int _troopCount;
	public int[] troopTypes;
	private bool _troopCreating;
	
	/// <summary>
	/// Time accumulated toward ENEMY_CREATION_DELAY while _enemyCreating is set. Both values are
	/// written into the save snapshot and read back from it.
	/// </summary>
	private int _enemyTime;
	private const int ENEMY_CREATION_DELAY=1000;
	
	/// <summary>
	/// Set by restartLevel and startEndlessBattle so that the next startBattle arms enemy creation
	/// itself. startBattle clears it once it has been used.
	/// </summary>
	private bool _restarted;
	
	private bool _useItem;
	private Item.Types _usedItem;
	private Unit[,] _lastBattleField;
	private int _lastDeadCount;
	private int _lastCurrentTurn;
	private List<Troop> _lastTroops;
	private List<Enemy> _lastEnemies;
	private List<int> _lastAddedEnemies;
	
	/// <summary>
	/// Stagger delays set by setWaitTime from the game speed. troopsTurn and enemyesTurn add them
	/// to wait_time after each acting unit, so the unit actions start one after another.
	/// </summary>
	private int _preTurnWaitTime;
	private int _preEnemiesWaitTime;
	private int _troopWaitTime;
	private int _enemyWaitTime;
	
	/// <summary>
	/// Damage dealt during the current troop turn, summed by UnitShoot and shootHit. TroopEndTurn
	/// checks it against 250 for an achievement and then resets it.
	/// </summary>
	public int turnDamage;
	
	public ApplyLightmap2 _apply_light;
	private BattleProps _props;
	private GameObject _mapanim;
	private LevelLoader _level_loader;
	
	private bool _pretutor;
	private int tmp;
	
	private bool _showAttack=true;
	
	public bool stopAutomove;
	
	private bool allSquaresChecked;
	
	/// <summary>
	/// Builds empty lists, the two hidden marker quads and an empty grid, then a default
	/// BattleProps with one BattleLevel so that _props.levels[0] exists before loadLevel runs. The
	/// lists must exist before setZoom, which walks them through updateLifebars. _def_cam_pos must
	/// also be read before setZoom, because setZoom offsets the camera from it.
	/// </summary>
	private Battle ()
	{
		_enemyCreating=false;
		gamestop = false;
		
		bossIsHere=false;
		endless=false;
		
		_lastBossHealth=0;
		
		// Stored before anything else runs, so any Battle.shared read during the rest of
		// construction returns this object instead of building a second one.
		_instance=this;
		_attacks = new List<BaseAttack>();
		troops = new List<Troop>();
		enemies = new List<Enemy>();
		_effects = new List<AnimEffect>();
		_corpses = new List<Corpse>();
		nextTurnEnemies = new List<int>();
		_hightlight = new AnimationObject();
		_hightlight.init("hightlight_quad");
		_hightlight.transform.position=new Vector3(-1000,0.21f,-1000);
		_selected_quad = new AnimationObject();
		_selected_quad.init("selected_quad");
		_selected_quad.transform.position=new Vector3(-1000,0.21f,-1000);
		battleField = new Unit[3,8];
		for(int i=0;i<3;i++)
		{
			for(int j=0;j<8;j++)
			{
				battleField[i,j]=null;
			}
		}
		
		_cur_map_id=1;
		map= GameObject.Find("map1");
		
		_props=new BattleProps();
		BattleLevel level=new BattleLevel();
		_props.levels.Add(level);
    
		GUIManager.root.addChild(DeadCount.shared,false);

		_lastTroops=new List<Troop>();
		_lastEnemies=new List<Enemy>();
		_lastAddedEnemies=new List<int>();
		_flying_texts=new List<FlyingText>();
		
		GameDataCeeper.getReferrer();
		GameDataCeeper.gameSpeed=0;
		GameDataCeeper.loseByBtn=false;
		
		_def_cam_pos=Mainn.main_camera.transform.position;
		setZoom(0.8f);
		
	}
	
	/// <summary>
	/// Maps game speed 0, 1 or 2 to the four stagger delays. Faster speeds mostly shorten the gap
	/// between troops, from 1500 at speed 0 down to 10 at speed 2. Any other value leaves the
	/// previous delays in place, and those are zero before the first call.
	/// </summary>
	public void setWaitTime(int speed)
	{
		switch(speed)
		{
		case 0:
			_preTurnWaitTime=400;
			_preEnemiesWaitTime=1250;
			_troopWaitTime=1500;
			_enemyWaitTime=750;
			break;
		case 1:
			_preTurnWaitTime=400;
			_preEnemiesWaitTime=1000;
			_troopWaitTime=750;
			_enemyWaitTime=500;
			break;
		case 2:
			_preTurnWaitTime=200;
			_preEnemiesWaitTime=1000;
			_troopWaitTime=10;
			_enemyWaitTime=300;
			break;
		}
	}
	
	/// <summary>
	/// Creates the single Battle lazily on the first read. The setter lets callers replace the
	/// instance; if they set it to null, the next read builds a fresh one.
	/// </summary>
	public static Battle shared
	{
		get
		{
			if(_instance==null)
			{
				_instance=new Battle();
			}
			
			return _instance;	
		}
		set
		{
			_instance=value;
		}
	}
	
	/// <summary>
	/// Repositions every lifebar and magic bubble after units or the camera move. updateLifebars
	/// does the same work, but visits enemies first.
	/// </summary>
	public void updateAllLifebars()
	{
		for (int i = 0; i < troops.Count; i++)
		{
			troops[i].updateLifebarPos();
			troops[i].updateMBubblePos();
		}
		for (int i = 0; i < enemies.Count; i++)
		{
			enemies[i].updateLifebarPos();
			enemies[i].updateMBubblePos();
		}
	}
	
	/// <summary>
	/// Returns false when the map prefab is already available and has been swapped in at once.
	/// Returns true when a LevelLoader must fetch it first; in that case LoadComplete finishes the
	/// swap. Only props.levels[0] is used.
	/// </summary>
	public bool loadLevel(BattleProps props)
	{
		_props=props;
		
		if(ResMan.havePrefub("models/"+props.levels[0].map))
		{
			Mainn.shared.removeGameObject(map);
			map= Mainn.shared.addGameObject("models/"+_props.levels[0].map);
			_apply_light=map.GetComponent<ApplyLightmap2>();
			return false;
		}
		else
		{
			_level_loader=new LevelLoader(_props.levels[0].map);
			_level_loader.onComplete+=LoadComplete;
			
			return true;
		}
		
	}
	
	public void applyLightmap(int val)
	{
		_apply_light.applyLightMap(val);
	}
	
	/// <summary>
	/// Completion handler for the loader created in loadLevel. It hides the hint, swaps the map,
	/// destroys the loader's container and drops the loader so that Update and the screen-mode
	/// handlers stop forwarding to it. It then shows the kill target and arms enemy creation unless
	/// the tutorial is running.
	/// </summary>
	public void LoadComplete(object sender)
	{
		if(LevelHint.shared.visible)
		{
			LevelHint.shared.hide();
		}
		Mainn.shared.removeGameObject(map);
		map= Mainn.shared.addGameObject("models/"+_props.levels[0].map);
		
		_level_loader.container.destroy();
		_level_loader=null;
		
		DeadCount.shared.num.text=deadsForLevelUp.ToString();
		
		startEnemyCretaing();
	}
	
	/// <summary>
	/// Static teardown through _instance. It destroys troops and enemies from the head of each list
	/// until the list is empty, then removes every corpse animation and replaces the corpse list.
	/// The grid is not cleared here.
	/// </summary>
	public static void removeAllUnits()
	{
		while(_instance.troops.Count>0)
		{
			if(_instance.troops[0] !=null)
			{
				_instance.troops[0].destroy();				
				_instance.troops.RemoveAt(0);
			}
		}
		while(_instance.enemies.Count>0)
		{
			if(_instance.enemies[0] !=null)
			{
				_instance.enemies[0].destroy();				
				_instance.enemies.RemoveAt(0);
			}
		}
		for(int i=0;i<_instance._corpses.Count;i++)
		{
			_instance._corpses[i].anim.remove();
		}
		_instance._corpses=new List<Corpse>();
	}
	
	/// <summary>
	/// Starts a new run. It clears both lists, destroys every unit still on the grid, resets gold,
	/// kills and time, and picks level 0 or 1 depending on tutor. It does not place troops itself;
	/// it arms _troopCreating so that Update summons one troop per troopTypes entry and then calls
	/// startBattle() to open the level.
	/// </summary>
	public void startBattle(int[] troopTypes)
	{
		
		Mainn.shared.hideLoadingText();
			
		Loger.shared.addString("GAME: $$$$$$$$$$ start new game $$$$$$$$$$");
		troops.Clear();
		enemies.Clear();
		for(int i=0;i<battleField.GetLength(0);i++)
		{
			for(int j=0;j<battleField.GetLength(1);j++)
			{
				if(battleField[i,j]!=null)
				{
					battleField[i,j].destroy();
					battleField[i,j]=null;
				}
			}
		}
		endless=false;
		_isGameOver=false;
		Tutorial.shared.levelInit(-1);
		if(!tutor)
			GameDataCeeper.currentLevel=0;
		else
			GameDataCeeper.currentLevel=1;
		GameDataCeeper.goldCount=0;
		GameDataCeeper.deadCount=0;
		GameDataCeeper.you.kills=0;
		GameDataCeeper.time=0;
		this.troopTypes=troopTypes;
		
		if(Tutorial.shared.enable)
		{
			Tutorial.shared.troopsCreation();
		}
		
		_troopCreating=true;
		_troopTime=0;
		_troopCount=0;
		BattleBag.shared.battleStarted=false;
		BattleBag.shared.troopDead=false;
		BattleBag.shared.upgraesShown=false;
		setWaitTime(GameDataCeeper.gameSpeed);
		_inRotation=null;
		GameDataCeeper.you.sessionKills=0;
		
	}
	
	/// <summary>
	/// _restarted makes the following startBattle arm enemy creation directly, as happens for level
	/// 1 and for restarts.
	/// </summary>
	public void startEndlessBattle()
	{
		_restarted=true;
		endless=true;
		startBattle();
	}
	
	/// <summary>
	/// Forwards screen-mode changes only while a level is still loading.
	/// </summary>
	public void onFullScreen()
	{
		if(_level_loader!=null)
			_level_loader.onFullScreen();
	}
	
	public void onNormalScreen()
	{
		if(_level_loader!=null)
			_level_loader.onNormalScreen();
	}
	
	/// <summary>
	/// Opens the current level with the troops already on the grid. It resets the turn flags,
	/// reloads the enemy queue through initEnems, tops up shields from the skill, refills health,
	/// clears the enemy rows and decides who starts enemy spawning. A level above WIN_LEVEL
	/// switches the battle to endless mode.
	/// </summary>
	public void startBattle()
	{		
		Loger.shared.addString("GAME: |_|_|_|_|_|_|_|_|start new level|_|_|_|_|_|_|_|_|");
		bossIsHere=false;
		
		inTurn=false;
		inRotation=false;
		gamestop=false;
		_level_complete=false;
		_inRotation=null;
		nextEnemyPos=0;
		_currentTurn=0;
		Tutorial.shared.turn=0;
		Tutorial.shared.levelInit(GameDataCeeper.currentLevel);
		initEnems();
		if(GameDataCeeper.currentLevel>GameDataCeeper.WIN_LEVEL)
			endless=true;
		
		
		// Shield skill levels 1, 2 and 3 grant 1, 3 and 6 shields in total, minus the shields the
		// troops already carry. Example: level 2 with troops holding one shield between them
		// leaves 2 draws. Each draw picks a random troop, so one troop can get both shields. A
		// negative remainder adds none.
		int shieldSkillLvl=GameDataCeeper.you.getSkillLevel(Skill.Types.shield);
		int count=0;
		switch(shieldSkillLvl)
		{
		case 1:
			count=1;
			break;
		case 2:
			count=3;
			break;
		case 3:
			count=6;
			break;		
		}
		
		// Snaps every troop to the scene position of its grid cell before any walk-in starts.
		for(int i=0;i<troops.Count;i++)
		{
			count-=troops[i].shieldsCount;
			troops[i].position=Unit.bfPosToScenePos(troops[i].bf_position);
			troops[i].doStay();
		}
		
		List<int> inds=new List<int>();
		for(int i=0;i<count;i++)
		{
			int ind=UnityEngine.Random.Range(0,troops.Count);
			inds.Add(ind);
			
		}
		for(int i=0;i<inds.Count;i++)
		{
			int ind=inds[i];
			troops[ind].addShield();
		}
		
		for(int i=0;i<troops.Count;i++)
		{
			troops[i].health=troops[i].max_health;
			troops[i].avatar.playAnim("stay",false,true,0.1f);
			troops[i].isDead=false;
		}
		// From level 2 on, troops are placed five rows behind their cell, walk back into it and
		// are made clickable. Earlier levels keep the troops where they stand.
		if(GameDataCeeper.currentLevel>1)
		{
			for(int i=0;i<troops.Count;i++)
			{
				Vector3 pos=troops[i].position;
				troops[i].position=Unit.bfPosToScenePos(new Vector2(troops[i].bf_position.x,troops[i].bf_position.y-5));
				troops[i].doStay();
				troops[i].walkTo(pos);
				troops[i].clicable=true;
			}
		}
		
		// Leftover enemies from the previous level are destroyed. Rows 2 to 6 of the grid are then
		// cleared, which leaves the troop rows intact.
		for(int i=0;i<enemies.Count;i++)
		{
			if(enemies[i]!=null)
			{
				enemies[i].destroy();
			}
		}
		enemies.Clear();
		
		nextTurnEnemies=new List<int>();
		for(int i=0;i<3;i++)
		{
			for(int j=2;j<7;j++)
			{
				battleField[i,j]=null;
			}
		}			
		
		// Enemy spawning is armed here only for level 1 or after a restart. The tutorial drives
		// its own start, and other levels wait for LoadComplete or startEnemyCretaing.
		if(Tutorial.shared.enable)
		{
			Tutorial.shared.startLevel();
		}
		else if(GameDataCeeper.currentLevel==1)
		{
			_enemyCreating=true;
		}
		else if(_restarted)
		{
			_enemyCreating=true;
			_restarted=false;
		}
		
		GameDataCeeper.saveLevel();
		GameDataCeeper.deadCount=0;
		DeadCount.shared.num.text=deadsForLevelUp.ToString();
		if(GameDataCeeper.currentLevel==GameDataCeeper.WIN_LEVEL)
			MusicManager.playBattleMusic("orcs_fight");
        
        _useItem = false;
        // Records each troop's attack points and max health at level start as its pre-item values.
        foreach(Troop troop in troops)
        {
            troop.preItemAttack = troop.a_points;
            troop.preItemHealth = troop.max_health;
        }
        
		// When GameDataCeeper.session is above 0, the bag opens for this level and its flags are
		// reset. Otherwise the bag stays disabled.
		if(GameDataCeeper.session>0)
		{
			BattleBag.shared.battleStarted=true;
			BattleBag.shared.troopDead=false;
			BattleBag.shared.upgraesShown=false;
        
			BattleBag.shared.showAhtung("Сумка будет недоступна со следующего хода",true);
			BattleBag.shared.enable=true;
			BattleBag.shared.show();
		}
		else
		{
			BattleBag.shared.enable=false;
		}
		
		// Quest info is shown when it is hidden, except during the tutorial's level 0. When it is
		// already visible, it is only re-enabled.
		if(!QuestInfo.shared.visible)
		{
			if(Tutorial.shared.enable)
			{
				if(GameDataCeeper.currentLevel>0)
				{
					QuestInfo.shared.show();
				}
			}
			else
			{
				QuestInfo.shared.show();
			}
		}else
			QuestInfo.shared.enable=true;
	}
	
	
	/// <summary>
	/// Resets the turn and stop flags and the queue turn counter. Without resurrection, every troop
	/// is restored to full health and the enemy turn runs at once. With resurrection, the troops
	/// are left as the rune set them. resetDeadCount also restarts the kill tally shown against
	/// deadsForLevelUp.
	/// </summary>
	public void resumeBattle(bool resetDeadCount, bool resurrection)
	{
		Loger.shared.addString("GAME: try to resume game");
		bossIsHere=false;
		
		inTurn=false;
		inRotation=false;
		gamestop=false;
		_currentTurn=0;
		
        if(!resurrection)
        {
            for(int i=0;i<troops.Count;i++)
		    {
			    troops[i].health=troops[i].max_health;
			    troops[i].avatar.playAnim("stay",false,true,0.1f);
			    troops[i].isDead=false;
		    }
            enemyesTurn();
            Loger.shared.addString("GAME: resume game");
        }
        
        else
        {
            Loger.shared.addString("GAME: resume game by resurrection rune");
        }
		
        
		if(resetDeadCount)
		{
			GameDataCeeper.deadCount=0;
			DeadCount.shared.num.text=deadsForLevelUp.ToString();
		}
	}
	/// <summary>
	/// _zoom is the current camera offset along its forward axis, _cam_zoom is the offset when the
	/// current pinch began, and _touch_zoom_val is the pinch change added to it.
	/// </summary>
	private float _cam_zoom;
	private float _zoom;
	private float _touch_zoom_val;
	/// <summary>
	/// Clamps the offset to 0..1.3 and ignores calls that would not change it; for example, 1.5
	/// becomes 1.3. Otherwise the camera is placed at _def_cam_pos moved _zoom units along its
	/// forward direction, and the lifebars are re-anchored to the new view.
	/// </summary>
	public void setZoom(float f)
	{
		if(f>1.3f)
		{
			f=1.3f;
		}
		if(f<0)
		{
			f=0;
		}
			
		if(_zoom==f)
		{
			return;
		}
		_zoom=f;
		updateLifebars();
		Mainn.main_camera.transform.position=_def_cam_pos+Mainn.main_camera.transform.forward*_zoom;
	}
	
	/// <summary>
	/// Finger-to-finger vectors at pinch start and in the current frame. _touch_zoom marks that a
	/// pinch is in progress.
	/// </summary>
	private Vector2 _touch_vector;
	private Vector2 _touch_vector2;
	private bool _touch_zoom;
	private Vector3 _def_cam_pos;
	public void Update ()
	{
        /// update zoom
        if(Input.touchCount==2)
        {
            // Pinch zoom. The first frame with two touches records the starting vector, and later
            // frames set the zoom to _cam_zoom plus the change in finger distance times 0.008.
            // Example: fingers spreading from 200 to 300 pixels apart add 0.8. When the touches
            // end, _cam_zoom takes the current zoom so the next pinch continues from it.
            _touch_vector2=new Vector3(Input.touches[0].position.x-Input.touches[1].position.x,
                                     Input.touches[0].position.y-Input.touches[1].position.y);
            if(!_touch_zoom)
            {
                _touch_vector=_touch_vector2;
                _touch_zoom=true;
            }else
            {
                Vector3 delta=new Vector3(_touch_vector.x-_touch_vector2.x,
                                          _touch_vector.y-_touch_vector2.y);
                _touch_zoom_val=(_touch_vector2.magnitude-_touch_vector.magnitude)*0.008f;
                        
                setZoom(_cam_zoom+_touch_zoom_val);
            }
        }else
        {
            if(_touch_zoom)
            {
                _cam_zoom=_zoom;
            }
            _touch_zoom=false;	
        }
		
		if(QuestInfo.shared.visible)
			QuestInfo.shared.updateIndicator(Mainn.delta);
		
		if(PartyWindow.shared.visible&&PartyWindow.shared.opened)
		{
			PartyWindow.shared.leftPanel.updateIndicator(Mainn.delta);
			PartyWindow.shared.updatePromos();
		}
		
		if(PostingWindow.shared.visible)
		{
			PostingWindow.shared.update();
		}
		
		if(_isGameOver)
			GameOverBag.shared.update(Mainn.delta);
		if(RuneEffect.shared.runeOn)
		{
			RuneEffect.shared.update(Mainn.delta);
		}
		// Corpses, the tutorial, troop creation, enemy creation, flying texts and units all update
		// before the gamestop check, so they keep running while the game is stopped.
		for (int i = 0; i < _corpses.Count; i++)
		{
			_corpses[i].update(Mainn.delta);
		}
		Tutorial.shared.update(Mainn.delta);
		// Summons one troop per troopTypes slot. Slot i goes to front-row column i, except the
		// last slot, which goes to the middle cell of the back row. Example with four slots:
		// (0,1), (1,1), (2,1), (1,0). A negative type leaves its slot empty but still counts.
		// Subtracting each delay instead of zeroing the timer carries any overshoot into the next
		// step.
		if(_troopCreating)
		{
			_troopTime+=Mainn.delta;
			if(_troopCount==0)
			{
				if(_troopTime>=PRE_TROOP_GENERATION_TIME)
				{
					_troopTime-=PRE_TROOP_GENERATION_TIME;
					int posx=_troopCount<troopTypes.Length-1? _troopCount:1;
					int posz=_troopCount<troopTypes.Length-1? 1:0;
					int type=troopTypes[_troopCount];
					if(type>=0)
					{
						createTroop(type,posx,posz);
					}
					_troopCount++;
				}
			}else if(_troopCount<troopTypes.Length)
			{
				if(_troopTime>=NEXT_TROOP_GENERATION_TIME)
				{
					_troopTime-=NEXT_TROOP_GENERATION_TIME;
					int posx=_troopCount<troopTypes.Length-1? _troopCount:1;
					int posz=_troopCount<troopTypes.Length-1? 1:0;
					int type=troopTypes[_troopCount];
					if(type>=0)
					{
						createTroop(type,posx,posz);
					}
					_troopCount++;
				}
			}else if(_troopTime>=PRE_ENEMY_GENERATION_TIME)
			{
				// After the last slot, PRE_ENEMY_GENERATION_TIME passes before creation stops. A
				// pending tutorial step is then advanced, and startBattle() opens the level.
				_troopTime-=PRE_ENEMY_GENERATION_TIME;
				_troopCreating=false;
				
				if(Tutorial.shared.needNextAction)
				{
					Tutorial.shared.needNextAction=false;
					Tutorial.shared.goNextAction();
				}
				startBattle();
			}
		}
		
		
		// One-shot timer: after ENEMY_CREATION_DELAY the flag clears, and a single generateEnemies
		// call places the group for the current queue turn.
		if(_enemyCreating)
		{
			_enemyTime+=Mainn.delta;
			if(_enemyTime>=ENEMY_CREATION_DELAY)
			{
				_enemyTime-=ENEMY_CREATION_DELAY;
				_enemyCreating=false;
				generateEnemies();
			}
		}
		
		for (int i = 0; i < _flying_texts.Count; i++)
		{
			_flying_texts[i].fly(Mainn.delta);
		}
		
		for (int i = 0; i < enemies.Count; i++)
		{
			if(enemies[i]!=null)
			{
				enemies[i].update(Mainn.delta);
			}
		}
		for (int i = 0; i < troops.Count; i++)
		{
			if(troops[i]!=null)
			{
				troops[i].update(Mainn.delta);
			}
		}
		// Past this point, effects, attacks, level loading, input and hover all stop while
		// gamestop is set.
		if(gamestop)
			return;
		if(_level_loader!=null)
			_level_loader.update();
		int currentMS = (int)Math.Round(Time.deltaTime*1000.0f);

		for (int i = 0; i < _effects.Count; i++)
		{
			_effects[i].update(Mainn.delta);
		}
		
		for (int i = 0; i < _attacks.Count; i++)
		{
			_attacks[i].update(Mainn.delta);
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			onUp();
		}
		// F10 opens the lobby chat when it is not already showing.
		if(Input.GetKeyUp(KeyCode.F10)&&!LobbyChat.shared.visible)
		{
			LobbyChat.shared.showChat();
		}
		if(Input.GetKeyUp(KeyCode.F11))
		{

		}
		
		if(gamestop)
			return;
		
		// Hover highlighting. The ray hit is matched to a unit by its root transform, and the hit
		// object's name marks it as a troop or enemy part. Troops are highlighted only while
		// clickable, enemies regardless. A hit on anything else clears the highlight.
		Ray ray= Mainn.main_camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit rh;
		Physics.Raycast(ray.origin,ray.direction,out rh,3000);
		bool ishightlighted=false;
		if(rh.transform!=null&&rh.transform.name.Contains("_troop"))
		{
			Transform parent=rh.transform.root;
			for (int i = 0; i < troops.Count; i++)
			{
				if(troops[i].avatar.transform.Equals(parent)&&troops[i].clicable)
				{
					ishightlighted=true;
					hightlight_mob(troops[i]);
				}
			}
			if(!ishightlighted)
			{
				removeHightlight();
			}
			return;
		}
		else if(rh.transform!=null&&rh.transform.name.Contains("_enemy"))
		{
			Transform parent=rh.transform.root;
			for (int i = 0; i < enemies.Count; i++)
			{
				if(enemies[i].avatar.transform.Equals(parent))
				{
					ishightlighted=true;
					hightlight_mob(enemies[i]);
				}
			}
			if(!ishightlighted)
			{
				removeHightlight();
			}
			return;
		}
		if(!ishightlighted)
		{
			removeHightlight();
		}
	}
	
	public int wait_time;
	private Unit _selected_troop;
	private Unit _hightlited_mob;
	private List<AnimationObject> _attack_cells;
	
	public List<Corpse> _corpses;
	
	private int _cur_map_id;
	public GameObject map;
	
	public bool tutorUnitDead=false;
	
	private bool _isGameOver;
	
	private List<AnimEffect> _effects;
	private List<BaseAttack> _attacks;
	
	public GameObject _level_effects;
	private string _level_eff_name;
	
	private List<FlyingText> _flying_texts;
	
	public JsonObject saveData;
	
	public bool _enabled_particles;
	
	/// <summary>
	/// Handles one click on a troop in the swap flow. With nothing pending, the troop becomes the
	/// pending troop and is selected. Clicking the pending troop again cancels the swap. During a
	/// turn, the pending swap is dropped and the turn notice is shown. Otherwise the two troops
	/// swap through rotate, with clicks on all troops blocked for the duration of the call.
	/// </summary>
	public void setRotating(Troop troop)
	{
		Loger.shared.addString(troop.anim_name.ToUpper()+": i selected for rotation.");
		if(_inRotation==null)
		{
			_inRotation=troop;
			_inRotation.inRotation=true;
			selectTroop(troop);
			if(Tutorial.shared.enable&&Tutorial.shared.arrow1!=null&&Tutorial.shared.arrow1.showed)
			{
				Tutorial.shared.arrow1.hide();
				troop.hightlight=false;
				Tutorial.shared.setClickable(false);
			}
		}else if(_inRotation.Equals(troop))
		{
			StatBar.shared.hide();
			troop.inRotation=false;
			_inRotation=null;
			deselectTroop();
		}else if(inTurn)
		{
			if(EnemyTurnTxt.shared==null)
			{
				new EnemyTurnTxt();
			}
			_inRotation.inRotation=false;
			_inRotation=null;
			deselectTroop();
		}
		else
		{
			Loger.shared.addString(troop.anim_name.ToUpper()+": i start rotation with "+_inRotation.anim_name.ToUpper());
			foreach( Troop it in troops)
			{
				it.clicable=false;
			}
			rotate(_inRotation,troop);
			foreach( Troop it in troops)
			{
				it.clicable=true;
			}
			_inRotation=null;
		}
		
	}
	
	/// <summary>
	/// Swaps the grid cells of two troops and spawns a summon effect on each, with start_turn set
	/// only on troop2's effect. It refuses while a turn or another swap is running, and that
	/// refusal also clears the pending troop. Both troops get heal_count from the cure skill and
	/// lose their rotation and highlight state.
	/// </summary>
	public void rotate(Troop troop1, Troop troop2)
	{
		if(inTurn||inRotation)
		{
			Loger.shared.addString(troop1.anim_name.ToUpper()+": i try to rotating during Turn with "+troop2.anim_name.ToUpper());
			if(EnemyTurnTxt.shared==null)
			{
				new EnemyTurnTxt();
			}
			_inRotation.inRotation=false;
			_inRotation=null;
			return;
		}
		
			
		Loger.shared.addString("GAME: start rotate "+troop1.anim_name.ToUpper()+" and "+troop2.anim_name.ToUpper());

		inRotation=true;
		Loger.shared.addString("GAME: rotation start");
		if(Tutorial.shared.enable)
		{
			Tutorial.shared.message2.hide();
		}
		if(!BattleBag.shared.minimized)
		{
			BattleBag.shared.minimize();
			BattleBag.shared.battleStarted=false;
		}
		// The bf_position values are exchanged first, and then each troop is written into its new
		// cell, so the grid matches the swapped positions.
		Vector2 pos = troop1.bf_position;
		
		troop1.bf_position = troop2.bf_position;
		troop2.bf_position=pos;
		
 		int posx=(int)troop1.bf_position.x;
		int posz=(int)troop1.bf_position.y;
		battleField[posx,posz]=troop1;
		posx=(int)pos.x;
		posz=(int)pos.y;
		battleField[posx,posz]=troop2;
        // A troop moved from the back row into the front row gains a magic cast and a hint bubble
        // for the next troop turn. Example: troop1 at (1,0) swapped with troop2 at (1,1) leaves
        // troop1 at (1,1) with canMagic set. A swap within one row changes neither flag.
        if(troop1.bf_position.y==1f)
        {
            if(troop2.bf_position.y==0f)
            {
                troop1.canMagic=true;
                troop1.needMBubble=true;
            }
        }
        if(troop2.bf_position.y==1f)
        {
            if(troop1.bf_position.y==0f)
            {
                troop2.canMagic=true;
                troop2.needMBubble=true;
            }
        }
		GameObject eff=Mainn.shared.addGameObject("Models/effects/eff_summon");
		eff.transform.localPosition=troop1.avatar.transform.localPosition;
		AttachUnit at=eff.GetComponent(typeof(AttachUnit)) as AttachUnit;
		at.unit=troop1;
		at.unit_bfpos=troop1.bf_position;
		
		eff=Mainn.shared.addGameObject("Models/effects/eff_summon");
		eff.transform.localPosition=troop2.avatar.transform.localPosition;
		at=eff.GetComponent(typeof(AttachUnit)) as AttachUnit;
		at.unit=troop2;
		troop2.bf_position=pos;
		at.unit_bfpos=pos;
		at.start_turn=true;
		
		// Cure skill levels 1, 2 and 3 give 5, 10 and 15; with no skill the value stays 5.
		// troopsTurn heals back-row troops by heal_count.
		int cure=5;
		int cureLevel=GameDataCeeper.you.getSkillLevel(Skill.Types.cure);
		switch(cureLevel)
		{
		case 1:
			cure=5;
			break;
		case 2:
			cure=10;
			break;
		case 3:
			cure=15;
			break;
		}
		troop1.heal_count=cure;
		troop2.heal_count=cure;

		troop1.inRotation=false;
		troop2.inRotation=false;
		troop1.hightlight=false;
		troop2.hightlight=false;
		Tutorial.shared.endRotation();
		deselectTroop();
		
		Mainn.net.sendPing();
		SoundManager.playSound("change");
	}
	
	/// <summary>
	/// Starts a round unless the game is stopped. It marks the turn, closes any swap and runs the
	/// troop phase. The starting wait_time of 10 is replaced by troopsTurn.
	/// </summary>
	public void turn()
	{
		Loger.shared.addString("GAME: ----------start new turn----------");
		Loger.shared.save();
		
		if(gamestop)
			return;
		inTurn=true;
		inRotation=false;
		Loger.shared.addString("GAME: rotation ends");
		wait_time=10;
        
		troopsTurn();
	}
	
	/// <summary>
	/// Called when an enemy finishes its action. myTurn counts the enemy's finished turns, and the
	/// magic-capable types arm a cast when myTurn + 1 is a multiple of magicDelay. Example with
	/// magicDelay 3: casts are armed at myTurn 2, 5 and 8. The round-completion check runs only
	/// after enemyesTurn has visited every cell, because enemies can finish during that loop.
	/// </summary>
	public void enemyEndTurn(Enemy enemy)
	{
		Loger.shared.addString("GAME: enemy "+enemy.anim_name.ToUpper()+" end turn on ("+enemy.bf_position.x+", "+enemy.bf_position.y+")");
		enemy.turnEnded=true;
		enemy.myTurn++;
		if(enemy.myTurn>0)
		{
			Loger.shared.addString(enemy.anim_name.ToUpper()+": myMagicTurn = "+enemy.myTurn.ToString());
			int delay=(enemy.myTurn+1)%enemy.magicDelay;
			if(delay==0)
			{
				if(enemy.type==Enemy.SHAMAN_KING||enemy.type==Enemy.SHAMAN_TROLL||enemy.type==Enemy.SHAMAN_HEAL||enemy.type==Enemy.BUG2)
				{
					enemy.canMagic=true;
					enemy.premagicStart();
				}
			}
		}
		enemy.doReheal();
		if(allSquaresChecked)
		{
			bool allEnded=allEnemiesEndTurn();
		}
	}
	
	/// <summary>
	/// Returns whether every listed enemy has ended its turn. When all have, stun effects are
	/// cleared, the enemy-turn notice's timer is capped, and onTurnEnd closes the round. Otherwise
	/// the round waits for the next enemyEndTurn.
	/// </summary>
	private bool allEnemiesEndTurn()
	{
		bool allEnded=true;
		Loger.shared.addString("GAME: check that all enemies end its turn");
		
		for(int i=0;i<enemies.Count;i++)
		{
			if(!enemies[i].turnEnded)
			{
				allEnded=false;
				Loger.shared.addString("GAME: "+enemies[i].anim_name.ToUpper()+" not end its turn on ("+enemies[i].bf_position.x+", "+enemies[i].bf_position.y+")");
			}
		}
		
		Loger.shared.addString("GAME: now can check that all enemies end");
		if(allEnded)
		{
			Loger.shared.addString("GAME: yes! all enemies end its turn");
			for(int i=enemies.Count-1;i>-1;i--)
			{
				if(enemies[i].stun_eff!=null)
				{
					Mainn.shared.removeGameObject(enemies[i].stun_eff);
					enemies[i].stun_eff=null;
				}
			}
			if(EnemyTurnTxt.shared!=null&&EnemyTurnTxt.shared.elapsed>PRE_ENEMY_GENERATION_TIME)
			{
				EnemyTurnTxt.shared.elapsed=PRE_ENEMY_GENERATION_TIME;
			}
			onTurnEnd();
		}
		else
		{
			Loger.shared.addString("GAME: NOT all enemies end its turn");
		}
		return allEnded;
	}
	
	/// <summary>
	/// The boss starts a summon each time its health falls BOSS_HEALTH_DELTA below _lastBossHealth.
	/// That value is the boss's health when its last summon began, and its health is pinned there
	/// while it summons.
	/// </summary>
	public int BOSS_HEALTH_DELTA=250;
	private int _lastBossHealth=0;
	private const int _MOBS_FOR_BOSS_START=2;
	
	/// <summary>
	/// gamestop halts the parts of Update past its check and blocks turn(). bossIsHere suppresses
	/// enemy generation in onTurnEnd. _boss_cast marks the turn a summon began, so the exit check
	/// waits one turn.
	/// </summary>
	public bool gamestop=false;
	public bool bossIsHere=false;
	private bool _boss_cast=false;
	
	/// <summary>
	/// Damage per poison tick for every poisoned enemy. UnitShoot overwrites it with the damage of
	/// the most recent poisoning shot.
	/// </summary>
	public int poisonDamage=0;
	
	/// <summary>
	/// Toggles the boss's summoning state. Entering it records the current health as the pinned
	/// value, advances _currentTurn (the queue turn that generateEnemies releases), casts, and
	/// clears stun and poison. Leaving it only clears the flag.
	/// </summary>
	private void changeBossState(Enemy boss)
	{
		if(boss.inMobsCast)
		{
			boss.inMobsCast=false;
		}
		else
		{
			boss.inMobsCast=true;
			_lastBossHealth=boss.health;
			_currentTurn++;
			boss.castMagic();
			boss.inStun=false;
			boss.onPoison=false;
			boss.poisonTurn=-1;
			Mainn.shared.removeGameObject(boss.poisonEffect);
		}
	}
	
	/// <summary>
	/// Lists free cells in columns 0 and 1, scanning rows 6 down to 2.
	/// </summary>
	private List<Vector2> getEmpties()
	{
		List<Vector2> empties=new List<Vector2>();
		for(int i=0;i<2;i++)
		{
			for(int j=6;j>1;j--)
			{
				if(battleField[i,j]==null)
				{
					empties.Add(new Vector2(i,j));
				}
			}
		}
		return empties;
	}
	
	/// <summary>
	/// Marks a troop done and clears its poison once poisonTurn has reached 1, giving back 5 attack
	/// points, then runs the end-of-turn heal. Once every troop has ended, a completed level is
	/// closed here. Otherwise the damage achievement is checked and the enemy phase begins.
	/// </summary>
	public void TroopEndTurn(Troop troop)
	{				
		Loger.shared.addString("GAME: troop "+troop.anim_name.ToUpper()+" end turn");
		troop.turnEnded=true;
		
		if(troop.onPoison)
		{
			if(troop.poisonTurn<1)
			{
				
			}else
			{
				troop.onPoison=false;
				troop.poisonTurn=-1;
				troop.a_points+=5;
				Mainn.shared.removeGameObject(troop.poisonEffect);
			}
		}
		
		troop.doReheal();
		bool allEnded=true;
		Loger.shared.addString("GAME: check that all troops ends its turn");
		for (int i = 0; i < troops.Count; i++)
		{
			if(!troops[i].turnEnded)
			{
				allEnded=false;
				Loger.shared.addString("GAME: troop "+troops[i].anim_name.ToUpper()+" not ends turn");
			}
		}
		
		if(allEnded)
		{
			Loger.shared.addString("GAME: yes! all troops ends its turn");
			
			if(_level_complete)
			{
				levelComplete();
				GameDataCeeper.deadCount=0;
				return;
			}
			Loger.shared.addString("GAME: now we must go to enemies turn");
			if(turnDamage>=250)
			{
				SteamAchievements.shared.setAchievement(Achievement.Types.ACH_DAMAGE250_FOR_TURN);
			}
			turnDamage=0;
			enemyesTurn();
		}
	}
	
	/// <summary>
	/// Closes a round. It re-selects the selected unit so its stats and attack cells refresh. It
	/// then queues new enemies unless a boss is present, the game is over, the level is complete or
	/// the tutorial drives the turn. After logging the grid it snapshots the state, and then either
	/// finishes the level or starts automove when that is set.
	/// </summary>
	public void onTurnEnd()
	{
		Loger.shared.addString("GAME: ==========start round ends======================================================");
		if(_selected_troop!=null)
		{
			Unit tmp=_selected_troop;
			deselectTroop();
			selectTroop(tmp);
		}
		if(_inRotation!=null)
		{
			Troop tmp=_inRotation;
			_inRotation=null;
			_inRotation=tmp;
		}
		if(bossIsHere)
		{
		}
		else if(_isGameOver||_level_complete)
		{
		
		}
		else if(Tutorial.shared.enable)
		{
			Tutorial.shared.turn++;
			Loger.shared.addString("GAME: tutor turn = "+Tutorial.shared.turn);
			Tutorial.shared.nextTurn();
		}
		else
		{
			generateNewTurnEnemies();
		}
		
		inTurn=false;
		Loger.shared.addString("GAME: ==========round ends totally======================================================");
		
		bfToLog();
		// A lost round keeps the snapshot of the round before, which the undo rune loads.
		if(!_isGameOver)
			createSaveJson();
		
		if(_isGameOver)
		{
			Loger.shared.addString("GAME: ||||||||||stop game because game over||||||||||");
			inTurn=false;
		}else if(_level_complete)
		{
			Loger.shared.addString("GAME: ||||||||||stop game because level complete||||||||||");
			GameDataCeeper.deadCount=0;
			levelComplete();
		}else if(GameDataCeeper.automove)
		{
			automove();
		}
	}
	
	/// <summary>
	/// Plays one swap automatically. The last troop found on the back row is paired with a
	/// different random troop, and two setRotating calls perform the swap. A set stopAutomove skips
	/// one run and is then cleared.
	/// </summary>
	public void automove()
	{
		Loger.shared.addString("GAME: -----start automove-----");
		if(stopAutomove)
		{
			Loger.shared.addString("&&&&&&&& ERROR!!! STOP AUTOMOVE!!! &&&&&&&&&&");
			stopAutomove=false;
		}else
		{
			Troop first=troops[0];
			for (int i = 0; i < troops.Count; i++)
			{
				if(troops[i].bf_position.y==0)
				{
					first=troops[i];
				}
			}
			int ind=UnityEngine.Random.Range(0,troops.Count);
			while(first.Equals(troops[ind]))
			{
				ind=UnityEngine.Random.Range(0,troops.Count);
			}
			Troop second=troops[ind];
			setRotating(first);
			setRotating(second);
		}
	}
	
	
	/// <summary>
	/// Logs the grid as text, one line per column index, with cells along the row index. Each row
	/// index gets the width of its longest anim_name. Shorter names are padded by half the
	/// difference on each side, and empty cells take that width, or 3 when the row is empty
	/// everywhere. Example: a width of 6 and a 3-letter name give one space on each side, since 3/2
	/// is 1.
	/// </summary>
	public void bfToLog()
	{
		string debugStr=string.Empty;
		string strNull=" ";
		int[] lengths=new int[8];
		for (int i = 0; i < 8; i++)
		{
			int line=0;
			for (int j = 0; j < 3; j++)
			{
				if(battleField[j,i]!=null)
				{
					if(line<battleField[j,i].anim_name.Length)
						line=battleField[j,i].anim_name.Length;
				}
			}
			lengths[i]=line;
		}
		
		for (int i = 0; i < 3; i++)
		{
			debugStr+="\n";
			for (int j = 0; j < 8; j++)
			{
				debugStr+="|";
				if(battleField[i,j]!=null)
				{
					if(battleField[i,j].anim_name.Length>=lengths[j])
						debugStr+=battleField[i,j].anim_name;
					else
					{
						int len=lengths[j]-battleField[i,j].anim_name.Length;
						for (int k = 0; k < len/2; k++)
						{
							debugStr+=strNull;
						}
						debugStr+=battleField[i,j].anim_name;
						for (int k = 0; k < len/2; k++)
						{
							debugStr+=strNull;
						}
					}
				}
				else
				{
					int line=lengths[j]>0?lengths[j]:3;
					for (int k = 0; k < line; k++)
					{
						debugStr+=strNull;
					}
				}
				debugStr+="|";
			}
		}
		Loger.shared.addString("GAME: current battlefield:"+debugStr);
	}
	
	/// <summary>
	/// Releases the next queued group when there are fewer than _enemiesMax enemies, then keeps
	/// advancing the queue turn while the count is below _enemiesMin and entries remain. Example:
	/// with _enemiesMin 3, one enemy on the field and one queued enemy per turn, the queue advances
	/// two turns this round.
	/// </summary>
	public void generateNewTurnEnemies()
	{
		if(enemies.Count<_enemiesMax)
		{
			Loger.shared.addString("GAME: can add new enemies");
			_currentTurn++;
			generateEnemies();
			
			while(enemies.Count<_enemiesMin&&_notAddedCount>0)
			{
				Loger.shared.addString("GAME: enemies count less than  level min");
				_currentTurn++;
				generateEnemies();
			}
		}
	}
	
	/// <summary>
	/// Troop phase. Every troop is first marked ended. Front-row troops are then reopened and act
	/// in order from column 0 to 2, row 1 before row 0, casting if canMagic is set and attacking
	/// otherwise. Each actor gets the current wait_time, which then grows by _troopWaitTime, or by
	/// 10 for an attack without an animation. Example at speed 1: 400, 1150, 1900. Back-row troops
	/// heal and end their turn at once.
	/// </summary>
	public void troopsTurn()
	{
		Loger.shared.addString("GAME: ++++++++++++++++troops turn++++++++++++++++");
		turnDamage=0;
		wait_time=_preTurnWaitTime;
		for (int i = 0; i < troops.Count; i++)
		{
			troops[i].turnEnded=true;
			if(troops[i].needMBubble)
			{
				if(GameDataCeeper.showMagicHints)
				{
					troops[i].mbubble.show();
					troops[i].updateMBubblePos();
				}
				troops[i].needMBubble=false;
			}
		}
		
		// A level completed or lost by an earlier attack ends the phase immediately through
		// onTurnEnd.
		for(int j=0;j<3;j++)
		{
			for(int i=1;i>-1;i--)
			{
				if(_level_complete||_isGameOver)
				{
					if(_level_complete)
						Loger.shared.addString("GAME: ===== troops turn ends because level complete =====");
					if(_isGameOver)
						Loger.shared.addString("GAME: ===== troops turn ends because game over =====");
					onTurnEnd();
					return;
				}
				Unit unit=battleField[j,i];
				if(unit is Troop)
				{
					Troop troop=unit as Troop;
					// The poison count goes up for every poisoned troop at the start of its
					// action; TroopEndTurn clears the poison.
					if(troop.onPoison)
					{
						troop.poisonTurn++;
						Loger.shared.addString(troop.anim_name.ToUpper()+": i am on poison! now is "+troop.poisonTurn+" of 3");
					}
					if(troop.bf_position.y > 0f)
					{	
						troop.turnEnded=false;
						if(troop.canMagic)
						{
							Loger.shared.addString(troop.anim_name.ToUpper()+": try to cast magic");
							troop.wait_time=wait_time;
							troop.castMagic();
							troop.canMagic=false;
							wait_time+=_troopWaitTime;
						}
						else
						{
							Loger.shared.addString(troop.anim_name.ToUpper()+": try to attack");
							troop.wait_time=wait_time;
							troop.attack();
							if(troop.needAtackAnim())
							{
								wait_time+=_troopWaitTime;
							}else
								wait_time+=10;
						}
					}
					else
					{
						Loger.shared.addString(troop.anim_name.ToUpper()+": i'm on last line");
						// Back-row troops below full health heal by heal_count. heal_count is then
						// reset from the cure skill: 5, 10 or 20 for levels 1 to 3, and 0 without
						// the skill. A troop at full health keeps its heal_count.
						if(troop.health_per_cent < 1f)
						{
							if(troop.heal_count > 0)
							{
								troop.addHealth(troop.heal_count);
								
								Vector3 pos=troop.avatar.transform.localPosition;
								pos.y+=0.5f;
								GameObject effect=Mainn.shared.addGameObject("Models/effects/heal");
								effect.transform.localPosition=pos;
							}
							Loger.shared.addString(troop.anim_name.ToUpper()+": i get "+troop.heal_count+" health points");
							int health=0;
							int healthLevel=GameDataCeeper.you.getSkillLevel(Skill.Types.cure);
							switch(healthLevel)
							{
							case 1:
								health=5;
								break;
							case 2:
								health=10;
								break;
							case 3:
								health=20;
								break;
							}
							troop.heal_count=health;
						}

						troop.endTurn();
					}
				}
			}
		}
		
		Loger.shared.addString("GAME: =====troops turn ends=====");
		Loger.shared.save();
	}	
	/// <summary>
	/// Enemy phase. With no enemies, or with the level already decided, the round closes at once.
	/// Otherwise cells are visited column by column, rows 2 to 7 ascending, so the enemies nearest
	/// the troops act first, and a boss is checked for summoning before it acts. After the scan,
	/// allSquaresChecked lets enemyEndTurn close the round, and allEnemiesEndTurn is tried once
	/// here for enemies that ended during the scan.
	/// </summary>
	public void enemyesTurn()
	{
		Loger.shared.addString("GAME: ++++++++++++++++enemies turn++++++++++++++++");
			if(enemies.Count<=0||_level_complete||_isGameOver)
		{
			if(_level_complete)
				Loger.shared.addString("GAME: ===== enemies turn ends because level complete =====");
			if(_isGameOver)
				Loger.shared.addString("GAME: ===== enemies turn ends because game over =====");
			onTurnEnd();
			return;
		}else
		{
			wait_time=_preEnemiesWaitTime;
			int count=0;		
			allSquaresChecked=false;
			for(int i=0;i<3;i++)
			{
				for(int j=2;j<8;j++)
				{
					if(_level_complete||_isGameOver)
					{
						if(_level_complete)
							Loger.shared.addString("GAME: ===== enemies turn ends because level complete =====");
						if(_isGameOver)
							Loger.shared.addString("GAME: ===== enemies turn ends because game over =====");
						onTurnEnd();
						return;
					}
					Loger.shared.addString("GAME: enemies turn on ("+i+", "+j+") ");
					Unit unit=battleField[i,j];
					if(unit is Enemy)
					{
						Enemy enemy=unit as Enemy;
						
	// Boss summoning starts when the boss's health has fallen at least BOSS_HEALTH_DELTA below
	// _lastBossHealth and queued enemies remain. Example: with a last value of 1000, health 740
	// starts a summon, since 740 <= 750. While summoning, its health is pinned back to
	// _lastBossHealth. On a later turn it stops once 2 or fewer enemies remain; _boss_cast skips
	// that check on the turn the summon began.
	if(enemy.type==Enemy.BOSS)
	{
		if(!enemy.inMobsCast && enemy.health<=_lastBossHealth-BOSS_HEALTH_DELTA&&_notAddedCount>0)
	{
		changeBossState(enemy);
		_boss_cast=true;
	}
	if(enemy.inMobsCast)
	{
		enemy.health=_lastBossHealth;
		if(!_boss_cast)
		{
			if(enemies.Count<=2)
			{
				changeBossState(enemy);
			}
		}else
		{
			_boss_cast=false;
		}
	}
		}
						enemyMoveOrAttack(enemy);
						count++;
					}
				}
			}
			
			allSquaresChecked=true;
			Loger.shared.addString("GAME: =====enemies turn ends because squares ends=====");
			allEnemiesEndTurn();
		}
		
		Loger.shared.save();
	}
	
	/// <summary>
	/// Runs one enemy's action, sampling canAttack before poison damage. A summoning boss does
	/// nothing. Poison ticks when poisonTurn is 1 or 2 and clears at 3, and a poison kill returns
	/// without touching wait_time. A stunned enemy loses this action. Otherwise the enemy casts if
	/// armed, attacks if it can, or moves toward the troops. wait_time grows by 10 when the action
	/// ended at once, and by _enemyWaitTime otherwise.
	/// </summary>
	public void enemyMoveOrAttack(Enemy enemy)
	{
		Loger.shared.addString(enemy.anim_name.ToUpper()+": try to move or attack");
		bool attackAvailable=enemy.canAttack();
		if(enemy.inMobsCast)
		{
			Loger.shared.addString(enemy.anim_name.ToUpper()+": i am the boss and i cast other enemies");
		}else
		{
			if(enemy.onPoison)
			{
				enemy.poisonTurn++;
				Loger.shared.addString(enemy.anim_name.ToUpper()+": i am on poison! now is "+enemy.poisonTurn+" of 3");
				if(enemy.poisonTurn>2)
				{
					enemy.onPoison=false;
					enemy.poisonTurn=-1;
					Mainn.shared.removeGameObject(enemy.poisonEffect);
				}else if(enemy.poisonTurn>0)
				{
					GameObject eff=Mainn.shared.addGameObject("Models/effects/effhit_poison");
					Vector3 pos=enemy.avatar.transform.localPosition;
					pos.y+=0.5f;
					eff.transform.localPosition=pos;
					// Damage is poisonDamage minus magic resist, floored at 0. Example: 12 against
					// resist 5 deals 7, and against resist 15 deals 0.
					int damage=poisonDamage-enemy.mresist<0?0:poisonDamage-enemy.mresist;
					if(enemy.health<=damage)
					{
						Loger.shared.addString(enemy.anim_name.ToUpper()+": i die by poison");
						enemy.addDamage(damage);
						return;
					}else
					{
						enemy.addDamage(damage);
					}
				}
			}
			
			if(enemy.inStun)
			{
				enemy.inStun=false;
				enemy.endTurn();
			}
			else
			{
				enemy.turnEnded=false;
				if(enemy.canMagic)
				{
					Loger.shared.addString(enemy.anim_name.ToUpper()+": start magic from pos("+enemy.bf_position.x+", "+enemy.bf_position.y+")");
					enemy.canMagic=false;
					enemy.wait_time=wait_time;
					enemy.castMagic();
				}
				else if(attackAvailable)
				{
					Loger.shared.addString(enemy.anim_name.ToUpper()+": start attack from pos("+enemy.bf_position.x+", "+enemy.bf_position.y+")");
					enemy.wait_time=wait_time;
					enemy.attack();
				}
				else
				{
					Loger.shared.addString(enemy.anim_name.ToUpper()+": try to move from pos("+enemy.bf_position.x+", "+enemy.bf_position.y+")");
					// The target row is speed rows closer to the troops. getNextZ picks the
					// reachable free row closest to that target; if the row comes back unchanged,
					// the enemy stays and ends its turn.
					float nextZ=enemy.bf_position.y-enemy.speed;
					int posx=(int)enemy.bf_position.x;
					int posz=(int)enemy.bf_position.y;
					Loger.shared.addString(enemy.anim_name.ToUpper()+": try to find new position for move from ("+enemy.bf_position.x+", "+enemy.bf_position.y+")");
					nextZ=getNextZ(posx,(int)nextZ,posz);
					if(nextZ!=enemy.bf_position.y)
					{
						Loger.shared.addString(enemy.anim_name.ToUpper()+": start to move to pos("+enemy.bf_position.x+", "+nextZ+")");
						enemy.nextPos=new Vector2(enemy.bf_position.x,nextZ);
						enemy.moveToCell(enemy.nextPos,false);
						enemy.wait_time=wait_time;
					}else
					{
						Loger.shared.addString(enemy.anim_name.ToUpper()+": can't move because next square is  not empty. I'm on ("+enemy.bf_position.x+", "+enemy.bf_position.y+")");
						enemy.endTurn();
					}
				}
			}
		}
		if(enemy.turnEnded)
		{
			wait_time+=10;
		}else
		{
			wait_time+=_enemyWaitTime;
		}
	}
	
	/// <summary>
	/// Moves a unit's grid entry to (posx, posy), ignoring targets off the grid. The old cell is
	/// cleared only if it still holds this unit, so a unit that has already moved in there is not
	/// erased.
	/// </summary>
	public void setFieldPos(Unit unit,int posx, int posy)
	{
		if(posx>=0&&posx<3 && posy>=0&&posy<8)
		{
			if(battleField[(int)unit.bf_position.x,(int)unit.bf_position.y]==unit)
			{
				battleField[(int)unit.bf_position.x,(int)unit.bf_position.y]=null;	
			}
			unit.bf_position=new Vector2(posx,posy);
			battleField[(int)unit.bf_position.x,(int)unit.bf_position.y]=unit;
		}
	}
	
	
	
	/// <summary>
	/// Finds where an enemy in column x can move from curZ toward nextZ. The target must be past
	/// row 1 and empty, and the cells between it and curZ must be free of both grid entries and
	/// enemy avatars standing over them. A blocked target retries one row closer to curZ, and a
	/// blocked path retries from the cell behind the blocker. It returns curZ when nothing fits.
	/// Example: moving from 6 toward 4 with row 4 taken, it retries row 5 and returns 5 if that is
	/// free. Moving from 3 toward 1, row 1 is rejected and row 2 is tried.
	/// </summary>
	private int getNextZ(int x,int nextZ, int curZ)
	{
		Loger.shared.addString("GAME: start to find new position");
		int result=curZ;
		int zPos=nextZ+1;
		if(nextZ>1&&battleField[x,nextZ]==null)
		{
			bool emptyway=true;
			for(;zPos<curZ&&emptyway;zPos++)
			{
				if(battleField[x,zPos]!=null)
				{
					Loger.shared.addString("GAME: can't move because in field of move there is other unit");
					emptyway=false;
				}
				if(emptyway)
				{
					for (int i = 0; i < enemies.Count; i++)
					{
						Vector3 pos=Unit.bfPosToScenePos(new Vector3(x,zPos,zPos));
						if((int)enemies[i].avatar.transform.localPosition.x==pos.x&&(int)enemies[i].avatar.transform.localPosition.z==pos.z)
						{
						Loger.shared.addString("GAME: can't move because in field of move there is AVATAR of other unit");
							emptyway=false;
						}
					}
				}
			}
			if(emptyway)
			{
				result=nextZ;
			}else if(zPos<curZ)
			{
				Loger.shared.addString("GAME: try move on square ("+x+", "+zPos+") because there are other units");
				result=getNextZ(x,zPos,curZ);
			}
		}else if(zPos<=curZ)
		{
			Loger.shared.addString("GAME: try move on square ("+x+", "+zPos+") because final square is not empty");
			result=getNextZ(x,zPos,curZ);
		}
		
		Loger.shared.addString("GAME: new position is ("+x+", "+result+")");
		return result;
	}
		
	public void enableHighlight(bool enable)
	{
		_showAttack=enable;	
	}
	
	/// <summary>
	/// Selects a troop or an enemy. It shows the unit's stats, moves the selection quad under it
	/// and, when enabled, draws the cells its attack reaches. Selecting an enemy drops any pending
	/// swap reference.
	/// </summary>
	private void selectTroop(Unit troop)
	{
		Loger.shared.addString(troop.anim_name.ToUpper()+": yeah! master select me!");
		if(_hightlited_mob==troop)
		{
			removeHightlight();
		}
		if(_selected_troop!=null)
		{
			deselectTroop();
		}
		_selected_troop=troop;
		StatBar.shared.init(troop);
		StatBar.shared.show();
		if(Tutorial.shared.enable)
		{
			if(Tutorial.shared.bubble!=null&&(Tutorial.shared.bubble.btype==BalloonType.CONT_AFTERATTACK
			||Tutorial.shared.bubble.btype==BalloonType.START_WAITING)){
				Tutorial.shared.bubble.visible=true;
				Tutorial.shared.bubble.setDelay(1);

			}

		}
		if(_selected_troop is Enemy)
		{
			_inRotation=null;
		}
		
		_selected_quad.transform.localPosition=new Vector3(_selected_troop.avatar.transform.localPosition.x,0.21f,
			_selected_troop.avatar.transform.localPosition.z);
		
		if(_showAttack)
		{
			if(_attack_cells!=null)
			{
				for (int i = 0; i < _attack_cells.Count; i++)
				{
					_attack_cells[i].remove();
				}
			}
			_attack_cells=new List<AnimationObject>();
			// Troops reach toward higher rows with white cells, and enemies toward lower rows with
			// red ones. A unit on row 0 shows no cells. One cell is drawn per a_length step.
			// Direct attacks ignore units in the way, other types stop at the first opposing unit,
			// and ThroughThin draws one more cell past it. Example: a troop at (1,1) with a_length
			// 3 and a Direct attack marks (1,2), (1,3) and (1,4).
			string clipname="white_quad";
			int mod=1;
			bool type_bool=false;
			if(troop is Enemy)
			{
				clipname="red_quad";
				mod=-1;
				type_bool=true;
			}
			int posx=(int)troop.bf_position.x;
			int posz=(int)troop.bf_position.y;
			if(troop.bf_position.y==0f)
			{
				return;
			}
			for(int i=0;i<troop.a_length;i++)
			{
				
				posz+=mod;
				
				if(posz<0)
					break;
				Vector3 pos=Unit.bfPosToScenePos(new Vector2(posx,posz));
				AnimationObject atq=new AnimationObject();
				atq.init(clipname);
				atq.transform.localPosition=new Vector3(pos.x,0.21f,pos.z);
				_attack_cells.Add(atq);
				
				if(troop.a_type!=BaseAttack.Types.Direct)
				{
					Unit unit=battleField[posx,posz];
					if(unit==null)
					{
					}else
					{
						bool unit_type=false;
						if(unit is Enemy)
						{
							unit_type=true;
						}
						if(type_bool!=unit_type)
						{
							if(troop.a_type==BaseAttack.Types.ThroughThin)
							{
								posz+=mod;
								
								if(posz<0)
									break;
								pos=Unit.bfPosToScenePos(new Vector2(posx,posz));
								atq=new AnimationObject();
								atq.init(clipname);
								atq.transform.localPosition=new Vector3(pos.x,0.21f,pos.z);
								_attack_cells.Add(atq);
							}
						break;
						}
					}
				}
				
				
			}
		}		
	}
	
	/// <summary>
	/// Clears the selection and hides its markers and stats; with nothing selected it only logs.
	/// </summary>
	public void deselectTroop()
	{
		if(_selected_troop!=null)
		{
			Loger.shared.addString(_selected_troop.anim_name.ToUpper()+": oh no! master deselect me...");
			_selected_troop=null;
			hideUnitSelection();

		}else
		{
			Loger.shared.addString("GAME: nobody is selected now");
		}
	}
	
	public void hideUnitSelection()
	{
		_selected_quad.transform.localPosition=new Vector3(-1000,0f,-1000);
		if(_attack_cells!=null)
		{
			for (int i = 0; i < _attack_cells.Count; i++)
			{
				_attack_cells[i].remove();
			}
		}
		StatBar.shared.hide();
		_attack_cells=null;
	}
	
	/// <summary>
	/// Moves the hover quad under a unit unless that unit is already highlighted or is the selected
	/// unit.
	/// </summary>
	private void hightlight_mob(Unit unit)
	{
		if(_hightlited_mob==unit||unit==_selected_troop)
		{
			return;
		}
		if(_hightlited_mob!=null)
		{
			removeHightlight();
		}
		_hightlited_mob=unit;
		_hightlight.transform.localPosition=new Vector3(unit.avatar.transform.localPosition.x,0.21f,unit.avatar.transform.localPosition.z);
	}
	
	private void removeHightlight()
	{
		_hightlited_mob=null;
		_hightlight.transform.localPosition=new Vector3(-1000,0.21f,-1000);
	}
	
	/// <summary>
	/// Places the queued group for _currentTurn, mostly in rows 4 to 6. Free cells are sorted into
	/// three pools. empties holds free cells in a column with someone in rows 2 to 6. emptyCol
	/// holds free cells whose column is clear. emptyCross holds clear-column cells whose row is
	/// also clear across all three columns, except (1,5), which stays in emptyCol. Pool points
	/// store the row in both y and z.
	/// </summary>
	public void generateEnemies()
	{
		Loger.shared.addString("GAME: start generate enemies");
		List<Vector3> empties=new List<Vector3>();
		for (int i = 0; i < 3; i++)
		{
			for (int j = 4; j < 7; j++)
			{
				if(battleField[i,j]==null)
				{
					empties.Add(new Vector3(i,j,j));
					Loger.shared.addString("GAME: ("+i+", "+j+") added to empties");
				}
			}
		}
		List<Vector3> emptyCol=new List<Vector3>();
		for (int i = empties.Count-1; i > -1; i--)
		{
			Vector3 point=empties[i];
			bool emtyLine=true;
			for (int j = 2; j < 7; j++)
			{
				if(battleField[(int)point.x,j]!=null)
				{
					emtyLine=false;
				}
			}
			if(emtyLine)
			{
				empties.RemoveAt(i);
				emptyCol.Add(point);
				Loger.shared.addString("GAME: ("+point.x+", "+point.y+") added to emptyCol");
			}
		}
		List<Vector3> emptyCross=new List<Vector3>();
		for (int i = emptyCol.Count-1; i > -1; i--)
		{
			Vector3 point=emptyCol[i];
			bool emptes=true;
			int line=(int)point.y;
			for (int j = 0; j < 3; j++)
			{
				if(battleField[j,line]!=null)
				{
					emptes=false;
				}
			}
			if(emptes)
			{
				if(point.x==1&&point.y==5)
					continue;
				emptyCol.RemoveAt(i);
				emptyCross.Add(point);
				Loger.shared.addString("GAME: ("+point.x+", "+point.y+") added to emptyCross");
			}
		}
		
		List<Enemy> la_enemies=new List<Enemy>();
		_lastAddedEnemies.Clear();
		// Every queue entry not yet added whose turn equals _currentTurn is built and marked
		// added, and its index goes into _lastAddedEnemies.
		for (int i = 0; i < notAdded.Count; i++)
		{
			if(!notAdded[i].added)
			{
				if(notAdded[i].turn==_currentTurn)
				{
					_lastAddedEnemies.Add(i);
					Enemy e=new Enemy(notAdded[i].type);
					la_enemies.Add(e);
					notAdded[i].added=true;
					_notAddedCount--;
				}
			}
		}
		
		// Endless mode: once the queue runs out, its second half is reopened and the turn counter
		// is rewound to the turn of the entry just before that half, so those groups come back in
		// order. Example: with 10 entries, indexes 5 to 9 reopen, _notAddedCount becomes 5, and
		// _currentTurn takes entry 4's turn.
		if(_notAddedCount<=0 && endless)
		{
		    for(int i=notAdded.Count/2;i<notAdded.Count;i++)
			{
                notAdded[i].added=false;
				_notAddedCount=notAdded.Count/2;
				_currentTurn=notAdded[_notAddedCount-1].turn;
			}
		}
        // Enemies with the longest attack reach are placed first, so they draw from the emptier
        // pools.
        la_enemies.Sort(delegate(Enemy x, Enemy y)
			{
                        return -1*x.a_length.CompareTo(y.a_length);
			});
		// A position that turns out to be occupied gets one more pick. If that cell is occupied
		// too, the enemy is destroyed instead of placed.
		foreach(Enemy enemy in la_enemies)
		{
			Vector3 newPos=getNewEnemyPos(enemy,empties,emptyCol,emptyCross);
			if(battleField[(int)newPos.x,(int)newPos.z]==null)
			{
				setNewEnemy(enemy,newPos);
			}else
			{
				newPos=getNewEnemyPos(enemy,empties,emptyCol,emptyCross);
				if(battleField[(int)newPos.x,(int)newPos.z]!=null)
				{
					enemy.destroy();
				}else
				{
					setNewEnemy(enemy,newPos);
				}
			}
		}
	}
	
	/// <summary>
	/// Starts the spawn effect, marks a boss as present and starts its first summon with its health
	/// recorded. It then registers the enemy on the grid and in the list, using the enemy's
	/// bf_position after spawn. An enemy whose position lies off the grid is destroyed instead.
	/// </summary>
	private void setNewEnemy(Enemy enemy, Vector3 position)
	{
		Loger.shared.addString("GAME: set "+enemy.anim_name.ToUpper()+" on pos ("+position.x+", "+position.z+")");
		spawn(enemy,position);
			
		if(enemy.inMobsCast)
		{
			GameObject eff=Mainn.shared.addGameObject("Models/effects/eff_summon");
			eff.transform.localPosition=enemy.avatar.transform.localPosition;
			AttachUnit at=eff.GetComponent(typeof(AttachUnit)) as AttachUnit;
			at.unit=enemy;
			at.unit_bfpos=new Vector2(position.x,position.y);					
		}
		
		if(enemy.type==Enemy.BOSS)
		{
			bossIsHere=true;
			changeBossState(enemy);
			_lastBossHealth=enemy.health;
		}
		if((int)enemy.bf_position.x<battleField.GetLength(0))
		{
			if((int)enemy.bf_position.y>=battleField.GetLength(1))
			{
				enemy.destroy();
			}else
			{
				battleField[(int)enemy.bf_position.x,(int)enemy.bf_position.y]=enemy;
				enemies.Add(enemy);
			}
		}else
		{
			enemy.destroy();
		}
	}
	
	/// <summary>
	/// Picks a spawn cell by pool priority and removes it from its pool. A boss always takes (1,4).
	/// From emptyCross, a random cell is taken, and the other cross cells in its row or column, or
	/// in its diagonal corner pair such as (2,4) and (0,6), move to empties. Once the cross pool is
	/// used up, empties and emptyCol are rebuilt from the grid, leaving out the chosen cell and its
	/// column. When emptyCol is used instead, cells in the same column move to empties. The default
	/// is (0,6).
	/// </summary>
	private Vector3 getNewEnemyPos(Enemy enemy, List<Vector3> empties, List<Vector3> emptyCol, List<Vector3> emptyCross)
	{
		Vector3 point=new Vector3(0,6,6);
		
		if(enemy.type==Enemy.BOSS)
		{
			point=new Vector3(1,4,4);
		}else if(emptyCross.Count>0)
		{
			int index=UnityEngine.Random.Range(0,emptyCross.Count);
			point=emptyCross[index];
			emptyCross.RemoveAt(index);
			for (int i = emptyCross.Count-1; i > -1; i--)
			{
				Vector3 emp=emptyCross[i];
				if(point.x == 2&&point.y==4 &&emp.x == 0 &&emp.y==6 )
				{
					emptyCross.RemoveAt(i);
					empties.Add(emp);
				}else if(point.x == 0&&point.y==4 &&emp.x == 2 &&emp.y==6)
				{
					emptyCross.RemoveAt(i);
					empties.Add(emp);
				}else if(point.x == 2&&point.y==6 &&emp.x == 0 &&emp.y==4)
				{
					emptyCross.RemoveAt(i);
					empties.Add(emp);
				}else if(point.x == 0&&point.y==6 &&emp.x == 2 &&emp.y==4)
				{
					emptyCross.RemoveAt(i);
					empties.Add(emp);
				}else
				{
				
				if(emp.z==point.z)
				{
					emptyCross.RemoveAt(i);
					empties.Add(emp);
				}
				if(emp.x == point.x)
				{
					emptyCross.RemoveAt(i);
					empties.Add(emp);
				}
				}
			}
			if(emptyCross.Count==0)
			{
				int x=(int)point.x;
				int z=(int)point.z;
				
				empties.Clear();
				for (int i = 0; i < 3; i++)
				{
					for (int j = 4; j < 7; j++)
					{
						if(battleField[i,j]==null)
						{
							if(i==x&&j==z)
								continue;
							empties.Add(new Vector3(i,j,j));
						}
					}
				}
				
				emptyCol.Clear();
				for (int i = empties.Count-1; i > -1; i--)
				{
					Vector3 point1=empties[i];
					bool emtyLine=true;
					for (int j = 2; j < 7; j++)
					{
						if(battleField[(int)point1.x,j]!=null)
						{
							emtyLine=false;
						}
					}
					if(emtyLine)
					{
						if(point1.x==point.x)
							continue;
						empties.RemoveAt(i);
						emptyCol.Add(point1);
					}
				}
			}
		}else if(emptyCol.Count>0)
		{
			int index=UnityEngine.Random.Range(0,emptyCol.Count);
			point=emptyCol[index];
			emptyCol.RemoveAt(index);
			for (int i = emptyCol.Count-1; i > -1; i--)
			{
				Vector3 emp=emptyCol[i];
				if(emp.x == point.x)
				{
					emptyCol.RemoveAt(i);
					empties.Add(emp);
				}	
			}
		}else if(empties.Count>0)
		{
			// When only empties is left, up to 6 random columns are tried, each with up to twice
			// its cell count of random picks. A pick is rejected when either of the two cells in
			// front of it holds an enemy with a longer a_length, and a column with no free cell is
			// skipped. With no acceptable pick, the last free cell found while scanning rows 2 and
			// 3 is used. If that scan finds nothing, the rejected pick is dropped from empties and
			// (0,6) is used.
			bool isemptyLine=false;
			int slectedl=-1;
			int attempt=0;
			int posx=0;
			while(attempt<6 && !isemptyLine)
			{
				attempt++;
				posx=UnityEngine.Random.Range(0,3);
				List<Vector3> tmp_lst=new List<Vector3>();
				for (int i = 0; i < empties.Count; i++)
				{
					if(empties[i].x==posx)
					{
						tmp_lst.Add(empties[i]);	
					}
				}
					int inntatmpt=0;
				while(!isemptyLine && inntatmpt < tmp_lst.Count*2)
				{
					inntatmpt++;
					isemptyLine=true;
				slectedl=UnityEngine.Random.Range(0,tmp_lst.Count);
				point=tmp_lst[slectedl];
				if(shared.battleField[(int)point.x,(int)point.z-1]!=null)
				{
					if(shared.battleField[(int)point.x,(int)point.z-1] is Enemy)
					{
						if(shared.battleField[(int)point.x,(int)point.z-1].a_length>enemy.a_length)
						{
							isemptyLine=false;
						}
					}
				}
				if(shared.battleField[(int)point.x,(int)point.z-2]!=null)
				{
					if(shared.battleField[(int)point.x,(int)point.z-2] is Enemy)
					{
						if(shared.battleField[(int)point.x,(int)point.z-2].a_length>enemy.a_length)
						{
							isemptyLine=false;
						}
					}
				}
				}
			}
			if(!isemptyLine)
			{
				for (int i = 2; i < 4; i++)
				{
					for (int j = 0; j < 3; j++)
					{
						if(battleField[j,i]==null)
						{
							point=new Vector3(j,i,i);
						}
					}
				}
				if(empties.Contains(point))
				{
					empties.Remove(point);
					point=new Vector3(0,6,6);
				}
			}else
			{
				empties.Remove(point);
			}
		}else
		{
			// With every pool empty, the last free cell in rows 2 and 3 is used, or (0,6) if there
			// is none.
			for (int i = 2; i < 4; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					if(battleField[j,i]==null)
					{
						point=new Vector3(j,i,i);
					}
				}
			}
		}
		return point;
	}
	
	/// <summary>
	/// The spawn effect's SpawnScript receives the unit and its target point.
	/// </summary>
	public void spawn(Unit unit,Vector3 pos)
	{
		GameObject eff=Mainn.shared.addGameObject("Models/effects/eff_spawn");
		SpawnScript sc=eff.GetComponent("SpawnScript") as SpawnScript;		
		sc.setUnit(unit,pos);
	}
	
	/// <summary>
	/// Picks a point from realyEmpty, demoting same-column cells to empties. Failing that it picks
	/// from empties, and failing both it takes the last free cell of rows 2 to 4. Its fallback and
	/// default points keep the row in z, with y set to 0.
	/// </summary>
	private Vector3 getFreePos(List<Vector3> realyEmpty, List<Vector3> empties)
	{
		Vector3 point=new Vector3(0,0,6);
		if(realyEmpty.Count>0)
		{
			int index=UnityEngine.Random.Range(0,realyEmpty.Count);
			point=realyEmpty[index];
			realyEmpty.RemoveAt(index);
			for (int i = realyEmpty.Count-1; i > -1; i--)
			{
				Vector3 emp=realyEmpty[i];
				if(emp.x == point.x)
				{
					realyEmpty.RemoveAt(i);
					empties.Add(emp);
				}	
			}
		}else if(empties.Count>0)
		{
			int index=UnityEngine.Random.Range(0,empties.Count);
			point=empties[index];
			empties.RemoveAt(index);
		}else
		{
			for (int i = 0; i < 3; i++)
			{
				for (int j = 2; j < 5; j++)
				{
					if(battleField[i,j]==null)
					{
						point=new Vector3(i,0,j);
					}
				}
			}
		}
		
		return point;
	}
	
	/// <summary>
	/// Enemy queue for the level, sorted by turn; added marks entries that have already been
	/// placed.
	/// </summary>
	private List<EnemyData> notAdded=new List<EnemyData>();
	
	/// <summary>
	/// Queue turn counter: generateEnemies releases the entries with this turn. It is advanced by
	/// generateNewTurnEnemies and by boss summons, so it can run ahead of the number of rounds
	/// played.
	/// </summary>
	private int _currentTurn;
	private List<int> nextTurnEnemies;
	
	/// <summary>
	/// Enemy kills needed to finish the level. It is read from the level config unless the tutorial
	/// keeps its own count.
	/// </summary>
	public int deadsForLevelUp;
	
	private int _goldMin;
		
	/// <summary>
	/// Per-level bounds from the config. generateNewTurnEnemies adds groups only while below the
	/// enemy max and pulls extra groups while below the min. The gold bounds feed the reward in
	/// levelComplete.
	/// </summary>
	private int _enemiesMin=1;
	private int _enemiesMax=6;
	private int _goldMax=500;
	
	/// <summary>
	/// Number of queue entries not yet placed; it is saved with the snapshot and restored from it.
	/// </summary>
	private int _notAddedCount;
	
	/// <summary>
	/// Rebuilds the queue for GameDataCeeper.currentLevel. Every level entry is scanned from the
	/// end. The matching entry supplies the enemies, the kill target and the enemy and gold bounds.
	/// The entry for the level before sets mifrilToAdd, which is 0 on level 1, and the WIN_LEVEL
	/// entry sets mifrilToVin. Negative turns are clamped to 0, so those enemies come out with the
	/// first group.
	/// </summary>
	private void initEnems()
	{
		while(notAdded.Count>0)
		{
			notAdded.RemoveAt(0);
		}

		// The sets of the difficulty chosen since the configs loaded: 0 normal, 1 nightmare, 2 hell.
		GameDataCeeper.enemies = GameDataCeeper.you.difficult == 2 ? GameDataCeeper.enemies2 : GameDataCeeper.you.difficult == 1 ? GameDataCeeper.enemies1 : GameDataCeeper.enemies0;
		GameDataCeeper.levelsArray = GameDataCeeper.you.difficult == 2 ? GameDataCeeper.levelsArray2 : GameDataCeeper.you.difficult == 1 ? GameDataCeeper.levelsArray1 : GameDataCeeper.levelsArray0;
		JsonArray enemies=null;
		for (int i = GameDataCeeper.levelsArray.Count-1; i > -1; i--)
		{
			JsonObject level=GameDataCeeper.levelsArray[i] as JsonObject;
			if((int)level["level"]==GameDataCeeper.currentLevel)
			{
				enemies=level["enemies"] as JsonArray;
				if(!Tutorial.shared.deadCountOn)
					deadsForLevelUp=(int)level["deads"];
			
				_enemiesMin=(int)level["enemies_min"];
				_enemiesMax=(int)level["enemies_max"];
				_goldMin=(int)level["gold_min"];
				_goldMax=(int)level["gold_max"];
			}
			
			if(GameDataCeeper.currentLevel==1)
	        {
		        GameDataCeeper.mifrilToAdd=0;
	        }
			else if((int)level["level"]==GameDataCeeper.currentLevel-1)
			{
				GameDataCeeper.mifrilToAdd=(int)level["mifril"];
			}
			
			if((int)level["level"]==GameDataCeeper.WIN_LEVEL)
			{
				GameDataCeeper.mifrilToVin=(int)level["mifril"];
			}
		}
		for (int i = 0; i < enemies.Count; i++)
		{
			EnemyData ed=new EnemyData();
			ed.type=(int)enemies[i]["type"];
			int turn=(int)enemies[i]["turn"];
			
			ed.turn=turn;
			if(ed.turn<0)
			{
				ed.turn=0;
			}
			ed.added=false;
			notAdded.Add(ed);
		}
		notAdded.Sort(delegate(EnemyData x, EnemyData y)
			{
				return x.turn.CompareTo(y.turn);
			});
		_notAddedCount=notAdded.Count;
	}
	
	/// <summary>
	/// Handles a death. For an enemy, its cell is cleared and its turn is ended if still open, so
	/// the enemy phase can complete. Its counters and the kill display are updated, and its avatar
	/// is handed to a corpse before the enemy is destroyed. Reaching deadsForLevelUp marks the
	/// level complete and removes the save. A troop plays its death animation and triggers gameOver
	/// once. Only units whose exact type is Enemy or Troop match these checks.
	/// </summary>
	public void unitDead(Unit unit)
	{
		Loger.shared.addString("GAME: unit "+unit.anim_name.ToUpper()+" are dead on ("+unit.bf_position.x+", "+unit.bf_position.y+")");
		if(_selected_troop!=null&&_selected_troop==unit)
		{
			deselectTroop();
		}
		unitRemoveEffects(unit);
		if(unit.GetType()==typeof(Enemy))
		{
			Enemy enemy=unit as Enemy;
			battleField[(int)unit.bf_position.x,(int)unit.bf_position.y]=null;
			for (int i = 0; i < enemies.Count; i++)
			{
				if(enemies[i].Equals(enemy))
				{
					if(!unit.turnEnded)
					{
						unit.endTurn();
					}
					enemies.RemoveAt(i);
					GameDataCeeper.deadCount++;
					GameDataCeeper.you.kills++;
					GameDataCeeper.you.sessionKills++;
					DeadCount.shared.num.text=(deadsForLevelUp-GameDataCeeper.deadCount).ToString();
					Loger.shared.addString("GAME: you kill "+GameDataCeeper.deadCount+" of "+deadsForLevelUp);
					
					Corpse corpse=new Corpse();
					corpse.setAnim(unit.avatar);
					unit.avatar=null;
					addCorpse(corpse);
					unit.destroy();
					if(GameDataCeeper.deadCount>=deadsForLevelUp)
					{
						_level_complete=true;
						Mainn.removeSave();
					}
				}
			}
			if(unit.type==20)
			{
				SteamAchievements.shared.setAchievement(Achievement.Types.ACH_KILL_HOG);				
			}
		}
		if(unit.GetType()==typeof(Troop))
		{
			Loger.shared.addString(unit.anim_name.ToUpper()+": sorry, I die");
			unit.avatar.playAnim("dead",false,true,0.1f);
			BattleBag.shared.troopDead=true;
			BattleBag.shared.battleStarted=false;
			BattleBag.shared.upgraesShown=false;
			if(Tutorial.shared.enable)
			{
				tutorUnitDead=true;
			}
				if(!_isGameOver){
					gameOver();}
					return;
		}
	}
	
	/// <summary>
	/// Corpses are updated in Update until removeCorpse drops them along with their animation.
	/// </summary>
	public void addCorpse(Corpse corpse)
	{
		_corpses.Add(corpse);
	}
	
	public void removeCorpse(Corpse corpse)
	{
		_corpses.Remove(corpse);
		corpse.anim.remove();
	}
	
	/// <summary>
	/// Places up to four troops at once from types, which must have at least four entries. Slots 0
	/// to 2 take front-row columns 0 to 2, and slot 3 takes the middle of the back row. Negative
	/// types are skipped.
	/// </summary>
	public void createTroops(int[] types)
	{
		for (int i = 0; i < 4; i++)
		{
			if(types[i]>-1)
			{
				Troop t=new Troop(types[i]);
				
				float x= i<3? i:1;
				float z= i<3? 1:0;
				
				t.moveToCell(new Vector2(x,z),true);
				int posx=(int)t.bf_position.x;
				int posz=(int)t.bf_position.y;
				battleField[posx,posz]=t;
				troops.Add(t);
			}
		}
	}
	
	/// <summary>
	/// Summons one troop into (x, z) with a summon effect and sound, registers it in the grid and
	/// the list, and returns it so callers such as loadTroops can adjust it. The troop is
	/// unclickable while the tutorial runs.
	/// </summary>
	public Troop createTroop(int type, int x, int z)
	{
		Troop t=new Troop(type);
		if(Tutorial.shared.enable)
		{
			t.clicable=false;
		}
		Loger.shared.addString("GAME: create "+t.anim_name.ToUpper()+" on pos("+x+", "+z+")");
		
		t.moveToCell(new Vector2(x,z),true);
		
		GameObject eff=Mainn.shared.addGameObject("Models/effects/eff_summon");
		eff.transform.localPosition=t.avatar.transform.localPosition;
		AttachUnit at=eff.GetComponent(typeof(AttachUnit)) as AttachUnit;
		at.unit=t;
		at.unit_bfpos=t.bf_position;
		
		int posx=(int)t.bf_position.x;
		int posz=(int)t.bf_position.y;
		battleField[posx,posz]=t;
		troops.Add(t);
		SoundManager.playSound("change");
		return t;
	}
	/// <summary>
	/// Works like createTroop, but the troop is always unclickable, no sound or log is made, and
	/// nothing is returned.
	/// </summary>
	public void tutorCreateTroop(int type, int x, int z)
	{
		Troop t=new Troop(type);
		t.clicable=false;
		
		t.moveToCell(new Vector2(x,z),true);
		GameObject eff=Mainn.shared.addGameObject("Models/effects/eff_summon");
		eff.transform.localPosition=t.avatar.transform.localPosition;
		AttachUnit at=eff.GetComponent(typeof(AttachUnit)) as AttachUnit;
		at.unit=t;
		at.unit_bfpos=t.bf_position;
		int posx=(int)t.bf_position.x;
		int posz=(int)t.bf_position.y;
		battleField[posx,posz]=t;
		troops.Add(t);
		
	}

	/// <summary>
	/// Handles a press. A hit on a troop feeds the swap flow, and a hit on an enemy selects it and
	/// shows its stats. A miss deselects and, once the tutorial's first click has happened, cancels
	/// a pending swap by repeating the pending troop's click. Picking here uses tags, while hover
	/// uses names.
	/// </summary>
	public void onDown()
	{	
		Ray ray= Mainn.main_camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit rh;
		Physics.Raycast(ray.origin,ray.direction,out rh,3000);
		if(rh.transform!=null&&rh.transform.tag=="troop")
		{
			Transform parent=rh.transform.root;
			for (int i = 0; i < troops.Count; i++)
			{
				if(troops[i].avatar.transform.Equals(parent)&&troops[i].clicable)
				{
					setRotating(troops[i]);
				}
			}
		}else if(rh.transform!=null&&rh.transform.tag=="enemy")
		{
			Transform parent=rh.transform.root;
			for (int i = 0; i < enemies.Count; i++)
			{
				if(enemies[i].avatar.transform.Equals(parent)&&enemies[i].clicable)
				{
					selectTroop(enemies[i]);
					StatBar.shared.init(enemies[i]);
					StatBar.shared.show();
				}
			}
		}else
		{
			deselectTroop();
			if(_inRotation!=null&&Tutorial.shared.firstClicked)
			{
				setRotating(_inRotation);
			}
		}
			
	}
	
	public void onUp()
	{
		
	}
	/// <summary>
	/// Destroys a unit's stun, rage and poison effect objects and clears the references, so later
	/// checks find none.
	/// </summary>
	public void unitRemoveEffects(Unit unit)
	{
		if(unit.stun_eff!=null)
		{
			UnityEngine.Object.Destroy(unit.stun_eff);
			unit.stun_eff=null;
		}
	
		if(unit.rageEff!=null)
		{
			UnityEngine.Object.Destroy(unit.rageEff);
			unit.rageEff=null;
		}
		if(unit.poisonEffect!=null)
		{
			UnityEngine.Object.Destroy(unit.poisonEffect);
			unit.poisonEffect=null;
		}
	}
	
	private bool _level_complete;
	
	/// <summary>
	/// Ends a won level. It stops the game, saves, calls setPreItem on each troop and clears
	/// poison, giving back 5 attack points, and walks everyone off unless endless. It then grants
	/// gold and the skill bonus, unlocks difficulties, and either records a final win, reopens the
	/// upgrade window in endless mode, or advances to the next level.
	/// </summary>
	public void levelComplete()
	{
		Loger.shared.addString("GAME: **********level "+GameDataCeeper.currentLevel+" complete!**********");
		gamestop=true;
		GameDataCeeper.saveLevel();
		foreach( Troop it in troops)
		{
			it.setPreItem();
			if(it.onPoison)
			{
				it.onPoison=false;
				it.poisonTurn=-1;
				it.a_points+=5;
				Mainn.shared.removeGameObject(it.poisonEffect);
			}
		}
		if(!endless)
		{
			
			// Enemies leave first, one every 400 after 1000, scanning columns 2 to 0 and rows 7 to
			// 2. Troops leave together 2000 after the last enemy. Example: three enemies start at
			// 1000, 1400 and 1800, and the troops at 3800; with no enemies, the troops start at
			// 2000.
			float total_timeout=0;
			int delta=400;
			int ind=0;
			for (int i = 2; i > -1; i--)
			{
				for (int j = 7; j > 1; j--)
				{
					Unit unit=battleField[i,j];
					if(unit!=null)
					{
						Vector2 exitCell=new Vector2(unit.bf_position.x,99);
						Vector3 pos=Unit.bfPosToScenePos(exitCell);	
						total_timeout=1000 +delta*ind;
						ind++;
						
						unitRemoveEffects(unit);
						unit.wait_time=(int)total_timeout;
						unit.walkTo(pos);
						unit.clicable=false;
					}
				}
			}
			foreach( Troop it in troops)
			{
				Vector2 exitCell=new Vector2(it.bf_position.x,99);
				Vector3 pos=Unit.bfPosToScenePos(exitCell);
				it.wait_time=(int)total_timeout+2000;
				it.walkTo(pos);
				it.clicable=false;
				
				
			}
			deselectTroop();
			removeHightlight();
		}
		
		// Gold is a random float between gold_min/1000 and (gold_max+1)/1000, multiplied by 100
		// and truncated, then multiplied by 10. Example: bounds 100 and 500 give 10 to 50, so 100
		// to 500 gold.
		int gold=(int)(UnityEngine.Random.Range(((float)_goldMin)/1000,((float)_goldMax+1)/1000)*100);
		GameDataCeeper.goldCount+=gold*10;
		if(GameDataCeeper.you.skills>0)
		{
			int gold_level=GameDataCeeper.you.getSkillLevel(Skill.Types.gold);
			switch(gold_level)
			{
			case 1:
				GameDataCeeper.goldCount+=50;
				break;
			case 2:
				GameDataCeeper.goldCount+=100;
				break;
			case 3:
				GameDataCeeper.goldCount+=200;
				break;
			}
		}
		// Clearing level 10 or later opens difficulty 1, and doing so on difficulty 1 opens
		// difficulty 2.
		if(GameDataCeeper.currentLevel >= 10 && GameDataCeeper.openDifficult < 1)
		{
			GameDataCeeper.openDifficult = 1;
			Mainn.net.send_json();
		}
		if(GameDataCeeper.currentLevel >= 10 && GameDataCeeper.you.difficult == 1)
		{
			GameDataCeeper.openDifficult = 2;
			Mainn.net.send_json();
		}
		if(GameDataCeeper.currentLevel==GameDataCeeper.WIN_LEVEL)
		{
			GameDataCeeper.currentLevel++;
			int currentDifficult = GameDataCeeper.you.difficult<=0?0:GameDataCeeper.you.difficult;
			// maxLevel counts across difficulties, at 10 levels per difficulty step. Example:
			// finishing level 10 on difficulty 1 gives 10 + 1*10 = 20.
			int currentMaxLevel = (GameDataCeeper.currentLevel-1)+currentDifficult*10;
			if(GameDataCeeper.you.maxLevel < currentMaxLevel)
			{
				GameDataCeeper.you.maxLevel = currentMaxLevel;
			}
			switch(currentDifficult)
			{
			case 0:
				SteamAchievements.shared.setAchievement(Achievement.Types.ACH_WIN_NORMAL);
				if(containsTroop(Troop.PIKEMAN)&&containsTroop(Troop.NUN)&&containsTroop(Troop.HUNTRESS)&&containsTroop(Troop.WITCHER))
				{
					SteamAchievements.shared.setAchievement(Achievement.Types.ACH_WIN_WITH_NOOBS);				
				}
				break;
			case 1:
				SteamAchievements.shared.setAchievement(Achievement.Types.ACH_WIN_NIGHTMARE);
				break;
			case 2:
				SteamAchievements.shared.setAchievement(Achievement.Types.ACH_WIN_HELL);
				break;
			}
			// completedDifficult keeps one decimal digit per difficulty. Digit d is (value mod
			// 10^(d+1)) / 10^d, and it is set to 1 when it is still 0. Example: with value 1 after
			// a normal win, winning nightmare reads (1 mod 100)/10 = 0 and adds 10, giving 11.
			int completedFactor = (int)Mathf.Pow(10, currentDifficult+1);
			int secondFactor = (int)Mathf.Pow(10, currentDifficult);
			int currentFDifficult = (GameDataCeeper.completedDifficult % completedFactor) / secondFactor;
			if(currentFDifficult <= 0)
			{
				GameDataCeeper.completedDifficult += (int)Mathf.Pow(10, currentDifficult);
			}
			Mainn.net.send_json();
			win();
		}else if(endless)
		{
			// Endless levels keep the same level number and reopen the upgrade window.
			Mainn.net.send_player(GameDataCeeper.you);
			UpgradeWindow.shared.open();
			_level_complete=false;
		}else
		{
			GameDataCeeper.currentLevel++;
			int currentDifficult = GameDataCeeper.you.difficult<=0?0:GameDataCeeper.you.difficult;
			int currentMaxLevel = (GameDataCeeper.currentLevel-1)+currentDifficult*10;
			if(GameDataCeeper.you.maxLevel < currentMaxLevel)
			{
				GameDataCeeper.you.maxLevel = currentMaxLevel;
			}
			Mainn.net.send_player(GameDataCeeper.you);
			// Finishing level 0 in the first session outside tutor mode starts session 1, updates
			// quests and promos and loads the first map. Otherwise the level-complete window
			// opens.
			if(GameDataCeeper.currentLevel==1&&GameDataCeeper.session<1&&!tutor)
			{
				deselectTroop();
				gamestop=true;
				GameDataCeeper.session++;
				QuestManager.shared.activateQuests(GameDataCeeper.session);
				QuestManager.shared.eventOccured(Quest.Types.session,GameDataCeeper.session);
				PromoManager.shared.newSession(GameDataCeeper.session);
				Mainn.net.send_json();
				Mainn.shared.addGameObject("loadfirstmap");
				tutor=true;
			}else
			{
				LevelCompleteWindow lc=new LevelCompleteWindow();
				lc.open();
			}
		}
		QuestManager.shared.eventOccured(Quest.Types.level,GameDataCeeper.you.maxLevel);
		_level_complete=false;
	}
	
	public bool tutor=false;
	
	/// <summary>
	/// True when any troop has the given type.
	/// </summary>
	private bool containsTroop(int type)
	{
		bool contains=false;
		for (int i = 0; i < troops.Count; i++)
		{
			if(troops[i].type==type)
			{
				contains=true;
			}
		}
		return contains;
	}
	
	/// <summary>
	/// Grants the win mithril, clears the enemies, removes the save and opens the win window.
	/// </summary>
	public void win()
	{
		Loger.shared.addString("GAME: ##########you win!##########");
		
		GameDataCeeper.you.mifril+=GameDataCeeper.mifrilToVin;
		GameDataCeeper.you.mifrilTotal+=GameDataCeeper.mifrilToVin;
		
		while(enemies.Count>0)
		{
			Enemy enemy=enemies[0];
			enemies.RemoveAt(0);
			enemy.destroy();
		}
		
		Mainn.net.send_player(GameDataCeeper.you);
		Mainn.removeSave();
		WinWindow.shared.open();
	}
	
	/// <summary>
	/// Replays the level from startBattle, with _restarted set so enemies spawn at once.
	/// </summary>
	public void restartLevel()
	{
		_restarted=true;
		startBattle();
		gamestop=false;
		_isGameOver=false;
	}
	
	public void lose()
	{
		Loger.shared.addString("GAME: player decide to surrender");
		deselectTroop();
		gamestop=true;
		GameOverWindow.shared.open(true);
	}
	
	/// <summary>
	/// Tears down the run. It destroys units and resets quests, shop, bag, inventory, skills,
	/// tutorial overlays and promos. It also grants mifrilToAdd, updates the record, and sets
	/// maxLevel and session to zero.
	/// </summary>
	public void exit()
	{
		Loger.shared.addString("GAME: clear data before exit");
		deselectTroop();
		gamestop=true;
		for (int i = troops.Count-1; i > -1; i--)
		{
			troops[i].destroy();
			troops.RemoveAt(i);
		}
		Loger.shared.addString("GAME: all troops destroyed before exit");
		for (int i = enemies.Count-1; i > -1; i--)
		{
			enemies[i].destroy();
			enemies.RemoveAt(i);
		}
		Loger.shared.addString("GAME: all enemies destroyed before exit");
		
		QuestManager.shared.clear();
		QuestInfo.shared.qnew=false;
		QuestInfo.shared.qcomplete=false;
		PartyWindow.shared.leftPanel.qnew=false;
		PartyWindow.shared.leftPanel.qcomplete=false;
		Shop.shared.clear();
		GameDataCeeper.you.bag.clear();
		GameDataCeeper.you.inventory.clear();
		Loger.shared.addString("GAME: all items destroyed before exit");
		GameDataCeeper.you.skills=0;
		GameDataCeeper.you.stars=0;
		GameDataCeeper.you.starsTotal=0;
		SkillShop.shared.spentStars=0;
		SkillShop.shared.refreshSkills();
		Loger.shared.addString("GAME: all skills destroyed before exit");
		GameDataCeeper.you.mifril+=GameDataCeeper.mifrilToAdd;
		GameDataCeeper.you.mifrilTotal+=GameDataCeeper.mifrilToAdd;
		
		GameDataCeeper.updateRecord();
		GameDataCeeper.openDifficult = 0;
		
		BattleBag.shared.hide();
		tutor=false;
		if(PartyWindow.shared.opened)
		{
			PartyWindow.shared.close();
		}
		if(Tutorial.shared.message1!=null&&Tutorial.shared.message1.showed)Tutorial.shared.message1.hide();
		if(Tutorial.shared.message2!=null&&Tutorial.shared.message2.showed)Tutorial.shared.message2.hide();
		if(Tutorial.shared.arrow1!=null&&Tutorial.shared.arrow1.showed)Tutorial.shared.arrow1.hide();
		if(Tutorial.shared.arrow2!=null&&Tutorial.shared.arrow2.showed)Tutorial.shared.arrow2.hide();
		if(Tutorial.shared.bubble!=null&&Tutorial.shared.bubble.showed)Tutorial.shared.bubble.hide();
		if(Tutorial.shared.wispsObj!=null) Tutorial.shared.wispsObj.SetActive(true);
        if(Tutorial.shared.fireObj!=null) Tutorial.shared.fireObj.SetActive(true);
		if(Tutorial.shared.fogObj!=null)Tutorial.shared.fogObj.SetActive(true);
		if(Tutorial.shared.fog2Obj!=null)Tutorial.shared.fog2Obj.SetActive(true);
		if(Tutorial.shared.lightsObj!=null)Tutorial.shared.lightsObj.SetActive(true);

		WindowTutorial.shared.clearWindowTutor();
		PromoManager.shared.startedPromos.Clear();
		PromoManager.shared.finishedPromos.Clear();
		PromoManager.shared.periodPromos.Clear();
		PartyWindow.shared.clearPromos();
		GameDataCeeper.you.maxLevel = 0;
		GameDataCeeper.session = 0;
		GameDataCeeper.you.sessionKills = 0;
	}
	
	/// <summary>
	/// Ends a lost level, removing the save first. A second call while the game is already over
	/// only clears _isGameOver, so repeated calls toggle the flag. In level 0 of the first session
	/// outside tutor mode, a new session starts, and a troop death in the tutorial also resets the
	/// tutorial progress. Otherwise, a bag holding a restart, undo or resurrection rune shows the
	/// rune choice without stopping the game; without one, the game stops and the loss window
	/// opens.
	/// </summary>
	public void gameOver()
	{
		Loger.shared.addString("GAME: ~~~~~~~~~~game over! you loose~~~~~~~~~");
		Mainn.removeSave();
		if(_isGameOver)
		{
			_isGameOver=false;
			return;
		}
		_isGameOver=true;
        deselectTroop();
		if(GameDataCeeper.currentLevel==0 && GameDataCeeper.session<1 && !tutor)
		{
				deselectTroop();
				gamestop=true;
				GameDataCeeper.session++;
				QuestManager.shared.activateQuests(GameDataCeeper.session);
				QuestManager.shared.eventOccured(Quest.Types.session,GameDataCeeper.session);
				PromoManager.shared.newSession(GameDataCeeper.session);
				Mainn.net.send_json();
				Mainn.shared.addGameObject("loadfirstmap");
				if(tutorUnitDead)
				{
					Tutorial.shared.completedLevel=0;
					GameDataCeeper.you.tutor=0;
					Mainn.net.send_player(GameDataCeeper.you);
					Mainn.removeSave();
					tutorUnitDead=false;
				}
				tutor=true;
		}else
		{
			if(GameDataCeeper.you.bag.count>0)
            {
                bool onlyresurrection=false;
                for(int i=0;i<GameDataCeeper.you.bag.count;i++)
                {
                    Item it=GameDataCeeper.you.bag.getItem(i);
                    if(it.type.Equals(Item.Types.restart)||it.type.Equals(Item.Types.undo)||it.type.Equals(Item.Types.resurrection))
                    {
                        onlyresurrection=true;
                    }
                }
                if(onlyresurrection)
                {
                    GameOverBag.shared.show();
                }else{
                    gamestop=true;
				    GameOverWindow.shared.open();
                }
            }else{
			gamestop=true;
			GameOverWindow.shared.open();
            }
		}
	}
	
	/// <summary>
	/// Fires from shooter at targets. With an empty missile clip, the hit resolves at once: each
	/// target's shield absorbs the hit, or damage minus the matching resist, floored at 0, is
	/// applied, and then the shooter's turn ends. With a missile, a BaseAttack is queued, and
	/// shootHit applies the same rules on impact.
	/// </summary>
	public void UnitShoot(Unit shooter, List<Unit> targets,int dmg, bool isMagic=false, bool grav=false, 
                       bool turn_end_onhit=true, bool doStun=false, bool setPoison=false)
	{
		BaseAttack attack=new BaseAttack();
		PropAttack props=new PropAttack("arrow","effects/eff_hit1","shoot1","hit1");
		props.speed=shooter.missle_speed;
		attack.owner=shooter;
		Vector3 shootpoint=shooter.getAttackPoint();
		// Shots fired from ground level start at a height of 0.4.
		if(shootpoint.y<=0.1f)
		{
			shootpoint.y=0.4f;
		}
		props.damage=dmg;
		string tstr=string.Empty;
		for(int i=0;i<targets.Count;i++)
			tstr+=targets[i].anim_name.ToUpper()+" ";
		// Troops pick at random among s_hit, s_hit1 and s_hit2 (or the matching magic keys),
		// falling back to the base key when the unit's data lacks the chosen one. Enemies always
		// use the base key.
		int rand=UnityEngine.Random.Range(0,3);
		if(shooter is Enemy)
		{
			rand=0;
		}
		if(!isMagic)
		{
			Loger.shared.addString(shooter.anim_name.ToUpper()+": i shoot from ("+shooter.bf_position.x+", "+shooter.bf_position.y+") to "
					+tstr);
			props.clipname=shooter.missle;
			string tmpshoot="s_hit"+(rand>0? rand.ToString():string.Empty);
			if(!shooter.jsondata.ContainsKey(tmpshoot))
				tmpshoot="s_hit";
			props.bang=(string)shooter.jsondata[tmpshoot];
			SoundManager.playSound3D((string)shooter.jsondata["s_shoot"],shooter.avatar.transform.localPosition);
		}else
		{
			Loger.shared.addString(shooter.anim_name.ToUpper()+": i shoot by MAGIC from ("+shooter.bf_position.x+", "+shooter.bf_position.y+") to "
					+tstr);
			props.clipname=shooter.magic_missle;
			string tmpmshoot="s_mhit"+(rand>0? rand.ToString():string.Empty);
			if(!shooter.jsondata.ContainsKey(tmpmshoot))
				tmpmshoot="s_mhit";
			props.bang=(string)shooter.jsondata[tmpmshoot];
			props.isMagic=true;
			SoundManager.playSound3D((string)shooter.jsondata["s_mshoot"],shooter.avatar.transform.localPosition);
		}
		// Poison damage is shared by the whole battle, so the latest poisoning shot sets the tick
		// for every poisoned enemy.
		if(setPoison)
		{
			props.setPoison=true;
			poisonDamage=dmg;
		}
		if(props.clipname==string.Empty)
		{
			for(int i=0;i<targets.Count;i++)
			{
				if(targets[i].shieldsCount<1)
				{
					if(isMagic)
					{
						int damage=props.damage-targets[i].mresist<0? 0:props.damage-targets[i].mresist;
						// A hit whose damage reaches the target's health counts as a kill for the
						// shooter and heals it by sacrifice when that is set. Example: 20 damage
						// against aresist 6 deals 14, which is a kill on a target with 14 health.
						if(damage>=targets[i].health)
						{
							shooter.turnKills++;
							if(shooter.sacrifice>0)
							{
								shooter.addHealth(shooter.sacrifice);
							}
						}
						targets[i].addDamage(damage);
						Battle.shared.turnDamage+=damage;
                        
					}else
					{
						int damage=props.damage-targets[i].aresist<0? 0:props.damage-targets[i].aresist;
						if(damage>=targets[i].health)
						{
							shooter.turnKills++;
							if(shooter.sacrifice>0)
							{
								shooter.addHealth(shooter.sacrifice);
							}
						}
						targets[i].addDamage(damage);
						Battle.shared.turnDamage+=damage;
						// A physical hit from the adjacent row in the same column lets the
						// target's revenge value damage the shooter.
						if(shooter.bf_position.x==targets[i].bf_position.x)
						{
							int rangeBtw=Mathf.Abs((int)(shooter.bf_position.y-targets[i].bf_position.y));
							if(rangeBtw==1&&targets[i].revenge>0)
							{
								shooter.addDamage(targets[i].revenge);
							}
						}
					}
				}else
				{
					targets[i].removeShield();
				}
			}
			shooter.endTurn();
		}
		else
		{
			if(doStun)
			{
				props.doStun=true;
			}
            attack.init(props,shootpoint.x,shootpoint.y,shootpoint.z,grav);
		    attack.setTargets(targets);
		    attack.turn_end=turn_end_onhit;
		    addAttack(attack);
		}
	}
	
	public void updateLifebars()
	{
		for (int i = 0; i < enemies.Count; i++)
		{
			enemies[i].updateLifebarPos();
			enemies[i].updateMBubblePos();
		}
		for (int i = 0; i < troops.Count; i++)
		{
			troops[i].updateLifebarPos();
			troops[i].updateMBubblePos();
		}
	}
	
	/// <summary>
	/// Applies a projectile's impact. It decrements the owner's remaining shots, not below 0, and
	/// spawns the hit effect at the projectile or at its fixed hit point. It then returns for a
	/// dead target, plays the hit sound, and stops there for a bouncing shot. Otherwise it stuns
	/// enemies when flagged and applies shield or damage with the same rules as UnitShoot.
	/// </summary>
	public void shootHit(BaseAttack shoot, Unit target)
	{
		shoot.owner.shoots--;
		if(shoot.owner.shoots<0)
		{
			shoot.owner.shoots=0;
		}
		Loger.shared.addString(shoot.owner.anim_name.ToUpper()+": "+shoot.owner.shoots+" shoots last");
		
		if(shoot.hit_effect!=string.Empty)
		{
			Vector2 shootpos=Unit.scenePosToBfPos(shoot.anim.transform.localPosition);
			Loger.shared.addString(shoot.owner.anim_name.ToUpper()+": i hit "+target.anim_name.ToUpper()
			+" on ("+target.bf_position.x+", "+target.bf_position.y+") effect on ("+shootpos.x+", "+shootpos.y+")");
			Vector3 pos=shoot.anim.transform.localPosition;
			if(shoot.hitpos==1)
			{
				Loger.shared.addString("GAME: shoot.hitpos = 1");
				pos=shoot.hit_pos;
			}
			createAttackHit(shoot.hit_effect,pos);
		}else
		{
			Loger.shared.addString(shoot.owner.anim_name.ToUpper()+": i hit "+target.anim_name.ToUpper()
			+" on ("+target.bf_position.x+", "+target.bf_position.y+")");
		}
		
		if(target.isDead)
			return;
		
		SoundManager.playSound3D(shoot.props.bang,shoot.anim.transform.localPosition);
		
		if(shoot.bounce>0)
		{
		}
		else
		{ 
		
		if(shoot.props.doStun&&target is Enemy)
		{
			Enemy enemy=target as Enemy;
			enemy.inStun=true;
			GameObject star_eff=Mainn.shared.addGameObject("models/buffs/stan_eff");
			
			// With one enemy left, the stun effect is not stored on the enemy and its
			// AutoRemoveEffect is left as it is. Otherwise the effect is stored on stun_eff with
			// auto-removal disabled until something clears it.
			if(enemies.IndexOf(enemy)==enemies.Count-1&&enemies.Count==1)
			{
			}
			else
			{
				enemy.stun_eff=star_eff;
				AutoRemoveEffect are=star_eff.GetComponent(typeof(AutoRemoveEffect)) as AutoRemoveEffect;
				are.enabled=false;
				are.elapsed=1000000;
			}
			Vector3 pos=enemy.avatar.transform.localPosition;
			pos.y=1f;
			star_eff.transform.localPosition=pos;
		}
		if(target.shieldsCount<1)
		{
		if(shoot.props.isMagic)
		{
			int damage=shoot.props.damage-target.mresist<0? 0:shoot.props.damage-target.mresist;
			if(damage>=target.health)
			{
				shoot.owner.turnKills+=1;
				if(shoot.owner.sacrifice>0)
				{
					shoot.owner.addHealth(shoot.owner.sacrifice);
				}
			}
			target.addDamage(damage);
			Battle.shared.turnDamage+=damage;
		}else
		{
			int damage=shoot.props.damage-target.aresist<0? 0:shoot.props.damage-target.aresist;
			if(damage>=target.health)
			{
				shoot.owner.turnKills+=1;
				if(shoot.owner.sacrifice>0)
				{
					shoot.owner.addHealth(shoot.owner.sacrifice);
				}
			}
			target.addDamage(damage);
			Battle.shared.turnDamage+=damage;
			if(shoot.owner.bf_position.x==target.bf_position.x)
			{
				int rangeBtw=Mathf.Abs((int)(shoot.owner.bf_position.y-target.bf_position.y));
				if(rangeBtw==1&&target.revenge>0)
				{
					shoot.owner.addDamage(target.revenge);
				}
			}
		}
		}else
		{
			target.removeShield();
		}
		}
	}
	
	public void createAttackHit(string aname,Vector3 pos)
	{
		GameObject aeff=Mainn.shared.addGameObject("Models/"+aname);
		Vector3 bfPos=Unit.scenePosToBfPos(pos);
		Loger.shared.addString("GAME: shoot effect created at ("+bfPos.x+", "+bfPos.y+")");
		aeff.transform.localPosition=pos;
	}
	
	/// <summary>
	/// Queued attacks are updated in Update until removeAttack drops them.
	/// </summary>
	public void addAttack(BaseAttack attack)
	{
		_attacks.Add(attack);
	}
	
	public void addEffect(AnimEffect eff)
	{
		_effects.Add(eff);
	}
	
	public void removeEffect(AnimEffect eff)
	{
		_effects.Remove(eff);
		eff.anim.remove();
	}
	
	/// <summary>
	/// Removes a finished projectile. Its owner's turn ends only when the attack is flagged
	/// turn_end and no shots remain, so a multi-shot attack ends the turn on its last shot. A
	/// projectile with an AutoRemoveEffect is unpaused and hidden rather than removed.
	/// </summary>
	public void removeAttack(BaseAttack attack, int hit=0)
	{
		Loger.shared.addString("GAME: remove attack of "+attack.owner.anim_name.ToUpper());
		if(attack.turn_end&&attack.owner.shoots==0)
		{
			Loger.shared.addString("GAME: turn of "+attack.owner.anim_name.ToUpper()+" ended by 'removeAttack'");
			attack.owner.endTurn();
		}
		_attacks.Remove(attack);
		AutoRemoveEffect are=attack.anim.anim.GetComponent(typeof(AutoRemoveEffect)) as AutoRemoveEffect;
		if(are!=null)
		{
			are.pause=false;
			attack.anim.renderer.enabled=false;	
		}else
		{
			attack.anim.remove();
		}
	}

	private bool _enemyCreating=false;
	
	private int nextEnemyPos;
	
	/// <summary>
	/// Arms the one-shot enemy creation in Update unless the tutorial controls spawning.
	/// </summary>
	public void startEnemyCretaing()
	{
		if(!Tutorial.shared.enable)
		{
			_enemyCreating=true;
		}
	}
	
	/// <summary>
	/// Loads the ambient effect for a level id. Odd ids use l{(id+1)/2}_eff and even ids use its c
	/// variant; for example, 3 gives l2_eff and 4 gives l2c_eff. The existing object is kept when
	/// the name is unchanged, and the particle setting is applied again.
	/// </summary>
	public void setLevelEffect(int id)
	{
		string name=string.Empty;
		if(id%2==1)
		{
			name="Models/levels/l"+((id+1)/2).ToString()+"_eff";
		}else
		{
			name="Models/levels/l"+((id+1)/2).ToString()+"c_eff";
		}
		if(_level_effects==null)
		{
			_level_effects=Mainn.shared.addGameObject(name);
			_level_eff_name=name;
		}else if(name!=_level_eff_name)
		{
			Mainn.shared.removeGameObject(_level_effects);
			_level_effects=Mainn.shared.addGameObject(name);
			_level_eff_name=name;
		}
		
		if(_enabled_particles)
		{
			enableParticles();
		}else
		{
			disableParticles();
		}
	}
	
	/// <summary>
	/// Returns a new grid of clones. Only cells whose exact type is Troop or Enemy are cloned; all
	/// others stay null.
	/// </summary>
	public Unit[,] cloneBattleField(Unit[,] battleField)
	{
		Unit [,] arr=new Unit[battleField.GetLength(0),battleField.GetLength(1)];
		for(int i=0;i<battleField.GetLength(0);i++)
		{
			for(int j=0;j<battleField.GetLength(1);j++)
			{
				if(battleField[i,j]!=null)
				{
					if(battleField[i,j].GetType()==typeof(Troop)) 
						arr[i,j]=(battleField[i,j] as Troop).clone();
					else if(battleField[i,j].GetType()==typeof(Enemy)) 
						arr[i,j]=(battleField[i,j] as Enemy).clone();
				}else arr[i,j]=null;
			}
		}
		return arr;
	}
	
	public void removeFlyingText(FlyingText ftext)
	{
		_flying_texts.Remove(ftext);
		GUIManager.root.removeChild(ftext);
	}
	
	/// <summary>
	/// Registers the text for updates in Update and shows it at step 0.
	/// </summary>
	public void showFlyingText(FlyingText ftext)
	{
		_flying_texts.Add(ftext);
		GUIManager.root.addChild(ftext,false);
		ftext.fly(0);
	}
	
	/// <summary>
	/// Restores the snapshot last made by createSaveJson in onTurnEnd.
	/// </summary>
	public void undo()
	{
		loadTroops(saveData);
	}
	
	/// <summary>
	/// Rebuilds a level from a snapshot. The map is chosen as (level-1)/2+1, so levels 1 and 2
	/// share map 1. startBattle reinitializes the level, after which every unit is destroyed.
	/// Troops are then recreated through createTroop and enemies are built directly, each with
	/// health, status, item timers and shields restored.
	/// </summary>
	public void loadTroops( JsonObject json)
	{
		_notAddedCount=(int)json["not_added_count"];
		_currentTurn=(int)json["turn"];
		
		GameDataCeeper.currentLevel=(int)json["level"];
		Mainn.shared.removeGameObject(map);
		int level=(GameDataCeeper.currentLevel-1)/2+1;
		
		_props=Config.shared.getBattle(level);
		map= Mainn.shared.addGameObject("models/"+_props.levels[0].map);
		_apply_light=map.GetComponent<ApplyLightmap2>();
		shared.setLevelEffect(GameDataCeeper.currentLevel);

		startBattle();
		for(int i=0;i<battleField.GetLength(0);i++)
		{
			for(int j=0;j<battleField.GetLength(1);j++)
			{
				if(battleField[i,j]!=null)
				{
					battleField[i,j].destroy();
				}
				battleField[i,j]=null;
			}
		}
		for (int i = 0; i < enemies.Count; i++)
		{
			if(enemies[i]!=null)
			{
				enemies[i].destroy();
			}
		}
		while(enemies.Count>0)
		{
			enemies.RemoveAt(0);
		}
		troops.Clear();
		
		JsonArray units=json["troops"] as JsonArray;
		for (int i = 0; i < units.Count; i++)
		{
			JsonObject t=units[i] as JsonObject;
			Troop troop=createTroop((int)t["id"],(int)t["x"],(int)t["y"]);
			troop.max_health=(int)t["max_health"];
			troop.health=(int)t["life"];
			troop.inStun=(bool)t["inStun"];
			if(troop.inStun)
			{
				addStunEffect(troop);
			}
			troop.inRage=(bool)t["inRage"];
			troop.a_points=(int)t["a_points"];
			troop.onPoison=(bool)t["onPoison"];
			if(troop.onPoison)
			{
				addPoisonEffect(troop);
			}
			troop.poisonTurn=(int)t["poisonTurn"];
			troop.rage=(int)t["rage"];
			troop.onRage=(bool)t["onRage"];
			if(troop.inRage)
			{
				addRage(troop);
			}
			
			troop.onDamageItem=(bool)t["onDamageItem"];
			troop.onHealthItem=(bool)t["onHealthItem"];
			troop.onBigDamageItem=(bool)t["onBigDamageItem"];
			troop.onBigHealthItem=(bool)t["onBigHealthItem"];
			troop.onHeroItem=(bool)t["onHeroItem"];
			troop.preItemAttack=(int)t["preItemAttack"];
			troop.preItemHealth=(int)t["preItemHealth"];
			troop.curHealthItemLength=(int)t["curHealthItemLength"];
			troop.curDamageItemLength=(int)t["curDamageItemLength"];
			troop.curBigHealthItemLength=(int)t["curBigHealthItemLength"];
			troop.curBigDamageItemLength=(int)t["curBigDamageItemLength"];
			troop.curHeroItemLength=(int)t["curHeroItemLength"];
			troop.cloneCountOfShields=(int)t["cloneCountOfShields"];
			
			// Max health is raised to at least the saved health.
			if(troop.max_health<troop.health)
			{
				troop.max_health=troop.health;
			}
			
			// Shields are added back one at a time until the saved count is reached.
			for(int j=0;j<troop.cloneCountOfShields;j++)
			{
				troop.addShield();
			}
			troop.clicable=true;
		}
		units=json["enemyes"] as JsonArray;
		for (int i = 0; i < units.Count; i++)
		{
			JsonObject t=units[i] as JsonObject;
			Enemy enemy=new Enemy((int)t["id"]);
			enemy.moveToCell(new Vector2((int)t["x"],(int)t["y"]),true);
			enemy.max_health=(int)t["max_health"];
			enemy.health=(int)t["life"];
			enemy.inStun=(bool)t["inStun"];
			if(enemy.inStun)
			{
				addStunEffect(enemy);
			}
			enemy.a_points=(int)t["a_points"];
			enemy.onPoison=(bool)t["onPoison"];
			if(enemy.onPoison)
			{
				addPoisonEffect(enemy);
			}
			enemy.poisonTurn=(int)t["poisonTurn"];
			enemy.inRage=(bool)t["inRage"];
			enemy.rage=(int)t["rage"];
			enemy.onRage=(bool)t["onRage"];
			if(enemy.inRage)
			{
				addRage(enemy);
			}
			
			enemy.onDamageItem=(bool)t["onDamageItem"];
			enemy.onHealthItem=(bool)t["onHealthItem"];
			enemy.onBigDamageItem=(bool)t["onBigDamageItem"];
			enemy.onBigHealthItem=(bool)t["onBigHealthItem"];
			enemy.onHeroItem=(bool)t["onHeroItem"];
			enemy.preItemAttack=(int)t["preItemAttack"];
			enemy.preItemHealth=(int)t["preItemHealth"];
			enemy.curHealthItemLength=(int)t["curHealthItemLength"];
			enemy.curDamageItemLength=(int)t["curDamageItemLength"];
			enemy.curBigHealthItemLength=(int)t["curBigHealthItemLength"];
			enemy.curBigDamageItemLength=(int)t["curBigDamageItemLength"];
			enemy.curHeroItemLength=(int)t["curHeroItemLength"];
			enemy.cloneCountOfShields=(int)t["cloneCountOfShields"];
			enemy.inMobsCast=(bool)t["inMobsCast"];
			// A boss saved while summoning keeps the health it is pinned to.
			if(enemy.inMobsCast)
			{
				_lastBossHealth=enemy.health;
			}
			for(int j=0;j<enemy.cloneCountOfShields;j++)
			{
				enemy.addShield();
			}
			enemies.Add(enemy);
		}
		bossIsHere=(bool)json["bossIsHere"];
		_boss_cast=(bool)json["_boss_cast"];
		deadsForLevelUp=(int)json["deadsForLevelUp"];
		_enemyCreating=(bool)json["_enemyCreating"];
		_enemyTime=(int)json["_enemyTime"];
		// startBattle reset _currentTurn to 0 and initEnems reset _notAddedCount, so both are read
		// again here to restore the saved values.
		_currentTurn=(int)json["turn"];
		_notAddedCount=(int)json["not_added_count"];
		inTurn=(bool)json["inTurn"];
		GameDataCeeper.deadCount=(int)json["deadCount"];
		GameDataCeeper.you.kills=(int)json["kills"];
		GameDataCeeper.you.sessionKills=(int)json["sessionKills"];
		GameDataCeeper.you.difficult=(int)json["difficalt"];
		DeadCount.shared.num.text=(deadsForLevelUp-GameDataCeeper.deadCount).ToString();
		// A snapshot taken mid-turn resumes with the enemy phase.
		if(inTurn)
		{
			enemyesTurn();
		}
		// Every queued entry is reopened; the saved count keeps those still to come.
		for (int i = 0; i < notAdded.Count; i++)
		{
			notAdded[i].added=false;
		}
	}
	
	/// <summary>
	/// Writes the current snapshot to battledata through Server, except after a loss or a win, or
	/// before any snapshot exists.
	/// </summary>
	public void saveTroops()
	{
		if(_isGameOver||_level_complete)
		{
			return;
		}
		if(saveData==null)
		{
			return;
		}
		Server.shared.overwriteFile("battledata",saveData.ToString());
	}
	
	/// <summary>
	/// Creates the save file if it is missing, closing the new file handle, then builds saveData
	/// with every troop and enemy and the battle counters. Key spellings such as enemyes and
	/// difficalt must match the keys loadTroops reads. saved is true when any troop exists.
	/// </summary>
	public void createSaveJson()
	{
		if(!File.Exists(Application.persistentDataPath+"/Saves/battledata.txt"))
        {
            File.CreateText(Application.persistentDataPath+"/Saves/battledata.txt").Close();
        }
		
		JsonArray troopsArray=new JsonArray();
		
		saveData=new JsonObject();
		saveData.Add("troops",troopsArray);
		saveData.Add("curid",Server.shared.curId);
		for (int i = 0; i < troops.Count; i++)
		{
			if(troops[i]!=null)
			troopsArray.Add(troops[i].getJson());
		}
		
		troopsArray=new JsonArray();
		saveData.Add("enemyes",troopsArray);
		for (int i = 0; i < enemies.Count; i++)
		{
			if(enemies[i]!=null)
			troopsArray.Add(enemies[i].getJson());
		}
		saveData.Add("turn",_currentTurn);
		
		saveData.Add("level",GameDataCeeper.currentLevel);
		saveData.Add("not_added_count",_notAddedCount);
		saveData.Add("deadsForLevelUp",deadsForLevelUp);
		saveData.Add("bossIsHere",bossIsHere);
		saveData.Add("_boss_cast",_boss_cast);
		saveData.Add("_enemyCreating",_enemyCreating);
		saveData.Add("_enemyTime",_enemyTime);
		saveData.Add("inTurn",inTurn);
		saveData.Add("difficalt",GameDataCeeper.you.difficult);
		saveData.Add("deadCount",GameDataCeeper.deadCount);
		saveData.Add("kills",GameDataCeeper.you.kills);
		saveData.Add("sessionKills",GameDataCeeper.you.sessionKills);
		if(troops.Count>0)
		{
			saveData.Add("saved",true);
		}else
			saveData.Add("saved",false);
	}
	
	/// <summary>
	/// Attaches a stun effect to the unit's avatar and disables its AutoRemoveEffect with a large
	/// elapsed value. The effect is kept on stun_eff for unitRemoveEffects or allEnemiesEndTurn to
	/// remove.
	/// </summary>
	public void addStunEffect(Unit unit)
	{
		GameObject star_eff=Mainn.shared.addGameObject("models/buffs/stan_eff");
		unit.stun_eff=star_eff;
		unit.avatar.addChild(star_eff);
		AutoRemoveEffect are=star_eff.GetComponent(typeof(AutoRemoveEffect)) as AutoRemoveEffect;
		are.enabled=false;
		are.elapsed=1000000;
	}
	
	/// <summary>
	/// Attaches a poison effect to the unit's avatar and keeps it on poisonEffect for later
	/// removal.
	/// </summary>
	public void addPoisonEffect(Unit unit)
	{
		GameObject poison_eff=Mainn.shared.addGameObject("models/effects/spike_poison_eff");
		unit.poisonEffect=poison_eff;
		unit.avatar.addChild(poison_eff);
	}
	
	public void addRage(Unit unit)
	{
		GameObject rage_eff=Mainn.shared.addGameObject("models/buffs/rage");
		unit.avatar.addChild(rage_eff);
	}
	
	/// <summary>
	/// Only logs the attempt.
	/// </summary>
	public void resurrection(bool resetDeadCount, bool resurrection)
	{
		Loger.shared.addString("GAME: try to  resurrection by rune");
	}
	
	/// <summary>
	/// Finishes a rune after its effect. restart reloads the level data and replays the level,
	/// resurrection revives troops at 0 or less health to full health, and undo loads the last
	/// snapshot. Each path then unstops the game, clears the loss flag, restores the music and
	/// makes the troops clickable.
	/// </summary>
	public void onRuneEffectOff(Item.Types type)
	{
	    BattleBag.shared.minimize();
		switch(type)
        {
        case Item.Types.restart:
			GameDataCeeper.loadLevel();
			Battle.shared.restartLevel();
			MusicManager.unpause();
			MusicManager.playRandomBattleMusic();
			GameOverWindow.shared.close();
            break;
        case Item.Types.resurrection:
			GameOverWindow.shared.close();
            for(int i=0;i<Battle.shared.troops.Count;i++)
		    {
                if(Battle.shared.troops[i].health<=0)
                {
			        Battle.shared.troops[i].health=Battle.shared.troops[i].max_health;
			        Battle.shared.troops[i].avatar.last_anim="dead";
			        Battle.shared.troops[i].avatar.playAnim("stay",false,true,0.1f);
			        Battle.shared.troops[i].isDead=false;
                }
		    }
			inTurn=false;
			Battle.shared.inRotation=false;
			Battle.shared.gamestop=false;
			
            break;
        case Item.Types.undo:
			GameOverWindow.shared.close();
			undo();
			break;
        }
        Battle.shared.gamestop=false;
		this._isGameOver=false;
		MusicManager.unpause();
		MusicManager.minimizeVolumeOnTime(0.1f,1000);
		foreach(Troop troop in Battle.shared.troops)
		{
			troop.clicable=true;
		}
	}
	
	/// <summary>
	/// Turns off emission on every particle system under the level effect and records the setting,
	/// so setLevelEffect applies it again to a new effect.
	/// </summary>
	public void disableParticles()
	{
		_enabled_particles=false;
		if(_level_effects==null)
		{
			return;
		}
		ParticleSystem[] particles=_level_effects.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particles.Length; i++)
		{
			var emission=particles[i].emission;
			emission.enabled=false;
		}
	}
	
	/// <summary>
	/// Turns emission back on for every particle system under the level effect and records the
	/// setting.
	/// </summary>
	public void enableParticles()
	{
		_enabled_particles=true;
		if(_level_effects==null)
		{
			return;
		}
		ParticleSystem[] particles=_level_effects.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particles.Length; i++)
		{
			var emission=particles[i].emission;
			emission.enabled=true;
		}
	}
	
	/// <summary>
	/// Applies a bag item. Potions and the hero item set the item timer on the matching troop and
	/// spawn their effect at it. neh1 adds 5 shields, the two gold items add 200 and 750 gold, and
	/// refresh reopens the upgrade window. Runes set RuneEffect.runeOn so that Update runs the rune
	/// effect, and undo also blocks clicks on troops until onRuneEffectOff restores them.
	/// </summary>
	public void useItem(Item.Types type, Troop troop)
	{
		switch(type)
		{
		case Item.Types.dmg10:
			SoundManager.playSound("red_potion");
			if(troop!=null)
			{
				foreach(Troop tr in Battle.shared.troops)
				{
					if(tr.Equals(troop))
					{
						tr.onBigDamageItem=true;
						tr.curBigDamageItemLength=Troop.bigDamageItemLength;
						tr.upgrade(Troop.UP_ATTACK,Troop.bigDamageItemPoints);
					}
				}
				GameObject eff=Mainn.shared.addGameObject("Models/effects/damagpotion_eff");
				Vector3 pos=troop.avatar.transform.localPosition;
				pos.y=0.5f;
				eff.transform.localPosition=pos;
			}
			break;
		case Item.Types.dmg5:
			SoundManager.playSound("red_potion");
			if(troop!=null)
			{
				foreach(Troop tr in Battle.shared.troops)
				{
					if(tr.Equals(troop))
					{
						tr.upgrade(Troop.UP_ATTACK,Troop.damageItemPoints);
						tr.curDamageItemLength=Troop.damageItemLength;
						tr.onDamageItem=true;
					}
				}
				GameObject eff=Mainn.shared.addGameObject("Models/effects/damagpotion_eff");
				Vector3 pos=troop.avatar.transform.localPosition;
				pos.y=0.5f;
				eff.transform.localPosition=pos;
			}
			break;
		case Item.Types.hp20:
			SoundManager.playSound("green_potion");
			if(troop!=null)
			{
				foreach(Troop tr in Battle.shared.troops)
				{
					if(tr.Equals(troop))
					{
						tr.upgrade(Troop.UP_HEALTH,Troop.healthItemPoints);
						tr.curHealthItemLength=Troop.healthItemLength;
						tr.onHealthItem=true;
					}
				}
				GameObject eff=Mainn.shared.addGameObject("Models/effects/healpotion_eff");
				Vector3 pos=troop.avatar.transform.localPosition;
				pos.y=0.5f;
				eff.transform.localPosition=pos;
			}
			break;
		case Item.Types.hp40:
			SoundManager.playSound("green_potion");
			if(troop!=null)
			{
				foreach(Troop tr in Battle.shared.troops)
				{
					if(tr.Equals(troop))
					{
						tr.upgrade(Troop.UP_HEALTH,Troop.bigHealthItemPoints);
						tr.curBigHealthItemLength=Troop.bigHealthItemLength;
						tr.onBigHealthItem=true;
					}
				}
				GameObject eff=Mainn.shared.addGameObject("Models/effects/healpotion_eff");
				Vector3 pos=troop.avatar.transform.localPosition;
				pos.y=0.5f;
				eff.transform.localPosition=pos;
			}
			break;
		case Item.Types.neh1:
			if(troop!=null)
			{
				foreach(Troop tr in Battle.shared.troops)
				{
					if(tr.Equals(troop))
					{
						for(int i=0;i<5;i++)
						{
							tr.addShield();
						}
					}
				}
			}
			break;
		case Item.Types.neh2:
			SoundManager.playSound("red_potion");
			if(troop!=null)
			{
				foreach(Troop tr in Battle.shared.troops)
				{
					if(tr.Equals(troop))
					{
						tr.addAbility(Ability.FLYTRIPLET,20);
						tr.addAbility(Ability.TRIPLET,10);
						tr.curHeroItemLength=Troop.heroItemLength;
						tr.onHeroItem=true;
					}
				}
				GameObject eff=Mainn.shared.addGameObject("Models/effects/heropotion_eff");
				Vector3 pos=troop.avatar.transform.localPosition;
				pos.y=0.5f;
				eff.transform.localPosition=pos;
			}
			break;
		case Item.Types.gold100:
			SoundManager.playSound("apply_gold");
			GameDataCeeper.goldCount+=200;
			UpgradeWindow.shared.updateState();
			break;
		case Item.Types.gold250:
			SoundManager.playSound("apply_gold");
			GameDataCeeper.goldCount+=750;
			UpgradeWindow.shared.updateState();
			break;
		case Item.Types.refresh:
			SoundManager.playSound("buy_gems");
			UpgradeWindow.shared.close();
			UpgradeWindow.shared.open();
			break;
        case Item.Types.resurrection:
        case Item.Types.restart:
			MusicManager.pause();
            SoundManager.playSound("apply_runa");
            RuneEffect.shared.runeOn=true;
            BattleBag.shared.troopDead=false;
            BattleBag.shared.minimize();
            break;
        case Item.Types.undo:
			foreach(Troop tr in Battle.shared.troops)
			{
				tr.clicable=false;
			}
		    MusicManager.pause();
            SoundManager.playSound("apply_runa");
            RuneEffect.shared.runeOn=true;
            BattleBag.shared.troopDead=false;
            BattleBag.shared.minimize();
			GameOverWindow.shared.close();
			break;
		}
	}
}
