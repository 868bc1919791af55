// Stand-in for the Unity engine, not Unity: the rendering, sound and camera components the game's
// scripts use. Nothing is drawn or heard; what is played is printed.
using System;
using System.Linq;

namespace UnityEngine;

public class Texture : Object { }

public class Texture2D : Texture { }

public class Material : Object
{
	public Texture mainTexture;
}

public class Renderer : Component
{
	public bool enabled = true;
	public Material material = new Material();
}

public class LineRenderer : Renderer
{
	public void SetPosition(int index, Vector3 position) { }
}

public class Projector : Behaviour
{
	public float fieldOfView = 60;
}

/// <summary>Remembers the clip it was last told to play.</summary>
public class Animation : Behaviour
{
	public string playedClip;

	public void Play(string animation) => playedClip = animation;
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
	public float volume = 1;
	public bool isPlaying;

	public void Play() => isPlaying = true;
	public void PlayOneShot(AudioClip clip) => Console.WriteLine(gameObject.name + " plays " + clip.name);
}

public static class AudioListener
{
	public static float volume = 1;
	public static bool pause;
}

public class Camera : Behaviour
{
	/// <summary>The camera tagged MainCamera.</summary>
	public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
}

/// <summary>pixelInset is in screen pixels from the bottom left.</summary>
public class GUITexture : Behaviour
{
	public Rect pixelInset;

	public bool HitTest(Vector3 screenPosition) => pixelInset.Contains(screenPosition);
}

public static class Gizmos
{
	public static Color color;

	public static void DrawWireCube(Vector3 center, Vector3 size) { }
}
