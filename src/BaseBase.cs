/*
 * Shared base for hittable bosses and enemies, holding a name, a death flag, health and death
 * events, contact damage and an abstract Damage.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class BaseBase : MonoBehaviour
{
	public string name;
	public bool deathTriggered;
	public UnityEvent onBossHealthChanged;
	public UnityEvent onBossDeath;

	public int contactDamage = 1;
	
	public abstract void Damage(float damageValue);
}
