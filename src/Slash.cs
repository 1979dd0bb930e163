using UnityEngine;

/// <summary>
/// A projectile that moves forward at a fixed speed and removes itself after 6 s.
/// </summary>
public class Slash : EnemyBase
{
    public float speed = 800f;
    private float liveTime = 6f;
    private float startTime;

    // Start is called before the first frame update
    void Start()
    {
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Speed is in units per second, so 800 covers 4,800 units over its lifetime.
        transform.position += transform.forward * Time.deltaTime * speed;
        if ((Time.time - startTime) > liveTime)
        {
            Destroy(this.gameObject);
        }
    }
}
