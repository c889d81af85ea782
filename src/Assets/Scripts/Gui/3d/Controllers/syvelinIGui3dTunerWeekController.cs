/*
 * Declares a 3D weekly schedule editor with on, off, copy, paste and edit buttons, day buttons
 * addressed by byte id, and the week's hour values as a float array. SetParameters fixes range,
 * snap and suffix, SetData loads values, and mode changes arrive as an int status.
 */
using UnityEngine;

public delegate void syvelinTunerWeekOnModeChangeCallback( int status );

public interface syvelinIGui3dTunerWeekController : syvelinIGui3dBaseController
{
    #region Properties
    syvelinIGui3dButtonController btnOn { get; }
    syvelinIGui3dButtonController btnOff { get; }
    syvelinIGui3dButtonController btnPaste { get; }
    syvelinIGui3dButtonController btnCopy { get; }
    syvelinIGui3dButtonController btnEdit { get; }
    float[] hoursWeekValues { get; }
    bool manual { get; set; }
    bool edit { get; set; }
    syvelinTunerWeekOnModeChangeCallback onModeChangeCallback { get; set; }
    #endregion

    #region Methods   
    syvelinIGui3dButtonController GetDay(byte id);
    void SelectDay(byte id);
    void SelectToday();
    void SetParameters(float min, float max, float snap, string suffix, syvelinSliderFormatInfoCallback onFormatCallBack = null);
    void SetData(float[] hoursWeek);
    void            Update();
    #endregion
}
