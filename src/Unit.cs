/*
 * Models one battlefield unit. init reads its stats, localized texts and ability digits from a
 * JSON record, then builds the animated avatar, life bar, magic bubble and floating text; static
 * helpers convert between grid cells and scene coordinates. update dispatches on the state string
 * set by doMove, doStay, attack and castMagic to overridable per-state methods. Combat runs
 * through attackUnits, which applies abilities, resistances, shields and revenge before calling
 * addDamage or addHealth. Those write through the health setter, which toggles rage, refreshes the
 * life bar and calls death at zero. endTurn reports the finished turn to the shared Battle, and
 * destroy tears down the shields, effects, life bar and avatar.
 */
using System;
using System.Collections.Generic;
using System.Json;
using AssemblyCSharp;
using UnityEngine;

public class Unit
{
    public const int ATTACK_FULL = 0;
    public const int ATTACK_FIRST = 1;
    public const int ATTACK_FIRST_NEXT = 2;
    /// <summary>
    /// Display texts filled by init from language-prefixed keys of the JSON record.
    /// </summary>
    public string name = string.Empty;
    public string magicName = string.Empty;
    public string description = string.Empty;

    /// <summary>
    /// Current hit points; write it through the health property so rage, clamping, the life bar and
    /// death stay in step.
    /// </summary>
    protected int _health;
    /// <summary>
    /// Attack damage; the health setter adds and removes the rage bonus on this value.
    /// </summary>
    public int a_points;
    protected int _max_health;
 

    public string magic_missle;
    public string missle;
    public int magicPoint;
    /// <summary>
    /// Attack reach; attackUnits treats any value above 1 as ranged and hands the hit to
    /// Battle.UnitShoot.
    /// </summary>
    public int a_length;
    public int a_type;
    /// <summary>
    /// Durations copied into atime by attack() and castMagic(); both _a_time and _m_time are read
    /// from the "atime" key.
    /// </summary>
    protected int _a_time;
    protected int _m_time;
    protected int _casttime;

    public int missle_speed;

    public bool inMobsCast;
    public bool turnEnded;

    protected AnimationObject _avatar;
    protected AnimationHelper _aHelper;

    protected NewLifeBar _lifebar;

    public bool inStun;
    public GameObject stun_eff;

    protected int _type;
    private bool _higlited;
    public bool clicable;

    public bool canMagic;

    public int magicDelay;

    public magicBubble mbubble;

    public bool onPoison;
    /// <summary>
    /// -1 is the starting value; getJson saves it with the rest of the poison state.
    /// </summary>
    public int poisonTurn = -1;
    public GameObject poisonEffect;
    
    protected FlyingText _flyText;

    protected int _speed;
    protected int _moveSpeed;
    public int cloneCountOfShields;
    /// <summary>
    /// Display time given to every damage and heal floating text.
    /// </summary>
    protected int _flyTime = 1500;

    /// <summary>
    /// Shield effects orbiting the unit; each one absorbs one whole melee hit in attackUnits and is
    /// removed from the front of the list.
    /// </summary>
    protected List<AnimationObject> _shields;
    public int shoots;
    /// <summary>
    /// Trail renderers muted by disableTrails, kept so that enableTrails can restore them.
    /// </summary>
    private List<TrailRenderer> trails = new List<TrailRenderer>();

    public bool inRage;
    protected bool _onRage;
    public int ability;
    /// <summary>
    /// Ability values, all reset to zero by init and set by addAbility from the JSON digit mask;
    /// zero means the ability is absent.
    /// </summary>
    protected int _aresist;
    protected int _mresist;
    protected int _reheal;
    protected int _getheal;
    protected int _rage;
    protected int _triplet;
    protected int _revenge;
    protected int _sacrifice;
    
    /// <summary>
    /// Counts non-magic attacks toward the triplet bonus, cycling 1, 2, 3 and back to 0.
    /// </summary>
    protected int _triplet_step;

    public GameObject rageEff;

    private Vector2 _bf_pos;
    public String state;
    public string anim_name;
    /// <summary>
    /// Offsets from the avatar origin to the life bar anchor, measured from the collider in init
    /// and used by getGuiPosition.
    /// </summary>
    private float _lifebar_shiftY;
    private float _lifebar_shiftX;
    private float _lifebar_shiftZ;
    /// <summary>
    /// The JSON record passed to init; sound keys and the saved "id" are read from it later.
    /// </summary>
    public JsonObject jsondata;

    protected bool _premagic;
    public float old_angle;
    protected List<Unit> _targets;
    public int turnKills;
    public GameObject spawnscript;
    public int heal_count = 10;
    public bool onDamageItem;
    public bool onHealthItem;
    public bool onBigDamageItem;
    public bool onBigHealthItem;
    public bool onHeroItem;
    public int preItemAttack;
    public int preItemHealth;
    public int curHealthItemLength;
    public int curDamageItemLength;
    public int curBigHealthItemLength;
    public int curBigDamageItemLength;
    public int curHeroItemLength;
    public Vector3 move_pos;
    /// <summary>
    /// Guards death so Battle.unitDead runs only once even if health keeps being set at or below
    /// zero.
    /// </summary>
    public bool isDead = false;
    /// <summary>
    /// atime holds the current attack or cast duration; wait_time, while positive, makes update
    /// count down and skip the state dispatch.
    /// </summary>
    public int atime = -1;
    public int wait_time = -1;

    /// <summary>
    /// Starts with turnEnded true and an empty shield list; everything else waits for init.
    /// </summary>
    public Unit()
    {
        turnEnded = true;
        _shields = new List<AnimationObject>();
    }

    public int speed
    {
        get { return _speed; }
    }

    public int moveSpeed
    {
        get { return _moveSpeed; }
    }

    public int shieldsCount
    {
        get { return _shields.Count; }
    }

    /// <summary>
    /// Setting the same value again returns early; only the flag is stored.
    /// </summary>
    public bool hightlight
    {
        set
        {
            if (_higlited == value)
            {
                return;
            }
            _higlited = value;
        }

        get { return _higlited; }
    }

    /// <summary>
    /// Moves a whole transform hierarchy to the named layer, except objects already on the
    /// "noborder" layer, which keep their layer; their children are still visited and changed.
    /// </summary>
    public static void ChangeLayersRecursively(Transform trans, string name)
    {

        if (trans.gameObject.layer != LayerMask.NameToLayer("noborder"))
            trans.gameObject.layer = LayerMask.NameToLayer(name);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, name);
        }
    }


    public int type
    {
        get { return _type; }
    }

    /// <summary>
    /// Setting the maximum also pushes it to the life bar, so _lifebar must exist before this
    /// setter is used.
    /// </summary>
    public int max_health
    {
        get { return _max_health; }
        set
        {
            _max_health = value;
            _lifebar.setMaxLife(_max_health);
        }
    }

    public int aresist
    {
        get { return _aresist; }
    }

    public int mresist
    {
        get { return _mresist; }
    }

    public int reheal
    {
        get { return _reheal; }
    }
    public int getheal
    {
        get { return _getheal; }
    }

    public int rage
    {
        set { _rage = value; }
        get { return _rage; }
    }

    public int triplet
    {
        get { return _triplet; }
    }

    public int revenge
    {
        get { return _revenge; }
    }

    public int sacrifice
    {
        get { return _sacrifice; }
    }

    public bool onRage
    {
        set { _onRage = value; }
        get { return _onRage; }
    }

    public int tripletStep
    {
        get { return _triplet_step; }
    }

    /// <summary>
    /// Neutral grey tint that init applies to every renderer of the avatar.
    /// </summary>
    public static Color UNITCOLOR
    {
        get { return new Color(0.47058824f, 0.47058824f, 0.47058824f); }
    }
    
    /// <summary>
    /// Captures the unit's battle state as JSON. "id" comes from the record's "type" and "life"
    /// from the life bar rather than _health; position, rage, poison, stun, item timers and shield
    /// count are saved too.
    /// </summary>
    public JsonObject getJson()
    {
        JsonObject data = new JsonObject();
        data = new JsonObject();
        data.Add("id", jsondata["type"]);
        data.Add("life", _lifebar.life);
        data.Add("x", bf_position.x);
        data.Add("y", bf_position.y);
        data.Add("rage", rage);
        data.Add("onRage", onRage);
        data.Add("poisonTurn", poisonTurn);
        data.Add("inRage", inRage);
        data.Add("onPoison", onPoison);
        data.Add("a_points", a_points);
        data.Add("max_health", _max_health);
        data.Add("inStun", inStun);
        data.Add("onDamageItem", onDamageItem);
        data.Add("onHealthItem", onHealthItem);
        data.Add("onBigDamageItem", onBigDamageItem);
        data.Add("onBigHealthItem", onBigHealthItem);
        data.Add("onHeroItem", onHeroItem);
        data.Add("preItemAttack", preItemAttack);
        data.Add("preItemHealth", preItemHealth);
        data.Add("curHealthItemLength", curHealthItemLength);
        data.Add("curDamageItemLength", curDamageItemLength);
        data.Add("curBigHealthItemLength", curBigHealthItemLength);
        data.Add("curBigDamageItemLength", curBigDamageItemLength);
        data.Add("curHeroItemLength", curHeroItemLength);
        data.Add("cloneCountOfShields", cloneCountOfShields);
        data.Add("inMobsCast", inMobsCast);
        return data;
    }

    /// <summary>
    /// Order matters here: the pain sound and animation play only when health drops to a value
    /// still above zero; rage is decided before the clamp to max_health; then the life bar is
    /// updated and death runs at zero or below.
    /// </summary>
    public int health
    {
        get { return _health; }
        set
        {
            if (value < _health && value > 0)
            {
                SoundManager.playSound3D(jsondata["s_pain"], avatar.transform.localPosition);

                _avatar.playAnim("pain", false, false, 0.1f);
            }
            _health = value;
            // Rage example: max 20 and rage 3; falling to 10 (10 <= 20/2) turns rage on and adds 3
            // to a_points, and healing back to 11 removes those 3 again.
            if (_health <= _max_health / 2)
            {
                if (!_onRage && rage > 0)
                {
                    _onRage = true;
                    a_points += _rage;
                    enableRageEff(_onRage);
                }
            }
            else
            {
                if (_onRage)
                {
                    _onRage = false;
                    a_points -= _rage;
                    enableRageEff(_onRage);
                }
            }
            // A value above the maximum, as addHealth can pass, is cut down here after the rage
            // check.
            if (_health > _max_health)
            {
                _health = _max_health;
            }
            _lifebar.setCells(_health);
            if (_health <= 0) death();

        }
    }

    public float health_per_cent
    {
        // Ratio of current to maximum health, e.g. 15 of 20 gives 0.75; doReheal acts only while
        // this is below 1.
        get { return (float) _health/(float) _max_health; }
    }

    /// <summary>
    /// Setting moves the avatar and then re-anchors the life bar and magic bubble, which follow the
    /// avatar's screen position.
    /// </summary>
    public Vector3 position
    {
        set
        {
            _avatar.X = value.x;
            _avatar.Y = value.y;
            _avatar.Z = value.z;
            updateLifebarPos();
            updateMBubblePos();
        }
        get { return _avatar.transform.position; }
    }

    public Vector2 bf_position
    {
        get { return _bf_pos; }
        set { _bf_pos = value; }
    }


    public void stayToPos()
    {
        
    }


    public AnimationObject avatar
    {
        get { return _avatar; }
        set { _avatar = value; }
    }

    /// <summary>
    /// Maps a grid cell to the scene: x and y of the cell become scene x and z with 0.59 and 0.63
    /// spacing, and scene height is fixed at 0.2. Example: cell (2, 3) gives (1.11, 0.2, 1.922).
    /// </summary>
    public static Vector3 bfPosToScenePos(Vector3 bfPos)
    {
        Vector3 scenePos = new Vector3(0, 0, 0);
        float _dx = 0.59f; float _dy = 0.63f; float _shiftX = -0.07f; float _shiftY = 0.2f; float _shiftZ = 0.032f;
        float posX = (_shiftX + bfPos.x * (_dx));
        float posY = _shiftY;
        float posZ = (_shiftZ + bfPos.y * (_dy));
        scenePos = new Vector3(posX, posY, posZ);
        return scenePos;
    }


    /// <summary>
    /// Inverse of bfPosToScenePos using the same constants; scene height is ignored. Example:
    /// (1.11, 0.2, 1.922) gives column 2 and row 3, returned in x and y with z 0 after the Vector2
    /// to Vector3 conversion.
    /// </summary>
    public static Vector3 scenePosToBfPos(Vector3 scenePos)
    {
        Vector2 bfPos = new Vector3(0, 0);
        float _dx = 0.59f; float _dy = 0.63f; float _shiftX = -0.07f; float _shiftY = 0.2f; float _shiftZ = 0.032f;
        float posx = (scenePos.x - _shiftX)/_dx;
        float posy = _shiftY;
        float posz =(scenePos.z - _shiftZ) / _dy;
        bfPos = new Vector2(posx, posz);
        return bfPos;
    }

    /// <summary>
    /// delta is subtracted from wait_time while that is positive; the frame on which it reaches
    /// zero or less still returns, and later frames dispatch on state. States other than the four
    /// listed do nothing.
    /// </summary>
    public virtual void update(int delta)
    {
        if (wait_time > 0)
        {
            wait_time -= delta;
            return;
        }
        switch (state)
        {
            case "stay":
                updateStay();
                break;
            case "move":
                updateMove();
                break;
            case "attack":
                updateAttack();
                break;
            case "cast":
                updateCast();
                break;
        }
    }

    public virtual void doMove()
    {
        state = "move";       
    }
    
    /// <summary>
    /// Re-anchoring on stay keeps the life bar and bubble on the avatar once movement stops.
    /// </summary>
    public virtual void doStay()
    {
        state = "stay";
        updateLifebarPos();
        updateMBubblePos();
    }

    public virtual void updateMove()
    {
    }

    public virtual void updateCast()
    {
       
    }

    public virtual void updateAttack()
    {
    }

    /// <summary>
    /// Only records "stay" as the last animation; no clip is played here.
    /// </summary>
    public virtual void updateStay()
        {
            if (_avatar.last_anim != "stay")
            {
                avatar.last_anim = "stay";
            }
        }

    /// <summary>
    /// Switches to the attack state and loads the attack duration into atime.
    /// </summary>
    public void attack()
    {
        state = "attack";
        atime = _a_time;
    }

    /// <summary>
    /// Switches to the cast state and loads the cast duration into atime.
    /// </summary>
    public void castMagic()
    {
        state = "cast";
        atime = _casttime;
    }

    /// <summary>
    /// Fills the unit from its JSON record and builds its scene objects. The stat keys read without
    /// a ContainsKey check ("hp", "ap", "alength", "atype", "type", "atime", "missle", "casttime",
    /// "magic_missle", "missle_speed", "anim_name") must be present; "mp" and "move_speed" fall
    /// back to 0 and 1.
    /// </summary>
    protected void init(JsonObject unit)
    {
        String location = "en_";

        // An unknown language keeps "en_" as the key prefix, so the English keys are looked up.
        switch (Strings.language)
        {
                case "english":
                    location = "en_";
                    break;
                case "german":
                    location = "de_";
                    break;
                case "russian":
                    // Russian texts sit under the unprefixed keys.
                    location = "";
                    break;
        }

        jsondata = unit;
        _higlited = false;
        clicable = true;
        onPoison = false;

        name = (string) unit[location + "name"];
        description = (string) unit[location + "description"];
        magicName = (string) unit[location + "magic"];
        _health = (int) unit["hp"];
        // The health property returns _health, so the maximum starts equal to "hp".
        _max_health = health;
        a_points = (int) unit["ap"];
        a_length = (int) unit["alength"];
        a_type = (int) unit["atype"];
        _type = (int) unit["type"];
        _a_time = (int) unit["atime"];
        _m_time = (int) unit["atime"];
        missle = (string) unit["missle"];
        _casttime = (int) unit["casttime"];
        magic_missle = (string) unit["magic_missle"];
        missle_speed = (int) unit["missle_speed"];

        if (unit.ContainsKey("mp"))
            magicPoint = (int) unit["mp"];
        else
            magicPoint = 0;

        _mresist = 0;
        _aresist = 0;
        _reheal = 0;
        _getheal = 0;

        _rage = 0;
        _triplet = 0;
        _triplet_step = 0;
        _revenge = 0;
        _sacrifice = 0;

        // "ability" is a decimal digit mask over positions 0 to 7, and any nonzero digit at
        // position i enables ability i with abil_points[i]. Example: 10010 enables position 1
        // (aresist) and position 4 (rage). Digits above position 7 are ignored.
        if (unit.ContainsKey("ability") && unit.ContainsKey("abil_points"))
        {
            int abilities = (int) unit["ability"];

            for (int i = 0; i < 8; i++)
            {
                int val = (int) Mathf.Pow(10, i);
                int _digit = (abilities/val)%10;
                int _spell = -1;
                if (_digit > 0)
                {
                    _spell = i;
                }
                if (_spell > -1)
                {
                    int abilPoints = (int) unit["abil_points"][i];
                    addAbility(_spell, abilPoints);
                }
            }
        }
        if (unit.ContainsKey("move_speed"))
            _moveSpeed = (int) unit["move_speed"];
        else
            _moveSpeed = 1;

        anim_name = (string) unit["anim_name"];
        _avatar = Mainn.shared.addAnimationObject(anim_name);
        var renderers = _avatar.anim.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sharedMaterial.color = UNITCOLOR;
        }
        _aHelper = _avatar.anim.GetComponent(typeof (AnimationHelper)) as AnimationHelper;
        if (_aHelper != null)
        {
            _aHelper.init();
        }
        // A life bar that already exists is reused, so calling init again does not create a second
        // one.
        if (_lifebar == null)
        {
            _lifebar = new NewLifeBar(max_health);
        }
        _lifebar.visible = false;
        _lifebar.setMaxLife(health);
        _lifebar.life = health;
        GUIManager.root.addChild(_lifebar,false);
        // Starts the "stay" clip at a random point, so units loaded together do not idle in step.
        _avatar._animator.Play("stay", -1, UnityEngine.Random.value);
        // Puts the life bar anchor 0.18 above the top of the avatar's collider, centred on the
        // collider in x and z.
        _lifebar_shiftY = _avatar.collider.center.y + _avatar.collider.size.y*0.50f + 0.18f;
        _lifebar_shiftX = _avatar.collider.center.x;
        _lifebar_shiftZ = _avatar.collider.center.z;
        mbubble = new magicBubble("ultaSprite");
        Vector3 _pos = new Vector3( position.x + _lifebar_shiftX, position.y + _lifebar_shiftY, position.z + _lifebar_shiftZ);
        _flyText = new FlyingText(_pos, string.Empty, 1);
        old_angle = avatar.rotationY;
        enableRageEff(false);
        // A shadow is attached only when the avatar has no child named "models/shadow_unit".
        bool shadowExists = false;
        for (int i = 0; i < _avatar.transform.childCount; i++)
        {
            var transform = _avatar.transform.GetChild(i);
            if (transform.name == "models/shadow_unit")
            {
                shadowExists = true;
                break;
            }
        }
        if (!shadowExists)
        {
            GameObject shadow = Mainn.shared.addGameObject("models/shadow_unit");
            shadow.transform.parent = _avatar.transform;
            shadow.transform.localPosition = new Vector3(0, 0.02f, 0);
        }
    }


    /// <summary>
    /// Builds a new Unit from this one's stats, ability values and premagic flag, with the same
    /// avatar and helper references and a new life bar and magic bubble. The constructor leaves
    /// _lifebar null, so the check below always creates one. Fields not assigned here, such as
    /// name, jsondata, bf_position and shields, keep the constructor's defaults.
    /// </summary>
    public Unit clone()
    {
        Unit unit = new Unit();
        unit._higlited = _higlited;
        unit.clicable = clicable;
        unit._health = _health;
        unit._max_health = _max_health;
        unit.a_points = a_points;
        unit.a_length = a_length;
        unit.a_type = a_type;
        unit._type = _type;
        unit._a_time = _a_time;
        unit._m_time = _m_time;
        unit.missle = missle;
        unit._casttime = _casttime;
        unit.magic_missle = magic_missle;
        unit.missle_speed = missle_speed;
        unit.anim_name = anim_name;
        unit._avatar = _avatar;
        unit._aHelper = _aHelper;
        if (unit._lifebar == null)
        {
            unit._lifebar = new NewLifeBar(max_health);
        }
        unit._lifebar.visible = _lifebar.visible;
        unit._lifebar.setMaxLife(max_health);
        unit._lifebar.life = _lifebar.life;
        unit.mbubble = new magicBubble("ultaSprite");
        unit._premagic = _premagic;
        unit._mresist = _mresist;
        unit._aresist = _aresist;
        unit._reheal = _reheal;
        unit._getheal = _getheal;
        unit._rage = _rage;
        unit._triplet = _triplet;
        unit._triplet_step = _triplet_step;
        unit._revenge = _revenge;
        unit._sacrifice = _sacrifice;

        return unit;
    }

    /// <summary>
    /// Switches emission on or off for every particle system under the avatar whose name contains
    /// "rage"; the triplet ability uses the same effect.
    /// </summary>
    protected void enableRageEff(bool enable)
    {
        Component[] ellipses = avatar.anim.GetComponentsInChildren(typeof(ParticleSystem));
        
        foreach (ParticleSystem ellipse in ellipses)
        {
            if (ellipse.name.Contains("rage"))
                ellipse.enableEmission = enable;
        }
    }

    /// <summary>
    /// Ability indices match the digit positions decoded in init: 0 reheal, 1 aresist, 2 mresist, 3
    /// getheal, 4 rage, 5 revenge, 6 triplet (which also resets its step counter), 7 sacrifice.
    /// Other indices are ignored.
    /// </summary>
    public void addAbility(int ability, int abilPoints)
    {
        switch (ability)
        {
            case 0:
                this._reheal = abilPoints;
                break;
            case 1:
                this._aresist = abilPoints;
                break;
            case 2:
                this._mresist = abilPoints;
                break;
            case 3:
                this._getheal = abilPoints;
                break;
            case 4:
                this._rage = abilPoints;
                break;
            case 5:
                this._revenge = abilPoints;
                break;
            case 6:
                this._triplet = abilPoints;
                this._triplet_step = 0;
                break;
            case 7:
                this._sacrifice = abilPoints;
                break;
        }
    }
    /// <summary>
    /// Zeroes the same slots that addAbility sets. Removing rage while it is active does not take
    /// the bonus back out of a_points here.
    /// </summary>
    public void removeAbility(int ability)
    {
        switch (ability)
        {
            case 0:
                this._reheal = 0;
                break;
            case 1:
                this._aresist = 0;
                break;
            case 2:
                this._mresist = 0;
                break;
            case 3:
                this._getheal = 0;
                break;
            case 4:
                this._rage = 0;
                break;
            case 5:
                this._revenge = 0;
                break;
            case 6:
                this._triplet = 0;
                this._triplet_step = 0;
                break;
            case 7:
                this._sacrifice = 0;
                break;
        }
    }

    /// <summary>
    /// Heals by _reheal only below full health, with the heal effect and sound. Example: max 20,
    /// health 18, reheal 5 gives +2.
    /// </summary>
    public void doReheal()
    {
        if (health_per_cent < 1.00f && _reheal > 0)
        {
            GameObject obj = Mainn.shared.addGameObject("Models/effects/heal");
            obj.transform.localPosition = avatar.transform.localPosition;
            SoundManager.playSound(jsondata["s_mattack"]);
            if (health + _reheal > max_health)
                 addHealth(max_health - health);
            else addHealth(_reheal);
        }
    }

    /// <summary>
    /// Projects the life bar anchor to screen space, flips y from the screen's bottom-left origin
    /// to the GUI's top-left origin, and divides by Mainn.ratio. In fullscreen the taller of the
    /// desktop height and the window height is the flip base.
    /// </summary>
    public Vector3 getGuiPosition()
    {
        Transform trans = avatar.transform;
        Vector2 guiPos;
        guiPos = new Vector2();
        Vector3 barPoint = trans.TransformPoint(_lifebar_shiftX, _lifebar_shiftY, _lifebar_shiftZ);
        guiPos = Camera.main.WorldToScreenPoint(barPoint);
        Vector3 ps = new Vector3();
        ps.x = guiPos.x/Mainn.ratio;
        if (Mainn._fullscreen)
        {
            int _curRes = (Screen.currentResolution.height > Screen.height) ? Screen.currentResolution.height : Screen.height;
            ps.y = (_curRes - guiPos.y)/Mainn.ratio;
        }
        else
        {
            ps.y = (Screen.height - guiPos.y)/Mainn.ratio;
        }
        return ps;
    }

    public void updateLifebarPos()
    {
        if (avatar != null && avatar.transform != null)
        {
            Vector3 ps = getGuiPosition();
            _lifebar.visible = true;
            // Centres the bar horizontally on the anchor and marks it visible.
            _lifebar.x = ps.x - _lifebar.width / 2;
            _lifebar.y = ps.y;
            _lifebar.updateCells();
        }
        else Debug.LogError("There is no avatar while update lifebar position");
    }

    public void updateMBubblePos()
    {
        if (avatar != null && avatar.transform != null)
        {
            Vector3 ps = getGuiPosition();
            // The bubble sits left of the anchor, with its bottom 15 units above it.
            mbubble.x = ps.x - mbubble.width;
            mbubble.y = ps.y - mbubble.height - 15;
        }
        else Debug.LogError("There is no avatar while update magic bubble position");
    }

    /// <summary>
    /// Marks the pre-cast phase and forwards it to the animation helper; the bubble is shown only
    /// when magic hints are enabled.
    /// </summary>
    public void premagicStart()
    {
        _premagic = true;
        if (_aHelper != null)
        {
            _aHelper.premagicStart();
        }
        if (AssemblyCSharp.GameDataCeeper.showMagicHints)
        {
            mbubble.show();
            updateMBubblePos();
        }
    }

    public void premagicStop()
    {
        _premagic = false;
        if (_aHelper != null)
        {
            _aHelper.premagicStop();
        }
    }

    /// <summary>
    /// Turns the avatar toward move_point by at most 3.2 degrees per call, using the x/z offset as
    /// a 2D direction measured against DIR. A turn of more than 180 degrees is wrapped the short
    /// way. Example: old_angle 350 and a target angle of 10 give delta -340, wrapped to +20, so
    /// this call sets 353.2. A NaN delta leaves the rotation unchanged.
    /// </summary>
    public void rotate(Vector3 move_point, Vector3 DIR)
    {
        Vector3 movevec = new Vector3(move_point.x - position.x, move_point.z - position.z);
        movevec.Normalize();
        UnityEngine.Transform tr = _avatar.transform;
        float delta_angle = 0f;
        delta_angle = VectorUtils.getAngle(DIR, movevec) - old_angle;


        if (Math.Abs(delta_angle) > 180)
        {
            if (delta_angle > 0)
                delta_angle = -360 + delta_angle;

            else
                delta_angle = 360 + delta_angle;
        }
        float r_angle = old_angle;

        if (!float.IsNaN(delta_angle))
        {
            float dangle_step = 3.2f;
            if (Math.Abs(delta_angle) > dangle_step)
            {
                if (delta_angle > 0)
                {
                    r_angle = old_angle + dangle_step;
                    tr.eulerAngles = new Vector3(0, r_angle, 0);
                }
                else
                {
                    r_angle = old_angle - dangle_step;
                    tr.eulerAngles = new Vector3(0, r_angle, 0);
                }
            }
            else
            {
                r_angle = old_angle + delta_angle;
                tr.eulerAngles = new Vector3(0, r_angle, 0);
            }
            old_angle = r_angle;

        }
    }

    /// <summary>
    /// Plays the attack clip and the attack and weapon sounds, and triggers the helper's attack if
    /// there is one.
    /// </summary>
    protected void animateAttack()
    {
        this._avatar.playAnim("attack", false, true, 0.1f);
        this._avatar.last_anim = "attack";
        SoundManager.playSound3D(jsondata["s_attack"], avatar.transform.localPosition);
        SoundManager.playSound3D(jsondata["s_weapon"], avatar.transform.localPosition);
        if (_aHelper != null)
        {
            _aHelper.attack();
        }
    }

    protected void animateCast()
    {
        SoundManager.playSound3D(jsondata["s_mattack"], avatar.transform.localPosition);
        SoundManager.playSound3D(jsondata["s_mweapon"], avatar.transform.localPosition);

        this._avatar.playAnim("cast", true, true, 0.1f);
        this._avatar.last_anim = "cast";
        if (_aHelper != null)
        {
            _aHelper.cast();
        }
    }

    /// <summary>
    /// Ignores null and any unit of the same runtime type as this one, so only opposing types
    /// collect in _targets.
    /// </summary>
    protected void addTarget(Unit unit)
    {
        if (unit == null) return;
        if (unit.GetType() != this.GetType())
        {
            this._targets.Add(unit);
        }
    }

    /// <summary>
    /// Resolves one attack. With no entries in _targets the turn ends at once. Otherwise getheal
    /// restores its value once per target, and every third non-magic attack adds the triplet bonus;
    /// the second lights the rage effect as a cue. Example: triplet 4 turns a 6-damage third hit
    /// into 10. Ranged units hand off to Battle.UnitShoot without ending the turn here; melee
    /// damage is applied directly and then endTurn runs.
    /// </summary>
    protected void attackUnits(List<Unit> targets, int dmg, bool isMagic = false)
    {
        if (_targets.Count <= 0)
        {
            endTurn();
        }
        else
        {
            if (_getheal > 0)
            {
                addHealth(_getheal*targets.Count);
                Loger.shared.addString(anim_name.ToUpper() + ": i refill " + _getheal + " health)");
            }

            if (!isMagic && _triplet > 0)
            {
                _triplet_step++;
                if (_triplet_step == 2)
                {
                    enableRageEff(true);
                }
                if (_triplet_step == 3)
                {
                    _triplet_step = 0;
                    dmg += _triplet;
                    enableRageEff(false);
                }
            }
            if (a_length > 1)
            {
                Battle.shared.UnitShoot(this, targets, dmg, isMagic);
            }
            else
            {
                if (isMagic)
                {
                    SoundManager.playSound3D(jsondata["s_mhit"], avatar.transform.localPosition);
                }
                else
                {
                    SoundManager.playSound3D(jsondata["s_hit"], avatar.transform.localPosition);
                }
                for (int i = 0; i < targets.Count; i++)
                {
                    Vector3 vect = targets[i].avatar.transform.localPosition;
                    // A shield absorbs the whole hit regardless of damage and is popped instead.
                    if (targets[i].shieldsCount < 1)
                    {
                        if (isMagic)
                        {
                            // Damage after resistance never drops below zero. The kill is counted
                            // before addDamage so it is judged against health before the hit; each
                            // kill also restores sacrifice health to the attacker.
                            int minusMagic = dmg - targets[i].mresist < 0 ? 0 : dmg - targets[i].mresist;
                            if (minusMagic >= targets[i].health)
                            {
                                this.turnKills++;
                                if (this._sacrifice > 0)
                                {
                                    this.addHealth(this._sacrifice);
                                }
                            }
                            targets[i].addDamage(minusMagic);
                            Battle.shared.turnDamage += minusMagic;
                        }
                        else
                        {
                            int minusAtaccck = dmg - targets[i].aresist < 0 ? 0 : dmg - targets[i].aresist;
                            if (minusAtaccck >= targets[i].health)
                            {
                                this.turnKills++;
                                if (this._sacrifice > 0)
                                {
                                    this.addHealth(this._sacrifice);
                                }
                            }
                            targets[i].addDamage(minusAtaccck);
                            Battle.shared.turnDamage += minusAtaccck;

                            // Revenge applies only to a target in the same column and in an
                            // adjacent row (row difference 1); the attacker then takes the
                            // target's revenge value as damage.
                            if (bf_position.x == targets[i].bf_position.x)
                            {
                                int yDiff = Mathf.Abs((int) (bf_position.y - targets[i].bf_position.y));
                                if (yDiff == 1 && targets[i].revenge > 0)
                                {
                                    addDamage(targets[i].revenge);
                                }
                            }
                        }
                    }
                    else
                    {
                        targets[i].removeShield();
                    }
                    // The hit effect is raised 0.4 above the target's position and shown for
                    // shielded targets too.
                    vect.y += 0.4f;
                    Battle.shared.createAttackHit("effects/eff_hit1", vect);
                }
                endTurn();
            }
        }
    }

    /// <summary>
    /// Turns with more than 2 and more than 4 kills unlock the two achievements (5 kills unlocks
    /// both). turnKills is reset before the turn is reported to Battle as an enemy or troop turn.
    /// </summary>
    public void endTurn()
    {
        if (turnKills > 2)
        {
            Loger.shared.addString("GAME: achievement ONE_KILL_THREE");
            SteamAchievements.shared.setAchievement(Achievement.Types.ACH_ONE_KILL_THREE);
        }
        if (turnKills > 4)
        {
            Loger.shared.addString("GAME: achievement ONE_KILL_FIVE");
            SteamAchievements.shared.setAchievement(Achievement.Types.ACH_ONE_KILL_FIVE);
        }
        turnKills = 0;

        if (this is Enemy)
        {
            Battle.shared.enemyEndTurn(this as Enemy);
        }
        if (this is Troop)
        {
            Battle.shared.TroopEndTurn(this as Troop);
        }
    }

    /// <summary>
    /// The floating text shows the heal capped at the missing health: max 20, health 18, points 5
    /// shows "+2". The full amount goes to the health setter, which clamps it to 20. At full health
    /// nothing is shown and health is not written.
    /// </summary>
    public void addHealth(int points)
    {
        Vector3 damagePos = getGuiPosition();
        damagePos.y -= _lifebar.height;
        int healPoints = points;
        int maxCureHealth = max_health - health;
        if (maxCureHealth > points)
            healPoints = points;
        else healPoints = maxCureHealth;
        if (healPoints > 0)
        {

            _flyText.pos3d = damagePos;
            _flyText.text = "+" + healPoints;
            _flyText.time = _flyTime;

            _flyText.color = new Color(0.20784314f, 1.00f, 0.00f);
            _flyText.outlineColor = new Color(0, 0, 0);
            health += points;
            Battle.shared.showFlyingText(_flyText);
        }
    }

    /// <summary>
    /// The floating text shows damage capped at current health, or the localized block text when
    /// the hit is zero. The full amount is subtracted, so health 5 hit for 8 shows "-5", becomes -3
    /// and triggers death through the setter.
    /// </summary>
    public void addDamage(int points)
    {
        Vector3 damagePos = getGuiPosition();

        damagePos.y -= _lifebar.height;
        int damageHit = 0;
        if (health > points)
        {
            damageHit = points;
        }
        else damageHit = health;
        if (damageHit > 0)
            _flyText.text = "-" + damageHit;
        else _flyText.text = Strings.getString("Блок");
        _flyText.pos3d = damagePos;
        _flyText.time = _flyTime;

        _flyText.color = new Color(0.99607843f, 0.30980393f, 0.15294118f);
        _flyText.outlineColor = new Color(0,0,0);

        health -= points;
        Battle.shared.showFlyingText(_flyText);
    }

    /// <summary>
    /// Uses the helper's attack point if one is set, otherwise the avatar's local position.
    /// </summary>
    public Vector3 getAttackPoint()
    {
        if (_aHelper != null && _aHelper.attack_point != null)
        {
            return _aHelper.attack_point.position;
        }
        else return avatar.transform.localPosition;
    }

    public void death()
    {
        if (!isDead)
        {            
            SoundManager.playSound3D(jsondata["s_dead"], avatar.transform.localPosition);
            isDead = true;
            Battle.shared.unitDead(this);
        }
    }

    /// <summary>
    /// Shields are removed from the front until none remain. _avatar is nulled last, so later calls
    /// to updateLifebarPos or updateMBubblePos log errors instead of moving anything.
    /// </summary>
    public void destroy()
    {
        while (_shields.Count > 0)
        {
            AnimationObject _obj = _shields[0];
            _shields.RemoveAt(0);
            _obj.remove();
        }
        if (stun_eff != null)
        {
            Mainn.shared.removeGameObject(stun_eff);
            stun_eff = null;
        }
        mbubble.visible = false;
        mbubble.willDestroy = true;
        if (_lifebar != null)
        {
            _lifebar.remove();
        }
        if (_avatar != null)
        {
            _avatar.renderer.enabled = false;
            GameObject.Destroy(_avatar.transform.gameObject);
        }
        if (spawnscript != null)
        {
            GameObject.Destroy(spawnscript);
            spawnscript = null;
        }
        _avatar = null;
    }
    /// <summary>
    /// Setting a trail's time to 0 hides it; each muted trail is stored so enableTrails can bring
    /// it back.
    /// </summary>
    public void disableTrails()
    {
        foreach (AnimationObject shield in _shields)
        {
           var trail = shield.anim.GetComponentInChildren(typeof (TrailRenderer)) as TrailRenderer;
            trails.Add(trail);
            trail.time = 0;
        }
    }
    /// <summary>
    /// Restores every stored trail to a time of 1 and empties the list.
    /// </summary>
    public void enableTrails()
    {
        foreach (TrailRenderer trail in trails)
        {
            trail.time = 1;
        }
        trails.Clear();
    }
    /// <summary>
    /// Registers the new cell with Battle first; the scene target is then computed from _bf_pos,
    /// not directly from pos. An instant move places the avatar and its shields at once; otherwise
    /// it sets move_pos and enters the move state.
    /// </summary>
    public void moveToCell(Vector2 pos, bool instant = false)
    {

        Loger.shared.addString(anim_name.ToUpper() + ": move to cell (" + pos.x + ", " + pos.y + ") from (" + bf_position.x + ", " + bf_position.y + ") instant = " + instant);
        Battle.shared.setFieldPos(this, (int)pos.x, (int)pos.y);

        if (instant)
        {
            position = bfPosToScenePos(_bf_pos);
            foreach (AnimationObject shield in _shields)
            {
                shield.anim.transform.localPosition = position;
            }
        }
        else
        {
            move_pos = bfPosToScenePos(_bf_pos);
            doMove();
        }
    }
    /// <summary>
    /// Walking to a free scene point mutes shield trails while the unit moves.
    /// </summary>
    public void walkTo(Vector3 scenePos)
    {
        move_pos = scenePos;
        doMove();
        disableTrails();
    }

    /// <summary>
    /// The new shield appears at the avatar, and then all shields are spread evenly around it.
    /// </summary>
    public void addShield()
    {
        SoundManager.playSound("yellow_firefly");
        AnimationObject obj = new AnimationObject();
       obj.init("effects/defwhisp");
        Vector3 p = avatar.transform.localPosition;
        obj.anim.transform.localPosition = p;
        _shields.Add(obj);
        setShieldsPos();
    }

    /// <summary>
    /// Needs at least one shield, since it indexes _shields[0]. The popped shield replays its
    /// "explode" particles and is handed to AutoRemoveEffect with elapsed set to 500; the remaining
    /// shields are spaced again.
    /// </summary>
    public void removeShield()
    {
        SoundManager.playSound("yellow_firefly_block");
        AnimationObject obj = _shields[0];
        _shields.RemoveAt(0);
        obj.anim.AddComponent(typeof(AutoRemoveEffect));
        Component[] goodChildren = obj.anim.GetComponentsInChildren(typeof(ParticleSystem));
        ParticleSystem particle;
        foreach (var child in goodChildren)
        {
            particle = (ParticleSystem)child;
            if (particle.name.Contains("explode"))
            {
                particle.Stop();
                particle.Play();
            }
        }
        AutoRemoveEffect spark = obj.anim.GetComponentInChildren(typeof(AutoRemoveEffect)) as AutoRemoveEffect;
        spark.elapsed = 500;
        setShieldsPos();
    }

    /// <summary>
    /// Spaces shields evenly by rotation: 3 shields get 0, 120 and 240 degrees; with none, nothing
    /// happens.
    /// </summary>
    void setShieldsPos()
    {
        if (_shields.Count > 0)
        {
            float angle = 360f / _shields.Count;
            for (int i = 0; i < _shields.Count; i++)
            {
                _shields[i].rotationY = angle*i;
                _shields[i].playAnim("eff", true, true, 0.1f);
            }
        }
    }
}
