using System.Collections.Generic;
using UnityEngine;

public class MovementPlatforms : MonoBehaviour
{

    public List<Transform> waypoints;

    //playform movement speed
    public float moveSpeed;

    public int target;

    // Update is called once per frame
    void Update()
    {
        // MoveTowards never overshoots, so the exact equality check in FixedUpdate can match.
        transform.position = Vector3.MoveTowards(transform.position,waypoints[target].position, moveSpeed * Time.deltaTime);
    }

    private void FixedUpdate()
    {
        //are we at the location we want to be at
        if (transform.position == waypoints[target].position)
        {
            if (target == (waypoints.Count - 1)) //loop to the beginning
            {
                target = 0;
            }
            else
            {
                target += 1;
            }
        }
    }

}
