/*
 * Moves the player's Rigidbody from axis input with eased speed and jumps when grounded. It turns
 * the player toward the mouse on its ground plane, or in dreamMode toward the movement direction.
 * FixedUpdate handles all physics from fresh input, while Update only feeds the animator the
 * movement split into forward and strafe parts. Die runs a coroutine that freezes the body and
 * fades an image in. It then moves the player to lastRespawnPoint, restores Damageable, fades out,
 * and only afterwards allows damage again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    Damageable damageable;

    public float maxSpeed = 10;
    public float jumpSpeed = 10;
    public LayerMask groundLayerMask;
    public bool grounded = true;
    public float minJumpInterval = 0.5f;

    Vector2 movement = Vector2.zero;

    public bool dead;
    public PlayerRespawnPoint lastRespawnPoint;
    public Image fader;

    private Animator anim;
    private Rigidbody rb;
    private float currentSpeed = 0;

    private bool jumpQueued;
    private float nextJumpTime;
    public bool dreamMode;

    void Awake()
    {
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        damageable = GetComponent<Damageable>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        UpdateAnimations();
    }

    void FixedUpdate()
    {
        // Input is ignored while dead or kinematic.
        if (rb.isKinematic || dead) return;

        // Casts from 0.5 above the pivot down 0.75 units, so ground within 0.25 below the pivot
        // counts as grounded.
        grounded = Physics.Raycast(rb.position + Vector3.up * 0.5f, Vector3.down, 0.5f * 1.5f, groundLayerMask);
        movement = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        // Normalizing stops diagonals from being faster, and also turns any partial analog tilt
        // into full-length input.
        movement = movement.normalized;
        // Holding Jump while grounded repeats the jump once every minJumpInterval.
        jumpQueued = grounded && Input.GetButton("Jump") && Time.time > nextJumpTime;

        Vector3 velocity = rb.velocity;
        Quaternion rotation = rb.rotation;

        if (!dreamMode)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Intersects the mouse ray with the horizontal plane at the player's height. A ray
            // from height 20 with a vertical direction of -0.5 reaches a player at height 0 after
            // 40 units.
            float distance = (transform.position.y - ray.origin.y) / ray.direction.y;
            Vector3 target = ray.direction * distance + ray.origin;

            rotation = Quaternion.LookRotation((target - transform.position).normalized);
            // Slerps by 5·deltaTime each step, 0.1 at a 0.02 s step, giving an eased turn rather
            // than a fixed rate.
            rotation = Quaternion.Slerp(rb.rotation, rotation, (5) * Time.deltaTime);
            rb.MoveRotation(rotation);
        }
        else
        {
            if (movement != Vector2.zero)
            {
                Vector3 direction = Vector3.zero;
                direction.x = movement.x;
                direction.z = movement.y;

                rotation = Quaternion.LookRotation(direction);
                rotation = Quaternion.Slerp(rb.rotation, rotation, (5) * Time.deltaTime);
                rb.MoveRotation(rotation);
            }
        }

        if (movement.sqrMagnitude > 0.01f)
        {
            // Lerps toward maxSpeed or 0. From rest with maxSpeed 10 and 0.02 s steps, the first
            // step reaches 1.
            currentSpeed = Mathf.Lerp(currentSpeed, maxSpeed, 5 * Time.deltaTime);
        }
        else
        {
            currentSpeed = Mathf.Lerp(currentSpeed, 0, 5 * Time.deltaTime);
        }

        Vector3 newVelocity = (new Vector3(movement.x, 0, movement.y)) * currentSpeed;
        // Only horizontal velocity is replaced, so the vertical component keeps gravity and adds
        // the jump.
        velocity.x = newVelocity.x;
        velocity.z = newVelocity.z;

        if (jumpQueued)
        {
            jumpQueued = false;
            nextJumpTime = Time.time + minJumpInterval;
            velocity.y += jumpSpeed;
        }

        rb.velocity = velocity;
    }

    void UpdateAnimations()
    {
        Vector3 forward = transform.rotation * Vector3.forward;
        Vector3 right = transform.rotation * Vector3.right;
        Vector3 dir = new Vector3(movement.x, 0, movement.y);

        // Projects world-space input onto the facing. Moving right while facing world forward
        // gives forward 0 and strafe 1.
        float forwardMovement = Vector3.Dot(forward, dir);
        float strafingMovement = Vector3.Dot(right, dir);

        anim.SetFloat("forward", forwardMovement * currentSpeed, 0.05f, Time.deltaTime);
        anim.SetFloat("strafe", strafingMovement * currentSpeed, 0.05f, Time.deltaTime);
        anim.SetBool("grounded", grounded);
    }

    public void Die()
    {
        // Makes repeat calls during the death sequence do nothing.
        if (dead) return;
        dead = true;
        StartCoroutine(DieCoroutine());
    }

    IEnumerator DieCoroutine()
    {
        DoDeath();

        if (fader != null)
        {
            fader.gameObject.SetActive(true);
            // Alpha is set to 0 instantly and then faded to 1 over one second. The 1.1 s wait that
            // follows covers the fade.
            fader.CrossFadeAlpha(0, 0, false);
            fader.CrossFadeAlpha(1, 1, false);
        }

        yield return new WaitForSeconds(1.1f);

        if (lastRespawnPoint != null)
        {
            transform.position = lastRespawnPoint.transform.position;
        }

        damageable.life = damageable.maxLife;
        damageable.enabled = true;
        // Damage stays off through the 2 s fade-out and the waits around it, about 6 s in all, and
        // is re-enabled only at the end.
        damageable.canBeDamaged = false;
        rb.isKinematic = false;
        anim.SetBool("dead", false);
        dead = false;

        yield return new WaitForSeconds(2);

        if (fader != null)
        {
            fader.CrossFadeAlpha(0, 2, false);
        }

        yield return new WaitForSeconds(4);

        if (fader != null)
        {
            fader.gameObject.SetActive(false);
        }

        damageable.canBeDamaged = true;
    }

    public void DoDeath()
    {
        anim.SetBool("dead", true);
        rb.isKinematic = true;
        damageable.enabled = false;
    }
}
