/*
 * Captures a Transform's local position, rotation and scale at construction; these are copied
 * structs, so later changes do not affect it.
 */
using UnityEngine;

public class TransformData
{
    public Vector3 localPosition;
    public Quaternion localRotation;
    public Vector3 localScale;

    public TransformData(Transform transform)
    {
        localPosition = transform.localPosition;
        localRotation = transform.localRotation;
        localScale = transform.localScale;
    }
}
