/*
 * Declares a 3D message box with left, center and right buttons. onButtonCallback reports a button
 * by byte id, the same type as selectedButton, and enableButtonsMask is an int bit mask.
 */
using UnityEngine;

public delegate void syvelinMessageBoxOnButtonCallback(byte id );

public interface syvelinIGui3dMessageBoxController : syvelinIGui3dBaseController
{
    #region Properties
    syvelinIGui3dButtonController buttonLeft { get; }
    syvelinIGui3dButtonController buttonCenter { get; }
    syvelinIGui3dButtonController buttonRight { get; }
    byte selectedButton { get; set; }
    int enableButtonsMask { get; set; }

    syvelinMessageBoxOnButtonCallback onButtonCallback { get; set;}
    #endregion

    #region Methods
   
    void            Update();
    #endregion
}
