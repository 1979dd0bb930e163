using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerControllerMovement2DCan : PlayerControllerMovement2D
{
    //Dash information
    protected bool fishCaught;
    private bool dashValuesAssigned;
    protected float dashTime;
    protected float baseDashSpeed;
    protected float currentDashSpeed;
    protected int speedBuffs;
    public GameObject speedParticles;


    // Start is called before the first frame update
    protected override void Start()
    {
        //default player controller behaviors
        base.Start();

        fishCaught = false;
        dashValuesAssigned = false;
        dashTime = 0;
        baseDashSpeed = 0;
    }


    protected override void Update()
    {
        base.Update();
    }

    //Dashes the cat for a certain amount of time - can be modified with custom values if desired
    public IEnumerator Dash(float _dashTime, float _dashSpeed)
    {
        //need to check if our dash speed/time variables have been assigned
        //this is important because when using an ability the dash values
        //are passed in through the ability using it.

        if (!dashValuesAssigned)
        {
            dashTime = _dashTime;
            baseDashSpeed = _dashSpeed;
            currentDashSpeed = baseDashSpeed;
            dashValuesAssigned = true;
        }
        inputEnabled = false;
        float startTime = Time.time;
        isInAbilityD = true;
        // Moves the player horizontally in the facing direction and cancels vertical velocity for
        // the whole dash.
        while (Time.time < startTime+dashTime) {
            if (facingRight)
            {
                controller.Move(new Vector3(1,0,0) * currentDashSpeed * Time.deltaTime);
            }
            else
            {
                controller.Move(new Vector3(-1, 0, 0) * currentDashSpeed * Time.deltaTime);
            }
            playerVelocity.y = 0;
            yield return null;
        }
        isInAbilityD = false;
        inputEnabled = true;
    }
    
    //fish
    public IEnumerator Fish()
    {
        isInAbilityA = true;
        fishCaught = false;
        Vector3 oldEulerAngles = transform.eulerAngles;
        bool isFirstFrame = true;
        inputEnabled = false;
        //move to fishing sequence
        while (isInAbilityA)
        {
            // Held facing away every frame while fishing.
            transform.eulerAngles = new Vector3(0, 179, 0);
            if (fishCaught)
            {
                isInAbilityA = false;
                transform.eulerAngles = oldEulerAngles;
                inputEnabled = true;
            }
            //ends early, allows you to cancel the fish
            if(!isFirstFrame)           
            {
                if (Input.GetButtonDown("AbilityA") || Input.GetButtonDown("AbilityD") || Input.GetButtonDown("Jump") || Input.GetButtonDown("Attack"))
                {
                    isInAbilityA = false;
                    transform.eulerAngles = oldEulerAngles;
                    inputEnabled = true;
                }
            }
            else
            {
                isFirstFrame = false;
            }
            yield return null;
        }
    }

    //if the fish instance calls this then he catches the fish - and ability A ends
    public void CatchFish()
    {
        fishCaught = true;
    }

    public IEnumerator SpeedBuff()
    {
        float startTime = Time.time;
        float currentTime = Time.time;
        float buffLength = 8;

        speedParticles.SetActive(true);

        // Casting to int truncates: base speed 5 becomes 7, not 7.5.
        speedBuffs++;
        currentPlayerSpeed = (int)(basePlayerSpeed * 1.5f);
        currentDashSpeed = (int)(baseDashSpeed * 1.2f);

        Debug.Log("Speed increased to " + currentPlayerSpeed.ToString() + "!");
        // The buff lasts 8 seconds, then both speeds return to their base values unless a later
        // buff is still running.
        while (currentTime < buffLength + startTime)
        {
            currentTime = Time.time;
            yield return null;
        }
        
        if (--speedBuffs > 0) yield break;
        currentPlayerSpeed = basePlayerSpeed;
        currentDashSpeed = baseDashSpeed;
        speedParticles.SetActive(false);
        Debug.Log("Speed Buff Ended, Speed returned to " + currentPlayerSpeed.ToString() + "!");
    }
}
