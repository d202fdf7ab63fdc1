/*
 * A pickup scaled to 1.5 / fScaleMod on enable, which gives 0.75 when fScaleMod is 2. gather hides
 * the particles and, over 0.2 s, shrinks it while lifting it 3.5 units above the position noted at
 * enable. destroy then disables it and parents it back under LevelManager's pool.
 */
using UnityEngine;
using DG.Tweening;

public class Collectable : MonoBehaviour {
	public int id;
	public int points = 100;
	
	public ParticleSystem particle;
	private Vector3 finalVec3;
	
	public void OnEnable() {
		particle.gameObject.SetActive(true);
		finalVec3 = transform.localPosition;
		transform.localScale = new Vector3(1.5f/LevelManager.instance.fScaleMod, 1.5f/LevelManager.instance.fScaleMod, 1.5f/LevelManager.instance.fScaleMod);
	}
	
	public void gather() {
		particle.gameObject.SetActive(false);
		
		finalVec3.y += 3.5f;
		transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutQuad);
		transform.DOLocalMove(finalVec3, 0.2f).SetEase(Ease.OutQuad).OnComplete(destroy);
	}
	
	public void destroy() {
		gameObject.SetActive(false);
		transform.parent = LevelManager.instance.pool;
	}
}
