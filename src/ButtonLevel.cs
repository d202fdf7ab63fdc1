/*
 * Fills a gauge with the player's progress through one level band, using each level's nextLevel
 * threshold from the database and the saved total score. The overload that takes an index also
 * sets the level's icon.
 */
using UnityEngine;

public class ButtonLevel : MonoBehaviour 
{

    public int levelIndex;

    public UITexture gauge;
	public UITexture levelImage;
    public UILabel levelCaption;

    public void Start()
	{
        
    }

    public void Init()
    {
        // The band for level n runs from the previous level's nextLevel (0 for the first level) up
        // to its own; for example, thresholds 100 and 300, index 1 and a total score of 150 give
        // (150 - 100) / (300 - 100) = 0.25.
        int valueMin = levelIndex == 0 ? 0 : Singleton<GameManager>.Get.database.levelDataTable[levelIndex - 1].nextLevel;
        int valueMax = Singleton<GameManager>.Get.database.levelDataTable[levelIndex].nextLevel - valueMin;
        int thisValue = GameData.data.totalScore - valueMin;
        float percentage = (float)thisValue / (float)valueMax;
        gauge.fillAmount = percentage;
    } 

    public void Init(int levelIndex)
    {
        // The parameter hides the levelIndex field, which this overload leaves unchanged.
        int valueMin = levelIndex == 0 ? 0 : Singleton<GameManager>.Get.database.levelDataTable[levelIndex - 1].nextLevel;
        int valueMax = Singleton<GameManager>.Get.database.levelDataTable[levelIndex].nextLevel - valueMin;
        int thisValue = GameData.data.totalScore - valueMin;
        float percentage = (float)thisValue / (float)valueMax;
        gauge.fillAmount = percentage;

		LevelData levelD= Singleton<GameManager>.Get.database.levelDataTable[levelIndex];
		levelImage.mainTexture=levelD.icon;
    }   
}
