/*
 * Shows one trick or fail photo at a time, in one of two modes chosen by previousScreen. Coming
 * from the album, it shows a saved picture with share, delete and previous/next controls that walk
 * through slot numbers. Otherwise it pops up the run's photos from the sorted Persistant lists,
 * and each Close advances to the next one until the last, then opens the score or cool zone
 * screen. iIndexNote is shared by navigation, sharing and deletion: it is a slot number in album
 * mode and a list position in the post-run mode.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class ScreenPhoto : AScreen {
		
	public UITexture photoFail;
	public UITexture photo;
	public UILabel note;
	public UIButton btnPrevious;
	public UILabel lblPrevious;
	public UIButton btnNext;
	public UILabel lblNext;
	public UIButton btnDelete;
	public GameObject postIt;
	public GameObject share;
	public GameObject objectLeft;
	public GameObject objectRight;
	public GameObject overlay;
	public PopupOk popupOk;
				
	/// <summary>
	/// In album mode this is a slot number (0 to 24 for tricks). In post-run mode it is a position
	/// in arrTrickDone or arrFailMessage.
	/// </summary>
	int iIndexNote = 0;
	bool isTrickPhoto;
	Vector3 tmpVec3;
		
	public void Start () {
		
	}
	
	public override void Open () {
		
		if(previousScreen=="ScreenAlbum")
		{
			btnPrevious.gameObject.SetActive(true);
			lblPrevious.gameObject.SetActive(true);
			btnNext.gameObject.SetActive(false);
			lblNext.gameObject.SetActive(false);
			btnDelete.gameObject.SetActive(true);
			objectLeft.SetActive(true);
			objectRight.SetActive(true);
		}
		else
		{
			btnPrevious.gameObject.SetActive(false);
			lblPrevious.gameObject.SetActive(false);
			btnNext.gameObject.SetActive(true);
			lblNext.gameObject.SetActive(true);
			btnDelete.gameObject.SetActive(false);
			objectLeft.SetActive(false);
			objectRight.SetActive(false);
			
			// Trie les photos laissant les plus récentes en dernier pour qu'elles soient rencontrées en premier
			// car il y a des conditions dans la boucle du callback AScreen:Close() qui depende de l'index actuel dans le trie des photos
			Persistant.arrTrickDone.Sort();
			Persistant.arrFailMessage.Sort();
		}
		
		base.Open();
	}
	
	public override void Close ()
	{
		if(previousScreen=="ScreenAlbum")
		{
			base.Close();		
			Singleton<Screens>.Get.GetScreen("ScreenAlbum").Open();
			
		}
		else if( (isTrickPhoto && iIndexNote == Persistant.arrTrickDone.Count-1) || (!isTrickPhoto && iIndexNote == Persistant.arrFailMessage.Count-1) )
		{
			
			
				// Reached at the last list position. The fail list is emptied before the next
				// screen opens.
				base.Close();
				photoFail.transform.DOKill();
				Persistant.arrFailMessage.Clear();
				
				if(!Persistant.isTrackTooHard)
				{
					Singleton<Screens>.Get.GetScreen("ScreenScore").Open();				
				}
				else
				{
					Singleton<Screens>.Get.GetScreen("ScreenCoolZone").Open();
				}

		}
		else
		{
						
			// Not yet at the last entry, so it shows the next one and the screen stays open.
			changePhoto();
		}
	}
	
	public void ShowPhoto(int _index, bool _trick)
	{
		// An index of -1 selects the first sorted entry and leaves iIndexNote unchanged. The popup
		// branch below may then reset it to 0.
		if(_index == -1)
		{
			if(_trick)
			{
				_index = Persistant.arrTrickDone[0];
			}
			else
			{
				_index = Persistant.arrFailMessage[0];
			}
		}
		else
		{
			iIndexNote = _index;
		}
		
		AudioManager.instance.playSound(C.AUDIO_ALBUM);
		
		isTrickPhoto = _trick;
		
		Texture2D tmpTexture;
		
		if(_trick)	tmpTexture = PhotoManager.GetPictureTrick(_index);
		else tmpTexture = PhotoManager.GetPictureFail(_index);
		
		if(previousScreen != "ScreenAlbum")
		{	
			photoFail.mainTexture = tmpTexture;
			
			photoFail.gameObject.SetActive(true);
			share.SetActive(false);
			
			if (_trick)
			{
				photoFail.GetComponentInChildren<UILabel>().text = PhotoManager.GetCaption(_index);
				
				
				tmpVec3 = photoFail.transform.localPosition;
				tmpVec3.x = 0f;
				photoFail.transform.localPosition = tmpVec3;
			}
			else
			{
				photoFail.GetComponentInChildren<UILabel>().text = C.ACHIEVEMENTS_NAME[_index];
			}
			
			photo.gameObject.SetActive(false);
			
		}
		else
		{
			
			photo.mainTexture = tmpTexture;
			
			photo.gameObject.SetActive(true);
			share.SetActive(true);
			
			tmpVec3 = photo.transform.localPosition;
			
			if(_trick)
			{
				photo.GetComponentInChildren<UILabel>().text = PhotoManager.GetCaption(_index);
				tmpVec3.x = 0f;
			}
			else
			{
				photo.GetComponentInChildren<UILabel>().text = C.ACHIEVEMENTS_NAME[_index];
				// In the album, fail photos sit 281.6 units to the right, while trick photos are
				// centred.
				tmpVec3.x = 281.6f;
			}
			photo.transform.localPosition = tmpVec3;
			
			photoFail.gameObject.SetActive(false);
		}
		
		if(!_trick)
		{
			postIt.SetActive(true);
			note.text = C.FAIL_TEXT[_index];
		}
		else
		{
			postIt.SetActive(false);
		}
		
		
		// Play pop-up animation only in score screen
		if(previousScreen!="ScreenAlbum")
		{
			if(_trick)
			{
				photoFail.transform.localRotation = Quaternion.identity;
				// Spins two full turns over 2 s, while the scale grows from zero to 1.2 over 1.5
				// s.
				photoFail.transform.DORotate(new Vector3(0f,0f,720f), 2f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad);
				photoFail.transform.localScale = Vector3.zero;
			
				photoFail.transform.DOScale(1.2f, 1.5f);
			
				// Restarts the list position at 0 so that successive Close calls step through
				// every entry.
				if(Persistant.arrTrickDone.Count > 1)
				{
					iIndexNote = 0;
				}
			}
			else
			{
				photoFail.transform.localRotation = Quaternion.identity;
				photoFail.transform.DORotate(new Vector3(0f,0f,720f), 2f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad);
				photoFail.transform.localScale = Vector3.zero;
			
				photoFail.transform.DOScale(1.2f, 1.5f);
			
				if(Persistant.arrFailMessage.Count > 1)
				{
					iIndexNote = 0;
				}
			}
		}
	}
	
	
	
	public void nextPhoto()
	{
		// Walks forward, wrapping after 25 trick slots or after the number of achievement names,
		// and skips slots with no picture until it finds one.
		while(true)
		{
			iIndexNote++;
		
			if(isTrickPhoto)
			{
				if(iIndexNote >= 25) iIndexNote = 0;
				if(PhotoManager.GetPictureTrick(iIndexNote) != null)
				{
					ShowPhoto(iIndexNote, true);
					break;
				}
			}
			else
			{
				if(iIndexNote >= C.ACHIEVEMENTS_NAME.Length) iIndexNote = 0;
				if(PhotoManager.GetPictureFail(iIndexNote) != null)
				{
					ShowPhoto(iIndexNote, false);
					break;
				}
			}
		}
	}
	
	public void previousPhoto()
	{
		while(true)
		{
			// Works like nextPhoto in reverse, wrapping to the last slot when it goes below 0.
			iIndexNote--;
		
			if(isTrickPhoto)
			{
				if(iIndexNote < 0) iIndexNote = 24;
				if(PhotoManager.GetPictureTrick(iIndexNote) != null)
				{
					ShowPhoto(iIndexNote, true);
					break;
				}
			}
			else
			{
				if(iIndexNote < 0) iIndexNote = C.ACHIEVEMENTS_NAME.Length-1;
				if(PhotoManager.GetPictureFail(iIndexNote) != null)
				{
					ShowPhoto(iIndexNote, false);
					break;
				}
			}
		}
	}
	
	// Switch pour voir les photos après le score
	public void changePhoto()
	{
		// Example with three entries: the positions go 0, 1, 2. At position 2, Close leaves
		// instead of calling this method.
		iIndexNote++;
		
		if(isTrickPhoto)
			{
				if(iIndexNote >= Persistant.arrTrickDone.Count) iIndexNote = 0;
				photoFail.mainTexture = PhotoManager.GetPictureTrick(Persistant.arrTrickDone[iIndexNote]);
				photoFail.GetComponentInChildren<UILabel>().text = PhotoManager.GetCaption(Persistant.arrTrickDone[iIndexNote]);
				
			}
			else
			{
				if(iIndexNote >= Persistant.arrFailMessage.Count) iIndexNote = 0;
				photoFail.mainTexture = PhotoManager.GetPictureFail(Persistant.arrFailMessage[iIndexNote]);
				photoFail.GetComponentInChildren<UILabel>().text = C.ACHIEVEMENTS_NAME[Persistant.arrFailMessage[iIndexNote]];
				note.text = C.FAIL_TEXT[Persistant.arrFailMessage[iIndexNote]];
				
			}
			
			AudioManager.instance.playSound(C.AUDIO_ALBUM);
	}
	
	public void DeletePhoto()
	{
		// Uses the same file naming that sendToFacebook reads: "Trick_" plus the slot number, or
		// the achievement name. PhotoManager is then reinitialised before the album reopens.
		System.IO.File.Delete(Application.persistentDataPath + "/Album/" + (isTrickPhoto ? "Trick_" + iIndexNote : C.ACHIEVEMENTS_NAME[iIndexNote]));
		PhotoManager.Init();
		Singleton<Screens>.Get.GetScreen("ScreenPhoto").Close();
		Singleton<Screens>.Get.GetScreen("ScreenAlbum").Open();
	}
	
	public void sendToFacebook()
	{
		byte[] photoData;
		
		if(isTrickPhoto)
		{
			photoData = PhotoManager.getBytesPicture("Trick_" + iIndexNote);
		}
		else
		{
			photoData = PhotoManager.getBytesPicture(C.ACHIEVEMENTS_NAME[iIndexNote]);
		}
		
		// Empty data, or a missing FacebookManager instance, falls through to the failure popup
		// below.
		if(photoData != null && photoData.Length > 0)
		{
			if(FacebookManager._instance != null)
			{
					// The overlay stays visible until sendToFacebookComplete hides it.
					overlay.SetActive(true);
					
					if(isTrickPhoto)
						StartCoroutine(cSharePicture(photoData, PhotoManager.GetCaption(iIndexNote), "http://game-site.example/", string.Empty, sendToFacebookComplete));
					else 
						StartCoroutine(cSharePicture(photoData, C.ACHIEVEMENTS_NAME[iIndexNote], "http://game-site.example/", C.FAIL_TEXT[iIndexNote], sendToFacebookComplete));
					
					return;
			}
		}
		else
		{
			Debug.Log("There is no photo ! Plz god help me, i want to shaaaaaaaaare >_< !");
		}

			popupOk.Open("Echec du partage de photo, veuillez vérifier l'état de votre connexion");
	}
	
	IEnumerator cSharePicture(byte[] photoData, string title, string linkText, string description, System.Action<bool, string> callbackFunction)
	{
		// Shares after a 0.1 s delay, and the callback receives whether sharing worked.
		yield return new WaitForSeconds(.1f);
		FacebookManager._instance.SharePicture(photoData, title, linkText, description, callbackFunction);
		yield break;
	}
	
	public void sendToFacebookComplete(bool didItWork, string message) 
	{
		overlay.SetActive(false);
		
		Debug.Log("--sendToFacebookComplete, didItWork: " + didItWork + ", message: " + message);
		
		// Shows the failure popup only when sharing reported failure.
		if(popupOk != null && !didItWork)
		{
			popupOk.Open("Echec du partage de photo, veuillez vérifier l'état de votre connexion");
		}
	}

}
