/// <summary>
/// Player gender as UnityAnalyticsIntegration hands it to the analytics service.
/// </summary>
public enum Gender
{
	Male,
	Female,
	Unknown
}
