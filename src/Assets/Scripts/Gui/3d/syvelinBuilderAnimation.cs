using UnityEngine;


public delegate void syvelinOnAnimatorStart(syvelinIAnimatorBase sender);
public delegate void syvelinOnAnimatorUpdate(syvelinIAnimatorBase sender);
public delegate void syvelinOnAnimatorEnd(syvelinIAnimatorBase sender);

public interface syvelinIAnimatorBase
{
    #region Properties
    /// <summary>
    /// Return the name of the target item
    /// </summary>
    string target
    {
        get;
    }

    /// <summary>
    /// Return the ref to the object target
    /// </summary>
    syvelinIGui3dItem refItem
    {
        get;
    }

    /// <summary>
    /// Return the progress step state between 0 and 1 floating value
    /// </summary>
    float progress
    {
        get;
    }

    /// <summary>
    /// at the end resume?
    /// </summary>    
    float resume
    {
        get;
    }

    float value
    {
        get;
    }
    #endregion
}
