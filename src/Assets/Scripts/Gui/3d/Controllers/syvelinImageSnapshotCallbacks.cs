/*
 * Declares snapshot callbacks; only first-frame passes data, a float progress.
 */
using UnityEngine;

public delegate void syvelinImageSnapshotOnFirstFrameCallback( float progress );
public delegate void syvelinImageSnapshotOnStartCallback();
public delegate void syvelinImageSnapshotOnStopCallback();
