/*
 * A MonoBehaviour drives one player of a three-color 2D platform fighter. The player's color, one
 * of red, green or blue, decides which colored platform layers it collides with, which light is on
 * and whose swords can hurt it. Outside code calls the HandleAction methods for jump, color
 * switch, attack and throw. FixedUpdate samples the background color, plays the hit and respawn
 * sequence, runs DoPhysics through the CharacterController2D and then DoAnimations, which picks
 * sprites from currentState. Awake must subscribe to collisions before movement starts, and Start
 * must run InitLayers before CycleColor, because SetColor builds its masks from the layer fields.
 */
using UnityEngine;

public class ColorPlayer : MonoBehaviour
{
    public enum PlayerState
    {
        Idle,
        Running,
        Attack,
        Jump,
        Hit,
        WallSlide,
        FreeFall
    }
    public enum AttackType
    {
        None,
        SlashForward,
        SlashUp,
        SlashDown
    }

    /// <summary>
    /// Color indices into the colors array; SwitchColor wraps them modulo 3, and -1 stands for "no
    /// background color" in backgroundColorIndex.
    /// </summary>
    private const int RED = 0;
    private const int GREEN = 1;
    private const int BLUE = 2;

    [HideInInspector]
    public bool facingLeft = true;

    private const float triggerThreshold = 0.2f;
    /// <summary>
    /// Minimum seconds between two color switches accepted by HandleAction2.
    /// </summary>
    private const float colorCycleTime = 0.1f;
    /// <summary>
    /// Minimum seconds between two attacks started by HandleAction3.
    /// </summary>
    private const float attackDelay = 0.5f;
    /// <summary>
    /// After a hit, particles emit for the first half of this delay and Respawn runs once the full
    /// delay has passed. Incoming sword hits are also ignored within this window after lastHitTime.
    /// </summary>
    private const float hitDelay = 1.0f;

    public Main1 mainReference;
    public InControlInputManager inputManagerReference;

    public AttackType currentAttackType = AttackType.None;
    public PlayerState currentState = PlayerState.Idle;

    public bool playerHasControl;
    public bool isPlaying;

    [HideInInspector]
    public bool jump = false;
    /// <summary>
    /// While jump stays true and less than this many seconds have passed since lastJumpTime,
    /// DoPhysics keeps resetting the upward velocity, so holding the button gives a higher jump.
    /// </summary>
    public float holdJumpDuration = 0.75f;

    private bool isOnGround;
    private bool jumpApexReached = false;
    /// <summary>
    /// Set on each jump and cleared by a collision whose normal points straight up.
    /// </summary>
    private bool jumpedButNotLanded = false;
    private float lastJumpTime;

    private Vector3 origin;
    public Transform playerSprite;
    public Transform prevColorSprite;
    public Transform nextColorSprite;
    private Transform groundCheck;
    private bool grounded = false;

    public int currentColorIndex;
    private int originalColorIndex;

    /// <summary>
    /// Rewritten every FixedUpdate when doOneColorSwitching is on. It holds -1 when no background
    /// collider overlaps the player.
    /// </summary>
    public int backgroundColorIndex;
    private int originalBackgroundColorIndex;

    private Color[] colors;
    private float lastCycleTime;

    public float gravity = -15f;
    public float runSpeed = 8f;
    public float turnMultiplier = 1.5f;
    public float groundDamping = 20f;
    public float inAirDamping = 5f;
    public float jumpHeight = 3f;

    public int playerIndex = 1;

    /// <summary>
    /// Chooses between switching to the one color that is neither the player's nor the
    /// background's, and plain cycling through all three in CycleColor.
    /// </summary>
    public bool doOneColorSwitching = true;

    private bool isCycling = false;
    private int playerLayer;
    private int redLayer;
    private int greenLayer;
    private int blueLayer;
    private int groundLayer;

    public Sprite[] idleSpritesBlue;
    public Sprite[] runSpritesBlue;
    public Sprite[] jumpSpritesBlue;
    public Sprite[] slashForwardSpritesBlue;
    public Sprite[] slashUpSpritesBlue;
    public Sprite[] slashDownSpritesBlue;
    public Sprite[] slashSprites;
    public Sprite blueHitSprite;
    public Sprite wallSlideSprite;
    
    public float fps = 30.0f;

    private Vector3 swordOffset = Vector3.zero;

    private SpriteRenderer spriteRenderer;
    private SpriteRenderer slashSpriteRenderer;

    private float swordZrotation = 0;
    public Transform slashSprite;

    public bool hasSword = true;
    public float swordThrowForce = 100f;
    public float lungeForce = 5.0f;
    private float attackLength = 0.25f;
    public Sword sword;
    private float lastHitTime;

    public bool attack;
    public bool isArmed = true;

    private float lastAttackTime;

    public ParticleSystem deathParticles;
    public Camera particlesCamera;

    private Light redLight;
    private Light greenLight;
    private Light blueLight;

    public AudioClip attackAudio;
    public AudioClip gotHitAudio;
    public AudioClip gotHit2Audio;
    public AudioClip jumpAudio;
    public AudioClip blockAudio;
    public AudioClip switchColorAudio;
    public AudioClip noSwordAudio;

    public bool againstWallLeft;
    public bool againstWallRight;

    /// <summary>
    /// canWallSlide expires this many seconds after the last wall contact, so brief gaps in contact
    /// do not end a slide.
    /// </summary>
    private float wallSlideDuration = 0.1f;
    private float lastCanWallSlideTime;
    public Transform wallLeft;
    public Transform wallRight;

    public bool canWallSlide = false;

    private RaycastHit2D lastHit;
    public float wallJumpForce = 300f;
    private bool doingWallJump;

    public InControl.InputDevice inputDevice;

    private CharacterController2D movementController;

    private Vector2 stickInput;

    [HideInInspector]
    private float _rawMovementDirection = 1f;

    private RaycastHit2D _lastControllerColliderHit;
    private Vector3 _velocity;

    [HideInInspector]
    private float normalizedHorizontalSpeed = 0;

    private int lastKilledByPlayerIndex;

    public Transform[] respawns;
    public CameraFollowPlayers cameraFollowScript;
    public bool isCarryingItem;

    public Item carriedItem;

    public Transform flagBase;
    /// <summary>
    /// Shared by flag and oddball pickups, which gives a one-second cooldown after any pickup.
    /// </summary>
    private float lastFlagPickupTime;

    public float oddballTime;
    /// <summary>
    /// True from TakeHit until Respawn. Every input handler returns early while it is set.
    /// </summary>
    private bool isHit;


    void Awake()
    {
        // Subscribing here, before Start, makes sure collision callbacks from the first move are
        // already received. The object needs a CharacterController2D component.
        movementController = GetComponent<CharacterController2D>();
        movementController.onControllerCollidedEvent += onControllerCollider;
    }


    void Start()
    {
        origin = transform.position;
        // Each reference not assigned in the inspector is looked up as a child transform by its
        // exact name; a missing child makes the following GetComponent or renderer access throw.
        groundCheck = transform.Find("groundCheck");
        colors = new Color[3]{ Color.red, Color.green, Color.blue };
        if(prevColorSprite == null)
        {
            prevColorSprite = transform.FindChild("prevColor");
        }
        if(nextColorSprite == null)
        {
            nextColorSprite = transform.FindChild("nextColor");
        }
        if (playerSprite == null)
        {
            playerSprite = transform.FindChild("PlayerSprite");
        }
        if (slashSprite == null)
        {
            slashSprite = transform.FindChild("slashSprite");
        }
        if(particlesCamera == null)
        {
            particlesCamera = GameObject.Find("particlesCamera").GetComponent<Camera>();
        }
        spriteRenderer = playerSprite.renderer as SpriteRenderer;
        slashSpriteRenderer = slashSprite.renderer as SpriteRenderer;
        
        if (redLight == null)
        {
            redLight = transform.FindChild("RedLight").GetComponent<Light>();
        }
        if (greenLight == null)
        {
            greenLight = transform.FindChild("GreenLight").GetComponent<Light>();
        }
        if (blueLight == null)
        {
            blueLight = transform.FindChild("BlueLight").GetComponent<Light>();
        }


        if (sword == null)
        {
            sword = transform.FindChild("sword").GetComponent<Sword>();
        }
       
        // Turning control off also switches all three lights off through EnableLightsByColor.
        SetPlayerControl(false);
        InitLayers();
        // The first switch runs before the original indices are recorded, so the starting color is
        // the result of one switch. For example, with doOneColorSwitching off and an inspector
        // color of 0, the player starts green (1).
        CycleColor(1);
        // Respawn restores this recorded color, not the inspector value.
        originalColorIndex = currentColorIndex;
        originalBackgroundColorIndex = backgroundColorIndex;

        // Each player index gets its own pitch so that the players' sounds can be told apart.
        // Index 4 and above all share 1.4.
        if(playerIndex == 1)
        {
            audio.pitch = 0.8f;
        }
        else if(playerIndex == 2)
        {
            audio.pitch = 1f;
        }
        else if(playerIndex == 3)
        {
            audio.pitch = 1.2f;
        }
        else
        {
            audio.pitch = 1.4f;
        }

        oddballTime = 0f;
    }

    public void SetPlayerControl(bool userHasControl)
    {
        playerHasControl = userHasControl;
        EnableLightsByColor();
    }

    private void InitLayers()
    {
        // The layer name is built from the index, for example "Player2".
        playerLayer = LayerMask.NameToLayer("Player" + playerIndex);
        redLayer = LayerMask.NameToLayer("Red");
        greenLayer = LayerMask.NameToLayer("Green");
        blueLayer = LayerMask.NameToLayer("Blue");
        groundLayer = LayerMask.NameToLayer("Ground");

        // The sword shares its owner's layer, and OnTriggerEnter2D ignores swords on its own
        // layer.
        sword.gameObject.layer = playerLayer;
    }


    /// <summary>
    /// The comparisons are exact, so only a perfectly flat floor (normal y of 1) counts as ground
    /// and only perfectly vertical walls (normal x of ±1) start a wall slide. A wall contact also
    /// needs a vertical speed over 1.
    /// </summary>
    void onControllerCollider(RaycastHit2D hit)
    {
        if(hit.normal.y == 1f)
        {
            isOnGround = true;
            if(jumpedButNotLanded)
            {
                jumpedButNotLanded = false;
            }
        }

        if(hit.normal.x == -1f && Mathf.Abs(_velocity.y) > 1f) // going to hit against a wall to the right of the player
        {
            currentState = PlayerState.WallSlide;
            canWallSlide = true;
            lastCanWallSlideTime = Time.time;
            // The stored hit's normal points away from the wall, and wall jumps push along it.
            lastHit = hit;
        }
        else if(hit.normal.x == 1f && Mathf.Abs(_velocity.y) > 1f) // going to hit against a wall to the left of the player
        {
            currentState = PlayerState.WallSlide;
            canWallSlide = true;
            lastCanWallSlideTime = Time.time;
            lastHit = hit;
        }
        else
        {
            // Any other contact, including landing on flat ground, ends the wall slide at once.
            canWallSlide = false;
        }
    }


    void FixedUpdate()
    {
        // Layer masks are rebuilt every physics step from the layer names.
        int groundMask = 1 << LayerMask.NameToLayer("Ground");
        int redMask = 1 << LayerMask.NameToLayer("Red");
        int greenMask = 1 << LayerMask.NameToLayer("Green");
        int blueMask = 1 << LayerMask.NameToLayer("Blue");

        int backgroundLayerMask = 0; //layers that are background color. if moving red, background is either green or blue. if background green, its either red or blue
        int platformLayerMask = 0;
        // For example, a green player stands on Ground and Green layers, and Red and Blue
        // colliders count as background.
        if(currentColorIndex == RED)
        {
            platformLayerMask = groundMask | redMask;
            backgroundLayerMask = greenMask | blueMask;
        }
        else if(currentColorIndex == GREEN)
        {
            platformLayerMask = groundMask | greenMask;
            backgroundLayerMask = redMask | blueMask;
        }
        else
        {
            platformLayerMask = groundMask | blueMask;
            backgroundLayerMask = redMask | greenMask;
        }
        
        if(doOneColorSwitching)
        {
            DoOneColorSwitch(backgroundLayerMask);
        }
        
        // During the first half of hitDelay (0.5 s), 20 particles tinted with the player's color
        // are emitted every physics step.
        if(currentState == PlayerState.Hit && Time.time - lastHitTime < hitDelay / 2)
        {
            Color c = Color.white;
            if(currentColorIndex == RED)
            {
                c = Color.red;
            }
            else if(currentColorIndex == GREEN)
            {
                c = Color.green;
            }
            else
            {
                c = Color.blue;
            }
            deathParticles.transform.localPosition = Vector3.zero;
            deathParticles.startColor = c;
            deathParticles.Emit(20);
        }
        // Respawn clears isHit, so this fires once per hit.
        if(Time.time - lastHitTime > hitDelay && isHit)
        {
            Respawn();
        }
        
        // Movement is frozen while the player is hit or not in control, but animation still runs
        // below.
        if (playerHasControl && currentState != PlayerState.Hit)
        {
            DoPhysics();
        }

        DoAnimations();
    }


    /// <summary>
    /// Colors the next-color indicator with the color a switch would pick now. With no background
    /// (-1), GetThirdColorIndex falls back, for example to green for a red player.
    /// </summary>
    private void DoOneColorSwitch(int backgroundLayerMask)
    {
        backgroundColorIndex = CastRayGetBackgroundColor(backgroundLayerMask);
        int thirdColor = GetThirdColorIndex(currentColorIndex, backgroundColorIndex);
        nextColorSprite.renderer.material.color = colors[thirdColor];
    }


    int CastRayGetBackgroundColor(int bgLayerMask)
    {
        // A 0.0001-long linecast works as a point test: it reports a background collider
        // overlapping the player's position.
        Vector2 endPos = new Vector2(transform.position.x + 0.0001f, transform.position.y);
        int color = -1;

        RaycastHit2D hit = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y), endPos, bgLayerMask);
        if(hit)
        {
            // A hit on a layer other than the three colors leaves the result at -1.
            int layer = hit.collider.gameObject.layer;
            if(layer == redLayer)
            {
                color = RED;
            }
            else if(layer == greenLayer)
            {
                color = GREEN;
            }
            else if(layer == blueLayer)
            {
                color = BLUE;
            }
        }
        return color;
    }


    /// <summary>
    /// Gives the color that differs from both inputs, for example RED and GREEN give BLUE. When
    /// color2 equals color1 or is -1, it falls back: RED gives GREEN, GREEN gives RED, BLUE gives
    /// RED. A color1 outside 0..2 gives 0.
    /// </summary>
    int GetThirdColorIndex(int color1, int color2)
    {
        int thirdColorIndex = 0;
        if(color1 == RED)
        {
            thirdColorIndex = color2 == GREEN ? BLUE : GREEN;
        }
        else if(color1 == GREEN)
        {
            thirdColorIndex = color2 == RED ? BLUE : RED;
        }
        else if(color1 == BLUE)
        {
            thirdColorIndex = color2 == RED ? GREEN : RED;
        }
        return thirdColorIndex;
    }


    public void Respawn()
    {
        isHit = false;
        transform.position = FindSafeRespawn();

        // Shows the indicator again after TakeHit hid it.
        nextColorSprite.gameObject.SetActive(true);

        gameObject.layer = playerLayer;
        // A thrown sword is returned at respawn.
        if (!hasSword)
        {
            sword.Pickup();
        }
        // SetColor also restores the sprite tint that TakeHit turned black, along with the
        // collision layers.
        SetColor(originalColorIndex);

        // The state is reset last, so FixedUpdate resumes DoPhysics on the next step.
        currentState = PlayerState.Idle;
    }


    /// <summary>
    /// Picks the respawn point farthest from this player's own current position. Ties keep the
    /// earlier index, and if every distance is zero, index 0 is used. An empty respawns array makes
    /// the final index access throw.
    /// </summary>
    private Vector3 FindSafeRespawn()
    {
        Vector3 averagePlayerPos = cameraFollowScript.GetAveragePlayerPosition();
        averagePlayerPos.z = transform.position.z;
        float furthestDistance = 0;
        int furthestRespawnIndex = 0;
        for(int i = 0; i < respawns.Length; i++)
        {
            float dist = Vector3.Distance(respawns[i].position, transform.position);
            if(dist > furthestDistance)
            {
                furthestDistance = dist;
                furthestRespawnIndex = i;
            }
        }
        return respawns[furthestRespawnIndex].position;
    }



    /// <summary>
    /// Places the sword by attack type: 1.25 below for a down slash, 1.5 ahead on the facing side
    /// for a forward slash, 1.25 above for an up slash, and at the center otherwise.
    /// </summary>
    private void PositionSword(AttackType currentAttackType, int index)
    {
        float forward = 0f;
        float up = 0f;
        float zRotation = 0f;
        switch (currentAttackType)
        {
            case AttackType.SlashDown:
                {
                    sword.transform.localPosition = new Vector3(0f, -1.25f, 0f);
                    sword.transform.up = Vector3.left;
                } break;
            case AttackType.SlashForward:
                {
                    if (facingLeft)
                    {
                        forward = -1.5f;
                    }
                    else
                    {
                        forward = 1.5f;
                    }
                    sword.transform.localPosition = new Vector3(forward, 0f, 0f);
                    sword.transform.up = Vector3.up;
                } break;
            case AttackType.SlashUp:
                {
                    sword.transform.localPosition = new Vector3(0f, 1.25f, 0f);
                    sword.transform.up = Vector3.left;
                } break;
            default:
                {
                    sword.transform.localPosition = Vector3.zero;
                    sword.transform.up = Vector3.up;
                } break;
        }
    }


    private void PositionSlash(AttackType currentAttackType, int index)
    {
        float forward = 0f;
        float up = 0f;
        float zRotation = 0f;

        // The slash sprite is mirrored by its x scale (-2 or 2) and placed 1.5 units to the facing
        // side.
        if (facingLeft)
        {
            slashSprite.localScale = new Vector3(-2f, 2f, 1f);
            forward = -1.5f;
        }
        else
        {
            slashSprite.localScale = new Vector3(2f, 2f, 1f);
            forward = 1.5f;
        }
        switch (currentAttackType)
        {
            case AttackType.SlashDown:
                {
                    slashSprite.localPosition = new Vector3(0f, -1.25f, 0f);
                    // Down and up slashes rotate the sprite with opposite up-vectors that also
                    // depend on facing, so the arc stays on the correct side.
                    slashSprite.up = facingLeft ? Vector3.left : Vector3.right;
                } break;
            case AttackType.SlashForward:
                {
                    slashSprite.localPosition = new Vector3(forward, 0f, 0f);
                    slashSprite.up = Vector3.up;
                } break;
            case AttackType.SlashUp:
                {
                    slashSprite.localPosition = new Vector3(0f, 1.25f, 0f);
                    slashSprite.up = facingLeft ? Vector3.right : Vector3.left;
                } break;
            default:
                {
                    slashSprite.transform.localPosition = Vector3.zero;
                    slashSprite.up = Vector3.up;
                } break;
        }
    }


    private void DoAnimations()
    {
        switch (currentState)
        {
            case PlayerState.Idle:
                {
                    // Looping frame index from level time: at 2.05 s and 30 fps the raw index is
                    // 61, which with 8 idle sprites wraps to 5.
                    int index = (int)(Time.timeSinceLevelLoad * fps);
                    index = index % (idleSpritesBlue.Length);
                    spriteRenderer.sprite = idleSpritesBlue[index];
                } break;
            case PlayerState.Running:
                {
                    int index = (int)(Time.timeSinceLevelLoad * fps);
                    index = index % (runSpritesBlue.Length);
                    spriteRenderer.sprite = runSpritesBlue[index];
                } break;
            case PlayerState.Attack:
                {
                    // Once attackLength (0.25 s) has passed, the state returns to Idle. The sword
                    // shown again just below is hidden by the check at the end of this method
                    // while the sword is held.
                    if(Time.time - lastAttackTime > attackLength)
                    {
                        currentState = PlayerState.Idle;
                        sword.gameObject.SetActive(false);
                        slashSprite.gameObject.SetActive(false);
                    }
                    sword.gameObject.SetActive(true);
                    // Attack frames count from lastAttackTime, so every attack starts at frame 0.
                    int slashIndex = (int)((Time.time - lastAttackTime) * fps);
                    int index = (int)((Time.time - lastAttackTime) * fps);
                    switch (currentAttackType)
                    {
                        case AttackType.None:
                            {
                                attack = false;
                            } break;
                        case AttackType.SlashForward:
                            {
                                index = index % (slashForwardSpritesBlue.Length);
                                if (facingLeft)
                                {
                                    sword.DoSlashBackward();
                                }
                                else
                                {
                                    sword.DoSlashForward();
                                }

                                // The attack flag clears on the last body frame, and the slash
                                // sprite hides on its own last frame.
                                if(index == slashForwardSpritesBlue.Length - 1)
                                {
                                    attack = false;
                                }

                                spriteRenderer.sprite = slashForwardSpritesBlue[index];

                                slashIndex = slashIndex % (slashSprites.Length);
                                if(slashIndex == slashSprites.Length - 1)
                                {
                                    slashSprite.gameObject.SetActive(false);
                                }
                                slashSpriteRenderer.sprite = slashSprites[slashIndex];

                            } break;
                        case AttackType.SlashUp:
                            {
                                sword.DoSlashUp();
                                index = index % (slashUpSpritesBlue.Length);
                                if(index == slashUpSpritesBlue.Length - 1)
                                {
                                    attack = false;
                                }
                                spriteRenderer.sprite = slashUpSpritesBlue[index];

                                slashIndex = slashIndex % slashSprites.Length;
                                if (slashIndex == slashSprites.Length - 1)
                                {
                                    slashSprite.gameObject.SetActive(false);
                                }
                                slashSpriteRenderer.sprite = slashSprites[slashIndex];

                            } break;
                        case AttackType.SlashDown:
                            {
                                sword.DoSlashDown();
                                index = index % (slashDownSpritesBlue.Length);
                                if (index == slashDownSpritesBlue.Length - 1)
                                {
                                    attack = false;
                                }
                                spriteRenderer.sprite = slashDownSpritesBlue[index];

                                slashIndex = slashIndex % slashSprites.Length;
                                if (slashIndex == slashSprites.Length - 1)
                                {
                                    slashSprite.gameObject.SetActive(false);
                                }
                                slashSpriteRenderer.sprite = slashSprites[slashIndex];

                            } break;
                        default: break;
                    }
                } break;
            case PlayerState.Jump:
                {
                    int first;
                    int second;
                    bool returnFirst = false;

                    // The sign of the Rigidbody2D's vertical velocity selects a window of frames.
                    // Rising gives indices 0..9, and falling starts at 10 and runs to 19 before
                    // wrapping. For example, 0.2 s after the jump at 30 fps, rising gives 6 and
                    // falling gives 16. Zero velocity gives (11 + n) mod 11, which is 0..10.
                    // jumpSpritesBlue needs at least 20 entries.
                    if(rigidbody2D.velocity.y < 0)
                    {
                        first = 10;
                        second = 20;
                    }
                    else if(rigidbody2D.velocity.y > 0)
                    {
                        first = 0;
                        second = 10;
                    }
                    else
                    {
                        returnFirst = true;
                        first = 11;
                        second = 11;
                    }
                    int index = first + ((int)((Time.time - lastJumpTime) * fps));
                    index = index % (second);

                    spriteRenderer.sprite = jumpSpritesBlue[index];
                } break;
            case PlayerState.Hit:
                {
                    spriteRenderer.sprite = blueHitSprite;
                } break;
            case PlayerState.WallSlide:
                {
                    spriteRenderer.sprite = wallSlideSprite;
                } break;
            case PlayerState.FreeFall:
                {

                } break;
        }

        // Outside attacks a held sword is hidden. A thrown sword (hasSword false) is left alone.
        if(currentState != PlayerState.Attack && hasSword)
        {
            sword.gameObject.SetActive(false);
        }
    }


    private void DoPhysics()
    {
        // Starts from the controller's velocity. Zeroing y on the ground stops gravity from
        // building up while standing.
        _velocity = movementController.velocity;

        float xSpeed = 0f;

        if (movementController.isGrounded)
        {
            _velocity.y = 0f;
        }

        // The wall slide ends once wallSlideDuration has passed since the last wall contact.
        if(canWallSlide && Time.time - lastCanWallSlideTime > wallSlideDuration)
        {
            canWallSlide = false;
        }

        float threshold = inputManagerReference.inputThreshold;

        stickInput = inputManagerReference.GetStickInput(playerIndex);
        
        // Inside the dead zone, input is zero. Above it, magnitude m is rescaled to (m - t)/(1 -
        // t), for example t 0.2 and m 0.6 give 0.5, so output ramps from 0 at the threshold to 1
        // at full tilt. Idle or Running is only set when the player is not hit, attacking or wall
        // sliding.
        if(stickInput.magnitude < threshold)
        {
            stickInput = Vector2.zero;
            if(currentState != PlayerState.Hit && currentState != PlayerState.Attack && !canWallSlide)
            {
                currentState = PlayerState.Idle;
            }
        }
        else
        {
            stickInput = stickInput.normalized * ((stickInput.magnitude - threshold) / (1f - threshold));
            if(currentState != PlayerState.Hit && currentState != PlayerState.Attack && !canWallSlide)
            {
                currentState = PlayerState.Running;
            }
        }

        // xSpeed keeps only the direction of the stick, as -1, 0 or 1.
        if (stickInput.x > 0)
        {
            xSpeed = 1;
        }
        else if (stickInput.x < 0)
        {
            xSpeed = -1;
        }

        // Mathf.Sign returns 1 for zero, so a standing player pushing left is treated as turning.
        float currentDir = Mathf.Sign(_velocity.x);
        float smoothedMovementFactor;

        // When the stick points against the current motion, the turn multiplier is applied.
        if (currentDir != 0f && currentDir != xSpeed)
        {
            // For example, stick x 0.5, runSpeed 8 and deltaTime 0.02 give a target of 0.08, or
            // 0.12 with the 1.5 turn multiplier.
            smoothedMovementFactor = (stickInput.x * turnMultiplier) * runSpeed * Time.deltaTime;
        }
        else
        {
            smoothedMovementFactor = stickInput.x * runSpeed * Time.deltaTime;
        }

        // A fresh raycast decides grounding here and overrides the flag set by collision
        // callbacks.
        isOnGround = movementController.raycastGroundTest();

        // set the appropriate movement speed & dampening
        if (isOnGround)
        {
            // The Lerp factor is deltaTime times damping: at 0.02 s it is 0.4 on the ground (20)
            // and 0.1 in the air (5), so steering is slower while airborne.
            _velocity.x = Mathf.Lerp(_velocity.x, smoothedMovementFactor, Time.deltaTime * groundDamping);
        }
        else
        {
            _velocity.x = Mathf.Lerp(_velocity.x, smoothedMovementFactor, Time.deltaTime * inAirDamping);
        }

        if (jump && Time.time - lastJumpTime < holdJumpDuration)
        {
            // While held, the upward speed is reset each step to sqrt(jumpHeight × -gravity),
            // which is sqrt(45) ≈ 6.7 with the defaults. This is lower than the sqrt(90) ≈ 9.5 of
            // the initial press.
            _velocity.y = Mathf.Sqrt(jumpHeight * -gravity);
        }
        else if (jump && Time.time - lastJumpTime > holdJumpDuration)
        {
            jump = false;
        }
        if(doingWallJump)
        {
            if(Time.time - lastJumpTime < holdJumpDuration)
            {
                // For the hold window, a wall jump keeps pushing along the stored wall normal,
                // away from the wall.
                _velocity.x += (lastHit.normal.x) * wallJumpForce * Time.deltaTime;
            }
            else
            {
                doingWallJump = false;
            }
        }

        _velocity.y += gravity * Time.deltaTime;

        // On a wall, rising speed is braked by two extra gravities, and then a third of gravity is
        // taken back. The net pull is about 2.67 g while rising and 0.67 g while sliding down.
        if(canWallSlide)
        {
            if(_velocity.y > 0f)
            {
                _velocity.y += gravity * 2f * Time.deltaTime;
            }
            _velocity.y += -gravity * 0.33f * Time.deltaTime;
        }

        // The controller receives a displacement for this step, velocity times deltaTime, not a
        // velocity.
        movementController.move(_velocity * Time.deltaTime);

        // The whole transform is mirrored by movement direction: x scale is -1 when moving right
        // and 1 when moving left, and facingLeft follows it. It does not change when there is no
        // horizontal movement.
        if (smoothedMovementFactor < 0)
        {
            transform.localScale = new Vector3(1, 1, 1);
            facingLeft = true;
        }
        else if (smoothedMovementFactor > 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            facingLeft = false;
        }

    }


    private bool NotHittingWall()
    {
        return true;
    }


    public void HandleStickInput()
    {
    }

    /// <summary>
    /// Jumps only from the ground or a wall slide. The launch speed is sqrt(2 × jumpHeight ×
    /// -gravity), which is ≈ 9.49 with the defaults. One gravity step and a move run even when no
    /// jump starts.
    /// </summary>
    public void HandleAction1Press()
    {
        if(!playerHasControl || isHit)
        {
            return;
        }

        _velocity = movementController.velocity;
        if(movementController.isGrounded)
        {
            _velocity.y = 0f;
        }

        if(movementController.isGrounded || canWallSlide)
        {
            jump = true;
            jumpedButNotLanded = true;
            lastJumpTime = Time.time;
            _velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity);
            if(canWallSlide)
            {
                doingWallJump = true;
                // The wall-jump kick scales with launch speed: normal x of 1, 9.49, 300 and 0.02 s
                // give about 57 sideways.
                _velocity.x += (lastHit.normal.x) * Mathf.Abs(_velocity.y) * wallJumpForce * Time.deltaTime;
            }
            currentState = PlayerState.Jump;
            audio.PlayOneShot(jumpAudio);
        }

        _velocity.y += gravity * Time.deltaTime;
        movementController.move(_velocity * Time.deltaTime);
    }


    public void HandleAction1Release()
    {
        if(!playerHasControl || isHit)
        {
            return;
        }
        // Releasing cuts a hold jump only while rising and not attacking. An airborne player off
        // any wall then enters FreeFall.
        if(_velocity.y > 0 && currentState != PlayerState.Attack)
        {
            jump = false;
            if(!movementController.isGrounded && !canWallSlide)
            {
                currentState = PlayerState.FreeFall;
            }
        }
    }

    public void HandleAction2()
    {
        if(!playerHasControl || isHit)
        {
            return;
        }

        // Cycling is rate-limited by colorCycleTime, so presses within 0.1 s of the last switch
        // are dropped.
        if(Time.time - lastCycleTime > colorCycleTime)
        {
            audio.PlayOneShot(switchColorAudio);
            lastCycleTime = Time.time;
            CycleColor(1);
        }
    }


    public void HandleAction3()
    {
        if (!playerHasControl || isHit)
        {
            return;
        }
        // Carrying an item turns this button into a drop, and no attack happens.
        if (isCarryingItem)
        {
            DropCarriedItem();
            return;
        }
        if(hasSword)
        {
            if (Time.time - lastAttackTime > attackDelay)
            {
                currentState = PlayerState.Attack;
                audio.PlayOneShot(attackAudio);
                lastAttackTime = Time.time;
                
                attack = true;
                slashSprite.gameObject.SetActive(true);

                // The dominant stick axis picks the slash: horizontal gives forward, and vertical
                // gives up or down by sign. Ties, including a neutral stick, give forward.
                // stickInput is the rescaled value from the last DoPhysics.
                if(Mathf.Abs(stickInput.x) > Mathf.Abs(stickInput.y))
                {
                    currentAttackType = AttackType.SlashForward;
                }
                else if(Mathf.Abs(stickInput.y) > Mathf.Abs(stickInput.x))
                {
                    if(stickInput.y > 0)
                    {
                        currentAttackType = AttackType.SlashUp;
                    }
                    else
                    {
                        currentAttackType = AttackType.SlashDown;
                    }
                }
                else
                {
                    currentAttackType = AttackType.SlashForward;
                }

                _velocity = movementController.velocity;
                if (movementController.isGrounded)
                {
                    _velocity.y = 0f;
                }

                // The lunge pulls velocity toward the stick direction times lungeForce, damped as
                // in DoPhysics, and moves at once.
                Vector2 toPos = stickInput * lungeForce;

                float damping = (movementController.isGrounded) ? groundDamping : inAirDamping;

                _velocity.x = Mathf.Lerp(_velocity.x, toPos.x, Time.deltaTime * damping);
                _velocity.y = Mathf.Lerp(_velocity.y, toPos.y, Time.deltaTime * damping);

                _velocity.y += gravity * Time.deltaTime;
                movementController.move(_velocity * Time.deltaTime);
            }
        }
        else if(!hasSword)
        {
            audio.PlayOneShot(noSwordAudio);
        }
    }


    public void HandleAction4()
    {
        if (!playerHasControl || isHit)
        {
            return;
        }
        if(isCarryingItem)
        {
            DropCarriedItem();
            return;
        }
        // hasSword is cleared before the throw; Respawn calls sword.Pickup if the sword is still
        // out.
        if (hasSword)
        {
            hasSword = false;
            Vector2 throwDirn = Vector2.zero;
            // A neutral stick throws horizontally toward the facing side; otherwise the throw
            // follows the rescaled stick, so a partial tilt throws with less force.
            if (stickInput == Vector2.zero)
            {
                if (facingLeft)
                {
                    throwDirn = new Vector2(-1, 0) * swordThrowForce;
                }
                else
                {
                    throwDirn = new Vector2(1, 0) * swordThrowForce;
                }
            }
            else
            {
                throwDirn = stickInput * swordThrowForce;
            }
            sword.gameObject.SetActive(true);
            sword.Throw(throwDirn);
        }
    }
    
    public void PickupFlag(Flag flag)
    {
        // Parenting the flag to the player makes it follow the carrier. Pickups are refused while
        // something is already carried or within a second of the last pickup.
        if (!isCarryingItem && Time.time - lastFlagPickupTime > 1f)
        {
            flag.transform.parent = transform;
            flag.transform.localPosition = Vector3.zero;
            flag.holder = this;
            flag.currentFlagState = Flag.FlagState.Taken;
            lastFlagPickupTime = Time.time;

            isCarryingItem = true;
            carriedItem = flag;
        }
    }


    private void DropFlag()
    {
        carriedItem.Drop();
        carriedItem = null;
        isCarryingItem = false;
    }


    private void ScoredFlag()
    {
        // The cast requires the carried item to be a Flag; OnTriggerEnter2D only calls this in the
        // CTF game type.
        Flag flag = (Flag)carriedItem;
        flag.Return();
        carriedItem = null;
        isCarryingItem = false;
        mainReference.PlayerScoredFlag(playerIndex);
    }


    public void PickupOddball(Oddball oddball)
    {
        // Shares lastFlagPickupTime with flag pickups, so the one-second cooldown spans both item
        // kinds.
        if (!isCarryingItem && Time.time - lastFlagPickupTime > 1f)
        {
            oddball.transform.parent = transform;
            oddball.transform.localPosition = Vector3.zero;
            oddball.holder = this;
            oddball.currentOddballState = Oddball.OddballState.Held;
            lastFlagPickupTime = Time.time;

            isCarryingItem = true;
            carriedItem = oddball;
        }
    }


    private int SwitchColor(int currentColor, int direction)
    {
        // Adding 3 keeps the sum non-negative before the modulo, for example 0 + (-1) + 3 = 3,
        // which gives 2.
        return (currentColor + direction + 3) % 3;
    }


    private void CycleColor(int dirn)
    {
        // The body is kinematic during the switch and dynamic again after SetColor.
        rigidbody2D.isKinematic = true;
        isCycling = true;

        if(doOneColorSwitching)
        {
            // One-color mode picks the color that is neither the player's nor the background's.
            // With no background (-1), red goes to green, green to red and blue to red.
            if(currentColorIndex == RED)
            {
                if(backgroundColorIndex == GREEN)
                {
                    currentColorIndex = BLUE;
                }
                else
                {
                    currentColorIndex = GREEN;
                }
            }
            else if(currentColorIndex == GREEN)
            {
                if(backgroundColorIndex == RED)
                {
                    currentColorIndex = BLUE;
                }
                else
                {
                    currentColorIndex = RED;
                }
            }
            else if(currentColorIndex == BLUE)
            {
                currentColorIndex = backgroundColorIndex == RED ? GREEN : RED;
            }
        }
        else
        {
            // Cycle mode steps 0 → 1 → 2 → 0 for dirn 1 and colors prevColorSprite with index + 1
            // and nextColorSprite with index - 1. SetColor then recolors nextColorSprite with its
            // third-color rule.
            currentColorIndex = SwitchColor(currentColorIndex, dirn);
            int prevColor = SwitchColor(currentColorIndex, 1);
            int nextColor = SwitchColor(currentColorIndex, -1);
            prevColorSprite.renderer.material.color = colors[prevColor];
            nextColorSprite.renderer.material.color = colors[nextColor];
        }
        SetColor(currentColorIndex);
        rigidbody2D.isKinematic = false;
    }


    public void SetColor(int index)
    {
        // Colliding with only the player's own color layer and Ground is set both on the
        // controller's platformMask and with Physics2D.IgnoreLayerCollision for this player's
        // layer against the three color layers. An index outside 0..2 skips these settings.
        currentColorIndex = index;
        EnableLightsByColor();
        switch (index)
        {
            case RED:
                {
                    playerSprite.renderer.material.color = Color.red;
                    transform.tag = "Red";
                    int layerMask = 1 << redLayer;
                    int groundMask = 1 << groundLayer;
                    movementController.platformMask = layerMask | groundMask;
                    Physics2D.IgnoreLayerCollision(playerLayer, redLayer, false);
                    sword.SetColor(Color.red);
                    Physics2D.IgnoreLayerCollision(playerLayer, greenLayer, true);
                    Physics2D.IgnoreLayerCollision(playerLayer, blueLayer, true);
                } break;
            case GREEN:
                {
                    playerSprite.renderer.material.color = Color.green;
                    transform.tag = "Green";
                    int layerMask = 1 << greenLayer;
                    int groundMask = 1 << groundLayer;
                    movementController.platformMask = layerMask | groundMask;
                    Physics2D.IgnoreLayerCollision(playerLayer, redLayer, true);
                    Physics2D.IgnoreLayerCollision(playerLayer, greenLayer, false);
                    sword.SetColor(Color.green);
                    Physics2D.IgnoreLayerCollision(playerLayer, blueLayer, true);
                } break;
            case BLUE:
                {
                    // Blue leaves the sprite material white instead of tinting it blue.
                    playerSprite.renderer.material.color = Color.white;
                    transform.tag = "Blue";
                    int layerMask = 1 << blueLayer;
                    int groundMask = 1 << groundLayer;
                    movementController.platformMask = layerMask | groundMask;
                    Physics2D.IgnoreLayerCollision(playerLayer, redLayer, true);
                    Physics2D.IgnoreLayerCollision(playerLayer, greenLayer, true);
                    Physics2D.IgnoreLayerCollision(playerLayer, blueLayer, false);
                    sword.SetColor(Color.blue);
                } break;
        }
        // Same rule as GetThirdColorIndex, so the indicator matches the color the next one-color
        // switch will pick.
        int thirdColor = 0;
        if(currentColorIndex == RED)
        {
            thirdColor = backgroundColorIndex == GREEN ? BLUE : GREEN;
        }
        else if(currentColorIndex == GREEN)
        {
            thirdColor = backgroundColorIndex == RED ? BLUE : RED;
        }
        else if(currentColorIndex == BLUE)
        {
            thirdColor = backgroundColorIndex == RED ? GREEN : RED;
        }
        nextColorSprite.renderer.material.color = colors[thirdColor];
    }


    private void EnableLightsByColor()
    {
        // Exactly one light matching the current color is on while the player has control; all
        // three are off otherwise.
        if(playerHasControl)
        {
            switch(currentColorIndex)
            {
                case RED:
                    {
                        redLight.enabled = true;
                        blueLight.enabled = false;
                        greenLight.enabled = false;
                    } break;
                case GREEN:
                    {
                        redLight.enabled = false;
                        blueLight.enabled = false;
                        greenLight.enabled = true;
                    } break;
                case BLUE:
                    {
                        redLight.enabled = false;
                        blueLight.enabled = true;
                        greenLight.enabled = false;
                    } break;
            }
        }
        else
        {
            redLight.enabled = blueLight.enabled = greenLight.enabled = false;
        }
    }


    /// <summary>
    /// Mirrors only the sprite child, unlike DoPhysics, which mirrors the whole transform.
    /// </summary>
    private void Flip()
    {
        facingLeft = !facingLeft;
        Vector3 localScale = playerSprite.localScale;
        localScale.x *= -1f;
        playerSprite.localScale = localScale;
    }


    void OnTriggerEnter2D(Collider2D c)
    {
        // Only a "sword"-tagged collider that is not this player's sword and sits on another layer
        // counts; swords sharing this player's layer are skipped.
        if (!c.gameObject.Equals(sword.gameObject) && c.transform.tag == "sword" && c.gameObject.layer != gameObject.layer)
        {
            Sword s = c.transform.GetComponent<Sword>();
            if (isPlaying && Time.time - lastHitTime > hitDelay)
            {
                // A hit lands only when the attacker's color matches this player's color;
                // otherwise, or when already hit, the block sound plays. Hits within hitDelay of
                // the last one do neither.
                if(currentState != PlayerState.Hit && s.owner.currentColorIndex == currentColorIndex)
                {
                    Debug.Log(transform.name + " killed by " + LayerMask.LayerToName(c.gameObject.layer));
                    TakeHit(s);
                }
                else
                {
                    audio.PlayOneShot(blockAudio);
                }
            }

        }
        // Carrying an item into this player's flagBase during CTF scores it.
        if (isCarryingItem && mainReference.currentGameType == Main1.GAMETYPE_CTF && c.transform.Equals(flagBase))
        {
            ScoredFlag();
        }
    }

    
    private void TakeHit(Sword hitBy)
    {
        // Records the killer, blackens the sprite and hides the indicator. FixedUpdate then emits
        // particles for half of hitDelay and respawns after all of it.
        ColorPlayer hitByPlayer = hitBy.owner;
        lastKilledByPlayerIndex = hitByPlayer.playerIndex;
        lastHitTime = Time.time;
        playerSprite.renderer.material.color = Color.black;
        nextColorSprite.gameObject.SetActive(false);
        currentState = PlayerState.Hit;
        isHit = true;

        mainReference.PlayerKilledPlayer(lastKilledByPlayerIndex, playerIndex);
        audio.PlayOneShot(gotHitAudio);
        audio.PlayOneShot(gotHit2Audio);
        // A carried item is dropped when its carrier is hit.
        if(isCarryingItem)
        {
            DropCarriedItem();
        }
    }


    private void DropCarriedItem()
    {
        // Only isCarryingItem is cleared; carriedItem still refers to the dropped item.
        if (isCarryingItem)
        {
            carriedItem.Drop();
            isCarryingItem = false;
        }
    }
}
