/// <summary>
/// Shared enums for game state, moves, characters, unlocks, ads, menus and telemetry. Several
/// member names are used as text keys, so renaming one changes save keys or lookups.
/// </summary>
public enum GameState
{
	None,
	Setup,
	Playing,
	Busted,
	Won
}

public enum UnitMoveDirection
{
	/// <summary>
	/// With None, MoveInDirection does nothing; in a patrol, that step is spent waiting.
	/// </summary>
	None,
	Up,
	Down,
	Left,
	Right
}

public enum CharType
{
	/// <summary>
	/// Names form save keys and localization terms, so renaming one loses its saved unlock.
	/// </summary>
	Pug_001,
	Pug_002,
	Pug_003,
	Pug_004,
	Pug_005,
	Pug_006,
	Pug_007,
	Pug_008,
	Pug_009,
	Pug_010,
	Pug_011,
	Pug_012,
	Pug_013,
	Pug_014,
	Pug_015,
	Pug_016,
	Pug_017,
	Pug_018,
	Pug_019,
	Pug_020,
	Pug_021,
	Pug_022,
	Pug_023,
	Pug_024,
	Pug_025,
	Pug_026,
	Pug_027,
	Pug_028,
	Pug_029,
	Pug_030,
	Pug_031,
	Pug_032,
	Pug_033,
	Pug_034,
	Pug_035,
	Pug_036,
	Pug_037,
	Pug_038,
	Pug_039,
	Pug_040,
	Pug_041,
	Pug_042,
	Pug_043,
	Pug_044,
	Pug_045,
	Pug_046,
	Pug_047,
	Pug_048,
	Pug_049,
	Pug_050
}

public enum CharUnlockCondition
{
	None,
	Video,
	BuyOnly,
	Collectible,
	LevelsWithThreeStars,
	LevelsWithThreeStarsSpecifcChar
}

public enum CollectibleType
{
	c001,
	c002,
	c003,
	c004,
	c005
}

public enum PowerupType
{
	DoubleMove
}

public enum HelpHint
{
	None,
	Hint_001,
	Hint_002,
	Hint_003,
	Hint_004,
	Hint_005,
	Hint_006,
	Hint_007,
	Hint_008,
	Hint_009,
	Hint_010,
	Hint_011,
	Hint_012,
	Hint_013,
	Hint_014,
	Hint_015,
	Hint_016,
	Hint_017,
	Hint_018,
	Hint_019,
	Hint_020,
	Hint_021
}

public enum SaveId
{
	/// <summary>
	/// The name begins save keys through DataStore.
	/// </summary>
	GameData,
	CurrentCharachter
}

public enum AdRequestReason
{
	/// <summary>
	/// Names are sent as text in ad-show telemetry.
	/// </summary>
	FreeCoinDouble,
	LevelStart,
	MoreRewinds,
	ExtraCoins,
	UnlockPug,
	Hint
}

public enum UiMenuElements
{
	Gameplay,
	/// <summary>
	/// Counts as an active screen but is never recorded as the last menu screen.
	/// </summary>
	Fade,
	UiHint,
	MenuMain,
	MenuSettings,
	MenuGameServices,
	MenuPause,
	MenuCharSelect,
	MenuLevelResults,
	MenuBusted,
	MenuBustedHelp,
	MenuDig,
	MenuPrize,
	MenuStory,
	MenuLevelGoals,
	MenuLevelStartAd,
	MenuPopup
}

public enum PrizeType
{
	Character
}

public enum TelemetryLevelEndReason
{
	Won,
	Busted,
	ReloadWithDiffChar
}
