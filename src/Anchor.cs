/*
 * Moves the object once, at start, to a main-camera viewport point while keeping its own depth.
 */
using UnityEngine;

public class Anchor : MonoBehaviour
{
    public Vector3 viewport;

    private void Start()
    {
        var newPosition = Camera.main.ViewportToWorldPoint(viewport);
        newPosition.z = transform.position.z;
        transform.position = newPosition;
    }
}
