using UnityEngine;

public class PlayerStateMachine2D : PlayerStateMachineBase
{
	[SerializeField]
	protected bool phaseUpThroughPlat;

	protected bool isTurning;
	protected float targetAngle;

	public bool PhaseUpThroughPlat { get => phaseUpThroughPlat; set => phaseUpThroughPlat = value; }

    protected override void Awake() {
        base.Awake();
		isTurning = true;
		// Atan2(1,0) is 90 degrees, so the hero starts turning to face +x.
		targetAngle = Mathf.Atan2(1, 0) * Mathf.Rad2Deg;
	}

    protected virtual void Update()
	{
		ConstrainZ();
	}

	public override Vector3 GetMoveInput()
    {
		return new Vector3(Input.GetAxisRaw("Horizontal"), 0, 0);
    }

    public override void UpdateRotation()
    {
		// Small inputs up to 0.4 do not change facing.
		if (move.magnitude > 0.4f)
		{
			//For 2d, only rotates if version of asset is set to 2dAsset and sprite flipping is set to look at model movement instead of the horizontal input
			//Can't use rb movement because animation states switch to falling and back to idle every time we change directions
			//also rotates for 3d
			if (move.x > 0.1f)
			{
				if (facingRight == false)
				{
					facingRight = true;
					if (is2dAsset)
					{
						transform.eulerAngles = new Vector3(0, 0, 0);
					}
				}
			}
			else if (move.x < 0.1f)
			{
				if (facingRight)
				{
					facingRight = false;
					if (is2dAsset)
					{
						transform.eulerAngles = new Vector3(0, 180, 0);
					}
				}
			}

			// If 3D, then rotate towards last move direction
			if (!is2dAsset)
			{
				// Atan2(x,0) is +90 or −90 degrees depending on the sign of x.
				targetAngle = Mathf.Atan2(move.x, 0) * Mathf.Rad2Deg;

				if (transform.rotation != Quaternion.Euler(0f, targetAngle, 0f))
					isTurning = true;
				else
					isTurning = false;
			}
			
		}
		if (isTurning)
		{
			float smoothAngle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime);
			transform.rotation = Quaternion.Euler(0f, smoothAngle, 0f);
		}
	}

	/// <summary>
	/// Keeps z within 1 unit of frozenZ, then moves it back 0.001 per frame until it is within
	/// 0.01.
	/// </summary>
	protected void ConstrainZ()
	{
		// Enforce the Bounds
		if(transform.position.z > (frozenZ + 1.0f))
        {
			transform.position = new Vector3(transform.position.x, transform.position.y, frozenZ + 1.0f);
        }
		else if (transform.position.z < (frozenZ - 1.0f))
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, frozenZ - 1.0f);
		}

		if (Mathf.Abs(transform.position.z - frozenZ) > 0.01f) {

			if (transform.position.z < frozenZ)
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.001f);
			else
				transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.001f);
		}


	}

	public override void AbilityA()
    {

    }

	public override void AbilityD()
	{

	}

}
