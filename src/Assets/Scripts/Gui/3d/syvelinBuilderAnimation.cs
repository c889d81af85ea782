/*
 * Declares three animator callback types, each passing the animator as sender.
 */
using UnityEngine;


public delegate void syvelinOnAnimatorStart(syvelinIAnimatorBase sender);
public delegate void syvelinOnAnimatorUpdate(syvelinIAnimatorBase sender);
public delegate void syvelinOnAnimatorEnd(syvelinIAnimatorBase sender);
