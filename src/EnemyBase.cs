/*
 * Enemy whose damage only raises the health-changed event, and whose trigger hurts any
 * Player-tagged collider by contactDamage.
 */
using UnityEngine;

public abstract class EnemyBase : BaseBase
{
    public override void Damage(float damageValue)
    {
        onBossHealthChanged.Invoke();
    }
    public void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.gameObject.name);
        if (other.gameObject.tag == "Player")
        {
            other.gameObject.GetComponent<PlayerHeroBase>().Damage(contactDamage);
        }
    }
}
