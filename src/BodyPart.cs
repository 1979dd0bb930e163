/*
 * Places body part transforms and a line renderer on a quadratic Bezier curve that starts at a
 * random point inside the box between rangeStart and rangeEnd, and whose end swings toward the
 * target every frame.
 */
using UnityEngine;
public class BodyPart : MonoBehaviour
{
    public float speed = 0.5f;
    public float rotationSpeed = 50f;
    
    private float dis;

    public Transform target;
    public Transform rangeStart;
    public Transform rangeEnd;
    public float bbDistance = 5;
    Vector3[] bbPoints = new Vector3[3];
    public Transform[] bodyParts;
    public LineRenderer lineRenderer;

    void Start () {
        //randomly create the bbPoints within the confines of a box

        float xPos = Random.Range(rangeStart.position.x,rangeEnd.position.x);
        float yPos = Random.Range(rangeStart.position.y,rangeEnd.position.y);
        float zPos = Random.Range(rangeStart.position.z,rangeEnd.position.z);

        bbPoints[0] = new Vector3(xPos, yPos, zPos);
        // The middle control point sits bbDistance straight below the start and stays fixed after
        // Start.
        bbPoints[1] = new Vector3(xPos, yPos-bbDistance, zPos);
        bbPoints[2] = new Vector3(xPos, yPos - (bbDistance*2), zPos);

        GetComponent<LineRenderer>().SetPositions(bbPoints);

        lineRenderer.positionCount = bodyParts.Length;
    }

    private void Update() {
        Vector3[] lPositions = new Vector3[bodyParts.Length];

        GetComponent<LineRenderer>().SetPositions(bbPoints);

        Vector3 u_vec = (target.position - bbPoints[0]);
        // The end point is recomputed each frame to lie 2*bbDistance from the start, in the
        // direction of the target.
        bbPoints[2] = (u_vec.normalized * (bbDistance * 2)) + bbPoints[0];

        for (int i = 0; i < bodyParts.Length; ++i)
        {
            // t spreads evenly from 0 to 1 across the parts, e.g. five parts get 0, 0.25, 0.5,
            // 0.75, 1, so at least two parts are needed.
            float t = (float)i / (float)(bodyParts.Length - 1);

            // Quadratic Bezier weights (1-t)^2, 2(1-t)t and t^2; at t = 0.5 they are 0.25, 0.5 and
            // 0.25.
            Vector3 p = bbPoints[0] * (Mathf.Pow(1.0f - t, 2)) + bbPoints[1] * (1.0f - t) * t * 2.0f + bbPoints[2] * (Mathf.Pow(t, 2));

            bodyParts[i].position = p;
            lPositions[i] = p;
        }
        lineRenderer.SetPositions(lPositions);
    }
}
