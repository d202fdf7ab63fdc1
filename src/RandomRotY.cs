/*
 * Adds a random yaw between 0 and 359.9 degrees each time the object is enabled, drawn from the
 * stream chosen by pseudoRandom.
 */
using UnityEngine;

public class RandomRotY : MonoBehaviour {
    public bool pseudoRandom = true;

    void OnEnable()	{
        if (pseudoRandom)
        {
            // Rotate is relative, so repeated enables accumulate turns.
            transform.Rotate(new Vector3(0.0f, RandomGenerator.getPseudoRandomRange(0f, 359.9f), 0.0f));
        }
        else
        {
            transform.Rotate(new Vector3(0.0f, RandomGenerator.getRandomRange(0f, 359.9f), 0.0f));
        }
    }
}
