/*
 * Exposes two public Transform references through a singleton class.
 */
using UnityEngine;

public class SceneManager : Singleton<SceneManager>
{
    public Transform scenePhoto;
    public Transform sceneSequence;
	
    public void Start ()
    {
       
    }
}
