/*
 * Returns random points spread over the collider's width and length, both read once in Awake so
 * later resizing is not picked up.
 */
using UnityEngine;

public class DecorGenerator : MonoBehaviour {
    
    public int _decorcount = 1;
    private float _width;
    private float _length;
    private Vector3 _position;
    private Vector3 _tempVec3;

    public void Awake() {
        _tempVec3 = new Vector3(0, 0, 0);
        _position = new Vector3(0, 0, 0);
        _width = transform.GetComponent<Collider>().bounds.size.x;
        _length = transform.GetComponent<Collider>().bounds.size.z;
    }
    
    public Vector3 getRandomPoint() {
    	// _position stays at zero, so points centre on the origin, not the collider. With a width
    	// of 10, x spans -5 to 5 if the random range stays between 0 and the width.
    	_tempVec3.x = _position.x - _width / 2 + RandomGenerator.getPseudoRandomRange(0, _width);
        _tempVec3.y = _position.y;
        _tempVec3.z = _position.z - _length / 2 + RandomGenerator.getPseudoRandomRange(0, _length);
        return _tempVec3;
    }
}
