// Stand-in for the Unity engine, not Unity: a plain physics step (gravity, drag, resting on the tops of
// boxes) and rays against boxes. Boxes are axis-aligned; trigger contacts are not computed: the host
// delivers them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

public enum PhysicMaterialCombine { Average, Minimum, Multiply, Maximum }

public class PhysicMaterial
{
	public float bounciness;
	public PhysicMaterialCombine bounceCombine;
}

public class Collider : Component
{
	public bool isTrigger;
	public PhysicMaterial material = new PhysicMaterial();
}

public class BoxCollider : Collider
{
	public Vector3 size = new Vector3(1, 1, 1);

	internal Vector3 HalfExtents => new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, size.z * transform.localScale.z) / 2;
}

public class SphereCollider : Collider
{
	public float radius = 0.5f;
}

/// <summary>Its mass is 1.</summary>
public class Rigidbody : Component
{
	public Vector3 velocity;
	public bool useGravity = true;
	public float drag;
	internal BoxCollider ground;

	/// <summary>Force and Acceleration act over one physics step; Impulse and VelocityChange at once.</summary>
	public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
		velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
}

public struct RaycastHit
{
	public Transform transform;
}

public static class Physics
{
	private static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

	private static List<BoxCollider> Solids() => Engine.objects.Where(o => o.activeInHierarchy)
		.SelectMany(o => o.components.OfType<BoxCollider>()).Where(b => !b.isTrigger).ToList();

	/// <summary>The nearest solid box along the ray, leaving out any box that holds the ray's start.</summary>
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, LayerMask layerMask)
	{
		hitInfo = default;
		float nearest = maxDistance;
		foreach (BoxCollider box in Solids()) {
			Vector3 centre = box.transform.position, half = box.HalfExtents;
			float enter = 0, exit = nearest;
			bool inside = true;
			for (int axis = 0; axis < 3; axis++) {
				float min = centre[axis] - half[axis], max = centre[axis] + half[axis];
				inside &= origin[axis] >= min && origin[axis] <= max;
				if (direction[axis] == 0) {
					if (origin[axis] < min || origin[axis] > max)
						exit = -1;
					continue;
				}
				float t1 = (min - origin[axis]) / direction[axis], t2 = (max - origin[axis]) / direction[axis];
				enter = System.MathF.Max(enter, System.MathF.Min(t1, t2));
				exit = System.MathF.Min(exit, System.MathF.Max(t1, t2));
			}
			if (!inside && enter <= exit) {
				nearest = enter;
				hitInfo.transform = box.transform;
			}
		}
		return hitInfo.transform != null;
	}

	/// <summary>
	/// Gravity and drag, then the move. A sphere that comes down onto the top of a solid box rests on it,
	/// its radius times its scale above the top, and is sent OnCollisionEnter when it was not resting there.
	/// </summary>
	internal static void Step(float dt)
	{
		foreach (Rigidbody body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.rigidbody).Where(b => b != null).ToList()) {
			if (body.useGravity)
				body.velocity += gravity * dt;
			body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
			Vector3 from = body.transform.position, to = from + body.velocity * dt;
			SphereCollider sphere = body.GetComponent<SphereCollider>();
			float radius = sphere == null ? 0 : sphere.radius * body.transform.localScale.y;
			BoxCollider ground = null;
			foreach (BoxCollider box in Solids()) {
				Vector3 centre = box.transform.position, half = box.HalfExtents;
				float top = centre.y + half.y;
				if (box.gameObject != body.gameObject && Mathf.Abs(to.x - centre.x) <= half.x && Mathf.Abs(to.z - centre.z) <= half.z
					&& from.y >= top && to.y - radius < top && body.velocity.y <= 0) {
					to.y = top + radius;
					body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
					ground = box;
				}
			}
			body.transform.position = to;
			if (ground != null && ground != body.ground)
				body.gameObject.SendMessage("OnCollisionEnter", ground);
			body.ground = ground;
		}
	}
}
