/*
 * Declares a 3D node with separate named, colored input and output ports. Each add, remove and
 * index lookup returns an anchor point controller, so callers keep ports by that handle.
 */
using UnityEngine;

public interface syvelinIGui3dNodeController : syvelinIGui3dBaseController
{
	#region Properties
	#endregion
	
	#region Methods   

	syvelinIGui3dAnchorPointController AddInputPort ( string name , Color color );
	syvelinIGui3dAnchorPointController RemoveInputPort( syvelinIGui3dAnchorPointController anchor );
	syvelinIGui3dAnchorPointController GetInputPort(int index);

	syvelinIGui3dAnchorPointController AddOutputPort(string name, Color color);
	syvelinIGui3dAnchorPointController RemoveOutputPort(syvelinIGui3dAnchorPointController anchor);
	syvelinIGui3dAnchorPointController GetOutputPort(int index);

	void            Update();
	#endregion
}
