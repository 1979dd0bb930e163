/*
 * Player state machine that starts in the grounded state, updates its state tree and animator each
 * frame, and implements AbilityA as a fishing action. With empty hands, AbilityA starts the Fish
 * coroutine, which waits, then polls for a random catch of a different colour from the previous
 * one. With a fish held, AbilityA throws it if yellow or eats it otherwise. Eating red or blue
 * starts a timed attack or speed buff, tracked by counters so overlapping buffs end correctly, and
 * other colours heal. inAbilityA marks the action as in progress and is cleared when fishing ends
 * or the fish is used.
 */
using System.Collections;
using UnityEngine;

public class PlayerStateMachine2DCan : PlayerStateMachine2D
{
    protected bool fishCaught;
    protected bool dashValuesAssigned;
    protected float baseDashSpeed;
    protected float currentDashSpeed;
    protected FishType heldFish;
    protected FishType lastFish;
    protected bool attackBuffed;
    protected bool speedBuffed;
    protected int attackBuffs;
    protected int speedBuffs;

    [SerializeField]
    protected float dashSpeed = 20f;
    [SerializeField]
    protected float dashTime = 0.25f;

    protected override void Awake()
    {
        base.Awake();
        fishCaught = false;
        dashValuesAssigned = false;
        dashTime = 0f;
        baseDashSpeed = 0f;
        heldFish = FishType.None;
        lastFish = FishType.None;
        attackBuffed = false;
        speedBuffed = false;
        // The factory takes this context, so it is built before the first state, and the grounded
        // state is entered directly rather than through a switch.
        playerStates = new PlayerStateFactory(this);
        currentPlayerState = playerStates.Grounded();
        currentPlayerState.EnterState();
    }

    protected override void Update()
    {
        currentPlayerState.UpdateStates();
        base.Update();
        // Set after the states update, so a state switch made this frame reaches the animator in
        // the same frame.
        anim.SetInteger("playerState", (int)ePlayerState);
    }

    public override void AbilityA()
    {
        inAbilityA = true;

        if (heldFish == FishType.None)
        {
            anim.SetTrigger("abilityA");
            // Cooldown: with abilityARate of 2, the next cast is allowed 0.5 seconds from now.
            // Only fishing sets it; using a held fish does not.
            nextAbilityATime = Time.time + 1f / abilityARate;
            StartCoroutine(Fish());
            // Returning here leaves inAbilityA set; the Fish coroutine clears it when it ends.
            return;
        }

        if (heldFish == FishType.Yellow)
        {
            anim.SetTrigger("throw");
        }
        else
        {
            anim.SetTrigger("eat");
            EatFish();
        }

        Debug.Log("Used " + heldFish.ToString() + " Fish!");
        heldFish = FishType.None;
        // Using a fish finishes within this call, so inAbilityA is cleared straight away.
        inAbilityA = false;
    }

    protected IEnumerator Fish()
    {
        bool isFishing = true;
        bool isFirstFrame = true;
        float startTime = Time.time;
        float initialWaitTime = 3f;
        float pollingRate = 4f;
        float lastPoll = Time.time;
        float timeCaught = 0f;
        bool fishCaught = false;
        // Saved so the facing forced on every loop pass can be undone when fishing ends.
        Vector3 oldEulerAngles = transform.eulerAngles;

        while (isFishing)
        {
            transform.eulerAngles = new Vector3(0f, 179f, 0f);

            float now = Time.time;
            float elapsed = now - startTime;

            if (!fishCaught)
            {
                // No bite during the first 3 seconds, then at most one roll every 0.25 seconds (1
                // / pollingRate of 4).
                bool pollDue = elapsed > initialWaitTime && now > lastPoll + 1f / pollingRate;
                if (pollDue)
                {
                    lastPoll = now;

                    // The integer Random.Range excludes its max, so 50 of the 100 values pass: a
                    // 50% chance per poll.
                    if (Random.Range(0, 100) >= 50)
                    {
                        if (lastFish == FishType.None)
                        {
                            // Range(1, 5) yields 1 to 4, so each of the four colours has equal
                            // chance on the first catch.
                            int roll = Random.Range(1, 5);
                            if (roll == 1) heldFish = FishType.Red;
                            else if (roll == 2) heldFish = FishType.Blue;
                            else if (roll == 3) heldFish = FishType.Green;
                            else heldFish = FishType.Yellow;
                        }
                        else if (lastFish == FishType.Red)
                        {
                            // Range(1, 4) yields 1 to 3, so the previous colour is never caught
                            // twice in a row.
                            int roll = Random.Range(1, 4);
                            if (roll == 1) heldFish = FishType.Blue;
                            else if (roll == 2) heldFish = FishType.Green;
                            else if (roll == 3) heldFish = FishType.Yellow;
                        }
                        else if (lastFish == FishType.Blue)
                        {
                            int roll = Random.Range(1, 4);
                            if (roll == 1) heldFish = FishType.Red;
                            else if (roll == 2) heldFish = FishType.Green;
                            else if (roll == 3) heldFish = FishType.Yellow;
                        }
                        else if (lastFish == FishType.Green)
                        {
                            int roll = Random.Range(1, 4);
                            if (roll == 1) heldFish = FishType.Red;
                            else if (roll == 2) heldFish = FishType.Blue;
                            else if (roll == 3) heldFish = FishType.Yellow;
                        }
                        else
                        {
                            int roll = Random.Range(1, 4);
                            if (roll == 1) heldFish = FishType.Red;
                            else if (roll == 2) heldFish = FishType.Blue;
                            else if (roll == 3) heldFish = FishType.Green;
                        }

                        // Kept between casts, so the next catch excludes this colour.
                        lastFish = heldFish;
                        Debug.Log("Caught a " + heldFish.ToString() + " Fish!");
                        fishCaught = true;
                        timeCaught = Time.time;
                        anim.SetTrigger("caught");
                    }
                }
            }
            else if (Time.time > timeCaught + caughtAnimationTime / anim.GetCurrentAnimatorStateInfo(0).speed)
            {
                // Ends once the catch animation has played: caughtAnimationTime divided by the
                // layer-0 animator speed, so at speed 2 a 1 second clip waits 0.5 seconds.
                isFishing = false;
                break;
            }

            // Input checks are skipped on the first pass because the AbilityA press that started
            // fishing still reads as down in that frame.
            if (isFirstFrame)
            {
                isFirstFrame = false;
            }
            else if (Input.GetButtonDown("AbilityA") || Input.GetButtonDown("AbilityD") || Input.GetButtonDown("Jump") || Input.GetButtonDown("Attack"))
            {
                // Cancelling keeps a fish that was already caught, since heldFish was set at the
                // catch.
                isFishing = false;
            }

            yield return null;
        }

        // Reached on both cancel and finish, releasing the ability and restoring the saved facing.
        inAbilityA = false;
        transform.eulerAngles = oldEulerAngles;
    }

    protected void EatFish()
    {
        if (heldFish == FishType.Red)
        {
            StartCoroutine(AttackBuff());
            return;
        }

        if (heldFish == FishType.Blue)
        {
            StartCoroutine(SpeedBuff());
            return;
        }

        // Heals 40, clamped to maxHealth. For example, at 90 of 100 health the result is 100 and
        // 10 is logged.
        int previousHealth = currentHealth;
        currentHealth += 40;
        if (currentHealth > maxHealth)
        {
            currentHealth = maxHealth;
        }

        int healed = currentHealth - previousHealth;
        Debug.Log("Healed " + healed.ToString() + " Health!");
    }

    protected IEnumerator AttackBuff()
    {
        float startTime = Time.time;
        float currentTime = Time.time;
        float buffLength = 8f;

        attackBuffs++;
        // Computed from the base, not the current value, so stacked buffs never compound. The int
        // cast truncates: a base of 5 gives 7.
        currentDamageOutput = (int)(baseDamageOutput * 1.5f);
        Debug.Log("Damage increased to " + currentDamageOutput.ToString() + "!");

        // Polls the time each frame until 8 seconds have passed.
        while (currentTime < buffLength + startTime)
        {
            currentTime = Time.time;
            yield return null;
        }

        // A buff eaten later is still running, so only the last one to end restores the base.
        if (--attackBuffs > 0) yield break;
        currentDamageOutput = baseDamageOutput;
        Debug.Log("Attack Buff Ended, Damage reduced to " + currentDamageOutput.ToString() + "!");
    }

    public IEnumerator SpeedBuff()
    {
        float startTime = Time.time;
        float currentTime = Time.time;
        float buffLength = 8f;

        // Only the last buff to end restores the base values, so a second buff lasts its full length.
        speedBuffs++;
        // Also derived from the base value, so a second buff refreshes the amount rather than
        // multiplying it again.
        currentPlayerSpeed = (int)(basePlayerSpeed * 1.5f);
        currentDashSpeed = (int)(baseDashSpeed * 1.2f);
        Debug.Log("Speed increased to " + currentPlayerSpeed.ToString() + "!");

        while (currentTime < buffLength + startTime)
        {
            currentTime = Time.time;
            yield return null;
        }

        if (--speedBuffs > 0) yield break;
        currentPlayerSpeed = basePlayerSpeed;
        currentDashSpeed = baseDashSpeed;
        Debug.Log("Speed Buff Ended, Speed returned to " + currentPlayerSpeed.ToString() + "!");
    }
}
