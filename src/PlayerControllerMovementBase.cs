/*
 * Provides the shared movement logic for a player driven by a Unity CharacterController; a
 * subclass calls these steps from its own per-frame update, and all of them read and write the
 * protected state fields declared here. Ground detection casts nine short downward rays, and
 * horizontal input is rotated by the camera's yaw. Jumping combines a short press buffer, a
 * grounded grace timer, a cooldown, optional hold-to-extend and a pool of extra air jumps. Gravity
 * accumulates into playerVelocity, which is applied in one move per call. UpdateMoveState turns
 * the resulting flags into an EPlayerState that GetMoveState exposes.
 */
using UnityEngine;

public abstract class PlayerControllerMovementBase : MonoBehaviour
{
  protected CharacterController controller;
  [SerializeField]
  protected float basePlayerSpeed = 2.0f;
  [SerializeField]
  protected float gravityScale = 1.0f;
  [SerializeField]
  protected float jumpHeight = 1.0f;
  [SerializeField]
  protected float airSpeedRatio = .75f;

  [SerializeField]
  protected float crouchSpeedRatio = .75f;

  [SerializeField]
  protected LayerMask groundedLayers;

  [SerializeField]
  protected Transform cam;

  [SerializeField]
  protected float maxJumpHoldTime = 0.2f;

  [SerializeField]
  protected float terminalVelocity = 10000f;

  [SerializeField]
  protected bool is2dAsset;

  [SerializeField]
  protected bool holdJump;

  [SerializeField]
  protected int extraJumps;

  /// <summary>
  /// Only the y component is changed in this class: horizontal motion goes straight through Move,
  /// and UpdateGravity applies the whole vector.
  /// </summary>
  protected Vector3 playerVelocity;

  public bool InputEnabled
  {
    get { return inputEnabled; }
    set { inputEnabled = value; }
  }

  public bool JumpEnabled
  {
    get { return jumpEnabled; }
    set { jumpEnabled = value; }
  }

  protected bool inputEnabled;
  protected bool jumpEnabled;
  protected bool isGrounded;
  protected bool isMoving;
  protected bool facingRight;
  protected bool crouchPressed;
  protected bool isCrouched;
  protected bool sprintPressed;
  protected float gravityValue;
  protected float currentPlayerSpeed;
  protected float turnSmoothTime;
  protected float turnSmoothVelocity;
  protected float originalStepOffset;
  protected bool isJumping;
  protected float jumpRate;

  protected float nextJumpTime;

  protected int extraJumpsLeft;

  /// <summary>
  /// Seconds left during which holding jump keeps resetting the upward speed.
  /// </summary>
  protected float jumpHoldTimeCounter;

  /// <summary>
  /// Jump-press buffer: it is set to jumpPressedCounterMax on press and drained in every Jump call,
  /// so a press stays valid for 0.05 s.
  /// </summary>
  protected float jumpPressedCounter;

  protected float jumpPressedCounterMax;

  /// <summary>
  /// Grounded grace timer that InitialJump checks instead of isGrounded; it is drained and refilled
  /// by the subclass update.
  /// </summary>
  protected float isGroundedCounter;

  protected float isGroundedCounterMax;

  protected EPlayerState moveState;

  protected float frozenZ;

  protected bool isInAbilityA;

  protected bool isInAbilityD;

  // Start is called before the first frame update
  protected virtual void Start()
  {
    // The CharacterController must be on the same object, or reading stepOffset below fails.
    controller = gameObject.GetComponent<CharacterController>();
    // gravityValue is negative; a gravityScale of 1 gives -9.81.
    gravityValue = gravityScale * -9.81f;
    moveState = EPlayerState.Default;

    inputEnabled = true;
    jumpEnabled = true;
    isMoving = false;
    isGrounded = false;
    crouchPressed = false;
    sprintPressed = false;
    isCrouched = false;
    facingRight = true;
    playerVelocity = Vector3.zero;
    currentPlayerSpeed = basePlayerSpeed;
    turnSmoothTime = .05f;
    // With a rate of 8, each jump blocks the next one for 1/8 = 0.125 s.
    jumpRate = 8f;
    nextJumpTime = 0f;
    extraJumpsLeft = extraJumps;
    // The original step offset is cached so that UpdateStepOffset can restore it after it has been
    // zeroed in the air.
    originalStepOffset = controller.stepOffset;
    jumpHoldTimeCounter = maxJumpHoldTime;
    isJumping = false;
    jumpPressedCounter = 0;
    jumpPressedCounterMax = 0.05f;
    isGroundedCounter = 0;
    isGroundedCounterMax = 0.05f;
    isInAbilityA = false;
    isInAbilityD = false;
  }

  protected virtual bool IsGrounded()
  {
    // Each ray runs from the bounds' centre height for half the height plus skin width plus 0.01,
    // so it reaches just below the bottom of the bounds.
    float rayCastLength = 0.01f + controller.skinWidth;
    // Rising is never treated as grounded, so the first frames of a jump don't refill the grace
    // timer or the extra jumps.
    if (playerVelocity.y > 0)
    {
      return false;
    }

    // There are nine ray origins: the centre, the four edge midpoints and the four corners of the
    // bounds' horizontal footprint, all at centre height.
    bool[] isGroundedArray = new bool[9];

    // If groundedLayers differs from the mask returned for "Nothing", only those layers count as
    // ground; otherwise the rays use the default layer mask.
    if (groundedLayers != LayerMask.GetMask("Nothing"))
    {
      isGroundedArray[0] = Physics.Raycast(controller.bounds.center, Vector3.down, controller.bounds.extents.y + rayCastLength, groundedLayers);

      isGroundedArray[1] = Physics.Raycast(
          controller.bounds.center + new Vector3(controller.bounds.extents.x, 0f, 0f),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength,
          groundedLayers);

      isGroundedArray[2] = Physics.Raycast(
        controller.bounds.center - new Vector3(controller.bounds.extents.x, 0f, 0f),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength,
          groundedLayers);

      isGroundedArray[3] = Physics.Raycast(
          controller.bounds.center + new Vector3(0f, 0f, controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength,
          groundedLayers);

      isGroundedArray[4] = Physics.Raycast(
        controller.bounds.center - new Vector3(0f, 0f, controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength,
          groundedLayers);

      isGroundedArray[5] = Physics.Raycast(
          controller.bounds.center + new Vector3(controller.bounds.extents.x, 0f, controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength,
          groundedLayers);

      isGroundedArray[6] = Physics.Raycast(
          controller.bounds.center + new Vector3(controller.bounds.extents.x, 0f, -1 * controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength,
          groundedLayers);

      isGroundedArray[7] = Physics.Raycast(
          controller.bounds.center + new Vector3(-1 * controller.bounds.extents.x, 0f, controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength,
          groundedLayers);

      isGroundedArray[8] = Physics.Raycast(
          controller.bounds.center + new Vector3(-1 * controller.bounds.extents.x, 0f, -1 * controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength,
          groundedLayers);
    }
    else
    {
      isGroundedArray[0] = Physics.Raycast(controller.bounds.center, Vector3.down, controller.bounds.extents.y + rayCastLength);

      isGroundedArray[1] = Physics.Raycast(
          controller.bounds.center + new Vector3(controller.bounds.extents.x, 0f, 0f),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength);

      isGroundedArray[2] = Physics.Raycast(
        controller.bounds.center - new Vector3(controller.bounds.extents.x, 0f, 0f),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength);

      isGroundedArray[3] = Physics.Raycast(
          controller.bounds.center + new Vector3(0f, 0f, controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength);

      isGroundedArray[4] = Physics.Raycast(
        controller.bounds.center - new Vector3(0f, 0f, controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength);

      isGroundedArray[5] = Physics.Raycast(
          controller.bounds.center + new Vector3(controller.bounds.extents.x, 0f, controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength);

      isGroundedArray[6] = Physics.Raycast(
          controller.bounds.center + new Vector3(controller.bounds.extents.x, 0f, -1 * controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength);

      isGroundedArray[7] = Physics.Raycast(
          controller.bounds.center + new Vector3(-1 * controller.bounds.extents.x, 0f, controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength);

      isGroundedArray[8] = Physics.Raycast(
          controller.bounds.center + new Vector3(-1 * controller.bounds.extents.x, 0f, -1 * controller.bounds.extents.z),
          Vector3.down,
          controller.bounds.extents.y + rayCastLength);
    }

    bool isGrounded = false;
    // A hit from any single ray is enough to count as grounded.
    for (int i = 0; i < isGroundedArray.Length; i++)
    {
      if (isGroundedArray[i])
      {
        isGrounded = true;
        break;
      }
    }

    if (isGrounded)
    {
      //for fixing errors with raycasting throwing false when standing on edges
      controller.enableOverlapRecovery = true;
    }
    return isGrounded;
  }

  /// <summary>
  /// Rotates the input about the y axis by the camera's yaw; with a yaw of 90, the forward input
  /// (0,0,1) becomes (1,0,0). Without a camera, the rotation is the identity.
  /// </summary>
  protected Vector3 SetMoveRelativeToCamera(Vector3 unchangedMove)
  {
    Matrix4x4 rotationMatrix;
    if (cam != null)
    {
      rotationMatrix = Matrix4x4.Rotate(Quaternion.Euler(0f, cam.eulerAngles.y, 0f));
    }
    else
    {
      rotationMatrix = Matrix4x4.Rotate(Quaternion.Euler(0f, 0f, 0f));
    }

    return rotationMatrix.MultiplyPoint3x4(unchangedMove);
  }

  /// <summary>
  /// The ±0.1 dead zone on x keeps small inputs from flipping facingRight. 2D assets turn by
  /// setting y to 0 or 180, while 3D models smoothly turn toward the movement direction.
  /// </summary>
  protected virtual void UpdateRotation(Vector3 move)
  {
    if (move != Vector3.zero)
    {
      if (move.x > 0.1f)
      {
        if (!facingRight)
        {
          facingRight = true;

          if (is2dAsset)
          {
            transform.eulerAngles = new Vector3(0f, 0f, 0f);
          }
        }
      }
      else if (move.x < -0.1f && facingRight)
      {
        facingRight = false;

        if (is2dAsset)
        {
            transform.eulerAngles = new Vector3(0f, 180f, 0f);
        }
      }

      if (!is2dAsset)
      {
        // Atan2(x, z) measures the angle from +z, so the input (1,0,0) gives 90 and (0,0,1) gives
        // 0.
        float targetAngle = Mathf.Atan2(move.x, move.z) * Mathf.Rad2Deg;
        float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime);
        transform.rotation = Quaternion.Euler(0f, angle, 0f);
      }

      isMoving = true;
    }
    else if (isGrounded)
    {
      isMoving = false;
    }
    else
    {
      //keep sprint state if we're jumping or falling
      isMoving = true;
    }
  }

  protected void Move(Vector3 move)
  {
    // Inputs of magnitude 0.2 or less are ignored. Normalising keeps a diagonal input such as
    // (1,0,1), of magnitude 1.41, from moving faster than a straight one.
    if (move.magnitude > 0.2f)
    {
      Vector3 normalizedMove = move.normalized;
      if (isGrounded)
      {
        if (isCrouched)
        {
          // With a speed of 2 and a ratio of 0.75, this moves 1.5 units per second; in the air the
          // crouch state is ignored and only airSpeedRatio applies.
          controller.Move(normalizedMove * Time.deltaTime * currentPlayerSpeed * crouchSpeedRatio);
        }
        else
        {
          controller.Move(normalizedMove * Time.deltaTime * currentPlayerSpeed);
        }
      }
      else
      {
        controller.Move(normalizedMove * Time.deltaTime * currentPlayerSpeed * airSpeedRatio);
      }
    }
  }

  protected void Crouch()
  {
    // While input is disabled, the crouch state stays as it was.
    if (inputEnabled)
    {
      if (Input.GetButton("Crouch"))
      {
        crouchPressed = true;

        if (isGrounded)
        {
          // A crouch only starts on the ground, but holding the button while landing crouches on
          // the first grounded frame; releasing the button clears it anywhere.
          isCrouched = true;
        }
      }
      else
      {
        crouchPressed = false;

        isCrouched = false;
      }
    }
  }

  protected void Jump()
  {
    // The buffer drains even while jumping is disabled, so an old press cannot fire after jumping
    // is re-enabled.
    jumpPressedCounter -= Time.deltaTime;
    if (jumpEnabled)
    {
      //remember a recent jump press for a short time so it still counts when landing
      if (Input.GetButtonDown("Jump"))
      {
        jumpPressedCounter = jumpPressedCounterMax;
      }

      if (jumpPressedCounter > 0)
      {
        // InitialJump is called on every frame of the 0.05 s buffer, but the 0.125 s cooldown lets
        // only one jump through.
        InitialJump();
      }

      if (holdJump)
      {
        //jumping key being held is detected
        if (Input.GetButton("Jump"))
        {
          HoldJump();
        }

        //jumping key release is detected
        if (Input.GetButtonUp("Jump"))
        {
          ReleaseJump();
        }
      }
    }
  }

  protected void InitialJump()
  {
      if (Time.time >= nextJumpTime)
      {
          // A jump inside the grounded grace window doesn't use an extra jump; otherwise one is
          // taken from the pool.
          if (isGroundedCounter > 0)
          {
              //initialize jump when key is first pressed
              playerVelocity.y = 0f;
              // The launch speed is sqrt(-3 * jumpHeight * gravityValue); with a height of 1 and
              // gravity of -9.81, that is sqrt(29.43), about 5.42. The speed is zeroed first, so a
              // jump started while falling still gets the full speed.
              playerVelocity.y += Mathf.Sqrt(jumpHeight * -3.0f * gravityValue);

              nextJumpTime = Time.time + 1 / jumpRate;
              jumpHoldTimeCounter = maxJumpHoldTime;
              isJumping = true;
          }
          else if (extraJumpsLeft > 0)
          {
              //initialize jump when key is first pressed
              playerVelocity.y = 0f;
              playerVelocity.y += Mathf.Sqrt(jumpHeight * -3.0f * gravityValue);

              extraJumpsLeft--;
              nextJumpTime = Time.time + 1 / jumpRate;
              jumpHoldTimeCounter = maxJumpHoldTime;
              isJumping = true;
          }
      }
  }

  protected void HoldJump()
  {
    // While time remains, the upward speed is reset to the launch value each frame, so holding
    // jump gives a steady rise for up to maxJumpHoldTime before gravity takes over.
    if (jumpHoldTimeCounter > 0 && isJumping)
    {
      playerVelocity.y = 0f;
      playerVelocity.y += Mathf.Sqrt(jumpHeight * -3.0f * gravityValue);
      jumpHoldTimeCounter -= Time.deltaTime;
    }
    else
    {
      //if jump key is held for too long, cancel the jump
      isJumping = false;
    }
  }

  protected void ReleaseJump()
  {
    //if jump key is released, cancel the jump
    isJumping = false;
  }

  protected void UpdateGravity()
  {
    // Gravity is only added while the fall is slower than terminalVelocity, so the last step can
    // overshoot the limit by one frame's worth of gravity.
    if (playerVelocity.y > -1f * terminalVelocity)
    {
      playerVelocity.y += gravityValue * Time.deltaTime;
    }

    // This is the frame's second controller move, after the horizontal one in Move, and it carries
    // the whole velocity.
    controller.Move(playerVelocity * Time.deltaTime);
  }

  /// <summary>
  /// Zeroing the step offset in the air means the controller only steps up onto obstacles while
  /// grounded.
  /// </summary>
  protected void UpdateStepOffset()
  {
    if (isGrounded)
    {
      controller.stepOffset = originalStepOffset;
    }
    else
    {
      controller.stepOffset = 0;
    }
  }

  protected void UpdateMoveState()
  {
    // Ability flags take priority over every movement-based state.
    if (isInAbilityA)
    {
      moveState = EPlayerState.AbilityA;
    }
    else if (isInAbilityD)
    {
      moveState = EPlayerState.AbilityD;
    }
    else if (isMoving && isGrounded)
    {
      // Grounded movement yields CrouchWalking only when crouched without sprint; every other
      // grounded movement case gives Running.
      if (sprintPressed)
      {
        moveState = EPlayerState.Running;
      }
      else if (isCrouched)
      {
        moveState = EPlayerState.CrouchWalking;
      }
      else
      {
        moveState = EPlayerState.Running;
      }
    }
    else if (isMoving && !isGrounded)
    {
      // When airborne, a negative vertical speed means Falling, and zero or rising speed means
      // Jumping.
      if (playerVelocity.y < 0)
      {
        moveState = EPlayerState.Falling;
      }
      else
      {
        moveState = EPlayerState.Jumping;
      }
    }
    else
    {
      // Because UpdateRotation keeps isMoving true in the air, this branch in practice covers
      // standing on the ground.
      if (isCrouched)
      {
        moveState = EPlayerState.CrouchIdle;
      }
      else
      {
        moveState = EPlayerState.Idle;
      }
    }
  }

  protected void UpdateExtraJumps()
  {
    // The extra-jump pool refills on every grounded frame.
    if (isGrounded)
    {
      extraJumpsLeft = extraJumps;
    }
  }

  /// <summary>
  /// Returns the state set by the most recent UpdateMoveState call.
  /// </summary>
  public EPlayerState GetMoveState()
  {
    return moveState;
  }
}
