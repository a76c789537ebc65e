// Stand-in for the CharacterController2D library: moves its object's box against the non-trigger
// colliders of the platform mask's layers, x first, then y, and reports each stop.
using System;
using UnityEngine;

public class CharacterController2D : MonoBehaviour
{
	const float touching = 1e-4f;
	const float groundTestDistance = 0.05f;

	public int platformMask;
	public Vector3 velocity;
	public bool isGrounded;

	/// <summary>Fired for each stop, with a normal of (±1, 0) on a wall and (0, 1) on the ground.</summary>
	public event Action<RaycastHit2D> onControllerCollidedEvent;

	public void move(Vector3 deltaMovement)
	{
		Vector3 start = transform.position;
		isGrounded = false;
		transform.position += new Vector3(Sweep(0, deltaMovement.x), 0f, 0f);
		transform.position += new Vector3(0f, Sweep(1, deltaMovement.y), 0f);
		velocity = (transform.position - start) / Time.deltaTime;
	}

	/// <summary>Whether a platform lies just below the box.</summary>
	public bool raycastGroundTest()
	{
		Collider2D box = GetComponent<Collider2D>();
		foreach(Collider2D platform in Physics2D.ActiveColliders())
		{
			float gap = (box.center.y - box.extents.y) - (platform.center.y + platform.extents.y);
			if(IsPlatform(platform) && box.Overlap(platform, 0) > touching && gap > -touching && gap < groundTestDistance)
				return true;
		}
		return false;
	}

	bool IsPlatform(Collider2D c) => !c.isTrigger && c.gameObject != gameObject && (platformMask & (1 << c.gameObject.layer)) != 0;

	/// <summary>How far the box may go along the axis (0 x, 1 y), stopped at the first platform edge.</summary>
	float Sweep(int axis, float distance)
	{
		Collider2D box = GetComponent<Collider2D>();
		float direction = Math.Sign(distance);
		RaycastHit2D hit = new RaycastHit2D();
		foreach(Collider2D platform in Physics2D.ActiveColliders())
		{
			// A platform the box is already inside doesn't stop it.
			if(!IsPlatform(platform) || box.Overlap(platform, 1 - axis) <= touching || box.Overlap(platform, axis) > touching)
				continue;
			float gap = -box.Overlap(platform, axis);
			float ahead = axis == 0 ? platform.center.x - box.center.x : platform.center.y - box.center.y;
			if(ahead * direction > 0f && gap < Math.Abs(distance))
			{
				distance = direction * Math.Max(gap, 0f);
				hit.collider = platform;
				hit.normal = axis == 0 ? new Vector2(-direction, 0f) : new Vector2(0f, -direction);
			}
		}
		if(hit)
		{
			isGrounded |= hit.normal.y == 1f;
			onControllerCollidedEvent?.Invoke(hit);
		}
		return distance;
	}
}
