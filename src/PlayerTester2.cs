using UnityEngine;

/// <summary>
/// Same movement test as PlayerTester, except the facing flip is mirrored.
/// </summary>
public class PlayerTester2 : MonoBehaviour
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
			_velocity.y = 0;
		}

		if(Input.GetKey(KeyCode.RightArrow))
		{
			normalizedHorizontalSpeed = 1;
			// Right sets the x scale to -1 and left sets it to +1, the opposite of PlayerTester.
			if(transform.localScale.x > 0f)
				transform.localScale = new Vector3(-1f, transform.localScale.y, transform.localScale.z);

			if(_controller.isGrounded)
			{
			}
		}
		else if(Input.GetKey(KeyCode.LeftArrow))
		{
			normalizedHorizontalSpeed = -1;
			if(transform.localScale.x < 0f)
				transform.localScale = new Vector3(1f, transform.localScale.y, transform.localScale.z);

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
			// Example: jumpHeight 3 with gravity -15 gives sqrt(90) ≈ 9.49 upward.
			_velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity);
		}


		// apply horizontal speed smoothing it. dont really do this with Lerp. Use SmoothDamp or something that provides more control
		var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping; // how fast do we change direction?
		// In the air the damping is 5, so at 60 fps about 0.08 of the gap closes per frame, which
		// makes turning much slower than on the ground.
		_velocity.x = Mathf.Lerp(_velocity.x, normalizedHorizontalSpeed * _rawMovementDirection * runSpeed, Time.deltaTime * smoothedMovementFactor);

		// apply gravity before moving
		_velocity.y += gravity * Time.deltaTime;

		_controller.move(_velocity * Time.deltaTime);
	}

}
