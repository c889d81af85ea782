/*
 * Declares an interface with no members beyond syvelinIGui3dBaseController.
 */
using UnityEngine;

public interface syvelinIGui3dBackgroundController : syvelinIGui3dBaseController
{
}
