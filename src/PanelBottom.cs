using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tutorial pop-up that nearly stops game time until the player dismisses it.
/// </summary>
public class PanelBottom : Singleton<PanelBottom> 
{
	public   bool canClic = false;
	public   GameObject full;
	public UITexture _texture;
	Vector3 oldVec3;
	public List<Texture> lstTexure;
	public static bool isInTuto=false;
	float oldTimeScale=1.0f;

	public void Start ()
	{
		gameObject.SetActive(false);
		full.SetActive(false);
	}

	public void ShowMessage(int id,bool _full=true,bool _force = false)
	{
		//on ne fait pas de tuto sur "too hard"
		if(Persistant.isTrackTooHard)
            return;
		//si on n'a pas d'image on quitter
		if(lstTexure[id]==null)
			return;

		//si on n'est pas forcé et que le tuto a déjà été joué
		if(!_force&&SaveManager.getTuto(id))
			return;

		canClic=false;

		full.SetActive(_full);
		gameObject.SetActive(true);
		_texture.mainTexture = lstTexure[id];
		//on cache les boutons et on pause le jeu
		Singleton<PanelButtons>.Get.Hide();
		Singleton<PanelTop>.Get.HidePause();

		// The scale from before the first pop-up is kept, so a second one does not save the frozen scale.
		if(!isInTuto) oldTimeScale=Time.timeScale;
		isInTuto = true;
		//on le met en mode OK
		SaveManager.setTuto(id);

		//on sauvegarde la position du joueur en prévision de la fonction de fix d'emplacement
		oldVec3=Player.instance.myTransform.localPosition;

		Time.timeScale = 0.0000001f;
		Time.fixedDeltaTime = 0.000000002f;

		//car meme en mettant le timescales à 0, on ne peut pas appuyer sur les boutons par des méthodes Unity
		Invoke("waitForClic",Time.timeScale*20.0f);
	}

	void waitForClic()
	{
		canClic=true;
	}

	public void QuitMessage()
	{
		if(!canClic)
			return;

		// anti bug de l'autre demi écran bleu
		Time.timeScale = oldTimeScale;
		// Always restored to 0.02, whatever the value was before the pause.
		Time.fixedDeltaTime=0.02f;

		Singleton<PanelButtons>.Get.Show();
		Singleton<PanelTop>.Get.ShowPause();

		// Puts the player back at the position saved when the pop-up opened.
		Player.instance.myTransform.localPosition=oldVec3;
		full.SetActive(false);
		gameObject.SetActive(false);
		isInTuto = false;
	}
}
