/*
 * Spins the object about its up axis at 15 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	float speed = 15f;

    public void Update()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * speed);
    }
}
