/*
 * Picks the flag texture from a difficulty of 0 to 5, one texture per size from XS to XXL. Awake
 * reads Persistant.iDifficulty, while setDrapeau takes the difficulty as an argument and first
 * hides the signal object if one is assigned. A value outside 0 to 5 leaves the current texture
 * unchanged.
 */
using UnityEngine;
using DG.Tweening;

public class Drapeau : MonoBehaviour {
	public GameObject _signal;
	public Material _material;
	public Texture _textureUnSpotted;
	public Texture _textureXS;
	public Texture _textureS;
	public Texture _textureM;
	public Texture _textureL;
	public Texture _textureXL;
	public Texture _textureXXL;
	
	public void Awake() {
		switch(Persistant.iDifficulty) {
			case 0:
				_material.mainTexture = _textureXS;
				break;
			case 1:
				_material.mainTexture = _textureS;
				break;
			case 2:
				_material.mainTexture = _textureM;
				break;
			case 3:
				_material.mainTexture = _textureL;
				break;
			case 4:
				_material.mainTexture = _textureXL;
				break;
			case 5:
				_material.mainTexture = _textureXXL;
				break;
		}
	}
	
	public void setDrapeau(int _difficulty, bool isRepere = false) {
		if (_signal != null) {
			_signal.SetActive(false);
		}
		// This uses the same mapping as Awake, so 3 selects _textureL here too.
		switch(_difficulty) {
			case 0:
				_material.mainTexture = _textureXS;
				break;
			case 1:
				_material.mainTexture = _textureS;
				break;
			case 2:
				_material.mainTexture = _textureM;
				break;
			case 3:
				_material.mainTexture = _textureL;
				break;
			case 4:
				_material.mainTexture = _textureXL;
				break;
			case 5:
				_material.mainTexture = _textureXXL;
				break;
		}
	}
}
