/*
 * Drives an enemy that wanders between waypoints or random nearby points and chases the nearest
 * object on the player layer. It steers its own Rigidbody while a NavMeshAgent only plans the
 * route. Update rescans on a random timer, picks wander or chase, and runs the matching behaviour
 * to set the agent's destination, speed and acceleration. It also measures real speed to flag when
 * the monster is stuck. FixedUpdate then turns toward the path and sets the body's velocity,
 * adding a jump when stuck. Die shuts down movement, damage and physics, and a coroutine later
 * calls Respawn to restore them at a waypoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MonsterBasic : MonoBehaviour
{
    /// <summary>
    /// Layer index passed to LayerCached both when scanning for prey and when Respawn measures
    /// distances to players.
    /// </summary>
    const int PLAYER_LAYER = 8;
    /// <summary>
    /// STATE_NONE matches neither case in Update, so nothing moves the goal until the first scan
    /// sets wander or chase.
    /// </summary>
    const int STATE_NONE = -1;
    const int STATE_WANDER = 0;
    const int STATE_CHASE = 1;
    /// <summary>
    /// Objects on this layer push a wandering monster's goal away from them in DoWander.
    /// </summary>
    public const int AVOID_LAYER = 10;

    public LayerMask preyLayerMask = 0;
    public Transform target;

    /// <summary>
    /// When non-empty, Start resolves it once through Cached.Get. Its children are used as wander
    /// and respawn points only when wanderWaypoints is empty.
    /// </summary>
    public string wanderWaypointsContainerName = "";
    /// <summary>
    /// SetWander and Respawn read Length directly, so this must be an assigned array, though it may
    /// be empty.
    /// </summary>
    public Transform[] wanderWaypoints = null;
    /// <summary>
    /// When set, prey is searched inside this box and scanRadius and maxChaseHeightDifference are
    /// not used.
    /// </summary>
    public BoxCollider watchZone;
    Rigidbody rb;
    Animator anim;
    NavMeshAgent nav;

    public float minScanInterval = 0.25f;
    public float maxScanInterval = 1.0f;
    public float minWanderInterval = 2.0f;
    public float maxWanderInterval = 12.0f;
    public float wanderRadius = 10.0f;

    /// <summary>
    /// Current goal before the offset is added. SetWander, the avoidance push in DoWander and
    /// DoChase each overwrite it.
    /// </summary>
    public Vector3 targetPosition = Vector3.zero;

    public float scanRadius = 20.0f;

    public float targetOffsetRadius = 3.0f;

    public float wanderSpeed = 20.0f;
    public float wanderAcceleration = 40.0f;

    public float chaseSpeed = 20.0f;
    public float chaseAcceleration = 40.0f;

    public float farChaseSpeed = 40.0f;
    public float farChaseAcceleration = 80.0f;
    public float farChaseDistance = 20.0f;

    /// <summary>
    /// Commanded speed along the flattened heading. DoMovement ramps it toward nav.speed, or toward
    /// zero near the goal.
    /// </summary>
    public float currentSpeed = 0;

    public bool shouldRespawn = true;
    public float respawnInterval = 6;

    public int state = STATE_NONE;
    Transform wanderWaypointsContainer = null;

    /// <summary>
    /// The initial -1 lets the first Update scan at once. A jump resets it to 0, which forces a
    /// rescan on the next frame.
    /// </summary>
    float nextScanTime = -1;
    /// <summary>
    /// SetWander keeps its current goal until this time passes. Setting it to 0 forces a new pick.
    /// </summary>
    float nextWanderTime = -1;

    /// <summary>
    /// Random horizontal offset within targetOffsetRadius, rerolled on each scan. It is added to
    /// wander and chase goals and to the respawn position.
    /// </summary>
    Vector3 targetOffset = Vector3.zero;

    Vector3 lastPosition;
    public float maxChaseHeightDifference = 9;
    public float jumpInterval = 1.0f;
    public float jumpVelocity = 40f;
    
    public Vector3[] pathCorners;
    public float stuckTimeUntilJump = 0.5f;
    bool shouldJump;
    float nextJumpTime;
    float stuckTime;

    public float avoidanceCheckInterval = 0.5f;
    public float nextAvoidanceCheckTime;

    /// <summary>
    /// Speed measured from real displacement each frame. It drives the animator and the stuck
    /// detection.
    /// </summary>
    float actualSpeed;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        nav = GetComponent<NavMeshAgent>();
        // With both updates off, the agent only computes paths. This component moves and rotates
        // the Rigidbody, and Update pulls the agent's simulated position back when they drift
        // apart.
        nav.updatePosition = false;
        nav.updateRotation = false;
    }

    void Start()
    {
        if (wanderWaypointsContainerName != null && wanderWaypointsContainerName != string.Empty)
        {
            wanderWaypointsContainer = Cached.Get(wanderWaypointsContainerName).transform;
        }
        // Seeds the first speed measurement so the first frame does not see a jump from the
        // origin.
        lastPosition = transform.position;
    }

    Transform ScanForPrey()
    {
        Transform prey = null;

        if (watchZone != null)
        {
            prey = LayerCached.NearestTransformInZone(PLAYER_LAYER, watchZone, transform.position);
        }
        else
        {
            prey = LayerCached.NearestTransformOnLayer(PLAYER_LAYER, transform.position, scanRadius, maxChaseHeightDifference);
        }

        return prey;
    }

    void ScanAndUpdateState()
    {
        // Scans run at random gaps between minScanInterval and maxScanInterval (0.25–1 s by
        // default), not every frame.
        if (Time.time > nextScanTime)
        {
            nextScanTime = Time.time + UnityEngine.Random.Range(minScanInterval, maxScanInterval);

            Transform prey = ScanForPrey();

            // Any prey found switches to chase. Finding none falls back to wander, which keeps the
            // current wander goal until nextWanderTime.
            if (prey != null)
            {
                if (prey != null)
                {
                    SetChase(prey);
                }
                else
                {
                    SetWander();
                }
            }
            else
            {
                SetWander();
            }

            // Rerolled together with the scan, so goals shift by up to targetOffsetRadius at each
            // scan.
            Vector2 offset = UnityEngine.Random.insideUnitCircle * targetOffsetRadius;
            targetOffset = new Vector3(offset.x, 0, offset.y);
        }
    }

    void Update()
    {
        ScanAndUpdateState();

        switch (state)
        {
            case STATE_WANDER:
                DoWander();
                break;
            case STATE_CHASE:
                DoChase();   
                break;
        }

        UpdateAnimations();
      
        // Uses actual movement, not the agent's, so blocked movement shows as low speed. When
        // deltaTime is 0 the previous value is kept, avoiding a division by zero.
        actualSpeed = Time.deltaTime > 0 ? Vector3.Distance(lastPosition, transform.position) / Time.deltaTime : actualSpeed;
        // Below 1 unit/s the stuck timer grows, and past stuckTimeUntilJump (0.5 s by default) a
        // jump is requested from DoMovement. Moving again drains the timer, but never below 0.
        if (actualSpeed < 1)
        {
            stuckTime += Time.deltaTime;
            if (stuckTime > stuckTimeUntilJump)
            {
                shouldJump = true;
            }
        }
        else
        {
            stuckTime -= Time.deltaTime;
            stuckTime = Mathf.Max(stuckTime, 0);
        }
        lastPosition = transform.position;

        // Because updatePosition is off, the agent's position is not dragged along with the body.
        // Past 15 units it is snapped back so new paths start from where the monster really is.
        if (Vector3.Distance(nav.nextPosition, transform.position) > 15)
        {
            nav.nextPosition = transform.position;
        }
    }

    void FixedUpdate()
    {
        DoMovement();
    }


    void DoMovement()
    {
        // The agent is disabled by Die, so a dead monster stops steering here.
        if (!nav.isActiveAndEnabled) return;

        // Steers toward the first path corner, or straight at the destination when the agent has
        // no path.
        Vector3 target = nav.hasPath ? nav.path.corners[0] : nav.destination;
        Vector3 direction = (target - rb.position);
        // Only the horizontal direction steers. The body's own vertical velocity is kept further
        // down, so gravity and jumps stay with physics.
        Vector3 normalized = FlattenY(direction).normalized;
        float distance = Vector3.Distance(rb.position, target);

        // A zero heading (goal reached, or straight above or below) would give LookRotation
        // nothing to face, so turning is skipped.
        if (normalized != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(normalized);
            // Turns at most nav.angularSpeed degrees per second toward the heading.
            rotation = Quaternion.RotateTowards(rb.rotation, rotation, nav.angularSpeed * Time.deltaTime);
            rb.MoveRotation(rotation);
        }

        // Speed ramps at twice the agent's acceleration. With acceleration 40 and a 0.02 s step,
        // that is 1.6 per step, toward nav.speed, or toward 0 once within 0.1 units of the goal.
        if (distance > 0.1f)
        {
            currentSpeed = Mathf.MoveTowards(currentSpeed, nav.speed, 2f * nav.acceleration * Time.deltaTime);
        }
        else
        {
            currentSpeed = Mathf.MoveTowards(currentSpeed, 0, 2f * nav.acceleration * Time.deltaTime);
        }


        Vector3 velocity = normalized * currentSpeed;
        velocity.y = rb.velocity.y;

        // A requested jump waits for jumpInterval since the last one. It adds jumpVelocity on top
        // of the current vertical speed.
        if (shouldJump && Time.time > nextJumpTime)
        {
            shouldJump = false;
            velocity.y += jumpVelocity;
            nextJumpTime = Time.time + jumpInterval;
            nextScanTime = 0;
        }

        rb.velocity = velocity;
    }

    void DoWander()
    {
        // Every 0.5–1.5 times avoidanceCheckInterval, the nearest object on AVOID_LAYER found
        // within the given limits moves the goal 20 units directly away from it.
        if (Time.time > nextAvoidanceCheckTime)
        {
            Transform avoid = LayerCached.NearestTransformOnLayer(AVOID_LAYER, transform.position, 25, 100);

            if (avoid != null)
            {
                Vector3 normal = (transform.position - avoid.position).normalized;
                targetPosition = normal * 20 + transform.position;
            }

            nextAvoidanceCheckTime = Time.time + UnityEngine.Random.Range(.5f, 1.5f) * avoidanceCheckInterval;
        }

        // The destination is re-sent every frame, so changes to the offset or goal take effect
        // immediately.
        nav.SetDestination(targetPosition + targetOffset);
        nav.speed = wanderSpeed;

        // Within targetOffsetRadius of the destination, nextWanderTime is zeroed so SetWander
        // picks a new goal right away.
        if (Vector3.Distance(nav.destination, transform.position) < targetOffsetRadius)
        {
            nextWanderTime = 0;
            SetWander();
        }
    }

    void DoChase()
    {
        // Without a target the agent keeps its last destination until the next scan changes state.
        if (target == null) return; 

        // Leads a moving target by half its velocity times the time to reach it at currentSpeed.
        // At 30 units, speed 15 and target velocity 4, that is 2 s and a 4 unit lead. From rest
        // there is no lead.
        targetPosition = target.position + targetOffset;

        float distance = Vector3.Distance(target.position, transform.position);

        // Checking currentSpeed > 0 prevents a division by zero. A target without a Rigidbody gets
        // no lead.
        if (target.GetComponent<Rigidbody>() && currentSpeed > 0)
        {
            float time = distance / currentSpeed;
            targetPosition += target.GetComponent<Rigidbody>().velocity * time * 0.5f;
        }
        

        // Near and far values are re-chosen every frame, and DoMovement's speed ramp reads them.
        // At farChaseDistance (20) or more, the defaults become speed 40 and acceleration 80.
        nav.acceleration = chaseAcceleration;
        nav.speed = chaseSpeed;

        if (distance >= farChaseDistance)
        {
            nav.acceleration = farChaseAcceleration;
            nav.speed = farChaseSpeed;
        }

        nav.SetDestination(targetPosition);
    }

    /// <summary>
    /// Runs on every scan that finds prey, so the chase retargets to the currently nearest prey
    /// each time.
    /// </summary>
    void SetChase(Transform prey)
    {
        state = STATE_CHASE;
        target = prey;

        nav.acceleration = chaseAcceleration;
        nav.speed = chaseSpeed;
    }

    void SetWander()
    {
        // The target is cleared only when entering wander from another state. Repeated calls while
        // wandering keep the chosen waypoint for the distance test below.
        if (state != STATE_WANDER)
        {
            target = null;
        }

        state = STATE_WANDER;

        nav.acceleration = wanderAcceleration;
        nav.speed = wanderSpeed;

        // A new goal is chosen when the wander timer expires, or once the current waypoint target
        // lies within wanderRadius. With the default radius of 10, reaching a waypoint triggers a
        // new pick.
        if (Time.time > nextWanderTime || (target != null && Vector3.Distance(target.position, transform.position) < wanderRadius))
        {
            nextWanderTime = Time.time + UnityEngine.Random.Range(minWanderInterval, maxWanderInterval);

            if (wanderWaypoints.Length > 0)
            {
                // Makes up to twice the waypoint count of random draws, looking for one at least
                // 20 units away (squared distance 400). With 5 waypoints that is 10 draws, and the
                // last draw is kept even if close.
                int counter = wanderWaypoints.Length * 2;

                // do not pick too close waypoints
                do
                {
                    target = wanderWaypoints[UnityEngine.Random.Range(0, wanderWaypoints.Length)];
                    counter--;
                } while (counter > 0 && Vector3.SqrMagnitude(target.position - transform.position) < 400);

                targetPosition = target.position;
            }
            else if (wanderWaypointsContainer != null)
            {
                // Fallback to a random child of the container, with no distance check.
                target = wanderWaypointsContainer.GetChild(UnityEngine.Random.Range(0, wanderWaypointsContainer.childCount));
                targetPosition = target.position;
            }
            else
            {
                // With no waypoints, picks a random point within wanderRadius on the horizontal
                // plane around the monster and clears the target.
                Vector2 circle = UnityEngine.Random.insideUnitCircle * wanderRadius;
                targetPosition = transform.position;
                targetPosition.x += circle.x;
                targetPosition.z += circle.y;
                target = null;
            }

            NavMeshHit hit;
            // Snaps the goal onto the NavMesh within twice wanderRadius. If sampling fails, the
            // raw point is kept.
            if (NavMesh.SamplePosition(targetPosition, out hit, wanderRadius * 2, NavMesh.AllAreas))
            {
                targetPosition = hit.position;
            }
        }
    }


    Vector3 FlattenY(Vector3 v)
    {
        v.y = 0;
        return v;
    }



    void UpdateAnimations()
    {
        // The 0.1 s damping lets the animator's speed ease toward the measured value instead of
        // jumping.
        anim.SetFloat("speed", actualSpeed, 0.1f, Time.deltaTime);
    }

    /// <summary>
    /// Undoes Die: places the monster at a spawn point, re-enables the components Die turned off,
    /// and restores Damageable to full life.
    /// </summary>
    public void Respawn()
    {
        Debug.Log("Respawned: " + gameObject.name);

        if (wanderWaypoints.Length > 0)
        {
            // Picks the waypoint whose most distant player is farthest away, comparing squared
            // distances. With players at 10 and 30 from A, and 25 from B, A wins with 900. With no
            // players every score stays 0, so a random waypoint is used.
            float max = 0;
            Transform longest = null;
            HashSet<GameObject> player_set = LayerCached.GetLayerSet(PLAYER_LAYER);

            foreach (Transform waypoint in wanderWaypoints)
            {
                Vector3 point = waypoint.position;

                float farthest = 0;
                foreach (GameObject obj in player_set)
                {
                    Vector3 a = obj.transform.position;
                    float distance = Vector3.SqrMagnitude(a - point);
                    if (distance > farthest)
                    {
                        farthest = distance;
                    }
                }

                if (farthest > max)
                {
                    longest = waypoint;
                    max = farthest;
                }
            }

            if (longest == null)
            {
                longest = wanderWaypoints[UnityEngine.Random.Range(0, wanderWaypoints.Length)];
            }

            // The targetOffset from the last scan doubles as a spawn offset.
            transform.position = longest.position + targetOffset;
        }
        else
        {
            transform.position = wanderWaypointsContainer.GetChild(UnityEngine.Random.Range(0, wanderWaypointsContainer.childCount)).position + targetOffset;
        }

        NavMeshHit hit;
        // Snaps onto the NavMesh within 10 units so the re-enabled agent starts on it.
        if (NavMesh.SamplePosition(transform.position, out hit, 10, NavMesh.AllAreas))
        {
            transform.position = hit.position;
        }

        anim.SetBool("dead", false);

        if (GetComponent<NavMeshAgent>() != null)
        {
            GetComponent<NavMeshAgent>().enabled = true;
        }

        // Re-enables this component itself, which Die disabled.
        if (GetComponent<MonsterBasic>() != null)
        {
            GetComponent<MonsterBasic>().enabled = true;
        }

        if (GetComponent<ContactDamager>() != null)
        {
            GetComponent<ContactDamager>().enabled = true;
        }

        if (GetComponent<ContactDamagerTrigger>() != null)
        {
            GetComponent<ContactDamagerTrigger>().enabled = true;
        }

        if (GetComponent<Rigidbody>() != null)
        {
            Rigidbody rigidbody = GetComponent<Rigidbody>();
            rigidbody.isKinematic = false;
            // A Collider must exist whenever a Rigidbody does, because it is fetched without a
            // check.
            GetComponent<Collider>().enabled = true;
        }

        // A Damageable must be present. Its life is reset to maxLife and damage is allowed again.
        Damageable damageable = GetComponent<Damageable>();
        damageable.life = damageable.maxLife;
        damageable.canBeDamaged = true;
        damageable.enabled = true;
    }

    public void Die()
    {
        Debug.Log("Died: " + gameObject.name);

        anim.SetBool("dead", true);

        if (GetComponent<NavMeshAgent>() != null)
        {
            GetComponent<NavMeshAgent>().enabled = false;
        }

        if (GetComponent<MonsterBasic>() != null)
        {
            // Disabling this behaviour stops Update and FixedUpdate but not coroutines, so the
            // respawn coroutine started below still runs.
            GetComponent<MonsterBasic>().enabled = false;
        }

        if (GetComponent<ContactDamager>() != null)
        {
            GetComponent<ContactDamager>().enabled = false;
        }

        if (GetComponent<ContactDamagerTrigger>() != null)
        {
            GetComponent<ContactDamagerTrigger>().enabled = false;
        }
    
        if (GetComponent<Rigidbody>() != null)
        {
            Rigidbody rigidbody = GetComponent<Rigidbody>();
            // A kinematic body with a disabled collider stays where it fell and is no longer
            // touched by physics.
            rigidbody.isKinematic = true;
            GetComponent<Collider>().enabled = false;
        }

        if (shouldRespawn)
        {
            StartCoroutine(RespawnCoroutine());
        }
    }

    IEnumerator RespawnCoroutine()
    {
        yield return new WaitForSeconds(respawnInterval);

        Respawn();
    }
}
