/*
 * Static forwarders to Unity Analytics: Init starts the SDK, SendStat posts a named custom event
 * with its parameter dictionary, and the remaining two record the user's gender and birth year.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;
using UnityEngine.Cloud.Events;

public class UnityAnalyticsIntegration : MonoBehaviour 
{

	public static void Init()
	{
		UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");
	}

	public static void SendStat(string stat_name, Dictionary<string, object> obj_params)
	{
		UnityAnalytics.CustomEvent(stat_name, obj_params);
	}

	public static void SetPlayerGender(SexEnum theGender)
	{
		UnityAnalytics.SetUserGender(theGender);
	}

	public static void SetPlayerBirthYear(int theBirthYear)
	{
		UnityAnalytics.SetUserBirthYear(theBirthYear);
	}
}
