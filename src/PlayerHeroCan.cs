/*
 * Implements a hero whose ability A fishes for a random fish and later uses it, and whose ability
 * D dashes. Update runs PollForHits, Attack and both abilities each frame. The Fish coroutine
 * swaps the shark for the rod, rolls for a catch every quarter second after a two-second wait and
 * stores the result in heldFish. The next AbilityA press throws a yellow fish as a projectile or
 * eats any other colour for a damage buff, a speed buff or healing. Several steps cast movement to
 * PlayerControllerMovement2DCan, so that component must share this GameObject.
 */
using System.Collections;
using UnityEngine;

public class PlayerHeroCan : PlayerHeroBase
{
	public GameObject attackParticles;
	public GameObject healParticles;

	public GameObject shark;
	public GameObject fishingRod;

	[SerializeField]
	protected GameObject fishObject;
	[SerializeField]
	protected float dashSpeed = 20f;
	[SerializeField]
	protected float dashTime = 0.25f; // seconds

	/// <summary>
	/// True while Fish runs; AbilityA won't start another cast while it is set, and clearing it
	/// ends the loop.
	/// </summary>
	protected bool isFishing;

	protected FishType heldFish;
	/// <summary>
	/// Colour of the previous catch; each later catch is drawn from the other three colours, so one
	/// colour never comes twice in a row.
	/// </summary>
	protected FishType lastFish;

	public FishType HeldFish { get => heldFish; set => heldFish = value; }

	protected bool attackBuffed;
	protected bool speedBuffed;
	/// <summary>
	/// Number of AttackBuff coroutines still running.
	/// </summary>
	protected int attackBuffs;

	protected override void Start()
	{
		base.Start();
		isFishing = false;
		heldFish = FishType.None;
		lastFish = FishType.None;
		attackBuffed = false;
		speedBuffed = false;
	}

	protected void Update()
	{
		PollForHits();

		Attack();
		AbilityA();
		AbilityD();

		if (currentHealth < 0)
		{
			Death();
		}
	}

	/// <summary>
	/// Unlike the base version this does not check inputEnabled, so it still responds during a
	/// dash. With no fish held it starts fishing; otherwise it throws a yellow fish or eats any
	/// other colour. Using a fish sets no cooldown.
	/// </summary>
	protected override void AbilityA()
	{
		if (Input.GetButtonDown("AbilityA") && Time.time > nextAbilityATime && !isFishing)
		{
			if (heldFish == FishType.None)
			{
				isFishing = true;
				anim.SetTrigger("abilityA");
				nextAbilityATime = Time.time + 1f / abilityARate;
				Debug.Log("AbilityA");
				StartCoroutine(((PlayerControllerMovement2DCan)movement).Fish());
				StartCoroutine(Fish());
			}
			else
			{
				if (heldFish == FishType.Yellow)
				{
					anim.SetTrigger("throw");
					StartCoroutine(ThrowFish());
				}
				else
				{
					anim.SetTrigger("eat");
					EatFish();
				}
				Debug.Log("Used " + heldFish.ToString() + " Fish!");
				// Cleared after EatFish, which reads heldFish to choose its effect.
				heldFish = FishType.None;
			}
		}
	}

	/// <summary>
	/// Starts the movement component's dash alongside Dash, which turns off inputEnabled for the
	/// same dashTime and so blocks Attack and this ability.
	/// </summary>
	protected override void AbilityD()
	{
		if (inputEnabled && Input.GetButtonDown("AbilityD") && Time.time > nextAbilityDTime)
		{
			nextAbilityDTime = Time.time + 1f / abilityDRate;
			Debug.Log("AbilityD");
			StartCoroutine(((PlayerControllerMovement2DCan)movement).Dash(dashTime, dashSpeed));
			StartCoroutine(Dash());
		}
	}

	protected IEnumerator Fish()
	{
		isFishing = true;

		bool isFirstFrame = true;

		float startTime = Time.time;
		float initialWaitTime = 2f;
		float pollingRate = 4; // times per second
		float lastPoll = Time.time;
		float timeCaught = 0f;

		bool fishCaught = false;

		shark.SetActive(false);
		fishingRod.SetActive(true);

		while (isFishing)
		{
			float currentTime = Time.time;
			float timeElapsed = currentTime - startTime;

			if (!fishCaught)
			{
				// Polls no sooner than 2 s after the cast and then at most every 0.25 s. Each poll
				// has a 50% chance, since integer Random.Range excludes its upper bound and 50 of
				// the values 0 to 99 pass.
				if (timeElapsed > initialWaitTime && currentTime > lastPoll + 1 / pollingRate)
				{
					lastPoll = currentTime;
					if (Random.Range(0, 100) >= 50)
					{
						if(lastFish == FishType.None)
                        {
							// Range(1, 5) returns 1 to 4, one value per colour.
							int fishToCatch = Random.Range(1, 5);
							if (fishToCatch == 1) { heldFish = FishType.Red; }
							else if (fishToCatch == 2) { heldFish = FishType.Blue; }
							else if (fishToCatch == 3) { heldFish = FishType.Green; }
							else { heldFish = FishType.Yellow; }
						}
						else if (lastFish == FishType.Red)
						{
							// Range(1, 4) returns 1 to 3, mapped to the three colours other than
							// lastFish.
							int fishToCatch = Random.Range(1, 4);
							if (fishToCatch == 1) { heldFish = FishType.Blue; }
							else if (fishToCatch == 2) { heldFish = FishType.Green; }
							else if (fishToCatch == 3) { heldFish = FishType.Yellow; }
						}
						else if (lastFish == FishType.Blue)
						{
							int fishToCatch = Random.Range(1, 4);
							if (fishToCatch == 1) { heldFish = FishType.Red; }
							else if (fishToCatch == 2) { heldFish = FishType.Green; }
							else if (fishToCatch == 3) { heldFish = FishType.Yellow; }
						}
						else if (lastFish == FishType.Green)
						{
							int fishToCatch = Random.Range(1, 4);
							if (fishToCatch == 1) { heldFish = FishType.Red; }
							else if (fishToCatch == 2) { heldFish = FishType.Blue; }
							else if (fishToCatch == 3) { heldFish = FishType.Yellow; }
						}
						else
						{
							int fishToCatch = Random.Range(1, 4);
							if (fishToCatch == 1) { heldFish = FishType.Red; }
							else if (fishToCatch == 2) { heldFish = FishType.Blue; }
							else if (fishToCatch == 3) { heldFish = FishType.Green; }
						}
						lastFish = heldFish;

						Debug.Log("Caught a " + heldFish.ToString() + " Fish!");

						fishCaught = true;
						timeCaught = Time.time;
						
						anim.SetTrigger("caught");
					}
				}
			}
			else
			{
				// Waits the Caught clip length scaled by the animator speed before handing off to
				// the movement component; a 1 s clip at speed 2 waits 0.5 s.
				if (Time.time > timeCaught + (caughtAnimationTime / anim.GetCurrentAnimatorStateInfo(0).speed))
				{
					((PlayerControllerMovement2DCan)movement).CatchFish();
					isFishing = false;
					break;
				}
			}

			// The first frame is skipped because GetButtonDown still reports the AbilityA press
			// that started fishing and would cancel it at once.
			if (!isFirstFrame)
			{
				if (Input.GetButtonDown("AbilityA") || Input.GetButtonDown("AbilityD") || Input.GetButtonDown("Jump") || Input.GetButtonDown("Attack"))
				{
					// Cancelling after a catch keeps heldFish but skips CatchFish.
					isFishing = false;
				}
			}
			else
			{
				isFirstFrame = false;
			}
			yield return null;
		}
		shark.SetActive(true);
		fishingRod.SetActive(false);

	}

	/// <summary>
	/// Red starts an attack buff and blue the movement speed buff. Any other colour heals 40,
	/// clamped to maxHealth; with 3 of 4 health the result clamps to 4, a gain of 1.
	/// </summary>
	protected void EatFish()
	{
		if (heldFish == FishType.Red)
		{
			StartCoroutine(AttackBuff());
		}
		else if (heldFish == FishType.Blue)
		{
			StartCoroutine(((PlayerControllerMovement2DCan)movement).SpeedBuff());
		}
		else
		{
			int oldHealth = currentHealth;
			currentHealth += 40;
			if(currentHealth > maxHealth)
            {
				currentHealth = maxHealth;
            }
			int healthGained = currentHealth - oldHealth;
			healParticles.GetComponent<ParticleSystem>().Play();
			heroHealthChanged.Invoke();
			Debug.Log("Healed " + healthGained.ToString() + " Health!");
		}
	}

	/// <summary>
	/// Keeps inputEnabled false for dashTime seconds.
	/// </summary>
	protected IEnumerator Dash()
	{
		inputEnabled = false;

		float startTime = Time.time;
		while (Time.time < startTime + dashTime)
		{
			yield return null;
		}
		inputEnabled = true;
	}

	protected IEnumerator AttackBuff()
	{
		float startTime = Time.time;
		float currentTime = Time.time;

		float buffLength = 8.0f; // 8 seconds;

		attackParticles.SetActive(true);
		// Example: base 20 gives 30. The buff does not stack; only the last buff to end resets
		// damage to base.
		attackBuffs++;
		// The cast truncates, so base 25 gives 37.
		currentDamageOutput = (int)(baseDamageOutput * 1.5f);
		Debug.Log("Damage increased to " + currentDamageOutput.ToString() + "!");
		while (currentTime < buffLength + startTime)
        {
			currentTime = Time.time;
			yield return null;
        }
		if (--attackBuffs > 0) yield break;
		currentDamageOutput = baseDamageOutput;
		attackParticles.SetActive(false);
		Debug.Log("Attack Buff Ended, Damage reduced to " + currentDamageOutput.ToString() + "!");

	}

	/// <summary>
	/// Moves a spawned fish each frame under gravity 9.8 × 3 and damages the first enemy within 1
	/// unit for five times current damage. The fish is destroyed after a hit or once it is more
	/// than 200 units from the spawn point.
	/// </summary>
	protected IEnumerator ThrowFish()
	{
		bool throwingFish = true;

		Vector3 fishSpawnLocation = new Vector3(transform.position.x, transform.position.y, transform.position.z);
		Debug.Log(fishSpawnLocation);

		GameObject fish = Instantiate(fishObject, fishSpawnLocation, Quaternion.identity);

		//Calculate initial velocity

		float velocityMagnitude = 75f;
		float throwAngle = Mathf.PI * 2f / 30f; // Rotated 12 degrees from horizontal
		float angle = throwAngle;

		float projectileGravityScale = 3f;
		
		// Follows the hero's facing; the mirrored angle π − θ flips the horizontal velocity and
		// keeps it upward.
		if (transform.forward.x > 0)
		{
			angle = throwAngle;
			fish.transform.forward = Vector3.right;
		}
		else
		{
			angle = Mathf.PI - throwAngle;
			fish.transform.forward = Vector3.left;
		}

		// At 75 units/s and 12° this is about 73.4 horizontal and 15.6 vertical.
		Vector3 velocity = new Vector3(velocityMagnitude * Mathf.Cos(angle), velocityMagnitude * Mathf.Sin(angle), 0.0f);

		Vector3 currentThrowVelocity = velocity;

		while (throwingFish)
		{
			Vector3 fishPos = fish.transform.position;
			// Simple formula
			Vector3 newPos = new Vector3(fishPos.x + (currentThrowVelocity.x * Time.deltaTime), fishPos.y + (currentThrowVelocity.y * Time.deltaTime), fishPos.z + (currentThrowVelocity.z * Time.deltaTime));
			fish.transform.position = newPos;
			// Velocity changes after the move, so each frame moves with the previous frame's
			// velocity.
			currentThrowVelocity.y -= 9.8f * projectileGravityScale * Time.deltaTime;

			Collider[] hitEnemies = Physics.OverlapSphere(fish.transform.position, 1.0f, enemyLayers);
			// Only the first overlapping collider is damaged, even when several are in the sphere.
			if (hitEnemies.Length > 0)
			{
				var enemyName = hitEnemies[0].gameObject.GetComponent<BaseBase>().name;
				hitEnemies[0].gameObject.GetComponent<BaseBase>().Damage(currentDamageOutput * 5);
				Debug.Log("Hit " + hitEnemies[0].gameObject.name + " with fish!");
				throwingFish = false;
			}
			if ((fish.transform.position - fishSpawnLocation).magnitude > 200.0f)
			{
				throwingFish = false;
			}
			yield return null;
		}
		Debug.Log("Fish destroyed");
		Destroy(fish);
	}
}
