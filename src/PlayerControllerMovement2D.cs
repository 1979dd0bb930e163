using UnityEngine;

public class PlayerControllerMovement2D : PlayerControllerMovementBase
{
    [SerializeField]
    protected bool phaseUpThroughPlat;   //used for allowing jumping through platforms 

    protected bool isTurning;
    protected float targetAngle;

    protected override void Start()
    {
        base.Start();

        isTurning = true;
        // Atan2(1, 0) is 90 degrees, so the player starts facing +x.
        targetAngle = targetAngle = Mathf.Atan2(1, 0) * Mathf.Rad2Deg;
        //constrain z axis position
        frozenZ = transform.position.z;
    }

    protected virtual void Update()
    {
        //Jump
        isGrounded = IsGrounded();
        // Coyote timer: counts down after leaving the ground and is refilled while grounded.
        isGroundedCounter -= Time.deltaTime;
        if (isGrounded)
        {
            isGroundedCounter = isGroundedCounterMax;
        }

        UpdateExtraJumps();
        UpdateStepOffset();

        //stop him from drifting off by setting him back to a standard value when he is grounded
        if (isGrounded && (playerVelocity.y < -9f))
        {
            playerVelocity.y = -9f;
        }

        //Prevent the character from moving when an input is disabled
        Vector3 move = Vector3.zero;
        // With input disabled, the move vector stays zero while gravity and jumping still run.
        if (inputEnabled) move = new Vector3(Input.GetAxisRaw("Horizontal"), 0, 0);

        Vector3 cameraRelativeMove = SetMoveRelativeToCamera(move);

        UpdateRotation(cameraRelativeMove);

        Crouch();
        Move(cameraRelativeMove);
        Jump();
        //when he phases up through a platform we don't want to be able to collide with it for a little bit
        //so we turn off collision with the player mask with the platform mask
        if (phaseUpThroughPlat) UpdateCollision();
        UpdateGravity();

        // Runs after all movement so the z position is fixed last.
        ConstrainZ();
        UpdateMoveState();
    }

    protected override void UpdateRotation(Vector3 move)
    {
        //should orient the transform the same way as the model, not the controller
        if (move.magnitude > 0.4f)
        {
            if (move.x > 0.1f)
            {
                if (facingRight == false)
                {
                    facingRight = true;

                    //for 2d assets only flip the scale and set the player's rotation back to forward
                    if (is2dAsset)
                    {
                        transform.eulerAngles = new Vector3(0, 0, 0);
                    }
                }
            }
            else if (move.x < 0.1f)
            {
                if (facingRight == true)
                {
                    facingRight = false;
                    
                    //for 2d assets only flip the scale and set the player's rotation back to forward
                    if (is2dAsset)
                    {
                        transform.eulerAngles = new Vector3(0, 180, 0);
                    }
                }
            }

            if (!is2dAsset)
            {
                // Atan2(x, 0) gives 90 for positive x and -90 for negative x.
                targetAngle = Mathf.Atan2(move.x, 0) * Mathf.Rad2Deg;
                if (transform.rotation != Quaternion.Euler(0, targetAngle, 0))
                {
                    isTurning = true;
                }
                else
                {
                    isTurning = false;
                }
            }

            isMoving = true;
        }
        else
        {
            // In the air the player counts as moving even with no input.
            if (isGrounded)
            {
                isMoving = false;
            }
            else
            {
                isMoving = true;
            }
        }
        if (isTurning)
        {

            //smooth between rotations
            float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime);
            transform.rotation = Quaternion.Euler(0f, angle, 0f);
        }
    }

    //used for jumping through platforms
    //if you attempt to jump through a platform the character controller detects the collision
    //which disables the jump and just allows the character to fall back down
    //the player layer will no longer collide with the platform asset properly if it is move upwards
    //after jumping a few frames
    protected void UpdateCollision()
    {
        // Skipped when either layer is missing from the project.
        if (LayerMask.NameToLayer("Player") != -1 && LayerMask.NameToLayer("Platform") != -1)
        {
            if (playerVelocity.y > 0)
            {
                // Collision is ignored while rising and restored once falling; overlap recovery
                // stays off after the first rise.
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Platform"), true);
                controller.enableOverlapRecovery = false;
            }
            else
            {
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Platform"), false);
            }
        }
    }

    protected void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Platform")
        {
            // Touching a platform trigger turns off the controller's collision detection until
            // the player leaves it.
            controller.detectCollisions = false;
        }
        Debug.Log("Hi");
    }

    protected void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Platform")
        {
            controller.detectCollisions = true;
        }
    }

    //used for ensuring player stays on 2d plane
    protected void ConstrainZ()
    {
        // Keeps the player on the 2D plane.
        if (transform.position.z != frozenZ)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, frozenZ);
        }
    }
}
