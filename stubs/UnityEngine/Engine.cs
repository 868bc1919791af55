// Stand-in for the Unity engine, not Unity: the frame loop, coroutines, scene loading and the static
// services the game's scripts call (time, input, screen, application, saved prefs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>The host's side of the engine: it starts the engine, runs frames and reads the scene.</summary>
public static class Engine
{
	public static readonly List<GameObject> objects = new List<GameObject>();
	/// <summary>True once Application.Quit was called; the host ends its loop.</summary>
	public static bool quit;
	internal static int pendingLevel = -1;
	private static Action<int> buildScene;
	private static int frame;
	private static float fixedTimeLeft;
	private static readonly List<Coroutine> coroutines = new List<Coroutine>();
	private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

	/// <summary>Starts afresh and loads scene 0; buildScene builds scene n for every load.</summary>
	public static void Start(Action<int> sceneBuilder)
	{
		objects.Clear();
		coroutines.Clear();
		quit = false;
		pendingLevel = -1;
		fixedTimeLeft = Time.time = 0;
		Time.timeScale = 1;
		Input.keysDown.Clear();
		Input.axes.Clear();
		Input.buttons.Clear();
		Input.mouseDown = false;
		GUI.click = null;
		AudioListener.volume = 1;
		AudioListener.pause = false;
		buildScene = sceneBuilder;
		Load(0);
	}

	/// <summary>
	/// One frame of the given length: Start, FixedUpdate and the physics step every 0.02 s of scaled time,
	/// Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, then a pending scene load.
	/// </summary>
	public static void Frame(float seconds)
	{
		frame++;
		float step = Time.deltaTime = seconds * Time.timeScale;
		Wake();
		foreach (MonoBehaviour script in Live().Where(s => !s.started)) {
			script.started = true;
			Call(script, "Start", null);
		}
		for (fixedTimeLeft += step; fixedTimeLeft >= Time.fixedDeltaTime; fixedTimeLeft -= Time.fixedDeltaTime) {
			Time.deltaTime = Time.fixedDeltaTime;
			CallAll("FixedUpdate");
			Physics.Step(Time.fixedDeltaTime);
		}
		Time.deltaTime = step;
		Time.time += step;
		CallAll("Update");
		Resume(false);
		CallAll("LateUpdate");
		GUI.drawn.Clear();
		GUI.matrix = Matrix4x4.identity;
		CallAll("OnGUI");
		GUI.click = null;
		Resume(true);
		Input.keysDown.Clear();
		if (pendingLevel >= 0)
			Load(pendingLevel);
	}

	/// <summary>Destroys every object that DontDestroyOnLoad did not keep, then builds scene n.</summary>
	private static void Load(int level)
	{
		pendingLevel = -1;
		foreach (GameObject kept in objects.Where(o => o.kept))
			kept.transform.parent = null;
		foreach (GameObject o in objects.ToList())
			if (!o.kept)
				Remove(o);
		Application.loadedLevel = level;
		buildScene(level);
		Wake();
	}

	internal static void Remove(GameObject o)
	{
		if (o.destroyed)
			return;
		o.destroyed = true;
		objects.Remove(o);
		foreach (Transform child in o.transform.children.ToList())
			Remove(child.gameObject);
		StopInactiveCoroutines();
	}

	/// <summary>Calls Awake once on each script of an active object.</summary>
	internal static void Wake()
	{
		foreach (MonoBehaviour script in Live().Where(s => !s.awoken)) {
			script.awoken = true;
			Call(script, "Awake", null);
		}
	}

	private static List<MonoBehaviour> Live() =>
		objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.enabled).ToList();

	private static void CallAll(string method)
	{
		foreach (MonoBehaviour script in Live())
			if (script.started && script.enabled && script.gameObject.activeInHierarchy)
				Call(script, method, null);
	}

	internal static void Call(MonoBehaviour script, string name, object value)
	{
		if (!methods.TryGetValue((script.GetType(), name), out MethodInfo method))
			methods[(script.GetType(), name)] = method = script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
	}

	internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
	{
		Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
		coroutines.Add(coroutine);
		Step(coroutine);
		return coroutine;
	}

	private static void Step(Coroutine coroutine)
	{
		if (!coroutine.routine.MoveNext()) {
			coroutines.Remove(coroutine);
			return;
		}
		coroutine.frame = frame;
		coroutine.wait = coroutine.routine.Current;
		if (coroutine.wait is WaitForSeconds wait)
			coroutine.until = Time.time + wait.seconds;
	}

	/// <summary>
	/// After Update: null resumes on a later frame, WaitForSeconds once its scaled time has passed.
	/// At the end of the frame: WaitForEndOfFrame.
	/// </summary>
	private static void Resume(bool endOfFrame)
	{
		foreach (Coroutine c in coroutines.ToList())
			if (coroutines.Contains(c) && (endOfFrame ? c.wait is WaitForEndOfFrame
				: c.wait is not WaitForEndOfFrame && c.frame < frame && (c.wait is not WaitForSeconds || Time.time >= c.until)))
				Step(c);
	}

	internal static void StopInactiveCoroutines() => coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
}

public sealed class Coroutine
{
	internal MonoBehaviour owner;
	internal IEnumerator routine;
	internal object wait;
	internal float until;
	internal int frame;
}

public class WaitForSeconds
{
	internal readonly float seconds;
	public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class WaitForEndOfFrame { }

public static class Time
{
	public static float time, deltaTime, timeScale = 1;
	public static float fixedDeltaTime = 0.02f;
}

/// <summary>The host sets what is pressed; a key is down for one frame.</summary>
public static class Input
{
	public static readonly HashSet<string> keysDown = new HashSet<string>();
	public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
	public static readonly HashSet<string> buttons = new HashSet<string>();
	public static bool mouseDown;
	/// <summary>In screen pixels from the bottom left.</summary>
	public static Vector3 mousePosition;

	public static bool GetKeyDown(string name) => keysDown.Contains(name);
	public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
	public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
	public static bool GetMouseButton(int button) => button == 0 && mouseDown;
}

public static class Screen
{
	public static int width = 800, height = 600;
}

public static class Application
{
	public static int loadedLevel;

	/// <summary>The load happens at the end of the frame.</summary>
	public static void LoadLevel(int index) => Engine.pendingLevel = index;
	public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);

	public static void Quit()
	{
		Console.WriteLine("Application.Quit");
		Engine.quit = true;
	}
}

public static class Debug
{
	public static void Log(object message) => Console.WriteLine(message);
}

/// <summary>Kept in a plain text file, one "key=value" a line, in the working folder.</summary>
public static class PlayerPrefs
{
	private const string FileName = "PlayerPrefs.txt";

	private static Dictionary<string, int> Read() => File.Exists(FileName)
		? File.ReadAllLines(FileName).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
		: new Dictionary<string, int>();

	private static void Write(Dictionary<string, int> prefs) => File.WriteAllLines(FileName, prefs.Select(pair => pair.Key + "=" + pair.Value));

	public static void SetInt(string key, int value)
	{
		Dictionary<string, int> prefs = Read();
		prefs[key] = value;
		Write(prefs);
	}

	public static int GetInt(string key) => Read().TryGetValue(key, out int value) ? value : 0;
	public static bool HasKey(string key) => Read().ContainsKey(key);

	public static void DeleteKey(string key)
	{
		Dictionary<string, int> prefs = Read();
		prefs.Remove(key);
		Write(prefs);
	}
}

/// <summary>Nothing is rendered, so a quality level changes nothing.</summary>
public static class QualitySettings
{
	public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
	public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
}
