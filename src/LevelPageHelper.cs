/// <summary>
/// The level menu shows the levels in pages of LEVELS_PER_PAGE.
/// </summary>
public static class LevelPageHelper
{
	public const int LEVELS_PER_PAGE = 3;

	public static int GetCurrentLevelMenuPage()
	{
		return LevelManager.instance.GetIndexOfCurrentLevel() / LEVELS_PER_PAGE;
	}

	public static int GetTotalPages()
	{
		return (LevelManager.instance.levels.Count + LEVELS_PER_PAGE - 1) / LEVELS_PER_PAGE;
	}

	public static bool IsActiveLevelFirstOnPage()
	{
		return GetMenuIndexOfActiveLevel() == 0;
	}

	/// <summary>
	/// The active level's place on its page, from 0.
	/// </summary>
	public static int GetMenuIndexOfActiveLevel()
	{
		return LevelManager.instance.GetIndexOfCurrentLevel() % LEVELS_PER_PAGE;
	}
}
