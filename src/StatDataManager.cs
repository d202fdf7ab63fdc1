using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using DarkTonic.MasterAudio;
using Facebook.MiniJSON;


/// <summary>
/// Example class to store all stats from a person's game, and delegate saving & loading of stats to
/// appropriate components.
/// 
/// Note: Demonstrates use of a singleton pattern to allow you to always be able to access the StatDataManager object
/// from anywhere in your code.
/// </summary>
public class StatDataManager : MonoBehaviour {

	#region Data containers
	
	private StatData _score;
	private StatData _niveau;
	private StatData _nb_accidents;
	private StatData _nb_chutes;
	private StatData _nb_parcours_finis;
	
	private StatData _location_long;
	private StatData _location_lat;
	
	#endregion Data containers
	
	
	#region Server Properties
	// Server Path
	public readonly string serverPath		= "http://stats-server.example";
	
	#endregion



	/// <summary>
	/// -1 means the player has no server ID yet; stats are only sent once it is set.
	/// </summary>
	private int _playerID = -1; // Si _playerID est différent de -1 => L'utilisateur est enregistré sur le serveur et _playerID contient son ID
	private string _uniqueDeviceID = string.Empty;
	

	List<StatData> _listOfStats = new List<StatData>();
	
	/// <summary>
	/// This enum is used for retrieving the identifier a stat specified in the Data Container class
	/// in order to retrieve the subsequent StatData object.
	/// 
	/// As with most of the use of an enum in this api, doing this helps you avoid making a typo
	/// in your code which would result in a bug.  For example, if you did the following from another class: 
	/// StatDataManager._instance.GetStat("stat_scor").SetIntValue(4);
	/// 
	/// You wouldn't notice the problem until runtime, or you might now know until later where "stat_scor" doesn't
	/// resolve to a stat.
	/// </summary>
	public enum StatDataIdentifier
	{
		Score,
		Niveau,
		NbAccidents,
		NbChutes,	
		NbParcoursFinis,
		LocationLongitude,
		LocationLatitude
	};
	
	
	
	
	#region Singleton Pattern
	/// <summary>
	/// This is the unique instance that is returned when calling StatDataManager._instance from any code.
	/// </summary>
	public static StatDataManager _instance = null;
	
	/// <summary>
	/// Initialize the singleton instance of this class and it's stats.
	/// </summary>
	void Awake()
	{
		// Only the first instance initializes; later instances are left in place but inert.
		if(_instance == null)
		{
			_instance = this;
			
			//Get the system unique device identifier
			_uniqueDeviceID = SystemInfo.deviceUniqueIdentifier;
			
			InitAllStats();
		}
	}
	#endregion Singleton Pattern
	
	#region Initialization
	/// <summary>
	/// Stores initial references to all Player Stat data for ease of use.
	/// </summary>
	private void InitAllStats()
	{
		_score = new StatData(GetDataIdentifier(StatDataIdentifier.Score));
		_niveau = new StatData(GetDataIdentifier(StatDataIdentifier.Niveau));
		_nb_accidents = new StatData(GetDataIdentifier(StatDataIdentifier.NbAccidents));
		_nb_chutes = new StatData(GetDataIdentifier(StatDataIdentifier.NbChutes));
		_nb_parcours_finis = new StatData(GetDataIdentifier(StatDataIdentifier.NbParcoursFinis));
		
		_location_long = new StatData(GetDataIdentifier(StatDataIdentifier.LocationLongitude));
		_location_lat = new StatData(GetDataIdentifier(StatDataIdentifier.LocationLatitude));
		
		_listOfStats = new List<StatData>();
		_listOfStats.Add(_score);
		_listOfStats.Add(_niveau);
		_listOfStats.Add(_nb_accidents);
		_listOfStats.Add(_nb_chutes);
		_listOfStats.Add(_nb_parcours_finis);
		
		_listOfStats.Add(_location_long);
		_listOfStats.Add(_location_lat);
		
		// Must run after the list is filled, because loading saved values walks that list.
		InitializePlayerID();
	}
	#endregion
	
	
	#region Get and Set Stat Data By Enum Name
	private string GetDataIdentifier(StatDataIdentifier theIdentifier)
	{		
		switch(theIdentifier)
		{
		case StatDataIdentifier.Score:
			return "stat_score";
		case StatDataIdentifier.Niveau:
			return "stat_niveau";
		case StatDataIdentifier.NbAccidents:
			return "stat_nb_accidents";
		case StatDataIdentifier.NbChutes:
			return "stat_nb_chutes";	
		case StatDataIdentifier.NbParcoursFinis:
			return "stat_nb_parcours_finis";
		
		case StatDataIdentifier.LocationLongitude:
			return "stat_location_long";
		case StatDataIdentifier.LocationLatitude:
			return "stat_location_lat";
		default:
			return string.Empty;
		}
	}
	
	#endregion Get and Set Stat Data By Enum Name
	
	#region Server Side
	// Initialiser l'identifiant unique de l'utilisateur a partir du serveur
	public void InitializePlayerID()
	{		
		// The server ID is cached in PlayerPrefs; saved stat values are loaded only when it
		// exists.
		_playerID		= PlayerPrefs.GetInt("player_id", -1);
		if(_playerID == -1){
			// Le joueur n'a pas encore été crée en BDD => create_player.php
			Web_GetPlayerID();
			
		}else{		
			float fLoadedValue	= 0f;
			int iLoadedValue		= 0;
			
			foreach(StatData aStat in _listOfStats)
			{
				if( aStat.GetDataIdentifier() == "stat_location_long"
					|| aStat.GetDataIdentifier() == "stat_location_lat")
				{						
					fLoadedValue		= PlayerPrefs.GetFloat(aStat.GetDataIdentifier(), 0);
					
					// A stored value of zero is treated the same as no value and is not loaded.
					if(fLoadedValue != 0)
					{
						aStat.SetFloatValue(fLoadedValue, false);
					}		
				}else{						
					iLoadedValue		= PlayerPrefs.GetInt(aStat.GetDataIdentifier(), 0);
					
					if(iLoadedValue != 0)
					{
						aStat.SetIntValue(iLoadedValue, false);
					}					
				}				
			}						

		}
		
	}	

	/// <summary>
	/// Builds the JSON by hand. Every known stat is written, not only the passed list; a stat with
	/// a non-zero float is written as float, otherwise as int. Trailing ", " is removed before
	/// closing, e.g. {"stat_score":12, "stat_niveau":3}.
	/// </summary>
	private string GetJsonStat(List<StatData> theList)
	{
		string strJson = string.Empty;
		
		strJson += "{";
		
		foreach(StatData theStat in _listOfStats)
		{
			if(theStat.GetFloatValue() != 0f){
				strJson += 
				"\"" + theStat.GetDataIdentifier() + "\":" + theStat.GetFloatValue().ToString(System.Globalization.CultureInfo.InvariantCulture) + ", ";
			}else{
				strJson += 
				"\"" + theStat.GetDataIdentifier() + "\":" + theStat.GetIntValue() + ", ";
			}			
		}
		
		strJson = strJson.Remove(strJson.Length - 2);
		strJson += "}";
		
		return strJson;
	}

	/// <summary>
	/// Flagged changes are written to PlayerPrefs right away so they survive a restart before
	/// sending.
	/// </summary>
	public void SetStat(string statIdentifier, int value, bool flagAsModified = true)
	{
		StatData theStat		= GetStat(statIdentifier);
		
		if(theStat != null)
		{
			theStat.SetIntValue(value, flagAsModified);
			
			if(flagAsModified == true)
			{		
				PlayerPrefs.SetInt(statIdentifier, value);
				PlayerPrefs.Save();
			}
		}
	}
	public void SetStat(string statIdentifier, float value, bool flagAsModified = true)
	{
		StatData theStat		= GetStat(statIdentifier);
		
		if(theStat != null)
		{
			theStat.SetFloatValue(value, flagAsModified);
			
			if(flagAsModified == true)
			{		
				PlayerPrefs.SetFloat(statIdentifier, value);
				PlayerPrefs.Save();
			}
		}
	}	
	
	public void SetStat(StatDataIdentifier statIdentifier, int value, bool flagAsModified = true)
	{
		string theIdentifier 	= GetDataIdentifier(statIdentifier);
		StatData theStat		= GetStat(theIdentifier);
		
		if(theStat != null)
		{
			theStat.SetIntValue(value, flagAsModified);
			
			if(flagAsModified == true)
			{		
				PlayerPrefs.SetInt(theIdentifier, value);
				PlayerPrefs.Save();
			}
		}
	}
	public void SetStat(StatDataIdentifier statIdentifier, float value, bool flagAsModified = true)
	{
		string theIdentifier 	= GetDataIdentifier(statIdentifier);
		StatData theStat		= GetStat(theIdentifier);
		
		if(theStat != null)
		{
			theStat.SetFloatValue(value, flagAsModified);
			
			if(flagAsModified == true)
			{		
				PlayerPrefs.SetFloat(theIdentifier, value);
				PlayerPrefs.Save();
			}
		}
	}
	
	/// <summary>
	/// Linear search by identifier; returns null for an unknown name, and the SetStat overloads
	/// then do nothing.
	/// </summary>
	public StatData GetStat(string statIdentifier){
		foreach(StatData theStat in _listOfStats)
		{
			if(theStat.GetDataIdentifier() == statIdentifier)
			{
				return theStat;
			}
		}
		
		return null;
	}

	
	/// <summary>
	/// Verifie s'il y a des données de jeu à envoyer
	/// </summary>
	public void CheckForDataToSend()
	{
		// Without an ID this requests one instead; the reply handler calls back here once the ID
		// is stored.
		if(_playerID != -1){
			List<StatData> _listToSend = new List<StatData>();
			string jsonString = string.Empty;
			
			foreach(StatData theStat in _listOfStats)
			{
				if(theStat.HasBeenModified())
				{
					_listToSend.Add(theStat);
				}
			}	
			
			jsonString = GetJsonStat(_listToSend);

					
			// S'il y a des datas a envoyer et que le réseau est reachable
			if(_listToSend.Count > 0 && CheckConnection(serverPath))
			{		
				WWWForm wwwForm = new WWWForm();
				wwwForm.AddField("player_id", _playerID);
				wwwForm.AddField("data_to_update", jsonString);
				
				// The timestamp query parameter keeps each request URL distinct so a cache doesn't
				// serve an old reply.
				string url = "add_stat.php?nocache=" + UnixTimeNow();
				WWW www = new WWW(GetPhpScriptsPath() + url, wwwForm);
				StartCoroutine(cCheckForDataToSend(www));
			}
		}else{
			Web_GetPlayerID();
		}		
	}
	
	/// <summary>
	/// Web_UpdateData
	/// </summary>
	private IEnumerator cCheckForDataToSend(WWW www)
	{            
		yield return www;		

		if(string.IsNullOrEmpty(www.error))
		{			
			var dicolist = Json.Deserialize(www.text) as Dictionary<string, object>;
			

			if(dicolist.ContainsKey ("success"))
			{				
				// On success every modified stat is cleared, including any changed while the
				// request was pending.
				foreach(StatData aStat in _listOfStats)
				{
					//Flag stat as not modified
					if(aStat.HasBeenModified())
					{
						aStat.SetModified(false);
					}
				}
			}else{	
				Debug.Log("cCheckForDataToSend, SCRIPT GENERATED AN ERROR");
				Debug.Log("cCheckForDataToSend dicolist error: " + dicolist["error"]);
			}

		}
		else
		{			
			Debug.Log("Error in php script at :" + www.url);
			Debug.Log("cCheckForDataToSend error info: " + www.error);
		}        
	}
	
	
		
	/// <summary>
	/// Verificatioun on local and net saved data's player_id values
	/// </summary>
	/// <returns><c>true</c> if the data is valid; otherwise, <c>false</c>.</returns>
	public bool IsPlayerIDSet()
	{
		if(_playerID == -1){
			return false;
		}else{
			return true;			
		}  
	}
	
	

	/// <summary>
	/// Gets the PHP scripts path.
	/// </summary>
	/// <returns>
	/// Chemin d'accès serveur aux fichiers php à utiliser.
	/// </returns>
	public string GetPhpScriptsPath()
	{
		return serverPath + "/admin_panel/php/";
	}
	#endregion
	
	
	// Verifie la connexion au serveur distant passé en entré
	// Retourne FALSE si la connexion n'a pu etre etablie
	// Retourne TRUE si elle a fonctionnée
	/// <summary>
	/// Checks the network connection internet connected status.
	/// </summary>
	private bool CheckConnection(string URL)
	{
		// Blocks the calling thread with up to 10 synchronous attempts of 500 ms each, so it can
		// stall about 5 seconds when the server is down.
		int iRequestCount		= 0;
		int iMaxCounts			= 10;
		bool statusOk		= false;
		
		if( Application.internetReachability == NetworkReachability.NotReachable )
			return false;
		
		while(iRequestCount < iMaxCounts && ! statusOk)
		{
			try
			{
				HttpWebRequest request	=(HttpWebRequest)HttpWebRequest.Create(URL);
				request.Timeout			= 500;
				request.Credentials		= CredentialCache.DefaultNetworkCredentials;
				HttpWebResponse response		=(HttpWebResponse)request.GetResponse();
				
				if(response.StatusCode == HttpStatusCode.OK)
					statusOk = true;
				else
					statusOk = false;
				response.Close();
			}
			catch
			{
				statusOk		= false;
			}			
			
			iRequestCount++;
		}
		
		return statusOk;
	}

	/// <summary>
	/// Web_GetPlayerID
	/// </summary>
	public void Web_GetPlayerID()
	{
		if(CheckConnection(serverPath))
		{
			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField("unique_device_id", _uniqueDeviceID);
			
			string url = "create_player.php?nocache=" + UnixTimeNow();
			WWW www = new WWW(GetPhpScriptsPath() + url, wwwForm);
			StartCoroutine(cWeb_GetPlayerID(www));
		}
	}		
	private IEnumerator cWeb_GetPlayerID(WWW www)
	{            
		yield return www;		
		
		if(string.IsNullOrEmpty(www.error))
		{					
			var dicolist = Json.Deserialize(www.text) as Dictionary<string, object>;			
			
			if(dicolist.ContainsKey ("success")){
				if(dicolist.ContainsKey ("player_id"))
				{								
					// The ID is saved only when the server returns a value other than -1.
					_playerID = System.Convert.ToInt32(dicolist["player_id"]); 
					
					if(_playerID != -1)
					{			
						PlayerPrefs.SetInt("player_id", _playerID);
						CheckForDataToSend();	
					}			
				}
			}
		}
	}


	/// <summary>
	/// Unixs the time now.
	/// </summary>
	/// <returns>
	/// The time now.
	/// </returns>
	private static long UnixTimeNow()
	{
		// Whole seconds since the Unix epoch, in UTC.
		System.TimeSpan timeSpan = (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0));
		return (long)timeSpan.TotalSeconds;
	}
}
