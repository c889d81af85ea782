/*
 * Declares an editable 3D text contract with touch-screen keyboard settings and four edit
 * callbacks: begin, change, end and cancel.
 */
using UnityEngine;

/// <summary>
/// All four edit delegates share the same signature and receive the text controller itself, so one
/// method can be attached to any of them.
/// </summary>
public delegate void syvelinTextOnEditBeginCallback( syvelinIGui3dTextController oText );
public delegate void syvelinTextOnEditChangeCallback( syvelinIGui3dTextController oText );
public delegate void syvelinTextOnEditEndCallback( syvelinIGui3dTextController oText );
public delegate void syvelinTextOnEditCancelCallback( syvelinIGui3dTextController oText );

public interface syvelinIGui3dTextController : syvelinIGui3dBaseController
{
    #region Properties
    /// <summary>
    /// Uses Unity's TouchScreenKeyboardType enum, so its values come from that engine type.
    /// </summary>
    TouchScreenKeyboardType keyboadType { get; set; }
    bool keyboadSecure { get; set; }
    bool keyboadAlert { get; set; }
    bool keyboadAutoCorrection { get; set; }
    syvelinTextOnEditBeginCallback onEditBeginCallback { get; set; }
    syvelinTextOnEditChangeCallback onEditChangeCallback { get; set; }
    syvelinTextOnEditEndCallback onEditEndCallback { get; set; }
    syvelinTextOnEditCancelCallback onEditCancelCallback { get; set; }
    #endregion

    #region Methods   
    void            Update();
    #endregion
}
