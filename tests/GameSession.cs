using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the player starts it, with its own prefs file and its output captured.
/// Launch again to start the program anew on the same prefs.
/// </summary>
public sealed class GameSession : IDisposable
{
	private readonly StringWriter output = new StringWriter();
	private readonly TextWriter console = Console.Out;
	private readonly string prefs = Path.Combine(Path.GetTempPath(), "pet-test-" + Guid.NewGuid() + ".json");

	public GameSession(bool offline = false)
	{
		Console.SetOut(output);
		Launch(offline);
	}

	public void Launch(bool offline = false)
	{
		Engine.Reset();
		foreach (Type type in new[] { typeof(GameManager), typeof(Scenes) }.SelectMany(t => t.Assembly.GetTypes()))
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
		PlayerPrefs.path = prefs;
		Advertisement.offline = offline;
		Program.Start();
	}

	/// <summary>Runs player commands and returns what they printed.</summary>
	public string Run(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string command in commands) Program.Execute(command);
		return output.ToString().Substring(from);
	}

	/// <summary>Runs frames until the condition holds, at most the given game time.</summary>
	public bool Until(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * Engine.FramesPerSecond && !condition(); i++) Engine.Frame();
		return condition();
	}

	public string Frame => Scenes.Pet.sprite.texture.name;
	public int Coins => GameEconomyManager.SharedGameEconomyManager.GetCurrentCoinBalance();
	public string CoinsLabel => Scenes.CoinsText.text;
	public AudioSource Sound => SoundManager.SharedSoundManager.soundSource;
	public VoiceRepeater Voice => Scenes.Pet.GetComponent<VoiceRepeater>();
	public GameObject Canvas(string name) => Scenes.Canvases.First(c => c.name == name);
	public bool Shows(string button, string canvas = "game") =>
		Engine.FindAll<UnityEngine.UI.Button>(Canvas(canvas)).Any(b => b.gameObject.name == button && b.gameObject.activeInHierarchy);

	public void Dispose()
	{
		Engine.Reset();
		Console.SetOut(console);
		File.Delete(prefs);
	}
}
