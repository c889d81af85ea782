/*
 * Declares a 3D numeric tuner that pairs a slider with add and sub buttons, bounded by min and
 * max, moved by step and shown with a text suffix.
 */
using UnityEngine;

public interface syvelinIGui3dTunerController : syvelinIGui3dBaseController
{
    #region Properties
    syvelinIGui3dSliderController tuner { get; }
    syvelinIGui3dButtonController add { get; }
    syvelinIGui3dButtonController sub { get; }
    float min { get; set; }
    float max { get; set; }
    float step { get; set; }
    float value { get; set; }
    string suffix { get; set; }
    #endregion

    #region Methods   
    void            Update();
    #endregion
}
