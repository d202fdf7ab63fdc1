/*
 * Drives the non-player riders waiting at one course module. generateRiders takes idle riders from
 * LevelManager's pool, lines them up at zoneAttente and launches the first one. The player* and
 * riderUse methods forward events to every active rider in arrRider, and removeRiders destroys
 * them and empties the list. arrRider is the state shared across these calls, so generateRiders
 * must run before the others have anyone to act on.
 */
using UnityEngine;
using System.Collections.Generic;

public class Module : MonoBehaviour
{
	public int id;
	public int count;
    public int iType; //0 : skatepark | 1 : marche custom | 2 : change de plan
	public int iLane = 2;
	/// <summary>
	/// Row counter for placing riders; reset by each generateRiders and raised only when a rider is
	/// actually placed.
	/// </summary>
	private int iLine;
	public int trackNeeded;
	public SWS.PathManager pathStart;
	public SWS.PathManager pathStartPNJ;
	public Transform zoneAttente;
	public GameObject bandeElan;
	public Transform additionalPart;
	public Drapeau drapeau;
	
	public GameObject feedback1;
	public GameObject feedback2;
	
	public Camera camReperage;
	public Camera camReception;
	public Camera camElan;
	
	[HideInInspector] public int iIndexReperage;
	
	public bool isTaking3Lanes;
	
	public float fLength; //longueur du module si la piste est a plat. sinon calculer le temps pour parcourir le module
	public bool isRepere;
	public string strName;
	[HideInInspector] public List<GameObject> arrRider = new List<GameObject>();
	
	private int tempInt;
	private int tempInt2;
	private Vector3 tempVec3;
	
	/******PREPARATION******/
	public void generateRiders() //pour generer les ridders sur un module (prepare le module pour l'arrivee des ridders avec les bons placements, affections, etc)
	{
		arrRider.Clear();
		iLine = 0;
		switch(iType)
		{
			// Every iType other than 1 and 2, including 0, takes this branch; types 1 and 2 place
			// no riders but still reach launchARider.
			default:
				tempInt = RandomGenerator.getRandomRange(0,5);
				for(int i = 0; i < tempInt; i++)
				{
					// Each attempt picks a random pool index, and a rider that is already active
					// or whose rider iType is not 0 is skipped. So fewer riders than attempts may
					// be placed, or none at all.
					tempInt2 = RandomGenerator.getRandomRange(0,LevelManager.instance.arrLevelRiders.Count);
				   	if(!LevelManager.instance.arrLevelRiders[tempInt2].activeSelf && LevelManager.instance.arrLevelRiders[tempInt2].GetComponent<TrackerRider>().myRider.iType == 0)
					{
						
						arrRider.Add(LevelManager.instance.arrLevelRiders[tempInt2].GetComponent<TrackerRider>().myRider.gameObject); //is clean
						
						//position
						tempVec3 = Vector3.zero;
						tempVec3.x = -12;
						LevelManager.instance.arrLevelRiders[tempInt2].transform.eulerAngles = tempVec3;
						tempVec3 = Vector3.zero;
						// Offsets alternate sides and step back per row, scaled by fScaleMod: with
						// fScaleMod 1, rows 0, 1 and 2 get (1, -0.28, 2), (-1, -0.28, 1) and (1,
						// -0.28, 0).
						tempVec3.x -= (iLine%2==0 ? -1 : 1)*LevelManager.instance.fScaleMod;
						tempVec3.y = -0.28f;
						tempVec3.z += (2-(iLine*1))*LevelManager.instance.fScaleMod;
						LevelManager.instance.arrLevelRiders[tempInt2].transform.position = zoneAttente.position;
						// Translate in Space.Self runs after the -12 degree pitch is set, so the
						// offset from zoneAttente follows that tilt.
						LevelManager.instance.arrLevelRiders[tempInt2].transform.Translate(tempVec3, Space.Self);
						
						//init
						LevelManager.instance.arrLevelRiders[tempInt2].SetActive(true);
						LevelManager.instance.arrLevelRiders[tempInt2].GetComponent<TrackerRider>().myRider.myAnimation.SetHandStuff(false);
						// Riders must be in RIDER_WAITING_BEFOREMODULE here, since launchARider
						// only starts riders in that state.
						LevelManager.instance.arrLevelRiders[tempInt2].GetComponent<TrackerRider>().myRider.switchState(C.RIDER_WAITING_BEFOREMODULE);
						LevelManager.instance.arrLevelRiders[tempInt2].GetComponent<TrackerRider>().myRider.currentTrack = LevelManager.instance.nextTrack.GetComponent<Track>();
						LevelManager.instance.arrLevelRiders[tempInt2].GetComponent<TrackerRider>().myRider.myContainer.iLane = iLane;
						LevelManager.instance.arrLevelRiders[tempInt2].GetComponent<TrackerRider>().myRider.isDoesntCare = false;
						
						++iLine;
					}
				}
				break;
			case 1:
				break;
			case 2:
				break;
		}
		launchARider();
	}
	
	public void launchARider()
	{
		if(arrRider.Count > 0)
		{
			for(int i = 0; i < arrRider.Count; i++)
			{
				// Only the first active rider still waiting is sent down pathStartPNJ; the return
				// limits this to one rider per call, and an empty list or no waiting rider does
				// nothing.
				if(arrRider[i].activeSelf && arrRider[i].GetComponent<Rider>().iState == C.RIDER_WAITING_BEFOREMODULE) //is clean
				{
					arrRider[i].GetComponent<Rider>().UseModule(pathStartPNJ, this);
					return;
				}
			}
		}
	}
	
	/******CLEANING******/
	public void removeRiders()
	{
		if(arrRider.Count > 0)
		{
			for(int i = 0; i < arrRider.Count; i++)
			{
				// Every tracked rider is destroyed, active or not, before the list is emptied.
				arrRider[i].GetComponent<Rider>().DestroyRider();
			}
			arrRider.Clear();
		}
	}
	
	
	
	/******INTERACTION******/
	public void playerGesture()
	{
		if(arrRider.Count > 0)
		{
			for(int i = 0; i < arrRider.Count; i++)
			{
				// Inactive riders in the list are skipped by all four forwarding methods.
				if(arrRider[i].activeSelf)
					arrRider[i].GetComponent<Rider>().postponeSignal();
			}
		}
	}
	public void playerStart()
	{
		if(arrRider.Count > 0)
		{
			for(int i = 0; i < arrRider.Count; i++)
			{
				if(arrRider[i].activeSelf)
					arrRider[i].GetComponent<Rider>().playerStart();
			}
		}
	}
	public void playerUse()
	{
		if(arrRider.Count > 0)
		{
			for(int i = 0; i < arrRider.Count; i++)
			{
				if(arrRider[i].activeSelf)
					arrRider[i].GetComponent<Rider>().cancelSignal();
			}
		}
	}
	public void riderUse()
	{
		if(arrRider.Count > 0)
		{
			for(int i = 0; i < arrRider.Count; i++)
			{
				if(arrRider[i].activeSelf)
					arrRider[i].GetComponent<Rider>().forgetSignal();
			}
		}
	}
	public void launchCamReperage()
	{
		camReperage.GetComponent<CameraReperage>().LaunchCamera();
	}
	
	public void repere()
	{
		isRepere = true;
		// isRepere is set first, then the flag takes the current Persistant.iDifficulty and the
		// waiting zone's ZoneArret gets SetMaterial(true).
		drapeau.setDrapeau(Persistant.iDifficulty, true);
		zoneAttente.GetComponent<ZoneArret>().SetMaterial(true);
	}
}
