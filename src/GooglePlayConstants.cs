/// <summary>
/// Holds the Google Play Games achievement identifier as a constant.
/// </summary>
public static class GooglePlayConstants
{
	public const string achievement_well_done = "ACHIEVEMENT_ID_PLACEHOLDER";
}
