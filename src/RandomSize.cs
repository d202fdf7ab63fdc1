/*
 * On Awake, gives the object a random non-uniform scale from the pseudo-random stream.
 */
using UnityEngine;

public class RandomSize : MonoBehaviour
{
    void Awake()
    {
        // Draws x, y and z in that order, each from 1 to 2.
        transform.localScale = new Vector3(RandomGenerator.getPseudoRandomRange(1f, 2f),
                                          RandomGenerator.getPseudoRandomRange(1f, 2f),
                                          RandomGenerator.getPseudoRandomRange(1f, 2f));
    }
}
