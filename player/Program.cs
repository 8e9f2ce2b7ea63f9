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
		// The command's own words are read first: what is wrong with them is said, and the game never sees it.
		float[] number;
		AudioClip sound = null;
		try
		{
			int needs = word[0] switch { "wait" or "tap" or "buy" or "say" => 1, "touch" => 2, "swipe" or "press" => 3, _ => 0 };
			if (word.Length <= needs) throw new FormatException($"needs {needs} argument" + (needs > 1 ? "s" : ""));
			number = word[0] is "tap" or "buy" or "say" ? null : word.Skip(1).Take(needs).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
			if (word[0] == "say")
				sound = AudioClip.FromWav(Path.GetFileName(word[1]), File.ReadAllBytes(word[1])) ?? throw new FormatException($"{word[1]} is no WAV file");
		}
		catch (Exception e) when (e is FormatException or IOException or UnauthorizedAccessException)
		{
			Console.WriteLine($"{word[0]}: {e.Message}");
			return;
		}
		switch (word[0])
		{
			case "wait": Wait(number[0]); break;
			case "tap":
			case "buy": Tap(word[1]); break;
			case "touch": Touch(new Vector2(number[0], number[1]), 0, EasyTouch.EvtType.On_SimpleTap, EasyTouch.EvtType.None, EasyTouch.EvtType.None); break;
			case "swipe": Touch(new Vector2(number[0], number[1]), number[2], EasyTouch.EvtType.On_SwipeStart, EasyTouch.EvtType.On_Swipe, EasyTouch.EvtType.On_SwipeEnd); break;
			case "press": Touch(new Vector2(number[0], number[1]), number[2], EasyTouch.EvtType.On_LongTapStart, EasyTouch.EvtType.On_LongTap, EasyTouch.EvtType.On_LongTapEnd); break;
			case "say":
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
