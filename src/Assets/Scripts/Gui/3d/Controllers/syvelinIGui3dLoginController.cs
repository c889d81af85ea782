/*
 * Declares the contract for a 3D login panel. It has text fields for name, host, user and
 * password, OK, Cancel, Prev and Next buttons, and a settable callback slot for each button and
 * for creating, deleting and changing a login. Every callback receives the controller itself, so
 * one handler can serve several panels and read state back through it, for example with
 * GetCurrentLogin or loginIndex.
 */
using UnityEngine;

public delegate void syvelinLoginOnCancelCallback(syvelinIGui3dLoginController oLogin);
public delegate void syvelinLoginOnOkCallback(syvelinIGui3dLoginController oLogin);
public delegate void syvelinLoginOnPrevCallback(syvelinIGui3dLoginController oLogin);
public delegate void syvelinLoginOnNextCallback(syvelinIGui3dLoginController oLogin);
public delegate void syvelinLoginOnLostFocus(syvelinIGui3dLoginController oLogin);
public delegate void syvelinLoginOnCreateLoginCallback(syvelinIGui3dLoginController oLogin, string name, string host, string user, string password);
public delegate void syvelinLoginOnDeleteLoginCallback(syvelinIGui3dLoginController oLogin, string name, string host, string user, string password);
/// <summary>
/// Unlike the create and delete delegates, this one takes an extra changedName string ahead of the
/// same name, host, user and password strings.
/// </summary>
public delegate void syvelinLoginOnChangeLoginCallback(syvelinIGui3dLoginController oLogin, string changedName, string name, string host, string user, string password);

public interface syvelinIGui3dLoginController : syvelinIGui3dBaseController
{
    #region Properties
    syvelinIGui3dTextController textName {get;}
    syvelinIGui3dTextController textHost {get;}
    syvelinIGui3dTextController textUser {get;}
    syvelinIGui3dTextController textPassword {get;}
    syvelinIGui3dButtonController btnOk {get;}
    syvelinIGui3dButtonController btnCancel {get;}
    syvelinIGui3dButtonController btnPrev {get;}
    syvelinIGui3dButtonController btnNext {get;}
    syvelinLoginOnCancelCallback    onCancelCallback    {get; set;}
    syvelinLoginOnOkCallback    onOkCallback    {get; set;}
    syvelinLoginOnPrevCallback    onPrevCallback    {get; set;}
    syvelinLoginOnNextCallback    onNextCallback  {get; set;}
    syvelinLoginOnCreateLoginCallback onCreateLoginCallback {get; set;}
    syvelinLoginOnDeleteLoginCallback onDeleteLoginCallback { get; set; }
    syvelinLoginOnChangeLoginCallback onChangeLoginCallback { get; set; }
    int loginIndex { get; set; }
    #endregion
    
    #region Methods   
    void    AddLogin    (   string  strName , string strHost , string strUser , string strPassword  );
    /// <summary>
    /// Returns all four fields in one call through out parameters, so no result type is needed.
    /// </summary>
    void    GetCurrentLogin(out string strName, out string strHost, out string strUser, out string strPassword);
    void    Update();
    #endregion
}
