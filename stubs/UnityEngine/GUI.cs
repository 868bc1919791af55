// Stand-in for the Unity engine, not Unity: immediate-mode GUI that paints nothing. Each frame records
// what OnGUI drew, with its rect on the screen, for the host to print.
using System.Collections.Generic;

namespace UnityEngine;

public class GUIStyleState
{
	public Color textColor;
}

public class GUIStyle
{
	public string name;
	public GUIStyleState normal = new GUIStyleState();
}

public static class GUI
{
	public static Matrix4x4 matrix = Matrix4x4.identity;
	public static Color color = Color.white;
	/// <summary>What OnGUI drew in the last frame: textures by name, texts, buttons by their style's name.</summary>
	public static readonly List<(string kind, string text, Rect rect, Color color)> drawn = new List<(string, string, Rect, Color)>();
	/// <summary>The host's click for the next OnGUI, in screen pixels from the top left; the first button under it takes it.</summary>
	public static Vector3? click;

	public static void DrawTexture(Rect position, Texture image) => Draw("texture", image.name, position, color);
	public static void Label(Rect position, string text, GUIStyle style) => Draw("label", text, position, style.normal.textColor);

	public static bool Button(Rect position, string text, GUIStyle style)
	{
		Rect onScreen = Draw("button", style.name, position, color);
		if (click is Vector3 point && onScreen.Contains(point)) {
			click = null;
			return true;
		}
		return false;
	}

	private static Rect Draw(string kind, string text, Rect position, Color tint)
	{
		Vector3 min = matrix.MultiplyPoint3x4(new Vector3(position.x, position.y, 0));
		Vector3 max = matrix.MultiplyPoint3x4(new Vector3(position.x + position.width, position.y + position.height, 0));
		Rect onScreen = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
		drawn.Add((kind, text, onScreen, tint));
		return onScreen;
	}
}

public enum EventType { Repaint }

/// <summary>The event OnGUI runs for: the stand-in calls OnGUI once a frame, as its repaint.</summary>
public class Event
{
	public static readonly Event current = new Event();
	public EventType type => EventType.Repaint;
}
