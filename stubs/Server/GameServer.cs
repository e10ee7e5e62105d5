// Stand-in for the online build's game server (the TCP server src/Net.cs talks to). Listens on
// loopback, keeps each player's profile and saved progress as files in its store, and when a client
// connects pushes the login reply (200), the profile (213), the resources (120: the profile's tutor,
// upMask, buyMask, quality, mifril, wallpost_time, donate and mifril_total, in the order
// Net.parceMsg reads them) and the saved progress (125), framed as
// Net.onSocketData reads them and written with the game's own ByteArray. Net sends nothing, so
// nothing comes back to keep. Stdin: `notice MINUTES` (maintenance notice, 209), `quit`.
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using AssemblyCSharp;

static class GameServer
{
	static readonly List<Socket> clients = new List<Socket>();

	static string Env(string name, string def)
	{
		return Environment.GetEnvironmentVariable(name) ?? def;
	}

	static int Main()
	{
		string store = Env("GAME_SERVER_STORE", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/AssemblyCSharp-server"));
		string player = Env("GAME_SERVER_PLAYER", "1");
		bool oldVersion = Env("GAME_SERVER_OLD_VERSION", "0") == "1";
		var listener = new TcpListener(IPAddress.Loopback, int.Parse(Env("GAME_SERVER_PORT", "3342")));
		listener.Start();
		Console.WriteLine("listening on " + listener.LocalEndpoint + ", store " + store + ", player " + player);
		new Thread(() => {
			while (true) {
				Socket c;
				try { c = listener.AcceptSocket(); } catch (SocketException) { return; }
				if (oldVersion) Push(c, Msg(200, m => m.writeInt(2)));
				else {
					JsonObject profile = LoadProfile(store, player);
					Push(c, Login(profile), Profile(profile, player), Resources(profile), Progress(store, player));
				}
				lock (clients) clients.Add(c);
				Console.WriteLine("client " + c.RemoteEndPoint + ": pushed " + (oldVersion ? "old version" : "login, profile, resources, progress"));
				new Thread(() => Drain(c)) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] p = line.Trim().Split(' ');
			if (p[0] == "notice") {
				lock (clients) foreach (Socket c in clients) Push(c, Msg(209, m => m.writeInt(int.Parse(p[1]) * 60000)));
				Console.WriteLine("notice sent: " + p[1] + " minutes");
			} else if (p[0] == "quit") {
				listener.Stop();
				lock (clients) foreach (Socket c in clients) c.Close();
				Console.WriteLine("stopped");
				return 0;
			} else if (p[0].Length > 0) Console.WriteLine("unknown command: " + p[0]);
		}
		Thread.Sleep(Timeout.Infinite); // stdin closed: serve until killed
		return 0;
	}

	// Reads and drops whatever a client sends until it goes.
	static void Drain(Socket c)
	{
		byte[] buf = new byte[4096];
		try { while (c.Receive(buf) > 0) { } } catch (Exception) { }
		lock (clients) clients.Remove(c);
	}

	static ByteArray Msg(int type, Action<ByteArray> body)
	{
		var m = new ByteArray(null);
		m.writeInt(type);
		body(m);
		return m;
	}

	// One frame: big-endian body length, the messages back to back, then the extra byte Net drops.
	static byte[] Frame(params ByteArray[] msgs)
	{
		var body = new ByteArray(null);
		foreach (ByteArray m in msgs) body.writeBytes(m.getArray());
		var f = new ByteArray(null);
		f.writeBigEndianInt(body.length);
		f.writeBytes(body.getArray());
		f.writeByte(0);
		return f.getArray();
	}

	static void Push(Socket c, params ByteArray[] msgs)
	{
		try { c.Send(Frame(msgs)); } catch (SocketException) { }
	}

	// The stored profile; a new player gets one with zeros, saved on first connect.
	static JsonObject LoadProfile(string store, string player)
	{
		string path = Path.Combine(store, player, "profile.json");
		if (File.Exists(path)) return JsonNode.Parse(File.ReadAllText(path)).AsObject();
		var p = new JsonObject { ["name"] = "Player " + player, ["troops"] = new JsonArray(0, 0, 0, 0) };
		foreach (string k in new[] { "level", "level1", "level2", "kills", "kills1", "kills2", "wallpost_time", "donate", "donateCount", "raiting_time", "last_bonus", "mifril_total", "tutor", "upMask", "buyMask", "quality", "mifril" })
			p[k] = 0;
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, p.ToJsonString());
		return p;
	}

	static int I(JsonObject p, string k)
	{
		return p[k] != null ? (int)p[k] : 0;
	}

	static ByteArray Login(JsonObject p)
	{
		return Msg(200, m => {
			m.writeInt(1);
			m.writeInt(0);
			m.writeString((string)p["name"]);
			m.writeInt((int)(DateTime.UtcNow - DateTime.UnixEpoch).TotalDays);
			m.writeInt(I(p, "last_bonus"));
			m.writeInt(I(p, "mifril_total"));
		});
	}

	static ByteArray Profile(JsonObject p, string player)
	{
		return Msg(213, m => {
			m.writeInt(int.Parse(player));
			m.writeInt(I(p, "level"));
			m.writeInt(I(p, "wallpost_time"));
			foreach (string k in new[] { "kills", "kills1", "kills2", "level1", "level2" }) m.writeInt(I(p, k));
			m.writeInt(0);
			m.writeInt(0);
			m.writeInt(I(p, "donate"));
			m.writeInt(I(p, "donateCount"));
			m.writeString((string)p["name"]);
			m.writeInt(I(p, "raiting_time"));
			for (int i = 0; i < 4; i++) m.writeInt((int)p["troops"][i]);
		});
	}

	static ByteArray Resources(JsonObject p)
	{
		return Msg(120, m => {
			foreach (string k in new[] { "tutor", "upMask", "buyMask", "quality", "mifril", "wallpost_time", "donate", "mifril_total" }) m.writeInt(I(p, k));
		});
	}

	// The saved progress as the game's send_json writes it; "empty" when there is none yet.
	static ByteArray Progress(string store, string player)
	{
		string path = Path.Combine(store, player, "progress.json");
		string json = File.Exists(path) ? File.ReadAllText(path) : "{\"empty\":\"empty\"}";
		return Msg(125, m => m.writeString(json));
	}
}
