/*
 * Boss that picks attacks at random and runs most of them through Animator parameters. NeutralWait
 * waits a random time, then either starts the Charge coroutine, sets the Earthquake trigger, sets
 * a Swing count, or plays the death trigger once health is at or below zero. SwingLoop and
 * HatchLoop each turn the boss toward the player and count their Animator integer down by one,
 * with SwingLoop also firing a fan of slashes. Charge finishes by facing the player and firing
 * EndState; RockTrigger starts a rock shower between the two boundaries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class RobotBoss : BossBase
{
    enum State
    {
        nuetral,
        Charge,
        Earthquake,
        Swing,
        GuyAttack,
        Death
    }
    bool isPounding = false;

    public float speed = 1f;
    public Animator animator;
    public Transform leftBoundary;
    public Transform rightBoundary;
    public int maxRockAmount = 10;
    public GameObject[] rockPrefabs;
    public GameObject SlashPrefab;
    public Transform armSpawn;

    public Transform player;

    /// <summary>
    /// Random attack pool for NeutralWait; GuyAttack and Death are not in it, so Death comes only
    /// from the health check.
    /// </summary>
    State[] states = { State.Charge, State.Earthquake, State.Swing};

    public int maxSwingRounds = 5;
    public Transform[] chargePoints;

    /// <summary>
    /// Charge point used last; Charge removes it from the candidates so the boss never picks the
    /// same point twice in a row.
    /// </summary>
    int currentPointIndex = 0;

    public int rotated = 1;

    float maxWaitTime = 1f;
    
    State currentState = State.nuetral ;
    // Start is called before the first frame update
    void Start()
    {
        name = "Mecha";
        player = FindObjectOfType<PlayerHeroBase>().gameObject.transform;
        health = maxHealth;
    }

    IEnumerator SpawnRocks()
    {
        // Integer Random.Range excludes its max, so this spawns 0 to maxRockAmount-1 rocks, e.g. 0
        // to 9 for the default 10.
        int rockAmnt = Random.Range(0, maxRockAmount);
        for(int i = 0; i < rockAmnt; i++)
        {
            float timer = Random.Range(0.0f, 0.3f);
            // Each rock starts at a random x between the boundaries, at the left boundary's height
            // and at the boss's z.
            Vector3 pos = new Vector3(Random.Range(leftBoundary.position.x, rightBoundary.position.x), leftBoundary.position.y, transform.position.z);
            GameObject rock = Instantiate(rockPrefabs[Random.Range(0,rockPrefabs.Length)], pos, Quaternion.identity);
            // A random gap of 0 to 0.3 seconds separates rocks.
            yield return new WaitForSeconds(timer);
        }
    }

    public void RockTrigger()
    {
        StartCoroutine(SpawnRocks());
    }


    //when the swinging animations come in
    void AirSlash()
    {
        // Five slashes for i = -2..2, pitched 30, 15, 0, -15 and -30 degrees; yaw works out to 270
        // minus the boss's yaw, e.g. 270 when facing 0 and 90 when facing 180.
        for (int i = -2; i < 3; i++)
        {
            GameObject slashTrail = Instantiate(SlashPrefab, armSpawn.position,Quaternion.Euler(i*-15, 90 - transform.rotation.eulerAngles.y+180, 0));
        }
    }
    void EndState()
    {
        animator.SetTrigger("EndState");
    }

    IEnumerator Charge()
    {
        // determine the position
        animator.SetTrigger("ChargeTrigger");
        // This local speed hides the speed field and gives 14 units per second.
        float speed = 10 * 1.4f;
        // Works on exactly three charge points; after removing the current index two remain, e.g.
        // from point 1 it picks 0 or 2.
        List<int> PointsIndexes = new List<int> { 0, 1, 2 };
        PointsIndexes.Remove(currentPointIndex);
        int newIndex = PointsIndexes[Random.Range(0, PointsIndexes.Count)];
        currentPointIndex = newIndex;

        Vector3 newPos = chargePoints[newIndex].position;
        int rotationScaler;
        // Rotation 0 faces -x and 180 faces +x, matching lookAtPlayer; rotationScaler carries the
        // travel sign for the loop below.
        if (newPos.x < transform.position.x)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
            rotationScaler = -1;
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
            rotationScaler = 1;
        }
        // Stops within 0.5 units of the target x, or once a large frame step has passed it.
        while ((newPos.x - transform.position.x) * rotationScaler > 0.5f)
        {
            transform.position = transform.position + speed * rotationScaler * Time.deltaTime * new Vector3(1, 0, 0);
            yield return null;
        }
        lookAtPlayer();
        EndState();
    }

    public void HatchLoop()
    {
        lookAtPlayer();
        // Counts the hatch parameter down by one per call.
        animator.SetInteger("HatchInt", animator.GetInteger("HatchInt") - 1);
    }

    public void SwingLoop()
    {
        lookAtPlayer();
        AirSlash();
        animator.SetInteger("SwingInt", animator.GetInteger("SwingInt") - 1);
    }

    void lookAtPlayer()
    {
        if (player.position.x < transform.position.x)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
    }

    IEnumerator NeutralWait()
    {
        // Waits 0.5 to maxWaitTime seconds, 1 by default.
        float waitTime = Random.Range(.5f, maxWaitTime);
        yield return new WaitForSeconds(waitTime);
        State newState;
        if (health <= 0)
        {
            newState = State.Death;
        }
        else
        {
            newState = states[Random.Range(0, states.Length)];
        }
        switch (newState)
        {
            case State.Charge:
                StartCoroutine(Charge());
                break;
            case State.Earthquake:
                animator.SetTrigger("EarthquakeTrigger");
                break;
            case State.GuyAttack:
                int newRate = Random.Range(1, 5);
                animator.SetInteger("HatchInt", newRate);
                break;
            case State.Swing:
                // One to four swings, since integer Random.Range excludes 5; SwingLoop counts this
                // down.
                int newTime = Random.Range(1, 5);
                animator.SetInteger("SwingInt", newTime);
                break;
            case State.Death:
                animator.SetTrigger("DeathTrigger");
                // The death animation and onBossDeath are both raised here, from the same health
                // check.
                onBossDeath.Invoke();
                break;
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.gameObject.name);
        if (other.gameObject.tag == "Player")
        {
            // Contact damage here is a fixed 1 rather than contactDamage.
            other.gameObject.GetComponent<PlayerHeroBase>().Damage(1);
        }
    }
}
