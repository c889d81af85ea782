/*
 * Enumerates the display modes of a component GUI, with Widget set to -1.
 */
using UnityEngine;

public enum syvelinEEdenConponentGuiViewMode {
	Widget = -1,
	Classic = 0,
	Modal = 1,
	TextOnly = 2,
	Hidden = 3,
}
