/*
 * Moves one player from that player's own input each frame. Horizontal motion shifts the transform
 * directly, while jumps set the Rigidbody2D velocity and gravity carries the fall. Update works
 * out the speed, handles jump press and release, moves and flips the sprite, then calls
 * StairsUpdate, which freezes X and lets the player climb while on stairs. Ground collisions end a
 * jump and clear the vertical-jump state. Stairs sets OnStairs and isJumping from outside this
 * class. UnstoppableJump is raised on jump press and lowered on release, and it keeps a fresh jump
 * from grabbing stairs.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private P player;

    public Rigidbody2D rb2d;
    private Animator anim;
    private Vector2 velocity;
    private SpriteRenderer render;

    public float Speed;
    public float JumpForce;
    public bool isJumping;
    float speedX;
    bool VerticalJumpRoutine;
    float moveInJumpDirection;
    public bool OnStairs;
    bool climbing;
    bool grounded;
    public bool isInMinigame;

    public bool UnstoppableJump;

    [Header("Design")]
    [Range(0, 90)]
    public float JumpAngle;
    [Range(0, 1)]
    public float VerticalJumpFactor;
    public float HspeedOnStair;
    public float ClimbingSpeed;
    public bool InfiniteJumps;

    /// <summary>
    /// Converts the inspector angle for Mathf.Cos and Mathf.Sin; 45 degrees gives about 0.785
    /// radians.
    /// </summary>
    public float JumpAngleRad { get { return JumpAngle * Mathf.Deg2Rad; } }

    public PlayerAudioController pac;

        
    void Start()
    {
        rb2d = transform.GetComponent<Rigidbody2D>();
        anim = transform.GetComponent<Animator>();
        render = transform.GetComponent<SpriteRenderer>();

        pac = transform.GetComponent<PlayerAudioController>();


        moveInJumpDirection = 0;
        // player picks the input names: P.one reads "Horizontal1", "Jump1" and so on, and P.two
        // reads the names ending in 2.
        player = GetComponent<PlayerSelector>().Player;
        climbing = false;
    }

    private void StairsUpdate()
    {
        if( OnStairs )
        {
            if (!isJumping)
            {
                // Freezing X stops physics from moving the body sideways while on stairs; the
                // transform is still moved directly by Update and the climb below.
                rb2d.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
                float inputV = Input.GetAxisRaw("Vertical" + ((int)player + 1));
                if (Mathf.Abs(inputV) > 0.5f)
                {
                    if (!climbing) { climbing = true; }

                    // Climbing up is always allowed; climbing down works only while not touching
                    // Ground.
                    if (Mathf.Sign(inputV) > 0 || (Mathf.Sign(inputV) < 0 && !grounded))
                    {
                        transform.position += new Vector3(0, inputV * ClimbingSpeed * Time.deltaTime);
                    }
                }
                else { climbing = false; }
            }
            else
            {
                rb2d.constraints = RigidbodyConstraints2D.FreezeRotation;
            }
        }
        else { rb2d.constraints = RigidbodyConstraints2D.FreezeRotation; }
    }


    void Update()
    {
        if (VerticalJumpRoutine)
        {            
            speedX = Input.GetAxisRaw("Horizontal" + ((int)player + 1)) * Speed;
            // During a vertical jump this latches the sign of the last nonzero horizontal input;
            // landing resets it to 0.
            if (Input.GetAxisRaw("Horizontal" + ((int)player + 1)) != 0) { moveInJumpDirection = Mathf.Sign(Input.GetAxisRaw("Horizontal" + ((int)player + 1))); }
            speedX = moveInJumpDirection * Mathf.Abs(Input.GetAxisRaw("Horizontal" + ((int)player + 1)) * Speed);
        }
        else
        {
            if(OnStairs)
                speedX = Input.GetAxisRaw("Horizontal" + ((int)player + 1)) * HspeedOnStair;
            else
                speedX = Input.GetAxisRaw("Horizontal" + ((int)player + 1)) * Speed;
        }
            

        if (Input.GetButtonDown("Jump" + ((int)player + 1)) && !isJumping)
        {
            pac.PlayAudioFromList(pac.JumpClips, 1.2f);
            UnstoppableJump = true;
            // Example: JumpAngle 60 gives (0.5, 0.866) * JumpForce, with x negated when the sprite
            // faces left.
            Vector2 jumpVector = new Vector2(Mathf.Cos(JumpAngleRad), Mathf.Sin(JumpAngleRad)) * JumpForce;
            jumpVector = render.flipX ? new Vector2(-jumpVector.x, jumpVector.y) : jumpVector;

            // Standing still jumps straight up at JumpForce * VerticalJumpFactor; moving keeps the
            // current x velocity, drops y, and adds the angled vector.
            if (Mathf.Abs(speedX) < 0.1f)
            {
                rb2d.velocity = new Vector2(0, JumpForce * VerticalJumpFactor);
                VerticalJumpRoutine = true;
            }
            else
            {                
                rb2d.velocity = new Vector2(rb2d.velocity.x, 0) + jumpVector;
            }

            
            // With InfiniteJumps on, isJumping never turns true, so jump can be pressed again in
            // midair.
            if(!InfiniteJumps)
                isJumping = true;
        }

        if (Input.GetButtonUp("Jump" + ((int)player + 1)))
        {
            UnstoppableJump = false;
        }

        // The whole condition holds exactly when OnStairs is false; on stairs the horizontal speed
        // is recomputed with HspeedOnStair.
        if ((!isJumping || !OnStairs || !Input.GetButton("Jump" + ((int)player + 1))) && !OnStairs)
        {
            transform.position += new Vector3(speedX, rb2d.velocity.y) * Time.deltaTime;
        }
        else
        {
            speedX = Input.GetAxisRaw("Horizontal" + ((int)player + 1)) * HspeedOnStair;
            Debug.Log(HspeedOnStair);
            transform.position += new Vector3(speedX, rb2d.velocity.y) * Time.deltaTime;
        }

        if (Input.GetAxisRaw("Horizontal" + ((int)player + 1)) > 0.1f)
        {
            render.flipX = false;
        }
        else if (Input.GetAxisRaw("Horizontal" + ((int)player + 1)) < -0.1f)
        {
            render.flipX = true;
        }

        anim.SetBool("IsWalking", speedX != 0 ? true : false);

        StairsUpdate();
    }


    void OnCollisionEnter2D(Collision2D collision)
    {
        // Only Ground contacts end a jump, and grounded only becomes true here; the landing clip
        // is skipped if the audio source is already playing.
        if (InfiniteJumps == false &&  collision.transform.tag == "Ground")
        {
            if(!pac.AudioSource.isPlaying)pac.PlayAudioFromList(pac.LandClips, 1.2f);
            isJumping = false;
            VerticalJumpRoutine = false;
            moveInJumpDirection = 0;
            grounded = true;
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.transform.tag == "Ground")
        {
            grounded = false;
        }
    }
}
