using UnityEngine;
using System.Collections.Generic;

public class PhotoFail: MonoBehaviour {

    public Material     	mat;
    public Texture          tex_Desequillibriste;
    public Texture          tex_Hesitation;
    public Texture          tex_Impatience;
    public Texture          tex_Virage;
    public Texture          tex_Deraillement;
    public Texture          tex_Immobilisme;
    public Texture          tex_Impolitesse;
    public Texture          tex_Yeux;
    public Texture          tex_Narcissime;
    public Texture          tex_Figure;
    public Texture          tex_Frein;
    public Texture          tex_Wounded;
    
    public Texture          tex_Whoops;
        
    public BodyAnimation    avatar1;
    public BodyAnimation    avatar2;
    public BodyAnimation    avatar3;
    

    /// <summary>
    /// Poses one to two avatars and sets the caption texture for mistake _index; other indexes hide
    /// all avatars and keep the last texture.
    /// </summary>
    public void Init(int _index, List<string> _player, List<string> _pnj = null, bool _pnjMale = true)
	{
        avatar1.gameObject.SetActive(false);
        avatar2.gameObject.SetActive(false);
        avatar3.gameObject.SetActive(false);
        
        switch(_index)
		{
        // Single-avatar cases pose only the player; cases with avatar2 also need _pnj for the
        // other rider.
        case 6:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_27", false);
            mat.mainTexture = tex_Yeux;
			break;
        case 7:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_08", false);
            mat.mainTexture = tex_Figure;
			break;
        case 8:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_09", false);
            avatar2.gameObject.SetActive(true);
            avatar2.InitPhotoPnjGear(_pnj,_pnjMale);
            avatar2.SetHandStuff(false);
            avatar2.PlayAnim("PhotoAlbum_10", false);
            mat.mainTexture = tex_Impatience;
			break;
        case 9:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_12", false);
            avatar2.gameObject.SetActive(true);
            avatar2.InitPhotoPnjGear(_pnj,_pnjMale);
            avatar2.SetHandStuff(false);
            avatar2.PlayAnim("PhotoAlbum_11", false);
            mat.mainTexture = tex_Impolitesse;
			break;
        case 10:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_13", false);
            avatar2.gameObject.SetActive(true);
            avatar2.InitPhotoPnjGear(_pnj,_pnjMale);
            avatar2.SetHandStuff(false);
            avatar2.PlayAnim("PhotoAlbum_14", false);
            mat.mainTexture = tex_Immobilisme;
			break;
        case 11:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_16", false);
            avatar2.gameObject.SetActive(true);
            avatar2.InitPhotoPnjGear(_pnj,_pnjMale);
            avatar2.SetHandStuff(false);
            avatar2.PlayAnim("PhotoAlbum_15", false);
            mat.mainTexture = tex_Narcissime;
			break;
        // Cases 10, 12 and 16 share the same texture with different poses.
        case 12:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_19", false);
            avatar2.gameObject.SetActive(true);
            avatar2.InitPhotoPnjGear(_pnj,_pnjMale);
            avatar2.SetHandStuff(false);
            avatar2.PlayAnim("PhotoAlbum_18", false);
            mat.mainTexture = tex_Immobilisme;
			break;
			
		// Cases are not in number order; look a case up by its value.
		case 17:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_24", false);
            mat.mainTexture = tex_Narcissime;
			break;
		case 18:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_23", false);
            mat.mainTexture = tex_Wounded;
			break;
		case 16:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_28", false);
            mat.mainTexture = tex_Immobilisme;
			break;	
			
        case 2:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_04", false);
            mat.mainTexture = tex_Frein;
			break;
        case 3:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_07", false);
            mat.mainTexture = tex_Hesitation;
			break;
        case 4:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_05", false);
            mat.mainTexture = tex_Desequillibriste;
			break;
        case 5:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_06", false);
            mat.mainTexture = tex_Deraillement;
			break;
        case 0:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_03", false);
            mat.mainTexture = tex_Whoops;
			break;
        case 1:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_00", false);
            mat.mainTexture = tex_Virage;
			break;
        case 13:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_01", false);
            avatar2.gameObject.SetActive(true);
            avatar2.InitPhotoPnjGear(_pnj,_pnjMale);
            avatar2.SetHandStuff(false);
            avatar2.PlayAnim("PhotoAlbum_02", false);
            mat.mainTexture = tex_Wounded;
			break;
        // Case 14 reuses the pose of case 5, and the other rider's hands are enabled here and in
        // case 15.
        case 14:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_06", false);
            avatar2.gameObject.SetActive(true);
            avatar2.InitPhotoPnjGear(_pnj,_pnjMale);
            avatar2.SetHandStuff(true);
            avatar2.PlayAnim("PhotoAlbum_20", false);
            mat.mainTexture = tex_Narcissime;
			break;
        case 15:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_21", false);
            avatar2.gameObject.SetActive(true);
            avatar2.InitPhotoPnjGear(_pnj,_pnjMale);
            avatar2.SetHandStuff(true);
            avatar2.PlayAnim("PhotoAlbum_22", false);
            mat.mainTexture = tex_Narcissime;
			break;
        }        
        return;
    }
}
