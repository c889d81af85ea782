/*
 * Declares a streaming image contract with url and format strings, an image controller, Start,
 * Stop, Update and a first-frame callback.
 */
using UnityEngine;

public delegate void syvelinVideoStreamOnFirstFrameCallback( syvelinIGui3dVideoStreamController sender, float progress);

public interface syvelinIGui3dVideoStreamController : syvelinIGui3dBaseController
{
    #region Properties
    syvelinIGui3dBackgroundController image { get; }
    string url { get; set; }
    string format { get; set; }
    syvelinVideoStreamOnFirstFrameCallback onFirstFrameCallback { get; set; }
    #endregion

    #region Methods
    void Start();
    void Stop();
    void Update();
    #endregion
}
