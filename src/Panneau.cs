/*
 * Sets a material's main texture to one of six textures by difficulty index, first at Awake from
 * Persistant.iDifficulty and later through setTexture.
 */
using UnityEngine;

public class Panneau : MonoBehaviour {

	/// <summary>
	/// Textures are set on this Material object itself, so every renderer using it shows the
	/// change.
	/// </summary>
	public Material _material;
	
	public Texture _textureXS;
	public Texture _textureS;
	public Texture _textureM;
	public Texture _textureL;
	public Texture _textureXL;
	public Texture _textureXXL;
	
	public void Awake()
	{
		switch(Persistant.iDifficulty)
		{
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
	
	public void setTexture(int _diff)
	{
		// Same 0 to 5 mapping as Awake, e.g. 2 selects _textureM; any other value leaves the
		// current texture in place.
		switch(_diff)
		{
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
