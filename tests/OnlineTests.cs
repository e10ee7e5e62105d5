/*
 * Drives the online build as real child processes. Online starts the server program on a loopback
 * port with its own store folder and reads the port from its output. It then starts the player
 * against that port and sends the page's launch call. Child collects each process's output
 * asynchronously and waits for expected text. The framing theory instead runs Net in-process: it
 * invokes the private onSocketData by reflection on crafted byte chunks and counts the page lines
 * written to a redirected Console.Out.
 */
using System.Buffers.Binary;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

// The online build: the page's launch call, the server stand-in's pushes, Net's framing.
public class OnlineTests
{
	// Player 7's store holds 345 mifril and two heroes bought beside the first three (buyMask 11111).
	// A server answering "old version" gets the failed auto-update message, centred across the screen.
	[Fact]
	public void ThePageLaunchLogsInWithTheStoresResourcesAndGrantsNoPurchaseOrTellsOfAnOldVersion()
	{
		using var online = new Online();
		// onStarBuy is sent to check that a call other than the launch call is refused.
		string s = online.Player.Finish("wait 0.3\nscreen\nsend Main onStarBuy\nquit\n");
		Assert.Contains("text \"345\"", s);
		// Names followed within three lines by a "Buy for" price are the heroes still for sale.
		Assert.Equal(new[] { "Valkyrie", "Paladin", "Assassin" }, Regex.Matches(s, "text \"(\\w+)\" .*\n.*\n.*text \"Buy for").Select(m => m.Groups[1].Value));
		Assert.Contains("send: onStarBuy is not the page's launch call", s);
		var user = System.Text.Json.Nodes.JsonNode.Parse(online.Data.Saved("user0"));
		// The player's own save must carry the store's mifril and buy mask.
		Assert.Equal((345, 11111), ((int)user["mifril"], (int)user["buys"]));
		Assert.DoesNotContain("Exception", s);

		using var old = new Online("1");
		s = old.Player.Finish("wait 0.3\nscreen\nquit\n");
		Match shown = Regex.Match(s, "text \"Произошел сбой в процессе автообновления\\..*\" at (\\d+),680 (\\d+)x");
		Assert.True(shown.Success, s);
		// Centred means the left edge doubled plus the width equals 1920, the screen width. The
		// range allows ±2 for rounding.
		Assert.InRange(2 * int.Parse(shown.Groups[1].Value) + int.Parse(shown.Groups[2].Value), 1918, 1922);
		Assert.DoesNotContain("image party_bg", s);
	}

	[Fact]
	public void TheMaintenanceNoticeShowsItsMinutesAndStoppingTheServerDropsTheGame()
	{
		using var online = new Online();
		online.Server.Do("notice 3", "notice sent");
		// Waiting for the echoed "wait 0" ensures the whole screen has been printed before the
		// checks.
		string s = online.Player.Do("wait 0.2\nscreen\nwait 0", "> wait 0\n");
		Assert.Contains("Через 3 минут", s);
		Assert.DoesNotContain("lostconnection", s);
		online.Server.Finish("quit\n");
		s = online.Player.Finish("wait 0.2\nscreen\nquit\n");
		// Only the screen printed after the server quit is searched, and it must show exactly one
		// lostconnection image.
		Assert.Single(Regex.Matches(s.Substring(s.LastIndexOf("> screen")), "image lostconnection "));
	}

	static byte[] Frame(int messages)
	{
		// Layout: a 4-byte big-endian length, then that many bytes of little-endian message ids of
		// 121, then one extra byte. Frame(2), for example, is 13 bytes with a header of 8.
		var b = new byte[4 + messages * 4 + 1];
		BinaryPrimitives.WriteInt32BigEndian(b, messages * 4);
		for (int i = 0; i < messages; i++) BinaryPrimitives.WriteInt32LittleEndian(b.AsSpan(4 + i * 4), 121);
		return b;
	}

	static byte[][] Split(byte[] a, int at) => new[] { a[..at], a[at..] };

	/// <summary>
	/// The "zero length" case resets on its header of zero, so the Frame(1) behind it in the same
	/// read is dropped and only the second read's frame counts.
	/// </summary>
	public static TheoryData<string, byte[][], int> Reads => new()
	{
		{ "a frame split across two reads", Split(Frame(1), 6), 1 },
		{ "several messages in one frame", new[] { Frame(3) }, 3 },
		{ "frames back to back, each with its extra byte", new[] { Frame(1).Concat(Frame(2)).ToArray() }, 3 },
		{ "a short header kept for the next read", Split(Frame(2), 3), 2 },
		{ "a zero length dropping the rest", new[] { new byte[4].Concat(Frame(1)).ToArray(), Frame(1) }, 1 },
	};

	// Message 121 (first battle of the day) has no body and tells the page, so each one parsed prints a line.
	[Theory]
	[MemberData(nameof(Reads))]
	public void SocketDataIsCutIntoFramesAndMessages(string rule, byte[][] reads, int parsed)
	{
		// Each case gets a new GameObject, so no buffered bytes carry over from another case.
		Net net = new GameObject("net " + rule).AddComponent<Net>();
		MethodInfo onSocketData = typeof(Net).GetMethod("onSocketData", BindingFlags.NonPublic | BindingFlags.Instance);
		TextWriter stdout = Console.Out;
		var page = new StringWriter();
		// The finally block restores Console.Out even if the invoke throws.
		Console.SetOut(page);
		try {
			foreach (byte[] r in reads) onSocketData.Invoke(net, new object[] { r });
		} finally {
			Console.SetOut(stdout);
		}
		Assert.Equal(parsed, Regex.Matches(page.ToString(), @"\[page\] firstbattleofday\(").Count);
	}

	// The server stand-in on a free loopback port with its own store holding player 7's profile and progress,
	// and the player it serves, launched by the page's OnGetParams call.
	sealed class Online : IDisposable
	{
		const string Progress = "{\"quests\":{\"a_quests\":[],\"c_quests\":[]},\"inventory\":{\"items\":[]},\"bag\":{\"slots\":2,\"items\":[]},\"shop\":{\"items\":[]},"
			+ "\"user\":{\"tutor\":1,\"session\":1,\"difficult\":0,\"maxLevel\":3,\"stars\":0,\"starsTotal\":0,\"starsCanBuy\":0,\"skills\":0,\"updated\":0,\"ratingTotal\":0,\"openDifficult\":0,\"completedDifficult\":0}}";
		readonly string dir = Directory.CreateTempSubdirectory("online").FullName;
		public readonly Child Server, Player;
		public readonly Play Data = new Play();

		public Online(string oldVersion = "0")
		{
			Directory.CreateDirectory(Path.Combine(dir, "store", "7"));
			File.WriteAllText(Path.Combine(dir, "store", "7", "progress.json"), Progress);
			File.WriteAllText(Path.Combine(dir, "store", "7", "profile.json"), "{\"name\":\"Seven\",\"troops\":[0,0,0,0],\"mifril\":345,\"buyMask\":11111}");
			// Port 0 lets the server pick a free port, which the next line reads from its
			// "listening on" line.
			Server = new Child("Server.dll", ("GAME_SERVER_PORT", "0"), ("GAME_SERVER_STORE", Path.Combine(dir, "store")), ("GAME_SERVER_PLAYER", "7"), ("GAME_SERVER_OLD_VERSION", oldVersion));
			string port = Regex.Match(Server.WaitFor("listening on"), @"listening on 127\.0\.0\.1:(\d+)").Groups[1].Value;
			Player = new Child("Player.dll", ("GAME_SERVER_PORT", port), ("GAME_DATA_PATH", Data.DataPath), ("GAME_LOG", "1"));
			Player.Send("wait 0.3\nsend Main OnGetParams api_id=1&viewer_id=7&sid=x\n");
			// The constructor returns only after the server reports its push, so each test starts
			// with the pushed data in place.
			Server.WaitFor("pushed");
		}

		public void Dispose()
		{
			Player.Dispose();
			Server.Dispose();
			Data.Dispose();
			Directory.Delete(dir, true);
		}
	}

	// A child process fed commands on stdin; its output (both streams) is collected as it comes.
	sealed class Child : IDisposable
	{
		readonly Process p;
		readonly StringBuilder output = new();

		public Child(string dll, params (string, string)[] env)
		{
			p = Play.Launch(dll, env);
			// The handlers run on other threads, so every access to the builder takes its lock.
			p.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
			p.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
		}

		string Output { get { lock (output) return output.ToString(); } }

		public void Send(string lines)
		{
			p.StandardInput.Write(lines);
			p.StandardInput.Flush();
		}

		// Output from this point until `until` appears.
		public string Do(string lines, string until)
		{
			// Recording the length before sending limits the search to output produced by this
			// batch.
			int from = Output.Length;
			Send(lines + "\n");
			return WaitFor(until, from).Substring(from);
		}

		public string WaitFor(string text, int from = 0)
		{
			var clock = Stopwatch.StartNew();
			while (Output.IndexOf(text, from) < 0 && !p.HasExited && clock.ElapsedMilliseconds < 30000) Thread.Sleep(10);
			Assert.True(Output.IndexOf(text, from) >= 0, "no \"" + text + "\" in:\n" + Output);
			return Output;
		}

		public string Finish(string lines)
		{
			Send(lines);
			Assert.True(p.WaitForExit(30000), "did not end");
			// The untimed wait also lets the redirected streams finish reading, so Output is
			// complete.
			p.WaitForExit();
			return Output;
		}

		public void Dispose()
		{
			if (!p.HasExited) p.Kill();
			p.Dispose();
		}
	}
}
