/*
 * Holds an inspector-assigned array of resource path strings; its Awake has no body.
 */
using UnityEngine;

public class AddResourcePath : MonoBehaviour
{
    public string[] SeedResourcePaths;

    void Awake()
    {
    }
}
