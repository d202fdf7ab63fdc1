/*
 * Poses up to two avatars and picks a background texture to stage a photo for a given fail id.
 * Init first hides all three avatars. The matching case then shows avatar1 dressed in the player's
 * gear and, for fails that involve another rider, avatar2 dressed from the _pnj list. Each shown
 * avatar plays a fixed PhotoAlbum pose. The chosen texture is written into mat and stays there
 * until the next Init changes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhotoFail: MonoBehaviour {

    /// <summary>
    /// Material whose mainTexture every case overwrites; an unknown fail id leaves the previous
    /// texture in place.
    /// </summary>
    public Material     	mat;
    /// <summary>
    /// One texture per fail theme; several fail ids reuse the same one, so the texture alone does
    /// not identify the id.
    /// </summary>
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
        
    /// <summary>
    /// avatar1 always stands for the player and avatar2 for the other rider; avatar3 is hidden by
    /// Init and shown by no case.
    /// </summary>
    public BodyAnimation    avatar1;
    public BodyAnimation    avatar2;
    public BodyAnimation    avatar3;
    

    /// <summary>
    /// _pnj and _pnjMale matter only for cases that show avatar2; _pnj defaults to null, so callers
    /// must pass it for those cases.
    /// </summary>
    public void Init(int _index, List<string> _player, List<string> _pnj = null, bool _pnjMale = true)
	{
        // All avatars start hidden so nothing from a previous photo stays visible; an id with no
        // case ends with all three hidden.
        avatar1.gameObject.SetActive(false);
        avatar2.gameObject.SetActive(false);
        avatar3.gameObject.SetActive(false);
        
        switch(_index)
		{
        // Solo cases like this one show only avatar1: gear from _player, SetHandStuff(false), one
        // PlayAnim pose, then the texture.
        case C.FAIL_ID_NOSPOT:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_27", false);
            mat.mainTexture = tex_Yeux;
			break;
        // QTE and QTE_GRIND differ in pose and texture, using tex_Figure here and tex_Deraillement
        // for the grind.
        case C.FAIL_ID_QTE:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_08", false);
            mat.mainTexture = tex_Figure;
			break;
        // Two-avatar cases add avatar2 through InitPhotoPnjGear instead of InitGear, and each
        // avatar plays its own pose.
        case C.FAIL_ID_RIDER_RECEPTION:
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
        case C.FAIL_ID_RIDER_ENTRY:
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
        case C.FAIL_ID_RIDER_STOP:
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
        // Shares tex_Narcissime with NODORSAL, TRAVERSY and REMONTE.
        case C.FAIL_ID_RIDER_PHOTO:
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
        // RIDER_STOP, RIDER_GETUP and GENERIC share the same texture with different poses.
        case C.FAIL_ID_RIDER_GETUP:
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
			
		// Cases are not in id order; look a case up by its name.
		case C.FAIL_ID_NODORSAL:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_24", false);
            mat.mainTexture = tex_Narcissime;
			break;
		// Uses tex_Wounded like the WOUNDED case below, but shows the player alone.
		case C.FAIL_ID_NOHELMET:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_23", false);
            mat.mainTexture = tex_Wounded;
			break;
		case C.FAIL_ID_GENERIC:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_28", false);
            mat.mainTexture = tex_Immobilisme;
			break;	
			
        // From here through VIRAGES every case is solo, each with its own pose and texture.
        case C.FAIL_ID_PATH_LONG:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_04", false);
            mat.mainTexture = tex_Frein;
			break;
        case C.FAIL_ID_PATH_SHORT:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_07", false);
            mat.mainTexture = tex_Hesitation;
			break;
        case C.FAIL_ID_RETABLISSEMENT:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_05", false);
            mat.mainTexture = tex_Desequillibriste;
			break;
        case C.FAIL_ID_QTE_GRIND:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_06", false);
            mat.mainTexture = tex_Deraillement;
			break;
        // The only case that uses tex_Whoops.
        case C.FAIL_ID_WHOOPS:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_03", false);
            mat.mainTexture = tex_Whoops;
			break;
        case C.FAIL_ID_VIRAGES:
            avatar1.gameObject.SetActive(true);
            avatar1.InitGear(_player);
            avatar1.SetHandStuff(false);
            avatar1.PlayAnim("PhotoAlbum_00", false);
            mat.mainTexture = tex_Virage;
			break;
        // The one case in this run that also shows avatar2, both avatars with hand items off.
        case C.FAIL_ID_WOUNDED:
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
        // TRAVERSY reuses the pose of QTE_GRIND, and the other rider's hands are enabled here and
        // in REMONTE.
        case C.FAIL_ID_TRAVERSY:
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
        // Two-avatar case with tex_Narcissime, matching TRAVERSY in everything but the two poses.
        case C.FAIL_ID_REMONTE:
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
