/*
 * Writes a fixed message to the console whenever OwO is called.
 */
using UnityEngine;

public class ButtonTest : MonoBehaviour
{
    public void OwO()
    {
        Debug.Log("OwO");
    }
}
