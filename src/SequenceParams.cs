/*
 * Serializable group of settings for one sequence, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class SequenceParams
{
    public SequenceType type;
    public Texture background;
    public AnimationClip[] animations;
    public Transform[] objects;
    public PhotoCapture[] photos;
    public bool isTrick;
}
