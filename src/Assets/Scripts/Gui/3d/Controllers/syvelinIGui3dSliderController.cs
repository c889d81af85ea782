/*
 * Declares a slider contract: range, step and value properties, a method that sets the value from
 * a RaycastHit, and callbacks that format the info text and report a new value.
 */
using UnityEngine;

/// <summary>
/// Maps a float value to the string to show; the returned string is the displayed text.
/// </summary>
public delegate string syvelinSliderFormatInfoCallback( float value );
public delegate void syvelinSliderOnChangedCallback( float newValue );

public interface syvelinIGui3dSliderController : syvelinIGui3dBaseController
{
    #region Properties
    syvelinIGui3dItem slider { get; }
    float step { get; set; }
    float min { get; set; }
    float max { get; set; }
    float value { get; set; }
    string suffix { get; set; }
    bool moveInfoWithSlider { get; set; }
    #endregion

    #region Methods   
    void SetValueFromRayCast(RaycastHit hit);
    #endregion

    #region Properties
    syvelinSliderFormatInfoCallback onFormatInfoCallback { get; set; }
    syvelinSliderOnChangedCallback onChangedCallback { get; set; }
    #endregion

    #region Methods   
    void            Update();
    #endregion
}
