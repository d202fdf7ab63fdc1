/*
 * Offers one-argument hooks that adjust the player: setting one Euler axis of its Body child,
 * toggling particles, scaling the spline speed by fSpeedMod, and clearing currentModule. Start
 * caches Player.instance, so the player must exist first.
 */
using UnityEngine;

public class EventListener : MonoBehaviour {
	private Vector3 tmpVector3;
	
	private Player myPlayer;
	private SWS.splineMove mySplineMove;
	
	void Start() {
		myPlayer = Player.instance;
		mySplineMove = myPlayer.transform.GetComponent(typeof(SWS.splineMove)) as SWS.splineMove;
	}
	
	public void VNTRotationXChange(float _value) {
		// Find returns null when no direct child is named Body, and the access that follows then
		// throws.
		tmpVector3 = myPlayer.transform.Find("Body").transform.eulerAngles;
		tmpVector3.x = _value;
		myPlayer.transform.Find("Body").transform.eulerAngles = tmpVector3;
	}
	
	public void VNTRotationYChange(float _value) {
		tmpVector3 = myPlayer.transform.Find("Body").transform.eulerAngles;
		tmpVector3.y = _value;
		myPlayer.transform.Find("Body").transform.eulerAngles = tmpVector3;
	}
	
	public void VNTParticleActivate(ParticleSystem _particle) {
		_particle.gameObject.SetActive(true);
	}
	
	public void VNTParticleDeactivate(ParticleSystem _particle) {
		_particle.gameObject.SetActive(false);
	}
	
	public void VNTSpeedChange(float _speed) {
		mySplineMove.ChangeSpeed(_speed * LevelManager.instance.fSpeedMod);
	}
	
	public void VNTModuleEnd() {
		myPlayer.currentModule = null;
	}
}
