/*
 * Moves the player with a rigidbody, mapping joystick input onto the camera's ground-plane axes,
 * and tracks whether the player stands on ground. Each physics step, ControlPlayer updates
 * grounded and adds force only while grounded. PlayerStatus then uses that value to time airborne
 * stretches and triggers game over once after 1.5 seconds in the air. activateOppositeControls,
 * set from outside, reverses the movement direction.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public bool activateOppositeControls;

    public LayerMask whatIsGround; // Layer mask which objects are ground to the player
    /// <summary>
    /// Radius of the CheckSphere at GroundCheck; any collider on the whatIsGround layers inside it
    /// counts as ground.
    /// </summary>
    public float groundRadius = 0.2f; // If overlap sphere which pixels are overlaped by a circle

    public float speed; // Speed that the player run or fly
    /// <summary>
    /// Rewritten every FixedUpdate and read by other scripts.
    /// </summary>
    public bool grounded; // If player is touching ground or not

    public AudioClip sound;

    private UIJoystickController joystickController;
    private Transform groundCheck; // Player's position for overlap sphere circle
    private Animator anim; // Player's animations control
    private Rigidbody playerRigidbody; // Player's rigidbody / physics

    private float elapsedTime; // Time that player is flapping (passing a trigger that turns player into flapping)

    private bool gameOver = false; // If game over state was acivated or not by flapping for too long

    private Vector3 forward, right;

    void Awake()
    {
        // Track player's position and animation object
        groundCheck = GameObject.Find("GroundCheck").transform;
        // GroundCheck and Joystick are found by name across the scene, so both must exist, active
        // and with those exact names, when this Awake runs.
        anim = GetComponentInChildren<Animator>();
        joystickController = GameObject.Find("Joystick").GetComponent<UIJoystickController>();
    }

    void Start()
    {
        playerRigidbody = GetComponent<Rigidbody>();

        // Camera forward is flattened onto the ground and normalized, and right is that vector
        // turned 90° about Y. A camera looking along (1,-1,1) gives forward (0.71,0,0.71) and
        // right (0.71,0,-0.71). These are computed once, so later camera rotation does not change
        // the mapping.
        forward = Camera.main.transform.forward;
        forward.y = 0;
        forward.Normalize();
        right = Quaternion.Euler(new Vector3(0, 90, 0)) * forward;
    }

    void FixedUpdate()
    {
        // Passing -1 flips the heading, so the same input moves the player the opposite way.
        if (!activateOppositeControls)
        {
            ControlPlayer(1);
        }
        else if (activateOppositeControls)
        {
            ControlPlayer(-1);
        }
    
        // Must run after ControlPlayer, because it reads the grounded value that call has just
        // updated.
        PlayerStatus();
    }

    // If not flapping, enable controls to allow player to run towards right direction
    void ControlPlayer(int facingDirection)
    {
        // Track ground and touch ground
        grounded = Physics.CheckSphere(groundCheck.position, groundRadius, whatIsGround);

        // Animator
        if (grounded)
        {
            // Input force is applied only on grounded steps. Rotation is frozen while grounded and
            // freed in the air, so the body can tumble.
            Vector3 rightMovement = right * joystickController.joystickInput.x;
            Vector3 upMovement = forward * joystickController.joystickInput.y;
            // forward and right are perpendicular unit vectors, so the heading's length equals the
            // input's: input (0.6, 0.8) gives length 1.
            Vector3 heading = (rightMovement + upMovement) * facingDirection;
            Vector3 vel = new Vector3(joystickController.joystickInput.x, 0, joystickController.joystickInput.y);

            // Below 0.01 the stick counts as released: the running sound stops and the speed
            // parameter goes to 0.
            if (vel.magnitude >= 0.01f)
            {
                // Play running sound
                if (grounded)
                {
                    AudioManager.instance.PlayRunning(vel.magnitude);
                }

                //Change speed direction so character faces to dir desired
                transform.forward = heading;

                // Half speed for small joystick input, otherwise speed scaled by heading
                if (vel.magnitude < 0.5f)
                {
                    // The force is relative because transform.forward was just set to the heading.
                    // Input (0.3, 0.2), length 0.36, gets a fixed half-speed push. Input (0.6,
                    // 0.8) falls to the other branch and gets full speed, since the push scales
                    // with heading length.
                    playerRigidbody.AddRelativeForce(Vector3.forward * speed * 0.5f);
                    anim.SetFloat("speed", 0.3f);
                }
                else
                {
                    //Move player in the dir desired
                    playerRigidbody.AddRelativeForce(Vector3.forward * heading.magnitude * speed);
                    anim.SetFloat("speed", heading.magnitude);
                }
            }
            else
            {
                AudioManager.instance.StopRunning();

                anim.SetFloat("speed", 0);
            }

            // Restrict rotation
            playerRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        }
        else
        {
            //Unrestrict rotation and movement
            playerRigidbody.constraints = RigidbodyConstraints.None;
        }
    }

    // Player's state control when flapping or not & play with lose sound
    void PlayerStatus()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so this counts real
        // airborne time.
        if (!grounded)
        { // If flapping (not touching floor) then closed triggers and fire up the game over timer
            elapsedTime += Time.deltaTime;
            // gameOver makes game over fire only once per airborne stretch.
            if (elapsedTime >= 1.5f && !gameOver)
            { // If flapping for too long, activates game over and activates timeout background music
                GameManager.instance.GameOverPanel("OH NO!");
                AudioManager.instance.PlaySingle(sound, true);
                AudioManager.instance.StopAllMusic();
                AudioManager.instance.StopRunning();
                gameOver = true;
            }
            // Any airborne stretch of 0.02 s or more switches to the flapping animation and zeroes
            // the speed parameter.
            if (elapsedTime >= 0.02)
            { // If flapping start it's animation
                anim.SetBool("flapping", true);
                anim.SetFloat("speed", 0);
            }

            AudioManager.instance.StopRunning();
        }
        else if (grounded)
        { // If grounded, restart flapping timer and stop animation
            // Landing resets the timer and the game-over flag, so a later fall can trigger game
            // over again.
            elapsedTime = 0;
            gameOver = false;
            anim.SetBool("flapping", false);
        }
    }
}
