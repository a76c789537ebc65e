/*
 * A player's sword that can be thrown as a spinning physics object and later picked back up. Start
 * reads the parent player to set the per-player layer, color index and audio pitch, so it must run
 * while the sword is a child of a ColorPlayer. Throw detaches the sword and pushes it with force,
 * and FixedUpdate spins it. OnTriggerEnter2D halts it on ground or on the layer matching its
 * color, and calls Pickup when its own owner touches it.
 */
using UnityEngine;

public class Sword : MonoBehaviour
{
	public ColorPlayer owner;
	public ParticleSystem throwParticles;
	public Transform swordMesh;
	
	public bool isThrown;
	public bool canPickup;
	
	public int currentColorIndex;
	
	private int playerLayer;
	private int redLayer;
	private int greenLayer;
	private int blueLayer;
	private int groundLayer;
	private int defaultLayer;
	public int collisionLayer;
	
	private float spinSpeed = 200;
	private float pickupDelay = 1f;
	private float lastThrowTime;
	
	private bool throwLeftTrigger;
	
	public AudioClip throwAudio;
	public AudioClip pickupSwordAudio;
    
    void Start()
    {
		owner = transform.parent.gameObject.GetComponent<ColorPlayer>();
		playerLayer = LayerMask.NameToLayer("Player"+owner.playerIndex);
		redLayer = LayerMask.NameToLayer("Red");
		greenLayer = LayerMask.NameToLayer("Green");
		blueLayer = LayerMask.NameToLayer("Blue");
		groundLayer = LayerMask.NameToLayer("Ground");
		currentColorIndex = owner.currentColorIndex;
		
		if (swordMesh == null)
		{
			swordMesh = transform.FindChild("swordMesh");
		}
		
		// Pitch per player index: 1 gives 0.8, 2 gives 1, 3 gives 1.2, and any other index gives
		// 1.4.
		if (owner.playerIndex == 1)
		{
			audio.pitch = .8f;
		}
		else if (owner.playerIndex == 2)
		{
			audio.pitch = 1;
		}
		else if (owner.playerIndex == 3)
		{
			audio.pitch = 1.2f;
		}
		else
		{
			audio.pitch = 1.4f;
		}
    }
    
    public void Throw(Vector2 force)
    {
		lastThrowTime = Time.time;
		throwLeftTrigger = false;
		// Unparenting lets the sword move apart from the player once the rigidbody is no longer
		// kinematic.
		transform.parent = null;
		
		transform.position += new Vector3(0, .25f, 0);
		transform.localScale = new Vector3(1, 1, 1);
		throwParticles.enableEmission = true;
		throwParticles.Play();
    
        isThrown = true;
        rigidbody2D.isKinematic = false;
        rigidbody2D.AddForce(force);
        
        audio.PlayOneShot(throwAudio);
    }
    
    public void DoSlashForward()
    {
    	// The default clip is swapped only when it differs, so a repeated slash of the same
    	// direction skips the Stop.
    	if (animation.clip != animation["slashForward"].clip)
    	{
    		animation.Stop();
        	animation.clip = animation["slashForward"].clip;
        }
        
        animation.Play("slashForward");
    }
    
    public void DoSlashBackward()
    {
    	if (animation.clip != animation["slashBackward"].clip)
    	{
    		animation.Stop();
        	animation.clip = animation["slashBackward"].clip;
        }
        
        animation.Play("slashBackward");
    }
    
    public void DoSlashUp()
    {
    	if (animation.clip != animation["slashUp"].clip)
    	{
    		animation.Stop();
        	animation.clip = animation["slashUp"].clip;
        }
        
        animation.Play("slashUp");
    }
    
    public void DoSlashDown()
    {
    	if (animation.clip != animation["slashDown"].clip)
    	{
    		animation.Stop();
        	animation.clip = animation["slashDown"].clip;
        }
        
        animation.Play("slashDown");
    }
    
    public void SetColor(Color c)
    {
		throwParticles.startColor = c;
		swordMesh.renderer.material.color = c;
		// The index is read from the owner, not from c: 0 picks the red layer, 1 green, and any
		// other value blue.
		currentColorIndex = owner.currentColorIndex;
		if (currentColorIndex == 0)
		{
			collisionLayer = redLayer;
		}
		else if (currentColorIndex == 1)
		{
			collisionLayer = greenLayer;
		}
		else
		{
			collisionLayer = blueLayer;
		}
    }
	
	void FixedUpdate()
	{
		if (isThrown)
		{
			transform.Rotate(new Vector3(0, 0, spinSpeed * Time.deltaTime));
		}
		
		// canPickup turns true once more than one second has passed since the last throw. Nothing
		// here clears it; only Pickup does.
		if (Time.time - lastThrowTime > pickupDelay)
		{
			canPickup = true;
		}
	}
	
	void OnTriggerEnter2D(Collider2D c)
	{
		if (isThrown)
		{
			if (c.gameObject.layer == collisionLayer || c.gameObject.layer == groundLayer)
			{
				isThrown = false;
				canPickup = true;
				rigidbody2D.velocity = Vector2.zero;
			}
		}
		
		// Only the sword's own owner can take it back, and only while that owner holds no sword.
		if (canPickup && c.gameObject.Equals(owner.gameObject) && !owner.hasSword)
		{
			Pickup();
		}
	}
	
	public void Pickup()
	{
		// The delay is checked again because landing sets canPickup at once. For example, a touch
		// 0.5 seconds after a throw does nothing here.
		if (Time.time - lastThrowTime > pickupDelay)
		{
			throwParticles.enableEmission = false;
			throwParticles.Stop();
		
			canPickup = false;
			isThrown = false;
			rigidbody2D.velocity = Vector2.zero;
			rigidbody2D.isKinematic = true;
			transform.parent = owner.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = new Vector3(1,1,1);
			owner.hasSword = true;
			
			gameObject.layer = owner.gameObject.layer;
			
			// Color is chosen from the owner's index, so SetColor also resets collisionLayer.
			if (owner.currentColorIndex == 0)
			{
				SetColor(Color.red);
			}
			else if (owner.currentColorIndex == 1)
			{
				SetColor(Color.green);
			}
			else
			{
				SetColor(Color.blue);
			}
			
			audio.PlayOneShot(pickupSwordAudio);
		}
	}
	
}
