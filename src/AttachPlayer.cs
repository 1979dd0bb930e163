/*
 * Carries the player with this object: a Player-tagged collider entering the trigger is parented
 * to this transform so it moves along with it, and is unparented when it leaves.
 */
using UnityEngine;

public class AttachPlayer : MonoBehaviour
{
    private Transform ourTransform;
    void Start()
    {
        ourTransform = GetComponent<Transform>();

    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.gameObject.transform.parent = ourTransform;
            Debug.Log(other.gameObject.transform.parent.name);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.gameObject.transform.parent = null;
        }
    }
}
