/*
 * Spike that rises toward where the player stood when it spawned, then drops back and destroys
 * itself near its start.
 */
using UnityEngine;

public class SpikeBehaviour : MonoBehaviour
{
    Vector3 startPos;
    Vector3 targetPos;
    Vector3 up = new Vector3(0,1,0);

    public float distanceScaler = 1.0f;
    public float marginDistance = 0.5f;
    public float speedScalar = 1.0f;
    bool reversed;
    // Start is called before the first frame update
    void Start()
    {
        GameObject target = GameObject.FindGameObjectWithTag("Player");
        targetPos = target.transform.position;
        startPos = transform.position;

        // Speed is the height gap over distanceScaler, so the rise takes about distanceScaler
        // seconds; e.g. a gap of 3 with scaler 1 gives 3 units per second.
        speedScalar = (targetPos.y - startPos.y)/distanceScaler;

        Debug.LogFormat("Start Pos: {0} Target Pos: {1}",startPos, targetPos);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(up * speedScalar * Time.deltaTime);
        if(!reversed)
        {
            // Uses full 3D distance, so reversal relies on the spike sharing the target's x and z.
            if(Vector3.Distance(transform.position, targetPos) < marginDistance)
            {
                Debug.Log(string.Format("Reversed {0}  {1}", Vector3.Distance(transform.position, targetPos),Vector3.Distance(transform.position, startPos)));
                reversed = true;
                // Flipping the direction sends it back down at the same speed.
                up *= -1;
            }
        }
        else
        {
            if(Vector3.Distance(transform.position, startPos) < marginDistance)
            {
                Destroy(gameObject);
            }
        }
    }
}
