/// <summary>
/// Builds save-key prefixes from the id's name plus an underscore, e.g. "GameData_".
/// </summary>
public static class DataStore
{
	public static string GetBaseIdentifier(SaveId id)
	{
		return id.ToString() + "_";
	}
}
