/*
 * Declares a tabbed container built on the list controller exposed as tabsList, with sizing,
 * alignment and a tab-change callback. Items are added directly, optionally with an offset, or
 * into a given tab, and an alignment camera can be attached and later detached.
 */
using UnityEngine;

public interface syvelinIGui3dTabListController : syvelinIGui3dBaseController
{
    #region Properties
    syvelinIGui3dListController tabsList { get; }
    Vector3 tabsSize { get; set; }
    Vector2 tabContentCanvas { get; set; }
    syvelinAlignUtility.EMode alignMode { get; set; }
    Vector3 size { get; set; }
    syvelinGui3dTabListOnTabChangeCallback onTabChangeCallback { get; set; }
    #endregion

    #region Methods   
    /// <summary>
    /// scaleY defaults to 1 when omitted, in both overloads.
    /// </summary>
    void AddGui3dItem(syvelinIGui3dItem oItem, float scaleY = 1 );
    void AddGui3dItem(syvelinIGui3dItem oItem, Vector3 offset , float scaleY = 1 );
    void AddGui3dItemToTab(syvelinIGui3dItem oItem, syvelinIGui3dItem oTab);
    syvelinIGui3dItem Get3dItemTab(syvelinIGui3dItem oTab);
    void AttachAlignCamera(Camera oCamera, syvelinAlignUtility.EMode eMode, bool extend = false);
    Camera DetachAlignCamera();
    void            ForceUpdate();
    #endregion
}
