/*
 * Enumerations for beacon proximity ranges and for bar graph orientation and visual style.
 */
using syvelin;

public enum BeaconRange {
	UNKNOWN = 0,
	FAR = 1,
	NEAR = 2,
	IMMEDIATE = 3,
}

public enum EBarGraphOrientation {
	Horizontal = 0,
	Vertical = 1,
}

public enum EBarGraphVisual {
	Square = 1,
	SquareIncrease = 2,
	SquareDecrease = 3,
	Circle = 4,
}
