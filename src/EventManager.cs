using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds an event field that is never created or raised here.
/// </summary>
public class EventManager : MonoBehaviour
{
    UnityEvent healthChanged;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
