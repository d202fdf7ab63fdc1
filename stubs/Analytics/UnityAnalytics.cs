// Stand-in for the analytics service (UnityEngine.Cloud.Analytics): logs what it is sent.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Events { }

namespace UnityEngine.Cloud.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized }

	/// <summary>The player's sex, as SetUserGender takes it: male, female, unknown.</summary>
	public enum SexEnum { M, F, U }

	public static class UnityAnalytics
	{
		static bool started;

		/// <summary>
		/// Any appId is accepted without contacting the service, unlike the real SDK, which
		/// connects to it.
		/// </summary>
		public static AnalyticsResult StartSDK(string appId)
		{
			started = true;
			Debug.Log("[Analytics] started for project " + appId);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			return Send("event " + customEventName + " " + string.Join(", ", eventData));
		}

		public static AnalyticsResult SetUserGender(SexEnum gender) { return Send("gender " + gender); }
		public static AnalyticsResult SetUserBirthYear(int birthYear) { return Send("birth year " + birthYear); }

		static AnalyticsResult Send(string what)
		{
			if (!started) return AnalyticsResult.NotInitialized;
			Debug.Log("[Analytics] " + what);
			return AnalyticsResult.Ok;
		}
	}
}
