/*
 * Logs its own greeting at start, then logs through test every frame.
 */
using UnityEngine;

public class Son : Dad
{

    protected override void Start()
    {
        Debug.Log("Hello from Son");
    }

    protected override void Update()
    {
        test();
    }
}
