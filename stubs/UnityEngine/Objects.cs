// Stand-in for the Unity engine, not Unity: objects, components and the transform hierarchy, with only
// the members that the game's scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
	public virtual string name { get; set; }
	internal bool destroyed;

	/// <summary>False for null and for destroyed objects.</summary>
	public static implicit operator bool(Object o) => o != null && !o.destroyed;

	/// <summary>Copies a game object with its components as "X(Clone)" and wakes the copy.</summary>
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		GameObject source = (GameObject)original;
		GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
		foreach (Component component in source.components.Where(c => c is not Transform)) {
			Component clone = (Component)component.MemberwiseClone();
			clone.gameObject = copy;
			copy.components.Add(clone);
		}
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		copy.transform.localScale = source.transform.localScale;
		Engine.Wake();
		return copy;
	}

	public static void Destroy(Object gameObject) => Engine.Remove((GameObject)gameObject);

	public static void DontDestroyOnLoad(Object gameObject) => ((GameObject)gameObject).kept = true;
}

public sealed class GameObject : Object
{
	public string tag = "Untagged";
	public readonly Transform transform;
	internal readonly List<Component> components = new List<Component>();
	internal bool active = true, kept;

	/// <summary>A new object is part of the loaded scene.</summary>
	public GameObject(string name)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.objects.Add(this);
	}

	public bool activeSelf => active;
	public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	public void SetActive(bool value)
	{
		active = value;
		Engine.StopInactiveCoroutines();
	}

	public T AddComponent<T>() where T : Component, new()
	{
		T component = new T { gameObject = this };
		components.Add(component);
		return component;
	}

	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

	public T[] GetComponentsInChildren<T>() where T : Component =>
		components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

	/// <summary>The first active object of that name.</summary>
	public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

	public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

	/// <summary>The first active object with that tag, or null.</summary>
	public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

	/// <summary>Calls the method of that name, private ones too, on each script of an active object.</summary>
	public void SendMessage(string methodName, object value)
	{
		if (activeInHierarchy)
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(script, methodName, value);
	}

	public Renderer renderer => GetComponent<Renderer>();
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public Collider collider => GetComponent<Collider>();
	public AudioSource audio => GetComponent<AudioSource>();
	public Animation animation => GetComponent<Animation>();
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public override string name { get => gameObject.name; set => gameObject.name = value; }

	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

	public Renderer renderer => gameObject.renderer;
	public Rigidbody rigidbody => gameObject.rigidbody;
	public Collider collider => gameObject.collider;
	public AudioSource audio => gameObject.audio;
	public Animation animation => gameObject.animation;
}

public class Behaviour : Component
{
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
	internal bool awoken, started;

	/// <summary>Runs the routine to its first yield; the engine resumes it from there.</summary>
	public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
}

/// <summary>Position and rotation follow the parent; scale is the object's own and is not passed on.</summary>
public class Transform : Component
{
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 localScale = new Vector3(1, 1, 1);
	internal readonly List<Transform> children = new List<Transform>();
	private Transform parentTransform;

	/// <summary>Setting it keeps the world position and rotation.</summary>
	public Transform parent
	{
		get => parentTransform;
		set {
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
			position = worldPosition;
			rotation = worldRotation;
		}
	}

	public Vector3 position
	{
		get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
		set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
	}

	public Quaternion rotation
	{
		get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
		set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
	}

	public Vector3 forward => rotation * Vector3.forward;
	public Vector3 right => rotation * new Vector3(1, 0, 0);
	public Vector3 up => rotation * Vector3.up;

	/// <summary>Moves along the object's own axes.</summary>
	public void Translate(Vector3 translation) => position += rotation * translation;

	/// <summary>Turns the forward axis to the target, keeping the world's up.</summary>
	public void LookAt(Transform target)
	{
		Vector3 d = target.position - position;
		float toDegrees = 180.0f / System.MathF.PI;
		rotation = Quaternion.Euler(-System.MathF.Atan2(d.y, System.MathF.Sqrt(d.x * d.x + d.z * d.z)) * toDegrees, System.MathF.Atan2(d.x, d.z) * toDegrees, 0);
	}
}
