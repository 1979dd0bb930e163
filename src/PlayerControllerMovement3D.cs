/*
 * Runs one movement frame for a 3D character by calling the base class steps in a fixed order:
 * ground check and grace timer, extra-jump and step-offset refresh, camera-relative input,
 * rotation, crouch, horizontal move, jump, gravity, then the optional Z lock and state update.
 */
using UnityEngine;

public class PlayerControllerMovement3D : PlayerControllerMovementBase
{
    [SerializeField]
    private bool freezeZ;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();

        if (freezeZ)
        {
            frozenZ = transform.position.z;
        }
    } 
    
    // Update is called once per frame
    protected void Update()
    {
        isGrounded = IsGrounded();
        // The grace timer drains every frame and is refilled while grounded, so InitialJump still
        // accepts a jump for up to 0.05 s after walking off a ledge.
        isGroundedCounter -= Time.deltaTime;
        if (isGrounded)
        {
            isGroundedCounter = isGroundedCounterMax;
        }

        UpdateExtraJumps();
        UpdateStepOffset();

        // Gravity keeps adding to the downward speed while standing, so this cap keeps it from
        // growing without bound.
        if (isGrounded && playerVelocity.y < -9f)
        {
            playerVelocity.y = -9f;
        }

        Vector3 unchangedMove = Vector3.zero;
        if (inputEnabled)
        {
            unchangedMove = new Vector3(Input.GetAxisRaw("Horizontal"), 0f, Input.GetAxisRaw("Vertical"));
        }

        Vector3 move = SetMoveRelativeToCamera(unchangedMove);

        UpdateRotation(move);
        Crouch();
        Move(move);
        Jump();
        UpdateGravity();
        // This runs after both controller moves, so any Z drift they caused is snapped back; when
        // unlocked, frozenZ just follows the current Z.
        ConstrainZ();
        UpdateMoveState();
    }

    protected void ConstrainZ()
    {
        if (freezeZ)
        {
            if (transform.position.z != frozenZ)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, frozenZ);
            }
        }
        else
        {
            frozenZ = transform.position.z;
        }
    }
}
