/*
 * Worm boss state machine driven from Update: while stateChosen is false it picks a state at
 * random, starts the matching coroutine and sets the flag, and each attack coroutine clears the
 * flag when done so the next frame picks again. Move drives the head along a waypoint path with
 * every other segment chasing the one ahead. TailAttacks bends the visible segments along a Bezier
 * curve aimed at the player and drops spikes under them. Death fades the segments and shows the
 * win screen. deathTriggered, set by BossBase when health runs out, ends both attack loops early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WormBoss : BossBase
{
    enum State
    {
        Path1,
        Path2,
        Path3,
        TailAttack,
        LasertAttack,
        Death
    }

    /// <summary>
    /// One waypoint array per path parent, built in Start from that parent's children in child
    /// order, using their world positions at that moment.
    /// </summary>
    public List<Vector3[]> paths = new List<Vector3[]>();
    public GameObject[] pathParents;
    public float alphaStep =0.5f;

    public List<Transform> bodyParts = new List<Transform>();
    public RectTransform UIHealth;
    public GameObject winScreen;

    public float minDistance = 0.25f;
    public float moveSpeed = 1f;
    public float rotationSpeed = 50f;
    public float tailAttackTime = 10.0f;
    public float randomAttckInterval = 2.0f;
    public float spikeDistanceScaler = 1.0f;

    /// <summary>
    /// Number of segments TailAttacks lays on the curve; it must not exceed bodyParts.Count.
    /// </summary>
    public int visibleParts = 4;
    public Transform target;
    public Transform ground;
    public float controlPointDistance;

    public GameObject spikePrefab;

    public Transform tailAttackSpawnRangeStart;
    public Transform tailAttackSpawnRangeEnd;

    /// <summary>
    /// True while a coroutine owns the worm; Update only chooses a new state while it is false.
    /// </summary>
    bool stateChosen;
    State[] states;
    State state = State.Path1;
    void Start()
    {
        health = maxHealth;
        // All enum values in declaration order with Death last, which ChooseNewState depends on.
        states = (State[])System.Enum.GetValues(typeof(State));
        target =  GameObject.FindGameObjectWithTag("Player").transform;

        foreach(GameObject obj in pathParents){
            Vector3[] newPath = new Vector3[obj.transform.childCount];
            for(int i = 0; i < newPath.Length; ++i){
                newPath[i] = obj.transform.GetChild(i).transform.position;
            }
            paths.Add(newPath);
        }

        Debug.Log(paths);
    }

    void Update()
    {
        if(!stateChosen)
        {
            ChooseNewState();
            Debug.Log(state);
            // The path states index paths 0 to 2, so at least three path parents are needed.
            switch(state)
            {
                case State.Path1:
                    stateChosen = true;
                    StartCoroutine(Move(paths[0]));
                    break;
                case State.Path2:
                    stateChosen = true;
                    StartCoroutine(Move(paths[1]));
                    break;
                case State.Path3:
                    stateChosen = true;
                    StartCoroutine(Move(paths[2]));
                    break;
                case State.TailAttack:
                    stateChosen = true;
                    StartCoroutine(TailAttacks(tailAttackTime));
                    break;
                // LasertAttack starts nothing and leaves stateChosen false, so a new state is
                // drawn on the next frame.
                case State.LasertAttack:
                    break;
                case State.Death:
                    // Death sets the flag and never clears it, so no further state is chosen.
                    stateChosen = true;
                    StartCoroutine(Death());
                    break;
                default: break;
            }
        }
    }

    IEnumerator Move(Vector3[] path)
    {
        // All segments start stacked on the first waypoint and spread out as the head pulls away.
        foreach(Transform trans in bodyParts)
        {
            trans.position = path[0];
        }

        bool loopCondition = true;
        int pathIndex = 0;
        float curmoveSpeed = moveSpeed;
        while(loopCondition && !deathTriggered)
        {
            // The head moves along its own forward at curmoveSpeed, then turns toward the current
            // waypoint by at most rotationSpeed*deltaTime radians.
            bodyParts[0].Translate(bodyParts[0].forward * curmoveSpeed * Time.smoothDeltaTime, Space.World);
            float maxRadiansDelta = rotationSpeed * Time.deltaTime;
            Vector3 r_pos = Vector3.RotateTowards(bodyParts[0].transform.forward, path[pathIndex]-bodyParts[0].position, maxRadiansDelta, 0.0f);
            bodyParts[0].rotation = Quaternion.LookRotation(r_pos);
            
            for (int i = 1; i < bodyParts.Count; ++i)
            {
                Transform part = bodyParts[i];
                float dis = Vector3.Distance(bodyParts[i-1].position,part.position);
                // A follower's step grows with its gap to the segment ahead, giving
                // curmoveSpeed^2*dis/minDistance units per second; with defaults 1 and 0.25, a 0.5
                // gap moves at 2 and a 0.25 gap at 1.
                float step = (Time.deltaTime) * dis/minDistance*curmoveSpeed;
                part.Translate(bodyParts[i].forward * curmoveSpeed * step, Space.World);

                maxRadiansDelta = rotationSpeed * Time.deltaTime;
                // Each segment turns toward the one ahead, so the body trails behind the head.
                Vector3 newPos = Vector3.RotateTowards(bodyParts[i].transform.forward, bodyParts[i-1].position-bodyParts[i].position, maxRadiansDelta, 0.0f);
                bodyParts[i].rotation = Quaternion.LookRotation(newPos);
            }

            // Within 1 unit of the waypoint the head targets the next one; passing the last ends
            // the loop.
            float magnitude = (bodyParts[0].position - path[pathIndex]).magnitude;
            if(magnitude < 1.0f)
            {
                pathIndex++;
                if(pathIndex == path.Length)
                {
                    loopCondition = false;
                }
            }
            yield return null;
        }
        // Clearing the flag lets Update choose again, including after an early stop caused by
        // deathTriggered.
        stateChosen = false;

    }

    IEnumerator TailAttacks(float attackTime)
    {
        // Random anchor point inside the box between the two spawn range transforms.
        float xPos = Random.Range(tailAttackSpawnRangeStart.position.x,tailAttackSpawnRangeEnd.position.x);
        float yPos = Random.Range(tailAttackSpawnRangeStart.position.y,tailAttackSpawnRangeEnd.position.y);
        float zPos = Random.Range(tailAttackSpawnRangeStart.position.z,tailAttackSpawnRangeEnd.position.z);

        Vector3[] bbPoints = new Vector3[3];

        bbPoints[0] = new Vector3(xPos, yPos, zPos);
        // The middle control point sits controlPointDistance below the anchor and stays fixed for
        // the whole attack.
        bbPoints[1] = new Vector3(xPos, yPos-controlPointDistance, zPos);
        bbPoints[2] = new Vector3(xPos, yPos - (controlPointDistance*2), zPos);

        Vector3[] bezierPoints = new Vector3[bodyParts.Count];
        Vector3 spikeOffset = new Vector3(0,-1,0)*spikeDistanceScaler;


        bool loopCondition = true;
        float startTime = Time.time;
        float lastAttackTime = Time.time;
        float attackInterval = Random.Range(0f,randomAttckInterval);
        while(loopCondition && !deathTriggered)
        {
            //calculate our bezier points
            Vector3 u_vec = (target.position - bbPoints[0]);
            // The end point lies 2*controlPointDistance from the anchor toward the player and is
            // recomputed every frame, so the tail tracks them.
            bbPoints[2] = (u_vec.normalized * (controlPointDistance * 2)) + bbPoints[0];

            // t uses the full segment count, so only the start of the curve is covered; with 8
            // parts and 4 visible, t runs 3/7, 2/7, 1/7, 0.
            for(int i = visibleParts-1; i >= 0; --i)
            {
                float t = (float)i / (float)(bodyParts.Count - 1);
                Vector3 p = bbPoints[0] * (Mathf.Pow(1.0f - t, 2)) + bbPoints[1] * (1.0f - t) * t * 2.0f + bbPoints[2] * (Mathf.Pow(t, 2));
                // The index is reversed, so bodyParts[0] gets the largest t, farthest toward the
                // player, and bodyParts[visibleParts-1] sits on the anchor.
                bodyParts[visibleParts-1 - i].position = p;
                
                bezierPoints[i] = p;

                if(i == 0)
                {
                    // This limit is rotationSpeed itself, not scaled by deltaTime, so with the
                    // default 50 radians the head turns fully to face the player every frame.
                    float maxRadiansDelta = rotationSpeed;
                    Vector3 r = Vector3.RotateTowards(bodyParts[0].transform.forward, target.position-bodyParts[0].position, maxRadiansDelta, 0.0f);
                    bodyParts[0].rotation = Quaternion.LookRotation(r);
                }
                else
                {
                    float maxRadiansDelta = rotationSpeed;
                    Vector3 newPos = Vector3.RotateTowards(bodyParts[i].transform.forward, bodyParts[i-1].position-bodyParts[i].position, maxRadiansDelta, 0.0f);
                    bodyParts[i].rotation = Quaternion.LookRotation(newPos);
                }
            }

            // Spikes appear after a random interval of up to randomAttckInterval seconds beneath the
            // player at ground height, offset down by spikeDistanceScaler.
            if(Time.time - lastAttackTime > attackInterval)
            {
                Debug.Log("Spiked!");
                lastAttackTime = Time.time;
                // A new random wait of 0 to randomAttckInterval seconds is drawn after each spike.
                attackInterval = Random.Range(0f,randomAttckInterval);
                GameObject spikeSpawn = Instantiate(spikePrefab, new Vector3(target.position.x,ground.position.y, target.position.z) + spikeOffset, Quaternion.identity);
            }

            // The attack ends once attackTime seconds have passed since it started.
            if(Time.time - startTime > attackTime)
            {
                loopCondition = false;
            }
            yield return null;
        }
        stateChosen = false;
    }

    private void ChooseNewState()
    {
        if(health <= 0)
        {
            state = State.Death;
        }
        else
        {
            // Integer Random.Range excludes its max, so with six states an index from 0 to 4 is
            // drawn, and Death, the last value, comes only from the health check.
            int randomState = Random.Range(0,states.Length-1);
            state = states[randomState];
        }
    }

    IEnumerator Death()
    {
        //make the boss disappear
        for(int i = 0; i < bodyParts.Count; i++)
        {
            // Colliders are turned off first, so the fading worm can no longer be hit or deal
            // contact damage.
            bodyParts[i].gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        
        float alpha = 1;
        // Fades the colour from 1 toward 0.1 at alphaStep per second, e.g. about 1.8 seconds at
        // 0.5; only RGB darkens, while alpha stays 1.
        while(alpha > 0.1)
        {
            alpha -= alphaStep*Time.deltaTime;
            for(int i = 0; i < bodyParts.Count; i++)
            {
                bodyParts[i].gameObject.GetComponent<MeshRenderer>().material.color = new Color(alpha,alpha,alpha,1f);
            }
            yield return null;
        }
        // The win screen appears only after the fade finishes.
        winScreen.SetActive(true);
    }

}
