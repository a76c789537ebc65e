using UnityEngine;

/// <summary>
/// Keyboard movement test for a CharacterController2D. The arrows run, and the up arrow jumps only
/// while grounded.
/// </summary>
public class PlayerTester : MonoBehaviour
{

	[HideInInspector]
	private float normalizedHorizontalSpeed = 0;

	private CharacterController2D _controller;
	private RaycastHit2D _lastControllerColliderHit;
	private Vector3 _velocity;

	public float gravity = -15f;
	public float runSpeed = 8f;
	public float groundDamping = 20f; // how fast do we change direction? higher means faster
	public float inAirDamping = 5f;
	public float jumpHeight = 3f;

	[HideInInspector]
	private float _rawMovementDirection = 1f;

	void Awake()
	{
		_controller = GetComponent<CharacterController2D>();
		_controller.onControllerCollidedEvent += onControllerCollider;
	}

	private void onControllerCollider(RaycastHit2D hit)
	{
		if(hit.normal.y == 1f)
			return;
	}

	void Update()
	{
		// grab our current _velocity to use as a base for all calculations
		_velocity = _controller.velocity;

		if(_controller.isGrounded)
		{
			// Zeroing vertical speed on the ground stops gravity from piling up while standing.
			_velocity.y = 0;
		}

		if(Input.GetKey(KeyCode.RightArrow))
		{
			normalizedHorizontalSpeed = 1;
			// Facing is set by the sign of the x scale: right faces +1, left faces -1.
			if(transform.localScale.x < 0f)
				transform.localScale = new Vector3(1f, transform.localScale.y, transform.localScale.z);

			if(_controller.isGrounded)
			{
			}
		}
		else if(Input.GetKey(KeyCode.LeftArrow))
		{
			normalizedHorizontalSpeed = -1;
			if(transform.localScale.x > 0f)
				transform.localScale = new Vector3(-1f, transform.localScale.y, transform.localScale.z);

			if(_controller.isGrounded)
			{
			}
		}
		else
		{
			normalizedHorizontalSpeed = 0;

			if(_controller.isGrounded)
			{
			}
		}


		// we can only jump whilst grounded
		if(_controller.isGrounded && Input.GetKeyDown(KeyCode.UpArrow))
		{
			// From v = sqrt(2·h·g). With jumpHeight 3 and gravity -15, v is about 9.49, enough to
			// rise 3 units.
			_velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity);
		}


		// apply horizontal speed smoothing it. dont really do this with Lerp. Use SmoothDamp or something that provides more control
		var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping; // how fast do we change direction?
		// The Lerp factor is deltaTime times the damping. On the ground at 60 fps, 20/60 ≈ 0.33 of
		// the gap to target speed closes each frame.
		_velocity.x = Mathf.Lerp(_velocity.x, normalizedHorizontalSpeed * _rawMovementDirection * runSpeed, Time.deltaTime * smoothedMovementFactor);

		// apply gravity before moving
		_velocity.y += gravity * Time.deltaTime;

		_controller.move(_velocity * Time.deltaTime);
	}

}
