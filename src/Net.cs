/*
 * Runs a Unity component that keeps one TCP connection to the game server and moves player
 * progress between that connection, a local server object and the game's singletons. StartNet
 * opens a non-blocking socket and starts the connect. Update polls it every frame: it calls
 * onConnect and login once the socket connects, handles a dropped link, and passes the received
 * bytes to onSocketData. onSocketData rebuilds length-prefixed frames across reads through _oldmsg
 * and hands each frame to parceMsg, which dispatches on an int type code. Outgoing calls go
 * through send, which maps a command string to a one-byte type. Progress JSON flows through
 * saveJSON and afterJSONSave; empty progress sets a fog timer that Update later turns into the
 * tutorial start.
 */
using UnityEngine;
using System;

using System.Net.Sockets;
using System.Net;
using System.IO;

using System.Json;
using AssemblyCSharp;

public class Net : MonoBehaviour
{

    /// <summary>
    /// Null until StartNet runs; Update returns early while it is null.
    /// </summary>
    public Socket socket;

    private Boolean running;


    // TCP
    private NetworkStream _stream;
    private BinaryWriter _writer;
    private byte[] bytear = new byte[64];


    /// <summary>
    /// Parsed as a 64-bit number by onConnect and by the player-init handler unless the platform
    /// string equals "MM", so it must hold decimal digits before the connection is made.
    /// </summary>
    public string vk_id = "mm";
    public string sid = "mm";
    public string user_name = "mm";

    /// <summary>
    /// Becomes true once per successful connect so that onConnect runs only once, and becomes false
    /// again when the link drops. Update reads nothing from the socket while it is false.
    /// </summary>
    bool _connected = false;
    private bool _last_connected = false;

    /// <summary>
    /// Holds the last type handled by parceMsg; it is only read by the log line for unknown types.
    /// </summary>
    int _oldtype = 0;

    /// <summary>
    /// Set by waitFog. Update counts _wait_fog_time down by Mainn.delta each frame and calls
    /// emptyJSON2 once the timer reaches zero.
    /// </summary>
    bool _wait_fog = false;
    int _wait_fog_time = 0;

    /// <summary>
    /// Holds bytes left over from the last read: a partial frame, including its rewritten length
    /// header, or fewer than five trailing bytes. The next onSocketData call puts them in front of
    /// the new data.
    /// </summary>
    private ByteArray _oldmsg;


    /// <summary>
    /// Server message type codes, matched against the int that parceMsg reads at the start of each
    /// record. Codes sent by send must fit in a byte because its type is stored as a byte.
    /// </summary>
    const int RMSG_ERROR = 100;
    const int RMSG_LOGIN = 200;
    const int RMSG_GAMELIST = 202;
    const int RMSG_GAMEUPDATE = 203;
    const int RMSG_JOINGAME = 204;
    const int RMSG_PLAYER_JOINGAME = 205;
    const int RMSG_REMOVE_GAME = 206;
    const int RMSG_LEAVE_GAME = 207;

    const int RMSG_SERVER_END = 209;
    const int RMSG_INFO_MSG = 210;

    const int RMSG_CHAT_UPDATE = 211;
    const int RMSG_CHAT_LIST = 212;
    const int RMSG_PLAYER_INIT = 213;

    const int RMSG_CHAT_ENTER = 214;
    const int RMSG_CHAT_LEAVE = 215;

    const int RMSG_LIFES_BUYED = 160;

    const int RMSG_ROOM_LIST = 216;
    const int RMSG_FRIENDS_LIST = 217;
    const int RMSG_FRIEND_UPDATE = 218;
    const int RMSG_FIND_START = 219;
    const int RMSG_TICKET = 220;

    const int RMSG_PLAYER_DATA = 221;

    const int RMSG_BUY_RESULT = 230;
    const int RMSG_INVENTORY = 231;
    const int RMSG_MAGICTOWER = 232;

    const int RMSG_TEAM_PICK = 300;
    const int RMSG_READY_REQUEST = 301;

    private const int RMSG_UPDATE_RESOURCE = 119;
    private const int RMSG_UPDATE_RESOURCES = 120;
    private const int RMSG_FIRST_BATTLE = 121;
    private const int RMSG_MIFRIL_OPTIONS = 122;

	//POSITIONS

	public const int UPDATE_POS = 3;
	public const int UPDATE_PROPS = 9;        

    /// <summary>
    /// Several codes share a value: MSG_UPDATE_SHOOT and MSG_WORLD_MSG are both 23. Two constants
    /// with the same value cannot both be case labels in one switch.
    /// </summary>
    public const int YOUARE = 2;
    public const int SHOOT = 4;

    public const int MSG_EXPLODE_SHOOT = 5;
    public const int MSG_UPDATE_SHOOT = 23;
    public const int MSG_ADD_DAMAGE = 25;
    public const int MSG_ADD_DAMAGE_SPESHIAL = 26;
    
    public const int MSG_UPDATE_MAP = 10;
    public const int MSG_TOWER_KILL = 11;
    public const int MSG_ROBOT_DEAD = 12;
    public const int MSG_UPDATE_PLAYERS = 13;

    public const int RMSG_GPLAYER_UPDATE = 14;

    public const int MSG_PLAYER_DISCONNECT = 15;

    public const int MSG_ROBOT_RESPAWN = 17;
    public const int MSG_SELECT_WEAPON = 18;
    public const int MSG_ADD_WEAPON = 19;
    public const int MSG_UPDATE_WEAPONS = 20;
    public const int MSG_UPDATE_BLOCKS = 21;
    public const int MSG_UPDATE_BASES = 22;
    public const int MSG_WORLD_MSG = 23;
    public const int MSG_PLAYER_TOWERS = 27;
    public const int MSG_GAME_PAUSE = 28;
    public const int MSG_BLOCK_LIFE = 29;
    public const int MSG_FRAME_MSG = 30;
    public const int MSG_REMOVE_BLOCK = 31;
    public const int MSG_SELL_TOWER = 32;
    public const int MSG_EXOLODE_BOMB = 33;
    public const int MSG_PLAYER_PROPS = 34;
    public const int MSG_STONE = 35;
    public const int MSG_SET_CLOTH = 36;
    public const int MSG_ADD_MONEY = 37;
    public const int MSG_MAGICS = 38;
    public const int MSG_FIELD = 39;
    public const int MSG_PLAYER_KILL = 40;
    public const int MSG_MOB_POS = 41;
    public const int MSG_MOB_PROPS = 42;
    public const int MSG_MOB_RESP = 43;
    public const int MSG_MOB_PATCH = 44;
    public const int MSG_MOB_FIND_PATCH = 45;
    public const int MSG_MOB_REMOVE = 46;
    public const int MSG_WAVE_DATA = 47;
    public const int MSG_WAVE_CONFIRM = 48;
    
    public const int MSG_CHAT = 50;
    public const int MSG_SERVER_SAY = 51;
    public const int MSG_WAVE_START = 55;
    public const int MSG_IMPULSE = 56;

    public const int MSG_ADD_TOWER = 60;
    public const int MSG_REMOVE_TOWER = 61;
    public const int MSG_TOWER_ATTACK = 62;
    public const int MSG_TOWER_UPGRADE = 63;
    public const int MSG_REMOVE_ALL = 64;

    public const int MSG_MOBCAST_START = 65;
    public const int MSG_MOBCAST = 66;
    public const int MSG_ABILITY_SHOOT = 68;

    public const int MSG_GAME_END = 70;
    public const int MSG_GAME_START = 71;
    public const int MSG_GAMESTAT = 72;
    public const int MSG_GAMESTATS = 73;
    public const int MSG_DEFEAT = 74;
    public const int MSG_LEVEL_DATA = 76;
    public const int MSG_WAVES_DATA = 77;
    public const int MSG_ENEMY_WAVE = 78;

    public const int MSG_REMOVE_SHOOT = 80;
    public const int MSG_TOWER_MSG = 81;

    public const int MSG_MAGIC_USE = 82;
    public const int MSG_MAGIC_CREATE = 83;

	public const int MSG_PICK = 6;
	public const int MSG_SYN = 7;
	public const int MSG_ADDTHING = 8;


    /// <summary>
    /// Buff identifiers, a separate numbering from the message type codes around them.
    /// </summary>
    public  const int BUFF_AID = 1;
    public  const int BUFF_DD = 2;



    public const int MSG_ITEM_DROP = 107;
    public const int MSG_ITEM_REMOVE = 105;
    public const int MSG_ITEM_UPDATE = 106;
    public const int MSG_ITEM_SELECT = 108;

    public const int MSG_CASTLE_MSG = 110;
    public const int MSG_QUESTS_MSG = 111;
    public const int MSG_BATTLES_MSG = 112;
    public const int MSG_UPGRADES_MSG = 113;
    public const int MSG_GET_FRIENDS = 114;
    public const int MSG_SKILLS_MSG = 115;
    public const int MSG_MAGRADES_MSG = 116;

    public const int BUFF_ADD = 104;
    public const int BUFF_END = 101;
    public const int BUFF_MSG = 102;

    public const int TOWER_MSG_BUILD = 1;
    public const int TOWER_MSG_PROPS = 2;



    private const int RMSG_GET_JSON = 125;
    private const int RMSG_MSG_GOT = 124;


    // Use this for initialization
    void Start () {
	
	}

	/// <summary>
	/// Resets _connected so that Update fires onConnect again for the new socket. If the connect
	/// succeeds, Update sees socket.Connected turn true on a later frame.
	/// </summary>
	public void StartNet(){
		_connected = false;

        // The server's host and port come from GAME_SERVER_HOST and GAME_SERVER_PORT (README).
        IPAddress ipAddress = Dns.GetHostAddresses(Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "127.0.0.1")[0];
        IPEndPoint remoteEP = new IPEndPoint(ipAddress,int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "3342"));

        socket = new Socket(remoteEP.AddressFamily,
            SocketType.Stream, ProtocolType.Tcp);

        // NoDelay turns off Nagle batching, so small frames go out right away.
        socket.NoDelay = true;
        // ConnectAsync returns at once, and the result is checked in Update.
        socket.Blocking = false;

        SocketAsyncEventArgs connectEventArg = new SocketAsyncEventArgs();
        connectEventArg.RemoteEndPoint = remoteEP;
        socket.ConnectAsync(connectEventArg);
    }

	/// <summary>
	/// Runs from Update on the first frame after the socket connects. Convert.ToInt64 throws
	/// FormatException if vk_id is not numeric.
	/// </summary>
	public void onConnect(){
        Mainn.shared.setLoadingText(Strings.getString("ЗАГРУЗКА ДАННЫХ ИГРОКА..."));
		login ( Convert.ToInt64(vk_id), user_name);
	}

	public void Stop(){
	}



	/// <summary>
	/// Builds a login record in this order: 64-bit id, name, protocol version 1139, then sid. It
	/// then calls Server.shared.onInit with the current id.
	/// </summary>
	public void login(long vk_id, string user_name){

        ByteArray message = new ByteArray(null);
             message.writeInt64(vk_id);
             message.writeString(user_name);

        int version=1139;

        message.writeInt(version);

        message.writeString(sid);

	    Server.shared.onInit(Server.shared.curId);
    }

    /// <summary>
    /// Same layout as the numeric overload, except the id is written as a string.
    /// </summary>
    public void login(string vk_id, string user_name)
    {

        ByteArray message = new ByteArray(null);
        message.writeString(vk_id);
        message.writeString(user_name);

        int version = 1139;

        message.writeInt(version);

        message.writeString(sid);

        Server.shared.onInit(Server.shared.curId);
    }


    public void send(byte[] payload, byte command){
    }
        
    /// <summary>
    /// Maps the command to a one-byte type. The switch runs first, and the if-chain below it runs
    /// after, so an if always wins for the commands it names. Unknown commands leave mtype at 0,
    /// and the default command "update" gives 2.
    /// </summary>
    public void send(byte[] payload, string command = "update", bool toInternet = false)
    {
        byte mtype=0;

        switch (command)
        {
            case "player_data":
                mtype = RMSG_FIRST_BATTLE;
                break;

            case "fast_game":
                mtype = 110;
                break;

            case "enter_room":
                mtype = RMSG_REMOVE_GAME;
                break;

            case "leave_room":
                mtype = RMSG_LEAVE_GAME;
                break;

            case "get_friends":
                mtype = RMSG_FRIENDS_LIST;
                break;

            case "add_friend":
                mtype = RMSG_ROOM_LIST;
                break;

            case "buy_item":
                mtype = RMSG_BUY_RESULT;
                break;

            case "ready_to_play":
                mtype = MSG_TOWER_KILL;
                break;

            case "pick_weapon":
                mtype = RMSG_UPDATE_RESOURCES;
                break;

            case "ping":
                mtype = RMSG_MIFRIL_OPTIONS;
                break;


            case "findgame":
                mtype = 123;
                break;

            case "getplayer":
                mtype = RMSG_MSG_GOT;
                break;

            case "pick_item":
                mtype = MSG_ROBOT_DEAD;
                break;

            case "add_tower":
                mtype = MSG_PLAYER_DISCONNECT;
                break;

            case "cast_magic":
                mtype = RMSG_GPLAYER_UPDATE;
                break;

            case "up_tower":
                mtype = 16;
                break;

            case "remove_all":
                mtype = MSG_ROBOT_RESPAWN;
                break;

            case "next_wave":
                mtype = MSG_SELECT_WEAPON;
                break;

            case "restart":
                mtype = MSG_ADD_WEAPON;
                break;

            case "get_waves":
                mtype = MSG_UPDATE_WEAPONS;
                break;

            case "set_waves":
                mtype = MSG_UPDATE_BLOCKS;
                break;

            case "set_mobs":
                mtype = MSG_UPDATE_BASES;
                break;

            case "wave_num":
                mtype = 23;
                break;

            case "view_world":
                mtype = 24;
                break;

            case "game_pause":
                mtype = MSG_ADD_DAMAGE_SPESHIAL;
                break;

            case "push_mob":
                mtype = MSG_FRAME_MSG;
                break;

            case "up_limit":
                mtype = MSG_SELL_TOWER;
                break;

            case "sell_mob":
                mtype = MSG_EXOLODE_BOMB;
                break;

            case "sell_tower":
                mtype = MSG_PLAYER_PROPS;
                break;

            case "create_stone":
                mtype = MSG_STONE;
                break;

            case "tutor_step":
                mtype = MSG_SET_CLOTH;
                break;

            case "newmob":
                mtype = MSG_ADD_MONEY;
                break;

            case "cheat_win":
                mtype = 99;
                break;

            case "swap_mob":
                mtype = MSG_REMOVE_BLOCK;
                break;

            case "get_map":
                mtype = MSG_UPDATE_MAP;
                break;

            case "map_load_complete":
                mtype = MSG_ADD_DAMAGE;
                break;

            case "buy_building":
                mtype = 130;
                break;

            case "buy_upgrade":
                mtype = 131;
                break;

            case "itemclick":
                mtype = 132;
                break;

            case "learnskill":
                mtype = 133;
                break;

            case "get_raiting":
                mtype = 134;
                break;

            case "magicclick":
                mtype = 135;
                break;

            case "cheater":
                mtype = 153;
                break;

            case "create_game":
                mtype = RMSG_GAMELIST;
                break;

            case "get_tax":
                mtype = RMSG_CHAT_UPDATE;
                break;

            case "set_face":
                mtype = RMSG_CHAT_LIST;
                break;

            case "set_friends":
                mtype = RMSG_CHAT_LEAVE;
                break;

            case "play_mission":
                mtype = RMSG_FRIEND_UPDATE;
                break;

            case "send_click":
                mtype = RMSG_FIND_START;
                break;

            case "updatebuymoney":
                mtype = RMSG_INVENTORY;
                break;

            case "store_buy":
                mtype = RMSG_SERVER_END;
                break;

            case "quest_end":
                mtype = RMSG_INFO_MSG;
                break;

        }

        // None of these commands appear in the switch above, so the if-chain does not override any
        // switch result.
        if (command == "insert") mtype = 3;
        if (command == "update") mtype = 2;

        if (command == "connect") mtype = 1;
        if (command == "send_json") mtype = 125;
        if (command == "get_json") mtype = 126;
        if (command == "get_bonus") mtype = 127;

        if (command == "login") mtype = RMSG_LOGIN;
        if (command == "join_game") mtype = RMSG_GAMEUPDATE;
        if (command == "leave_game") mtype = 7;
        if (command == "gamelist") mtype = RMSG_GAMELIST;

        if (command == "reg_test") mtype = 201;

        if (command == "shoot") mtype = SHOOT;
        if (command == "select_slot") mtype = 5;
        if (command == "chat") mtype = 6;

        if (command == "send_referrer") mtype = 152;

        // The frame is built and sent only when toInternet is true. Every call in this class
        // passes two arguments, so those calls only write the log line.
        if (toInternet) {

            ByteArray message = new ByteArray(null);
            // The length prefix counts the type byte plus the payload but not itself. For example,
            // an 8-byte payload gives a length of 9 and a frame of 13 bytes.
            message.writeInt(payload.Length + 1);
            message.writeByte(mtype);
            message.writeBytes(payload);

            SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
            socketEventArg.SetBuffer(message.getArray(), 0, message.length);
            // This is an asynchronous send on the non-blocking socket, and its completion is not
            // waited on here.
            socket.SendAsync(socketEventArg);
        }

        Loger.shared.addString("socket send "+command);
    }

    // Update is called once per frame
    void Update () {

        // The fog timer runs before the socket null check, so the tutorial start in emptyJSON2
        // still happens when there is no socket.
        if (_wait_fog && _wait_fog_time > 0)
        {
            _wait_fog_time -= Mainn.delta;
            if (_wait_fog_time <= 0)
            {
                _wait_fog = false;
                emptyJSON2();
            }
        }

        if (socket == null)
        {
            return;
        }

	    // Connected turns true some frames after ConnectAsync in StartNet; the _connected flag
	    // makes onConnect run just once per connection.
	    if (socket.Connected && !_connected)
        {
            _connected = true;
            onConnect();
        }

        // A dropped connection stops the battle and shows the lost-connection image in the middle
        // of the screen, once. Nothing is sent, so Connected stays true after the server closes:
        // a socket readable with nothing to read counts as dropped too, and is closed.
        if (_connected && (!socket.Connected || socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0))
        {
            // Resetting _connected first keeps this block from running again on later frames, and
            // Close makes the socket unusable until StartNet makes a new one.
            _connected = false;
            socket.Close();

            Battle.shared.gamestop = true;
            ImageSprite sp = ImageSpriteStack.getImageSprite("lostconnection");
            sp.x = (Screen.width - sp.width)/2;
            sp.y = (Screen.height - sp.height)/2;
            GUIManager.topLayer.addChild(sp);
            
            return;
        }

        // && binds tighter than || in the check above, which reads as: not connected, or readable
        // with zero bytes available.
        if (!_connected) return;
        _last_connected = true;


        // Each frame reads everything currently buffered in one Receive call; a frame that arrives
        // across several reads is put back together by onSocketData.
        if (socket.Available>0) {
            byte[] recBuffer = new byte[socket.Available];
            socket.Receive(recBuffer);
            onSocketData(recBuffer);
        }

    }

    /// <summary>
    /// Each frame is a 4-byte big-endian length followed by that many bytes. Example: 10 bytes
    /// arrive and the header says 20. The header is read, only 6 bytes remain, so _oldmsg stores
    /// the header again plus those 6 bytes. The next call appends the new bytes and reads the whole
    /// frame.
    /// </summary>
    private void onSocketData(byte[] recBuffer)
    {
        ByteArray data = new ByteArray(recBuffer);

        // Leftover bytes go first: the new bytes are appended at the end of _oldmsg, and reading
        // restarts from position 0.
        if (_oldmsg != null)
        {
            _oldmsg.setPosition(_oldmsg.length);
            _oldmsg.writeBytes(data.getArray());
            _oldmsg.setPosition(0);
            data = _oldmsg;
        }

        // Needs more than 4 bytes before it reads a header, so exactly 4 leftover bytes wait in
        // _oldmsg for more data.
        while (data.toEnd > 4) { //чтение заголовка

            int len = data.getBigEndianInt();
            // A frame is handled only when all len bytes are present and len is at least 4, which
            // leaves room for at least the type int that parceMsg reads.
            if (len <= data.toEnd && len >= 4)
            {
                _oldmsg = null;
                ByteArray messageByteArray = new ByteArray(data.getBytes(len));

                ByteArray msg = parceMsg(messageByteArray);
                // parceMsg returns the same ByteArray it was given, so this loop keeps parsing
                // typed records packed in one frame until none of its bytes are left.
                while (msg.toEnd > 0)
                {
                    msg = parceMsg(messageByteArray);
                }

                if (data.toEnd > 0)
                {
                    // Consumes and discards one byte after each frame, so the next header read
                    // starts one byte later.
                    byte throwbyte = data.getByte();
                }
            }
            else
            {
                // A zero or negative length ends processing of this read without storing anything
                // new.
                if (len <= 0)
                {
                    return;
                }
                _oldmsg = new ByteArray(null);
                // The header was already consumed, so it is written back in front of the remaining
                // bytes. Later reads can then parse the frame from its start.
                _oldmsg.writeBigEndianInt(len);
                _oldmsg.writeBytes(data.getBytes(data.length - data.position));
                return;
            }

        }

        // Only 1 to 4 bytes can remain here. They are too short for a header and are kept for the
        // next read.
        if (data.toEnd > 0)
        {
            _oldmsg = new ByteArray(null);
            _oldmsg.writeBytes(data.getBytes(data.length - data.position));
        }
    }

    /// <summary>
    /// Reads one record: an int type, then fields whose number depends on the type. Each case must
    /// read exactly the fields the server wrote, because the next record starts where this one
    /// stops. The default case reads only the type.
    /// </summary>
    private ByteArray parceMsg(ByteArray msg)
    {
        int type = msg.getInt();

        switch (type)
        {
            case Net.RMSG_PLAYER_INIT:
                Loger.shared.addString("Net: user update");

                // The fields are read in a fixed order: id, level, wallpost time, then three kill
                // counters and two more level values.
                GameDataCeeper.you.id = msg.getInt();

                GameDataCeeper.you.level = msg.getInt();

                GameDataCeeper.you.wallpost_time = msg.getInt();

                // Int64.Parse throws FormatException on a non-numeric vk_id; platforms whose name
                // is "MM" store 0 instead.
                if (!Application.platform.ToString().Equals("MM"))
                {
                    GameDataCeeper.you.vk_id = Int64.Parse(vk_id);
                }
                else
                {
                    GameDataCeeper.you.vk_id = 0;
                }

                GameDataCeeper.you.str_id = vk_id;
                GameDataCeeper.you.kills = msg.getInt();
                GameDataCeeper.you.kills1 = msg.getInt();
                GameDataCeeper.you.kills2 = msg.getInt();

                GameDataCeeper.you.level1 = msg.getInt();
                GameDataCeeper.you.level2 = msg.getInt();

                GameDataCeeper.raiting_kills = GameDataCeeper.you.kills + GameDataCeeper.you.kills1 + GameDataCeeper.you.kills2;
                GameDataCeeper.raiting_level = GameDataCeeper.you.level + GameDataCeeper.you.level1 + GameDataCeeper.you.level2;

                // Level totals outweigh kill totals. Example: levels 3+2+1=6 and kills 40+10+5=55
                // give 6*10000+55=60055. Kills stay below the level digits only while they are
                // under 10000.
                GameDataCeeper.raiting = GameDataCeeper.raiting_level * 10000 + GameDataCeeper.raiting_kills;

                // timeWait and localBuff are read so that the donate fields after them line up,
                // even though neither is used.
                float timeWait = msg.getInt() / 1000f;
                int localBuff = msg.getInt();
                GameDataCeeper.you.donate = msg.getInt();

                GameDataCeeper.donateCount = msg.getInt();

                GameDataCeeper.you.name = msg.getString();

                GameDataCeeper.raiting_time = msg.getInt();

                // Four troop types; send_wallpost uses them for slots that have no live troop in
                // Battle.shared.troops.
                GameDataCeeper.raiting_troops = new int[4];
                GameDataCeeper.raiting_troops[0] = msg.getInt();
                GameDataCeeper.raiting_troops[1] = msg.getInt();
                GameDataCeeper.raiting_troops[2] = msg.getInt();
                GameDataCeeper.raiting_troops[3] = msg.getInt();

                initPlayer(GameDataCeeper.you);
                break;

            case Net.MSG_MAGRADES_MSG:
                string raitingText = msg.getString();
                // The as-cast yields null if the text parses to something other than a JSON array.
                JsonArray raitingList = JsonValue.Parse(raitingText) as JsonArray;
                Loger.shared.addString(raitingText);
                RaitingWindow.shared.setRaiting(raitingList);
                break;

            case Net.MSG_GET_FRIENDS:
                SocialDirector.shared.send_friends = true;
                send_referrer();
                break;

            case Net.RMSG_LIFES_BUYED:
                LifeBuyWindow.shared.onLifeBuyed(msg.getInt());
                break;

            case Net.RMSG_FIRST_BATTLE:
                Application.ExternalCall("firstbattleofday", vk_id, GameDataCeeper.currentLevel, GameDataCeeper.deadCount, GameDataCeeper.you.difficult);
                break;

            case Net.RMSG_LOGIN:
                // Result 1 is a successful login and 2 reports an outdated client. For any result,
                // get_json is called afterwards to request progress.
                int loginResult = msg.getInt();
                if (loginResult == 1)
                {
                    Mainn.shared.hideLoadingText();
                    int unic_chat = msg.getInt();
                    string user_name = msg.getString();

                    GameDataCeeper.curDay = msg.getInt();
                    GameDataCeeper.lastBonusDay = msg.getInt();
                    int mifril_total = msg.getInt();

                    // The total mifril is only ever raised, so the larger of the local and server
                    // values is kept.
                    if (mifril_total > GameDataCeeper.you.mifrilTotal)
                    {
                        GameDataCeeper.you.mifrilTotal = mifril_total;
                    }

                    Loger.shared.addString("name " + user_name);
                    GameDataCeeper.isLogined = true;
                }
                else if (loginResult == 2)
                {
                    Loger.shared.addString("GAME: old version");
                    Mainn.shared.setLoadingText("Произошел сбой в процессе автообновления. \nОбратитесь к администратору игры за помощью \nили напишите в теме \"Ошибки, баги\" в группе игры.");
                }
                get_json();

                break;

            case Net.RMSG_GET_JSON:
                saveJSON(msg);
                break;

            case Net.RMSG_MSG_GOT:

                // These ints are read only to move past the record's field.
                int size = msg.getInt();

                break;


            case Net.MSG_SERVER_SAY:
                int msgi = msg.getInt();
                break;


            case Net.RMSG_SERVER_END:
                // Converts milliseconds to whole minutes by truncation; 150000 ms gives 2.5, so 2
                // minutes is shown.
                int timeout = (int)(msg.getInt() / 1000f/60f);
                MessageWindow notice = new MessageWindow();
                notice.setText("ТЕХНИЧЕСКИЕ РАБОТЫ","Через "+timeout+" минут игра станет недоступна. \n\nПожалуйста, выйдите из игры до перезапуска, чтобы сохранились ваши достижения.");
                notice.open();
                break;

            case Net.RMSG_UPDATE_RESOURCES:
                // Eight ints are read in order. The sixth goes straight to wallpost_time and the
                // rest go into the JSON object under fixed keys for updateResorces.
                JsonObject json = new JsonObject();

                json["money"] = msg.getInt();
                json["wood"] = msg.getInt();
                json["iron"] = msg.getInt();
                json["mana"] = msg.getInt();
                json["mifril"] = msg.getInt();
                GameDataCeeper.you.wallpost_time = msg.getInt();
                json["sp"] = msg.getInt();
                json["mifrilTotal"] = msg.getInt();

                updateResorces(json);

                break;


            default:
                Loger.shared.addString("not found type " + type + "  oldtype " + _oldtype);

                break;
        }

        _oldtype = type;

        return msg;
    }

    /// <summary>
    /// Reads the progress string from the record and applies it like the string overload, except
    /// this one does not call updateAllBySession in the empty branch.
    /// </summary>
    public void saveJSON(ByteArray msg){

        string res = msg.getString();

        // Any string containing "empty" counts as no saved progress. emptyJSON then starts the fog
        // timer that leads to the tutorial.
        if (res.Contains("empty"))
        {
            emptyJSON();
            GameObject efs = GameObject.Find("load_effects");
            if(efs != null) {
                Mainn.shared.removeGameObject(efs);
            }

        } else 
        {

            // The keys quests, inventory, bag, shop and user are indexed without a ContainsKey
            // check. promos, action, wintutor and battlebag are optional and are loaded only when
            // present.
            JsonObject progress = JsonValue.Parse(res) as JsonObject;

            QuestManager.shared.fromJSON(progress["quests"] as JsonObject);

            GameDataCeeper.you.inventory.fromJSON(progress["inventory"] as JsonObject);

            GameDataCeeper.you.bag.fromJSON(progress["bag"] as JsonObject);

            Shop.shared.fromJSON(progress["shop"] as JsonObject);

            if (progress.ContainsKey("promos"))
            {
                PromoManager.shared.fromJSON(progress["promos"] as JsonObject);
            }

            GameDataCeeper.you.fromJSON(progress["user"] as JsonObject);

            if (progress.ContainsKey("action"))
            {
                JsonObject action = progress["action"] as JsonObject;
                ActionManager.shared.fromJSON(action);
            }

            if (progress.ContainsKey("wintutor"))
            {
                JsonObject wintutor = progress["wintutor"] as JsonObject;
                WindowTutorial.shared.fromJSON(wintutor);
            }
            

            if (progress.ContainsKey("battlebag"))
            {
                JsonObject battlebag = progress["battlebag"] as JsonObject;
                BattleBag.shared.fromJSON(battlebag);
            }

            afterJSONSave();
        }
    }

    /// <summary>
    /// Receives the same progress JSON as the ByteArray overload but as a ready string. In the
    /// empty case it also refreshes quests and promos for the current session right away.
    /// </summary>
    public void saveJSON(string msg){

        if (msg.Contains("empty"))
        {
            emptyJSON();
            GameObject efs = GameObject.Find("load_effects");
            if (efs != null)
            {
                Mainn.shared.removeGameObject(efs);
            }

            updateAllBySession();

        }
        else
        {

            JsonObject progress = JsonValue.Parse(msg) as JsonObject;

            QuestManager.shared.fromJSON(progress["quests"] as JsonObject);

            GameDataCeeper.you.inventory.fromJSON(progress["inventory"] as JsonObject);

            GameDataCeeper.you.bag.fromJSON(progress["bag"] as JsonObject);

            Shop.shared.fromJSON(progress["shop"] as JsonObject);

            if (progress.ContainsKey("promos"))
            {
                PromoManager.shared.fromJSON(progress["promos"] as JsonObject);
            }

            GameDataCeeper.you.fromJSON(progress["user"] as JsonObject);

            if (progress.ContainsKey("action"))
            {
                JsonObject action = progress["action"] as JsonObject;
                ActionManager.shared.fromJSON(action);
            }

            if (progress.ContainsKey("wintutor"))
            {
                JsonObject wintutor = progress["wintutor"] as JsonObject;
                WindowTutorial.shared.fromJSON(wintutor);
            }

            if (progress.ContainsKey("battlebag"))
            {
                JsonObject battlebag = progress["battlebag"] as JsonObject;
                BattleBag.shared.fromJSON(battlebag);
            }

            afterJSONSave();
        }
    }

    /// <summary>
    /// Removes the loading effects, then picks between the two paths by session count. Session 0 or
    /// below goes to the tutorial by way of emptyJSON. A returning player gets settings restored,
    /// the party window and battle 1. Both paths then refresh quests and promos.
    /// </summary>
    public void afterJSONSave()
    {

        GameObject efs = GameObject.Find("load_effects");
        if (efs != null)
        {
            Mainn.shared.removeGameObject(efs);
        }

        if (GameDataCeeper.session > 0)
        {
            // A negative tutor value is the tutorial marker set by emptyJSON2; sessions after the
            // first clamp it to 0.
            if (GameDataCeeper.you.tutor < 0)
            {
                GameDataCeeper.you.tutor = 0;
            }

            // The bonus action starts only from the second session on. The action window is
            // flagged only if the party window was not already open.
            if (GameDataCeeper.session > 1)
            {
                ActionManager.shared.startBonus();
                if (!PartyWindow.shared.opened)
                { //если открылось само
                    PartyWindow.shared.needActionWindow = true;
                }
            }

            Tutorial.shared.completedLevel = GameDataCeeper.you.tutor;
            MenuWindow.shared.setQualityLevel(GameDataCeeper.you.quality);
            MenuWindow.shared.setSpeedLevel(GameDataCeeper.gameSpeed);
            Battle.shared.tutor = true;
            PartyWindow.shared.visible = true;
            PartyWindow.shared.open();


            Battle.shared.loadLevel(Config.shared.getBattle(1));
            Battle.shared.setLevelEffect(1);
            Mainn.shared.setFog(0f);
        }
        else
        {
            emptyJSON();
        }

        updateAllBySession();
    }

    /// <summary>
    /// Raises the fog fully and starts a 2500-unit countdown that Update reduces by Mainn.delta.
    /// When it runs out, emptyJSON2 sets up the tutorial.
    /// </summary>
    public void waitFog()
    {
        _wait_fog = true;
        Mainn.shared.setFog(1f);
        _wait_fog_time = 2500;
    }
    public void emptyJSON() {
        waitFog();
    }
    /// <summary>
    /// Reset for a new player: session 0, tutor and completedLevel -2, windows closed, quality and
    /// speed 0. It then loads the tutorial map and starts a battle with a fixed four-troop set.
    /// </summary>
    public void emptyJSON2() {

        GameDataCeeper.session = 0;
        GameDataCeeper.you.tutor = -2;
        Tutorial.shared.completedLevel = -2;
        PartyWindow.shared.close();
        InventoryWindow.shared.close();
        MenuWindow.shared.setQualityLevel(0);
        MenuWindow.shared.setSpeedLevel(0);

        updateAllBySession();

        setTutorMap();
        Battle.shared.startBattle(new int[] { 1, 3, 2, 0 });
    }

    /// <summary>
    /// Sends the current session number to quests and promos. Both the JSON load paths and the
    /// tutorial reset call it.
    /// </summary>
    private void updateAllBySession()
    {
        QuestManager.shared.activateQuests(GameDataCeeper.session);
        QuestManager.shared.eventOccured(Quest.Types.session, GameDataCeeper.session);
        PromoManager.shared.newSession(GameDataCeeper.session);
    }

    /// <summary>
    /// Loads battle 0 with level effect 10, then finds five named scene objects. Each one that
    /// exists is stored on Tutorial.shared, has emission turned off on its first child particle
    /// system, and is deactivated. Missing objects are skipped.
    /// </summary>
    private void setTutorMap()
    {
        Mainn.shared.setLoadingText(Strings.getString("ЗАГРУЗКА ОБУЧЕНИЯ..."));
        Battle.shared.loadLevel(Config.shared.getBattle(0));
        Battle.shared.setLevelEffect(Net.MSG_UPDATE_MAP);

        Tutorial.shared.wispsObj = GameObject.Find("valley_wisps");
        if (Tutorial.shared.wispsObj != null)
        {
            ParticleSystem wispsPC = (ParticleSystem)Tutorial.shared.wispsObj.GetComponentInChildren(typeof(ParticleSystem));
            wispsPC.enableEmission = false;
            Tutorial.shared.wispsObj.SetActive(false);
        }

        Tutorial.shared.fireObj = GameObject.Find("fire");
        if (Tutorial.shared.fireObj != null)
        {
            ParticleSystem firePC = (ParticleSystem)Tutorial.shared.fireObj.GetComponentInChildren(typeof(ParticleSystem));
            firePC.enableEmission = false;
            Tutorial.shared.fireObj.SetActive(false);
        }

        Tutorial.shared.fogObj = GameObject.Find("fog3");
        if (Tutorial.shared.fogObj != null)
        {
            ParticleSystem fogPC = (ParticleSystem)Tutorial.shared.fogObj.GetComponentInChildren(typeof(ParticleSystem));
            fogPC.enableEmission = false;
            Tutorial.shared.fogObj.SetActive(false);
        }

        Tutorial.shared.fog2Obj = GameObject.Find("fog2");
        if (Tutorial.shared.fog2Obj != null)
        {
            ParticleSystem fog2PС = (ParticleSystem)Tutorial.shared.fog2Obj.GetComponentInChildren(typeof(ParticleSystem));
            fog2PС.enableEmission = false;
            Tutorial.shared.fog2Obj.SetActive(false);
        }

        Tutorial.shared.lightsObj = GameObject.Find("olimp_light 1");
        if (Tutorial.shared.lightsObj != null)
        {
            ParticleSystem lightsPС = (ParticleSystem)Tutorial.shared.lightsObj.GetComponentInChildren(typeof(ParticleSystem));
            lightsPС.enableEmission = false;
            Tutorial.shared.lightsObj.SetActive(false);
        }
    }

    /// <summary>
    /// Maps the resource keys onto player fields by fixed pairing: wood to upMask, iron to buyMask,
    /// sp to donate, money to tutor, mana to quality. The (int) casts need every key to be present.
    /// </summary>
    public void updateResorces(JsonObject obj)
    {
        GameDataCeeper.you.mifril = (int)obj["mifril"];
        GameDataCeeper.you.mifrilTotal = (int)obj["mifrilTotal"];
        DonateWindow.shared.updateMifril();
        GameDataCeeper.you.upMask = (int)obj["wood"];
        GameDataCeeper.you.buyMask = (int)obj["iron"];
        GameDataCeeper.you.donate = (int)obj["sp"];
        GameDataCeeper.you.tutor = (int)obj["money"];
        GameDataCeeper.you.quality = (int)obj["mana"];

        if (GameDataCeeper.you.donate > 0) {
            DonateWindow.shared.hideDonate();
        }

        // buyMask has a floor of 111 (MSG_QUESTS_MSG); for example, an iron value of 50 is stored
        // as 111.
        if (GameDataCeeper.you.buyMask < Net.MSG_QUESTS_MSG) {
            GameDataCeeper.you.buyMask = Net.MSG_QUESTS_MSG;
        }

        // The local user file is what restoreResurses reads back after a purchase.
        send_player(GameDataCeeper.you);
        PartyWindow.shared.updateState();
    }

    public void initPlayer(PlayerData data)
    {

        DonateWindow.shared.updateMifril();
    }

    /// <summary>
    /// Payload is the id int followed by the text, sent under "chat", which maps to type 6.
    /// </summary>
    public void sendLobbyMessage(string txt, int id)
    {
        Loger.shared.addString("GAME: sendLobbyMessage "+txt);
        ByteArray message = new ByteArray(null);
        message.writeInt(id);
        message.writeString(txt);
        send(message.getArray(), "chat");

    }

    public void send_player(PlayerData data)
    {
        Server.shared.saveUser(data);
    }



    /// <summary>
    /// Gathers every subsystem's state under the nine keys that saveJSON reads back and hands the
    /// serialized string to Server.shared.saveJSON.
    /// </summary>
    public void send_json()
    {
        JsonObject obj = new JsonObject(); //json игрока

        JsonObject quests = QuestManager.shared.toJSON();
        obj.Add("quests", quests);

        JsonObject inventory = GameDataCeeper.you.inventory.toJSON();
        obj.Add("inventory", inventory);

        JsonObject bag = GameDataCeeper.you.bag.toJSON();
        obj.Add("bag", bag);

        JsonObject shop = Shop.shared.toJSON();
        obj.Add("shop", shop);

        JsonObject user = GameDataCeeper.you.toJSON();
        obj.Add("user", user);

        JsonObject actions = ActionManager.shared.toJSON();
        obj.Add("action", actions);

        JsonObject promos = PromoManager.shared.toJSON();
        obj.Add("promos", promos);

        JsonObject wintutor= WindowTutorial.shared.toJSON();
        obj.Add("wintutor", wintutor);

        JsonObject battlebag= BattleBag.shared.toJSON();
        obj.Add("battlebag", battlebag);

        string result = obj.ToString();
        Server.shared.saveJSON(result);
    }

    /// <summary>
    /// Called when the server asks for friends; it sends GameDataCeeper.referrer as a single
    /// string.
    /// </summary>
    public void send_referrer()
    {
        ByteArray message = new ByteArray(null);
        message.writeString(GameDataCeeper.referrer);
        send(message.getArray(), "send_referrer");
    }

    /// <summary>
    /// The empty payload asks for progress (type 126). The reply is handled as RMSG_GET_JSON, which
    /// is 125.
    /// </summary>
    public void get_json()
    {
        ByteArray message = new ByteArray(null);
        send(message.getArray(), "get_json");
    }

    public void get_bonus()
    {
        ByteArray message = new ByteArray(null);
        send(message.getArray(), "get_bonus");
    }


    /// <summary>
    /// Writes fourteen ints in a fixed order. The level is sent as currentLevel-1, difficulty is
    /// clamped to at least 0, and a constant 1 follows the two masks.
    /// </summary>
    public void send_wallpost(PlayerData data)
    {
        ByteArray mess = new ByteArray(null);

        mess.writeInt(data.mifril);
        mess.writeInt(data.kills);

        mess.writeInt(GameDataCeeper.currentLevel-1);
        int localDiff = GameDataCeeper.you.difficult;
        if (localDiff < 0) {
            localDiff = 0;
        }
        mess.writeInt(localDiff);


        mess.writeInt(data.upMask);
        mess.writeInt(data.buyMask);
        mess.writeInt(1);

        for (var i = 0; i < 4; i++)
        {
            // With 2 live troops, slots 0 and 1 come from Battle.shared.troops and slots 2 and 3
            // from raiting_troops.
            if (Battle.shared.troops.Count - 1 >= i) {
                mess.writeInt(Battle.shared.troops[i].type);
            } else {
                mess.writeInt(GameDataCeeper.raiting_troops[i]);
            }
        }

        // Multiplies by 0.001 and truncates, so 61500 becomes 61.
        mess.writeInt((int)(GameDataCeeper.time*0.001f));
        mess.writeInt(data.quality);
        mess.writeInt(data.mifrilTotal);
        mess.writeInt(GameDataCeeper.session);

        // "player_data" maps to type 121, the same value the client handles as RMSG_FIRST_BATTLE.
        send(mess.getArray(), "player_data");
    }


    public void updateBuyMoney()
    {
        ByteArray message = new ByteArray(null);
        // Flag 1 goes out under "updatebuymoney"; sendLifeBuy uses the same command with flag 2.
        message.writeInt(1);
        send(message.getArray(), "updatebuymoney");
    }

    public void get_raiting()
    {
        ByteArray message = new ByteArray(null);

        // Flag 0 asks for the general rating and get_raitingForFriends sends 1; both use type 134.
        message.writeInt(0);
        send(message.getArray(), "get_raiting");
    }

    public void get_raitingForFriends()
    {
        ByteArray message = new ByteArray(null);

        message.writeInt(1);
        send(message.getArray(), "get_raiting");
    }


    /// <summary>
    /// Sends an empty payload under "findgame" (type 123); isPromo is not written.
    /// </summary>
    public void sendDonate(int isPromo)
    {
        ByteArray message = new ByteArray(null);
        send(message.getArray(), "findgame");
    }


//BUY LIFE
    public void sendLifeBuy()
    {
        ByteArray message = new ByteArray(null);
        message.writeInt(2);
        send(message.getArray(), "updatebuymoney");
    }

    public void sendPing()
    {
        ByteArray message = new ByteArray(null);
        send(message.getArray(), "ping");
    }

    public void sendCheater()
    {
        ByteArray message = new ByteArray(null);
        send(message.getArray(), "cheater");
    }

    public void sendRandom()
    {
    }

    /// <summary>
    /// Writes the count, then each friend id as an int; an empty array sends just a count of 0.
    /// Each element must convert to int.
    /// </summary>
    public void setFriends(JsonArray friends)
    {
        ByteArray message = new ByteArray(null);
        message.writeInt(friends.Count);
        for (var i = 0; i < friends.Count; i++)
        {
            message.writeInt((int)friends[i]);
        }
        send(message.getArray(),"set_friends");
    }
}
