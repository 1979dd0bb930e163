/*
 * Forwards hit damage received by this collider object to the linked player hero.
 */
using UnityEngine;

public class PlayerCollider : MonoBehaviour
{
  public PlayerHeroBase playerHeroBase;
  public void Damage(int hitDamage)
  {
    playerHeroBase.Damage(hitDamage);
  }
}
