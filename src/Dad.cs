using UnityEngine;

/// <summary>
/// Base class whose overridable Start and Update are used by Son.
/// </summary>
public abstract class Dad : MonoBehaviour
{
    protected string printStatement;
    // Start is called before the first frame update
    protected virtual void Start()
    {
        Debug.Log("Hello from Dad");
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        
    }

    /// <summary>
    /// Protected helper that subclasses call.
    /// </summary>
    protected void test()
    {
        Debug.Log("Accessed");
    }
}
