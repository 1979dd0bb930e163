using UnityEngine;

public class Rock : EnemyBase
{
    // Start is called before the first frame update
    void Start()
    {
        Vector3 randAngles = new Vector3();
        for (int i = 0; i < 3; i++)
        {
            // Each axis spins at a random rate between 0 and pi/2 rad/s.
            randAngles[i] = Random.Range(0, Mathf.PI / 2);
        }
        GetComponent<Rigidbody>().angularVelocity = randAngles;
    }
}
