/*
 * An edit-mode component that only holds an icon atlas reference.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Test : MonoBehaviour {
		
	public UIAtlas iconAtlas;
}
