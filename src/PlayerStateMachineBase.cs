using UnityEngine;

/// <summary>
/// Context of the hero's states: the movement, jump, ability and health values that they read and
/// set, and the movement steps that they call.
/// </summary>
public abstract class PlayerStateMachineBase : MonoBehaviour
{
    [SerializeField]
    protected float basePlayerSpeed = 2.0f;
    [SerializeField]
    protected float gravityScale = 1.0f;
    [SerializeField]
    protected float jumpHeight = 1.0f;
    [SerializeField]
    protected float airSpeedRatio = .75f;
    [SerializeField]
    protected LayerMask groundedLayers;
    [SerializeField]
    protected Transform cam;
    [SerializeField]
    protected float maxJumpHoldTime = 0.2f;
    [SerializeField]
    protected bool is2dAsset;
    [SerializeField]
    protected bool holdJump;
    [SerializeField]
    protected int extraJumps;
    [SerializeField]
    public int maxHealth = 4;
    [SerializeField]
    protected int baseDamageOutput = 20;
    [SerializeField]
    protected float abilityARate = 3f;

    public int currentHealth;

    protected CharacterController controller;
    protected Animator anim;
    protected EPlayerState ePlayerState;
    protected Vector3 move;
    protected Vector3 unchangedMove;
    protected Vector3 playerVelocity;
    protected bool movementInputEnabled;
    protected bool facingRight;
    protected bool inAbilityA;
    protected bool inAbilityD;
    protected float gravityValue;
    protected float currentPlayerSpeed;
    protected float turnSmoothTime;
    protected float turnSmoothVelocity;
    protected float originalStepOffset;
    protected float jumpRate;
    protected float nextJumpTime;
    protected int extraJumpsLeft;
    protected float jumpHoldTimeCounter;
    protected float jumpPressedCounter;
    protected float jumpPressedCounterMax;
    protected float nextAbilityATime;
    protected float caughtAnimationTime;
    protected float frozenZ;
    protected int currentDamageOutput;

    protected PlayerStateFactory playerStates;
    protected PlayerBaseState currentPlayerState;

    public EPlayerState EPlayerState { get => ePlayerState; set => ePlayerState = value; }
    public PlayerBaseState CurrentPlayerState { get => currentPlayerState; set => currentPlayerState = value; }
    public CharacterController Controller { get => controller; }
    public Vector3 Move { get => move; set => move = value; }
    public Vector3 UnchangedMove { get => unchangedMove; set => unchangedMove = value; }
    public Vector3 PlayerVelocity { get => playerVelocity; set => playerVelocity = value; }
    public bool MovementInputEnabled { get => movementInputEnabled; set => movementInputEnabled = value; }
    public bool InAbilityA { get => inAbilityA; }
    public bool InAbilityD { get => inAbilityD; }
    public float GravityValue { get => gravityValue; }
    public float CurrentPlayerSpeed { get => currentPlayerSpeed; }
    public float AirSpeedRatio { get => airSpeedRatio; }
    public float OriginalStepOffset { get => originalStepOffset; }
    public float JumpHeight { get => jumpHeight; }
    public float JumpRate { get => jumpRate; }
    public float NextJumpTime { get => nextJumpTime; set => nextJumpTime = value; }
    public int ExtraJumps { get => extraJumps; }
    public int ExtraJumpsLeft { get => extraJumpsLeft; set => extraJumpsLeft = value; }
    public bool HoldJump { get => holdJump; }
    public float MaxJumpHoldTime { get => maxJumpHoldTime; }
    public float JumpHoldTimeCounter { get => jumpHoldTimeCounter; set => jumpHoldTimeCounter = value; }
    public float JumpPressedCounter { get => jumpPressedCounter; set => jumpPressedCounter = value; }
    public float JumpPressedCounterMax { get => jumpPressedCounterMax; }
    public float NextAbilityATime { get => nextAbilityATime; }

    protected virtual void Awake()
    {
        controller = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
        gravityValue = gravityScale * -9.81f;
        ePlayerState = EPlayerState.Default;
        movementInputEnabled = true;
        facingRight = true;
        playerVelocity = Vector3.zero;
        currentPlayerSpeed = basePlayerSpeed;
        turnSmoothTime = .05f;
        jumpRate = 8f;
        nextJumpTime = 0f;
        extraJumpsLeft = extraJumps;
        originalStepOffset = controller.stepOffset;
        jumpHoldTimeCounter = maxJumpHoldTime;
        jumpPressedCounter = 0;
        jumpPressedCounterMax = 0.05f;
        nextAbilityATime = 0f;
        currentHealth = maxHealth;
        currentDamageOutput = baseDamageOutput;
        frozenZ = transform.position.z;
        foreach (AnimationClip clip in anim.runtimeAnimatorController.animationClips)
        {
            if (clip.name == "Caught")
            {
                caughtAnimationTime = clip.length;
            }
        }
    }

    public abstract Vector3 GetMoveInput();

    public abstract void UpdateRotation();

    public abstract void AbilityA();

    public abstract void AbilityD();

    public Vector3 SetMoveRelativeToCamera()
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

    public void UpdateGravity()
    {
        playerVelocity.y += gravityValue * Time.deltaTime;
        controller.Move(playerVelocity * Time.deltaTime);
    }

    /// <summary>
    /// Nine rays down from the centre, edges and corners of the bounds; nothing counts as ground while
    /// rising.
    /// </summary>
    public bool IsGrounded()
    {
        if (playerVelocity.y > 0)
        {
            return false;
        }

        Bounds bounds = controller.bounds;
        float rayCastLength = bounds.extents.y + 0.01f + controller.skinWidth;
        int layers = groundedLayers != LayerMask.GetMask("Nothing") ? (int)groundedLayers : ~0;
        for (int x = -1; x <= 1; x++)
        {
            for (int z = -1; z <= 1; z++)
            {
                Vector3 origin = bounds.center + new Vector3(x * bounds.extents.x, 0f, z * bounds.extents.z);
                if (Physics.Raycast(origin, Vector3.down, rayCastLength, layers))
                {
                    controller.enableOverlapRecovery = true;
                    return true;
                }
            }
        }
        return false;
    }
}
