// Stand-in for the Unity player: builds the scene objects the game's scripts expect, runs frames,
// and takes one command a line on standard input (see README).
using System;
using System.Globalization;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		BuildScene();
		PlayerLoop.Frame();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			string[] p = line.Split(new[] { ' ' }, 2);
			string rest = p.Length > 1 ? p[1] : "";
			switch (p[0])
			{
			case "click":
				string[] xy = rest.Split(' ');
				Input.SetMouse(F(xy[0]), Screen.height - F(xy[1]));
				PlayerLoop.Frame();
				Input.SetButton(true, false);
				PlayerLoop.Frame();
				Input.SetButton(false, true);
				PlayerLoop.Frame();
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				PlayerLoop.Frame();
				break;
			case "type":
				foreach (InputField f in UnityEngine.Object.FindObjectsOfType<InputField>()) f.text = rest;
				PlayerLoop.Frame();
				break;
			case "wait":
				for (float t = 0; t < F(rest) && !Application.quitRequested; t += Time.frameStep) PlayerLoop.Frame();
				break;
			case "pause":
				PlayerLoop.Broadcast("OnApplicationPause", true);
				PlayerLoop.Frame();
				PlayerLoop.Broadcast("OnApplicationPause", false);
				PlayerLoop.Frame();
				break;
			case "screen":
				ScreenDump.Print(Console.Out);
				break;
			case "send":
				string[] om = rest.Split(new[] { ' ' }, 3);
				if (Array.IndexOf(PageCalls, om[1]) < 0)
				{
					Console.WriteLine("send: " + om[1] + " is not the page's launch call");
					break;
				}
				PlayerLoop.SendMessage(om[0], om[1], om.Length > 2 ? om[2] : null);
				PlayerLoop.Frame();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("unknown command: " + p[0]);
				break;
			}
		}
		return 0;
	}

	// What the web page sent the game on launch: its login callbacks, never a purchase's.
	private static readonly string[] PageCalls = { "OnGetParams", "OnOKGetParams", "OnErrorGetParams", "onGetViewerInfo", "onOKGetViewerInfo" };

	private static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// The scene as the game's Unity scene held it: the object with Mainn and Net, the cameras, and
	// the named scene objects that the scripts look up.
	private static void BuildScene()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0.55f, 5f, -2.4f);
		cam.transform.rotation = Quaternion.Euler(50f, 0f, 0f); // the whole battlefield above the stat bar
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<FlyCamera>().enabled = false; // a debug tool, off until the X key
		foreach (string name in new[] { "ortocam", "3dguicam", "GlowCam" })
		{
			new GameObject(name).AddComponent<Camera>();
		}
		GameObject vert = new GameObject("vert_cam");
		vert.AddComponent<Camera>();
		vert.AddComponent<AudioListener>();
		new GameObject("map1");
		new GameObject("load_effects");
		foreach (string name in new[] { "valley_wisps", "fire", "fog3", "fog2", "olimp_light 1" })
		{
			new GameObject(name).AddComponent<ParticleSystem>();
		}
		GameObject main = new GameObject("Main");
		main.AddComponent<Net>();
		main.AddComponent<Mainn>();
	}
}
