using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the start (example/) with its typed commands, as a player does.</summary>
internal static class Game
{
	private static StringWriter output;

	/// <summary>A fresh launch of the program: the given progress saved (none by default), the splash ahead.</summary>
	public static void Launch(int savedProgress = 0)
	{
		File.Delete("PlayerPrefs.txt");
		PlayerData.Instance.Init();
		if (savedProgress > 0) {
			PlayerData.SetProgress(savedProgress);
			PlayerData.SaveToPrefs();
		}
		typeof(MenuManager).GetField("JustEnteredGame", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		Console.SetOut(output = new StringWriter());
		Host.Start();
	}

	/// <summary>Launches, passes the splash and title, picks the level and waits for "Go!".</summary>
	public static void PlayLevel(int level = 1)
	{
		Launch(level - 1);
		Do("wait 5.1", "click 400 287", $"click {(level <= 5 ? 267 : 517)} {152 + 80 * ((level - 1) % 5)}", "wait 5.1");
	}

	/// <summary>Gathers the coins, reaches the finish and waits for the finish box.</summary>
	public static void Finish() => Do("touch Marble Coin1", "touch Marble Coin2", "touch Marble Coin3", "touch Marble Finish", "wait 5.1");

	public static void Do(params string[] commands)
	{
		foreach (string command in commands)
			Host.Run(command);
	}

	/// <summary>What was printed since the last call.</summary>
	public static string Printed()
	{
		string text = output.ToString();
		output.GetStringBuilder().Clear();
		return text;
	}

	public static GameObject Object(string name) => Engine.objects.Single(o => o.name == name);
	public static T Get<T>(string name) where T : Component => Object(name).GetComponent<T>();
	public static Vector3 Position(string name) => Object(name).transform.position;
	public static Vector3 Velocity => Get<Rigidbody>("Marble").velocity;
	public static string[] Texts() => GUI.drawn.Where(d => d.kind == "label" && d.text != "").Select(d => d.text).Distinct().ToArray();
	public static string[] Buttons() => GUI.drawn.Where(d => d.kind == "button").Select(d => d.text).ToArray();
	public static bool Drawn(string texture) => GUI.drawn.Any(d => d.kind == "texture" && d.text == texture);
}
