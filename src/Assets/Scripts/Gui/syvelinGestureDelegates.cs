/*
 * Declares a top-level delegate with the same parameter list as the nested gesture callback in
 * syvelinGestureCallbacks.
 */
using UnityEngine;

public delegate void syvelinOnGestureCallback(syvelinGestureCallbacks sender, syvelinGestureCallbacks.EGesture eGesture);
