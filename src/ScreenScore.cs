using UnityEngine;
using DG.Tweening;

/// <summary>
/// Shows the run result and, on close, routes to the track-unlock, gear-unlock, end or Cool Zone
/// screen.
/// </summary>
public class ScreenScore : AScreen
{
	public UILabel totalScoreText;
	public UILabel totalScore;
	
	public UILabel title;
	public UILabel trackCompletedText;
	
	public Transform sceneScore;
	public BodyAnimation avatar;
	
	public void Awake()
	{
		sceneScore.gameObject.SetActive(false);	
	}
	
	public void Start()
	{
	}
	
	public override void Open()
	{
		totalScoreText.enabled = true;
		totalScore.enabled = true;
		
		totalScore.text = GameData.data.totalScore.ToString();
		
		title.text = (Persistant.hasWin) ? "Bien joué !" : "Dommage ...";
		
		LevelData _levelData = Singleton<GameManager>.Get.database.levelDataTable[Persistant.iDifficulty];
		
		// The completion label shows when the score reaches this difficulty's nextLevel, or when
		// that row is null.
		if(_levelData != null && GameData.data.totalScore < _levelData.nextLevel)
		{
			trackCompletedText.enabled = false;
		}
		else
		{
			trackCompletedText.enabled = true;
		}
		
		base.Open();
		
		InitAvatar();
	}
	
	public override void Close()
	{
		sceneScore.gameObject.SetActive(false);
		base.Close();
		
		// [Pop-in avec Fond Rouge - Unlock piste]
		// Redirige l'user vers un pop-in qui annonce niveaux complétés et donne l'option 
		// de jouer au niveau suivant (pour le moment si le niveau max n'est pas atteint)
		if(Singleton<GameManager>.Get.FlagTrackCompleted)
		{
			// The flag is reset first so the track-completed route is taken only once.
			Singleton<GameManager>.Get.FlagTrackCompleted = false;
			
			// Below the last level's threshold there is still a track to unlock; at or above it
			// the game ends.
			if(GameData.data.totalScore < Singleton<GameManager>.Get.database.levelDataTable[Singleton<GameManager>.Get.database.levelDataTable.Count-1].nextLevel)
			{
				Singleton<Screens>.Get.GetScreen("ScreenNewTrack").Open();
			}
			else
			{
				Singleton<Screens>.Get.GetScreen("ScreenEnd").Open();
			}
		}
		else if(GearManager.GetNewGearUnlocked().Count > 0)
		{
			Singleton<Screens>.Get.GetScreen("ScreenNewGear").Open();
		}
		else
		{
			LevelGear nextGear = GearManager.GetNextGearToUnlock();
			LevelData _levelData = Singleton<GameManager>.Get.database.levelDataTable[Persistant.iDifficulty];
		
			// Offers gear when the next gear needs fewer points than this difficulty's nextLevel;
			// a null row, as in Open, counts as reached.
			if(nextGear != null && _levelData != null && nextGear.scoreRequired < _levelData.nextLevel)
			{
				Singleton<Screens>.Get.GetScreen("ScreenNewGear").Open();
			}
			
			else if(!Singleton<GameManager>.Get.IsTrackAlreadyComplete)
			{
				Singleton<Screens>.Get.GetScreen("ScreenNewTrack").Open();
			}
			else
			{
				//[Navigation] Renvoi sur le menu Cool Zone
				Singleton<Screens>.Get.GetScreen("ScreenCoolZone").Open();
			}
		}
	}
	
	public void InitAvatar()
	{
		sceneScore.gameObject.SetActive(true);
	
		avatar.InitGear(GameData.data.gearEquipped);
		avatar.ChangeAnimCusto("Idle_Normal", 0, true);
	}
}
