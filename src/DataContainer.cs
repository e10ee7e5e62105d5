/*
 * Holds two strings and two integers; Start and Update do nothing.
 */
using UnityEngine;

public class DataContainer : MonoBehaviour
{
    public string val1;

    public string val2;

    public int intval1;

    public int intval2;

    void Start()
    {
    }

    void Update()
    {
    }
}
