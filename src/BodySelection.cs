/*
 * Runs the onClick delegates on release only if the pointer is still over this collider, so a
 * press here followed by a release elsewhere does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodySelection : MonoBehaviour {
    private float _originaleScale;
    private bool _isMouseOver;
    private bool _isMouseDown;

    public List<EventDelegate> onClick;


    // Use this for initialization
    public void Start ()
    {
	    _originaleScale = transform.localScale.x;
    }

    public void OnMouseEnter() {
        _isMouseOver = true;
    }
    public void OnMouseExit() {
        _isMouseOver = false;
    }
    public void OnMouseDown() {
        _isMouseDown = true;
    }
    /// <summary>
    /// Unity sends OnMouseUp to the collider that received the press.
    /// </summary>
    public void OnMouseUp() {
        _isMouseDown = false;
        if (_isMouseOver) {
            EventDelegate.Execute(onClick);
        }
    }
}
