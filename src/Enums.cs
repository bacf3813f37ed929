/// <summary>
/// Declares shared enums; most start with None as the zero default, while Periods starts at
/// MiddlePermian and ends with Complete.
/// </summary>
public enum Directions
{
	None,
	North,
	South,
	East,
	West
}

public enum IsoDirections
{
	None,
	BottomLeft,
	BottomRight,
	TopLeft,
	TopRight
}

public enum Pronouns
{
	None,
	He,
	She,
	They
}

public enum GameStages
{
	None, 
	Cutscene,
	MainGameplay
}

public enum Periods {
	MiddlePermian,
	LatePermian,
	EarlyTriassic,
	MiddleTriassic,
	Complete
}
