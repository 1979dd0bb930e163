using UnityEngine;

public class WormSegment : EnemyBase
{
	public WormBoss wormParent;
	// Start is called before the first frame update
	void Start()
	{
		// The segment reports itself under the worm boss's name.
		name = "WormBoss";

		wormParent = FindObjectOfType<WormBoss>();
	}

	public override void Damage(float hitDamage)
	{
		Debug.Log(gameObject.name+ "was hit for " + hitDamage.ToString());

		// Hits on any segment pass their damage to the worm parent.
		wormParent.Damage(hitDamage);
		base.Damage(hitDamage);
	}
}
