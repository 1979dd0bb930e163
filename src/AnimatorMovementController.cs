using UnityEngine;

public class AnimatorMovementController : MonoBehaviour
{
    PlayerControllerMovementBase movement;
    Animator anim;
    EPlayerState moveState;
    // Start is called before the first frame update
    void Start()
    {
        movement = GetComponent<PlayerControllerMovementBase>();
        anim = GetComponent<Animator>();
        moveState = EPlayerState.Default;
    }

    // Update is called once per frame
    void Update()
    {
        // Read every frame from the movement component found on the same object.
        moveState = movement.GetMoveState();

        // The animator's playerState parameter takes the enum's integer value, so reordering
        // EPlayerState changes which animation each state plays.
        anim.SetInteger("playerState", (int)moveState);
    }
}
