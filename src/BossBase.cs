/*
 * Boss health: each hit subtracts the damage, raises onBossHealthChanged, and sets deathTriggered
 * once health is zero or below.
 */
using UnityEngine;

public class BossBase : BaseBase
{
	public float health;
	public float maxHealth = 40;

	public override void Damage(float damageValue)
	{
		health -= damageValue;

		float fillPercentage = health / maxHealth;
		onBossHealthChanged.Invoke();
		if(health <= 0)
		{
			deathTriggered = true;
		}
	}
}
