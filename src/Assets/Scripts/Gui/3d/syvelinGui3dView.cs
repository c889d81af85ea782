/*
 * Declares callbacks for screen size, layer changes and size changes with previous values.
 */
using UnityEngine;

public delegate void syvelinOnScreenChangedCallback(float w, float h);
public delegate void syvelinOnLayerChangedCallback(GameObject oObj, int previousLayer );
public delegate void syvelinOnSizeChangedCallback(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize );
