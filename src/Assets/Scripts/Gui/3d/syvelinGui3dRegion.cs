/*
 * Declares a parameterless callback type with no return value.
 */
using UnityEngine;

public delegate void syvelinModalRegionFocusCallback();
