/*
 * Provides the shared combat, health and damage-flash logic for player heroes, which a subclass
 * drives from its own Update. Attack reads button and vertical-axis input, picks a default,
 * upwards or downwards swing from the movement state, triggers its animation and damages enemy
 * colliders inside a sphere at the matching attack point. PollForHits then keeps sampling that
 * same sphere each frame until the swing's remaining animation time runs out, and
 * enemiesHitOnCurrentAttack keeps one swing from damaging an enemy twice. Damage lowers health,
 * starts the Invulnerable coroutine that tints and restores the mesh colour, and calls Death when
 * health reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class PlayerHeroBase : MonoBehaviour
{
	/// <summary>
	/// Renderer whose material colour Invulnerable pulses and then restores.
	/// </summary>
	public Renderer meshRenderer;
	/// <summary>
	/// Sphere centres for the default, upwards and downwards attacks; a null point makes that
	/// attack type hit nothing, and OnDrawGizmosSelected skips it.
	/// </summary>
	[SerializeField]
	protected Transform attackPoint;
	[SerializeField]
	protected Transform upwardsAttackPoint;
	[SerializeField]
	protected Transform downwardsAttackPoint;
	/// <summary>
	/// Only colliders on these layers are returned by the attack overlap checks.
	/// </summary>
	[SerializeField]
	protected LayerMask enemyLayers;

	/// <summary>
	/// Start copies this into currentHealth; healing in subclasses clamps to it.
	/// </summary>
	[SerializeField]
	public int maxHealth = 4;
	[SerializeField]
	protected int baseDamageOutput = 20;
	/// <summary>
	/// Length of the invulnerability window that Damage starts.
	/// </summary>
	[SerializeField]
	protected float invulTime = 1; // seconds

	[SerializeField]
	protected float attackRange = 1f;
	/// <summary>
	/// Attacks per second, so the cooldown is 1 / attackRate; 3 gives about 0.33 s between swings.
	/// The ability rates below work the same way.
	/// </summary>
	[SerializeField]
	protected float attackRate = 3f;

	[SerializeField]
	protected float abilityARate = 3f;

	[SerializeField]
	protected float abilityDRate = 3f;

	/// <summary>
	/// Fetched from the same GameObject in Start; Attack reads its move state to choose the swing,
	/// and Death turns off its input and jumping.
	/// </summary>
	protected PlayerControllerMovementBase movement;

	protected Animator anim;
	protected bool inputEnabled;

	public int currentHealth;
	public bool healthChanged;

	protected int currentDamageOutput;

	protected float nextAttackTime;
	protected float nextAbilityATime;
	protected float nextAbilityDTime;
	/// <summary>
	/// Clip lengths read from the animator in Start; a length stays 0 when no clip has that name,
	/// and then PollForHits does no follow-up checks for that swing.
	/// </summary>
	protected float attackAnimationTime;
	protected float upAttackAnimationTime;
	protected float downAttackAnimationTime;
	/// <summary>
	/// Counts down in PollForHits; the swing keeps hitting while it is above zero.
	/// </summary>
	protected float attackAnimationTimeLeft;
	protected float caughtAnimationTime;

	/// <summary>
	/// Set by Attack so the next PollForHits scales the countdown by the animator speed exactly
	/// once per swing.
	/// </summary>
	protected bool attackedLastFrame;
	protected bool isInvul;

	protected enum AttackType { Default, Upwards, Downwards };
	protected AttackType attackType;

	public List<GameObject> OnEnemyHitParticles = new List<GameObject>();

	/// <summary>
	/// Keys are enemy names, so within one swing a collider whose name is already recorded is not
	/// damaged again.
	/// </summary>
	protected Dictionary<string, Collider> enemiesHitOnCurrentAttack;

	public UnityEvent heroHealthChanged;
	public UnityEvent deathEvent;
	/// <summary>
	/// Caches components and resets combat state; subclass overrides call this first because later
	/// code relies on anim and movement.
	/// </summary>
	protected virtual void Start()
	{
		movement = GetComponent<PlayerControllerMovementBase>();
		anim = GetComponent<Animator>();
		inputEnabled = true;
		currentHealth = maxHealth;
		currentDamageOutput = baseDamageOutput;
		nextAttackTime = 0f;
		nextAbilityATime = 0f;
		nextAbilityDTime = 0f;
		attackedLastFrame = false;
		enemiesHitOnCurrentAttack = new Dictionary<string, Collider>();
		attackAnimationTimeLeft = 0f;
		isInvul = false;
		attackType = AttackType.Default;
		// Matches clips by exact name.
		foreach (AnimationClip clip in anim.runtimeAnimatorController.animationClips)
		{
			if(clip.name == "Attack")
            {
				attackAnimationTime = clip.length;
			}
			if (clip.name == "Caught") {
				caughtAnimationTime = clip.length;
			}
			if (clip.name == "UpAttack")
			{
				upAttackAnimationTime = clip.length;
			}
			if (clip.name == "DownAttack")
			{
				downAttackAnimationTime = clip.length;
			}
		}
	}

	/// <summary>
	/// Acts only on the frame the Attack button is pressed and after the cooldown. In the air,
	/// vertical above 0.5 gives an up attack and below -0.5 a down attack; crouching or on the
	/// ground only the up attack is offered, so holding down there gives a side attack.
	/// </summary>
	protected void Attack()
	{
		if (inputEnabled && Input.GetButtonDown("Attack") && Time.time > nextAttackTime)
		{
			if (movement.GetMoveState() == EPlayerState.Jumping || movement.GetMoveState() == EPlayerState.Falling)
			{
				if (Input.GetAxis("Vertical") > 0.5f)
				{
					anim.SetTrigger("upAttack");
					Debug.Log("UpAttack");
					attackAnimationTimeLeft = upAttackAnimationTime;
					attackType = AttackType.Upwards;
				}
				else if (Input.GetAxis("Vertical") < -0.5f)
				{
					anim.SetTrigger("downAttack");
					Debug.Log("DownAttack");
					attackAnimationTimeLeft = downAttackAnimationTime;
					attackType = AttackType.Downwards;
				}
				else
				{
					anim.SetTrigger("attack");
					Debug.Log("SideAttack");
					attackAnimationTimeLeft = attackAnimationTime;
					attackType = AttackType.Default;
				}
			}
			else if (movement.GetMoveState() == EPlayerState.CrouchIdle || movement.GetMoveState() == EPlayerState.CrouchWalking)
			{
				if (Input.GetAxis("Vertical") > 0.5f)
				{
					anim.SetTrigger("upAttack");
					Debug.Log("CrouchUpAttack");
					attackAnimationTimeLeft = upAttackAnimationTime;
					attackType = AttackType.Upwards;
				}
				else
				{
					anim.SetTrigger("attack");
					Debug.Log("CrouchSideAttack");
					attackAnimationTimeLeft = attackAnimationTime;
					attackType = AttackType.Default;
				}
			}
			else
			{
				if (Input.GetAxis("Vertical") > 0.5f)
				{
					anim.SetTrigger("upAttack");
					Debug.Log("UpAttack");
					attackAnimationTimeLeft = upAttackAnimationTime;
					attackType = AttackType.Upwards;
				}
				else
				{
					anim.SetTrigger("attack");
					Debug.Log("SideAttack");
					attackAnimationTimeLeft = attackAnimationTime;
					attackType = AttackType.Default;
				}
			}
			// A fresh dictionary per swing lets enemies hit by the previous swing be hit again.
			enemiesHitOnCurrentAttack = new Dictionary<string, Collider>();
			// The first hit check runs here on the press frame and PollForHits repeats it on later
			// frames. Each type uses its own point and its own entry of OnEnemyHitParticles, index
			// 0, 1 or 2, so that list needs at least three elements.
			if (attackType == AttackType.Default)
			{
				if (attackPoint != null)
				{
					Collider[] hitEnemies = Physics.OverlapSphere(attackPoint.position, attackRange, enemyLayers);
					foreach (Collider enemy in hitEnemies)
					{
						// Every collider on enemyLayers needs a BaseBase component, since its name
						// is read here and it receives the damage.
						var enemyName = enemy.gameObject.GetComponent<BaseBase>().name;
						if (!enemiesHitOnCurrentAttack.ContainsKey(enemyName))
						{
							enemiesHitOnCurrentAttack.Add(enemyName, enemy);
							enemy.gameObject.GetComponent<BaseBase>().Damage(currentDamageOutput);
							OnEnemyHitParticles[0].GetComponent<ParticleSystem>().Play();
							Debug.Log("We hit " + enemyName);
						}

					}
				}
			}
			else if (attackType == AttackType.Upwards)
			{
				if (upwardsAttackPoint != null)
				{
					Collider[] hitEnemies = Physics.OverlapSphere(upwardsAttackPoint.position, attackRange, enemyLayers);
					foreach (Collider enemy in hitEnemies)
					{
						var enemyName = enemy.gameObject.GetComponent<BaseBase>().name;
						if (!enemiesHitOnCurrentAttack.ContainsKey(enemyName))
						{
							enemiesHitOnCurrentAttack.Add(enemyName, enemy);
							enemy.gameObject.GetComponent<BaseBase>().Damage(currentDamageOutput);
							OnEnemyHitParticles[1].GetComponent<ParticleSystem>().Play();
							Debug.Log("We hit " + enemyName);
						}
					}
				}
			}
			else if (attackType == AttackType.Downwards)
			{
				if (downwardsAttackPoint != null)
				{
					Collider[] hitEnemies = Physics.OverlapSphere(downwardsAttackPoint.position, attackRange, enemyLayers);
					foreach (Collider enemy in hitEnemies)
					{
						var enemyName = enemy.gameObject.GetComponent<BaseBase>().name;
						if (!enemiesHitOnCurrentAttack.ContainsKey(enemyName))
						{
							enemiesHitOnCurrentAttack.Add(enemyName, enemy);
							enemy.gameObject.GetComponent<BaseBase>().Damage(currentDamageOutput);
							OnEnemyHitParticles[2].GetComponent<ParticleSystem>().Play();
							Debug.Log("We hit " + enemyName);
						}
					} 
				}
			}
			attackedLastFrame = true;
			// Example: attackRate 3 at Time.time 10 allows the next attack after 10.333 s.
			nextAttackTime = Time.time + 1f / attackRate;
		}
	}

	/// <summary>
	/// The subclass Update calls this before Attack, so it first sees a swing on the following
	/// frame. That call divides the clip length by the current animator state speed, so a 0.6 s
	/// clip at speed 2 leaves 0.3 s. Each call then subtracts deltaTime and, while time remains,
	/// repeats the overlap check for the active attack type.
	/// </summary>
	protected void PollForHits()
	{
		if(attackedLastFrame)
        {
			attackedLastFrame = false;
			attackAnimationTimeLeft /= anim.GetCurrentAnimatorStateInfo(0).speed;
        }
		attackAnimationTimeLeft -= Time.deltaTime;
		if (attackAnimationTimeLeft > 0)
		{
			if (attackType == AttackType.Default)
			{
				if (attackPoint != null)
				{
					Collider[] hitEnemies = Physics.OverlapSphere(attackPoint.position, attackRange, enemyLayers);
					foreach (Collider enemy in hitEnemies)
					{
						var enemyName = enemy.gameObject.GetComponent<BaseBase>().name;
						if (!enemiesHitOnCurrentAttack.ContainsKey(enemyName))
						{
							enemiesHitOnCurrentAttack.Add(enemyName, enemy);
							enemy.gameObject.GetComponent<BaseBase>().Damage(currentDamageOutput);
							OnEnemyHitParticles[0].GetComponent<ParticleSystem>().Play();
							Debug.Log("We hit " + enemyName);
						}
					}
				}
			}
			else if (attackType == AttackType.Upwards)
			{
				if (upwardsAttackPoint != null)
				{
					Collider[] hitEnemies = Physics.OverlapSphere(upwardsAttackPoint.position, attackRange, enemyLayers);
					foreach (Collider enemy in hitEnemies)
					{
						var enemyName = enemy.gameObject.GetComponent<BaseBase>().name;
						if (!enemiesHitOnCurrentAttack.ContainsKey(enemyName))
						{
							enemiesHitOnCurrentAttack.Add(enemyName, enemy);
							enemy.gameObject.GetComponent<BaseBase>().Damage(currentDamageOutput);
							OnEnemyHitParticles[1].GetComponent<ParticleSystem>().Play();
							Debug.Log("We hit " + enemyName);
						}
					}
				}
			}
			else if (attackType == AttackType.Downwards)
			{
				if (downwardsAttackPoint != null)
				{
					Collider[] hitEnemies = Physics.OverlapSphere(downwardsAttackPoint.position, attackRange, enemyLayers);
					foreach (Collider enemy in hitEnemies)
					{
						var enemyName = enemy.gameObject.GetComponent<BaseBase>().name;
						if (!enemiesHitOnCurrentAttack.ContainsKey(enemyName))
						{
							enemiesHitOnCurrentAttack.Add(enemyName, enemy);
							enemy.gameObject.GetComponent<BaseBase>().Damage(currentDamageOutput);
							OnEnemyHitParticles[2].GetComponent<ParticleSystem>().Play();
							Debug.Log("We hit " + enemyName);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Default ability: fires the animator trigger and starts a cooldown of 1 / abilityARate
	/// seconds. Subclasses may replace this.
	/// </summary>
	protected virtual void AbilityA()
	{
		if (inputEnabled && Input.GetButtonDown("AbilityA") && Time.time > nextAbilityATime)
		{
			anim.SetTrigger("abilityA");
			nextAbilityATime = Time.time + 1f / abilityARate;
			Debug.Log("AbilityA");
		}
	}

	protected virtual void AbilityD()
	{
		if (inputEnabled && Input.GetButtonDown("AbilityD") && Time.time > nextAbilityDTime)
		{
			anim.SetTrigger("abilityD");
			nextAbilityDTime = Time.time + 1f / abilityDRate;
			Debug.Log("AbilityD");
		}
	}

	/// <summary>
	/// Plays the death trigger, notifies listeners, stops the movement component's input and
	/// jumping, and moves the hero 6 units down.
	/// </summary>
	protected void Death()
    {
		anim.SetTrigger("dead");
		deathEvent.Invoke();
		movement.InputEnabled = false;
		movement.JumpEnabled = false;
		Vector3 currentPos = transform.position;
		transform.position = new Vector3(currentPos.x, currentPos.y - 6.0f, currentPos.z);
	}

	/// <summary>
	/// While invulnerable the hit is ignored but heroHealthChanged still fires. Otherwise the
	/// coroutine runs up to its first yield and sets isInvul before health drops, so further hits
	/// during invulTime are ignored. Example: 4 health and a hit of 4 leaves 0, which calls Death.
	/// </summary>
	public void Damage(int hitDamage)
    {
		if (!isInvul) {
			StartCoroutine(Invulnerable());
			currentHealth -= hitDamage;
		}
		heroHealthChanged.Invoke();

		if (currentHealth <= 0)
        {
			Death();
		}
	}

	/// <summary>
	/// Draws the three hit spheres with the shared attackRange in the editor when the object is
	/// selected.
	/// </summary>
	protected void OnDrawGizmosSelected()
	{
		if(attackPoint != null)
        {
			Gizmos.DrawWireSphere(attackPoint.position, attackRange);
		}
		if (upwardsAttackPoint != null)
		{
			Gizmos.DrawWireSphere(upwardsAttackPoint.position, attackRange);
		}
		if (downwardsAttackPoint != null)
		{
			Gizmos.DrawWireSphere(downwardsAttackPoint.position, attackRange);
		}
	}

	/// <summary>
	/// Keeps isInvul set for invulTime seconds while pulsing the colour: green and blue fall until
	/// both are below 0.1, leaving a red tint, then the channels rise back toward the original and
	/// the cycle repeats.
	/// </summary>
	protected IEnumerator Invulnerable() {
		float startTime = Time.time;
		float lastColorChangeTime = startTime;

		float colorChangeRate = 24f;

		float colorChangeConst = 5f;

		isInvul = true;

		// Damage only starts this while isInvul is false, so the captured colour is never a
		// mid-flash tint.
		Color originalColor = meshRenderer.material.color;
		Color currentColor = originalColor;

		bool changingColor = true;

		while (Time.time < startTime + invulTime) {
			if (Time.time < lastColorChangeTime + 1.0f / colorChangeRate) {
				if (changingColor) {
					bool allVarsAreNeg = true;

					// Each step moves a channel by 5 × deltaTime. At 60 fps that is about 0.083
					// per frame, so green at 1 needs about 11 frames to drop below 0.1.
					if (currentColor.g >= 0.1f) {
						currentColor.g -= colorChangeConst * Time.deltaTime;
						allVarsAreNeg = false;
					}

					if (currentColor.b >= 0.1f) {
						currentColor.b -= colorChangeConst * Time.deltaTime;
						allVarsAreNeg = false;
					}
					// Switch flag

					if (allVarsAreNeg) {
						changingColor = false;
					}
				} else {
					bool allVarsFinished = true;

					// Rising stops once every channel reaches or passes its original value, and
					// then the fade-down starts again.
					if (currentColor.r < originalColor.r) {
						currentColor.r += colorChangeConst * Time.deltaTime;
						allVarsFinished = false;
					}

					if (currentColor.g < originalColor.g) {
						currentColor.g += colorChangeConst * Time.deltaTime;
						allVarsFinished = false;
					}

					if (currentColor.b < originalColor.b) {
						currentColor.b += colorChangeConst * Time.deltaTime;
						allVarsFinished = false;
					}

					// Switch flag
					if (allVarsFinished) {
						changingColor = true;

					}
				}

				meshRenderer.material.color = currentColor;
				lastColorChangeTime = Time.time;
			}

			yield return null;
		}

		// Restores the entry colour whatever phase the pulse was in.
		meshRenderer.material.color = originalColor;

		isInvul = false;
		yield break;
	}
}
