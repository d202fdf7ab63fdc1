/*
 * Keeps game state in static fields that outlive scene loads: difficulty, the menu screen to show,
 * the last level and lists of fail and trick ids. The first Awake claims instance and creates the
 * lists, and any later copy destroys its own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class Persistant : MonoBehaviour {

	public static Persistant instance;
	
	public static bool isTrackTooHard;
	public static string sMenuScreenToDisplay = string.Empty;
	public static int iDifficulty;
    public static int iLastLevelLaunched = -1;
	
	public static bool hasWin;
	
	public static List<int> arrFailMessage;
	public static List<int> arrFailTempMessage;
	public static List<int> arrTrickDone;
	
	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
		if (instance == null)
		{
			instance = this;
			arrFailMessage = new List<int>();
			arrFailTempMessage = new List<int>();
			arrTrickDone = new List<int>();
		}
		else
		{
			// A duplicate from a reloaded scene removes itself, leaving the first instance and its
			// lists untouched.
			GameObject.Destroy(gameObject);
		}
	}
	
	public static void ChangeDifficulty(int _difficulty)
	{
		iDifficulty = _difficulty;
	}
	
	public static void ChangeScreen(string _screen)
	{
		sMenuScreenToDisplay = _screen;
	}
	
	/***** GESTION DES ERREURS *****/
	public static void ResetFailMessage()
	{
		if(arrFailMessage != null)
			arrFailMessage.Clear();
		// The old list is cleared before being replaced, so code still holding the old reference
		// also sees it empty; the other two Reset methods work the same way.
		arrFailMessage = new List<int>();
	}
	
	public static void ResetFailTempMessage()
	{
		if(arrFailTempMessage != null)
			arrFailTempMessage.Clear();
		arrFailTempMessage = new List<int>();
	}
	
	public static void ResetTrickDone()
	{
		if(arrTrickDone != null)
			arrTrickDone.Clear();
		arrTrickDone = new List<int>();
	}
	
	/// <summary>
	/// Ids stay unique: final true adds to arrFailMessage, false adds to arrFailTempMessage, and an
	/// id already present is ignored. Both lists must already exist, from the first Awake or a
	/// Reset call.
	/// </summary>
	public static void AddFailMessage(int id, bool final = true)
	{
		if(final == true)
		{
			for(int i = 0; i < arrFailMessage.Count; i++)
			{
				if(arrFailMessage[i] == id)
					return;
			}
			arrFailMessage.Add(id);
		}
		else
		{			
			for(int i = 0; i < arrFailTempMessage.Count; i++)
			{
				if(arrFailTempMessage[i] == id)
					return;
			}
			arrFailTempMessage.Add(id);
		}
	}
	
	public static void UseFailTempMessage()
	{
		// Appends every temp id to arrFailMessage without the duplicate check AddFailMessage
		// applies, and leaves the temp list unchanged.
		if(arrFailTempMessage != null)
		{
			for(int i = 0; i < arrFailTempMessage.Count; i++)
				arrFailMessage.Add(arrFailTempMessage[i]);
		}
	}
	
	public static void AddTrickDone(int id)
	{
		for(int i = 0; i < arrTrickDone.Count; i++)
		{
			if(arrTrickDone[i] == id)
				return;
		}
		arrTrickDone.Add(id);
	}
}
