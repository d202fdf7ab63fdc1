/*
 * Moves its target right by 0.01 units per frame, wrapping from 1.5 back by 2, to -0.5.
 */
using UnityEngine;

public class FondQTE : MonoBehaviour
{

    public Transform _transform;
    public Vector3 _vec3;

    void Update()
    {
        _vec3 = _transform.position;
        _vec3.x += 0.01f;
        if (_vec3.x >= 1.5f) _vec3.x -= 2f;
        _transform.position = _vec3;
    }
}
