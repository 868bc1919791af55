// The start: does the engine's part on the Unity stand-in. It builds the scenes, runs the frames and
// delivers input and contacts from commands typed one a line on standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
	private const float FrameLength = 1.0f / 60;

	public static void Main()
	{
		Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			try {
				Run(line);
			} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
				Console.WriteLine("cannot do \"" + line + "\": " + e.Message);
			}
		}
	}

	/// <summary>Starts the engine on scene 0, the menu, as launching the game does.</summary>
	public static void Start() => Engine.Start(Scenes.Build);

	public static void Run(string line)
	{
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0)
			return;
		switch (word[0]) {
		case "wait":
			for (int frames = (int)Math.Round(Number(word[1]) * 60); frames > 0 && !Engine.quit; frames--)
				Engine.Frame(FrameLength);
			break;
		case "key":
			Input.keysDown.Add(word[1]);
			Engine.Frame(FrameLength);
			break;
		case "axis":
			Input.axes[string.Join(" ", word[1..^1])] = Number(word[^1]);
			break;
		case "button":
			string button = string.Join(" ", word[1..^1]);
			if (word[^1] == "1")
				Input.buttons.Add(button);
			else
				Input.buttons.Remove(button);
			break;
		case "click":
			GUI.click = new Vector3(Number(word[1]), Number(word[2]), 0);
			Engine.Frame(FrameLength);
			break;
		case "hold":
			Input.mouseDown = true;
			Input.mousePosition = new Vector3(Number(word[1]), Number(word[2]), 0);
			break;
		case "release":
			Input.mouseDown = false;
			break;
		case "touch":
		case "leave":
			GameObject a = Find(word[1]), b = Find(word[2]);
			string message = word[0] == "touch" ? "OnTriggerEnter" : "OnTriggerExit";
			a.SendMessage(message, b.collider);
			b.SendMessage(message, a.collider);
			break;
		case "screen":
			PrintScreen();
			break;
		case "show":
			GameObject o = Find(word[1]);
			Console.WriteLine($"{o.name} position {o.transform.position} scale {o.transform.localScale} active {o.activeSelf}"
				+ (o.rigidbody != null ? " velocity " + o.rigidbody.velocity : ""));
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
	}

	private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	/// <summary>Any object of the scene by name, hidden ones too.</summary>
	private static GameObject Find(string name) =>
		Engine.objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object named " + name);

	/// <summary>
	/// What OnGUI drew in the last frame, then the on-screen buttons that are on. A text drawn with an
	/// outline comes five times, the last in its own colour; only that one is printed, and no empty text.
	/// </summary>
	private static void PrintScreen()
	{
		var drawn = GUI.drawn;
		for (int i = 0; i < drawn.Count; i++)
			if (drawn[i].kind != "label" || drawn[i].text != "" && (i + 1 == drawn.Count || drawn[i + 1].text != drawn[i].text))
				Console.WriteLine($"{drawn[i].kind} \"{drawn[i].text}\" at {drawn[i].rect} {drawn[i].color}");
		foreach (GUITexture texture in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<GUITexture>()).Where(t => t != null && t.enabled))
			Console.WriteLine($"guitexture \"{texture.name}\" at {texture.pixelInset}");
	}
}
