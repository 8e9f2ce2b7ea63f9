/*
 * The host's part: starts the game on the stand-in engine as the Android player would, runs its
 * frames, and turns commands read one a line into what the phone would do (time passing, button
 * taps, touches, the microphone, the back key) or a look at the screen.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs" && i + 1 < args.Length) PlayerPrefs.path = args[++i];
			else if (args[i] == "--offline") Advertisement.offline = true;
			else
			{
				Console.Error.WriteLine("usage: player [--prefs FILE] [--offline] < commands");
				return 2;
			}
		}
		Start();
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
			Execute(line);
		return 0;
	}

	/// <summary>Registers the scenes and loads Launch, as the player does when the app opens.</summary>
	public static void Start()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Launch");
		Engine.Frame();
	}

	public static void Execute(string line)
	{
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0) return;
		Console.WriteLine("> " + line.Trim());
		float Number(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
		switch (word[0])
		{
			case "wait": Wait(Number(1)); break;
			case "tap":
			case "buy": Tap(word[1]); break;
			case "touch": Touch(new Vector2(Number(1), Number(2)), 0, EasyTouch.EvtType.On_SimpleTap, EasyTouch.EvtType.None, EasyTouch.EvtType.None); break;
			case "swipe": Touch(new Vector2(Number(1), Number(2)), Number(3), EasyTouch.EvtType.On_SwipeStart, EasyTouch.EvtType.On_Swipe, EasyTouch.EvtType.On_SwipeEnd); break;
			case "press": Touch(new Vector2(Number(1), Number(2)), Number(3), EasyTouch.EvtType.On_LongTapStart, EasyTouch.EvtType.On_LongTap, EasyTouch.EvtType.On_LongTapEnd); break;
			case "say":
				AudioClip sound = AudioClip.FromWav(Path.GetFileName(word[1]), File.ReadAllBytes(word[1]));
				Microphone.Hear(sound);
				Console.WriteLine($"microphone: hearing {word[1]} ({sound.length:0.00} s)");
				break;
			case "back":
				Input.Press(KeyCode.Escape);
				Engine.Frame();
				break;
			case "look": Look(); break;
			default: Console.WriteLine("unknown command: " + word[0]); break;
		}
	}

	public static void Wait(float seconds)
	{
		for (int i = (int)Math.Round(seconds * Engine.FramesPerSecond); i > 0 && !Application.isQuitting; i--)
			Engine.Frame();
	}

	/// <summary>Clicks a button as the event system would: active, interactable, on the top canvas.</summary>
	public static void Tap(string name)
	{
		GameObject top = TopCanvas();
		Button button = top ? Engine.FindAll<Button>(top).FirstOrDefault(b => b.gameObject.name == name) : null;
		if (button == null || !button.gameObject.activeInHierarchy || !button.interactable)
		{
			Console.WriteLine($"no button {name} to tap");
			return;
		}
		button.onClick.Invoke();
		Engine.Frame();
	}

	/// <summary>A gesture at one point: its first frame, the frames it is held, and its last.</summary>
	public static void Touch(Vector2 position, float seconds, EasyTouch.EvtType first, EasyTouch.EvtType held, EasyTouch.EvtType last)
	{
		int frames = (int)Math.Round(seconds * Engine.FramesPerSecond);
		for (int i = 0; i <= frames; i++)
		{
			EasyTouch.current = new Gesture { type = i == 0 ? first : i == frames ? last : held, position = position };
			Engine.Frame();
		}
		EasyTouch.current = new Gesture();
	}

	private static GameObject TopCanvas() => Scenes.Canvases?.LastOrDefault(c => c.activeInHierarchy);

	public static void Look()
	{
		if (Scenes.Canvases == null || !Scenes.Pet)
		{
			Console.WriteLine("launch screen");
			return;
		}
		Console.WriteLine("pet: " + (Scenes.Pet.sprite ? Scenes.Pet.sprite.texture.name : "nothing"));
		Console.WriteLine("coins: " + (Scenes.CoinsText.gameObject.activeInHierarchy ? Scenes.CoinsText.text : "hidden"));
		GameObject top = TopCanvas();
		foreach (GameObject canvas in Scenes.Canvases.Where(c => c.activeInHierarchy))
		{
			RectTransform circle = Engine.FindAll<RectTransform>(canvas).FirstOrDefault(t => t.gameObject.name == "loading circle");
			Console.WriteLine("canvas: " + canvas.name + (circle ? $" (circle turned {circle.angle:0}°)" : ""));
			foreach (Button button in Engine.FindAll<Button>(canvas).Where(b => b.gameObject.activeInHierarchy))
			{
				Text label = Scenes.Label(button);
				string text = label && label.gameObject.activeInHierarchy ? $" \"{label.text}\"" : "";
				bool tappable = button.interactable && canvas == top;
				Console.WriteLine($"  {button.gameObject.name}{text}" + (tappable ? "" : " (not tappable)"));
			}
		}
		Console.WriteLine("banner: " + GoogleMobileAds.Api.BannerView.status);
	}
}
