/*
 * Turns pointer or touch input into selection states for objects that carry a syvelinSelectable
 * component. Each frame, Update sends every sample queued through syvelinDispacthStatus to
 * compute; if nothing is queued, it reads syvelinHIDManager instead. compute raycasts through the
 * registered viewport cameras and then through this component's own camera, and builds an EState
 * from flags that are combined bit by bit. The object pressed is kept in _currObject until the
 * release. _previousObject keeps focus after the release, so that it can be sent LostFocus when a
 * different object is pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/** 
	 * @brief Gestion des interractions Utilisateur via HIDManager pour les Game Object portant un script syvelinSelectable.
	 * @note Renvoi aux Game Object une énumeration du statut IHM d'une fusion de press, hover et drag section syvelinSelectable.syvelinSelectionManager.EState
	 * 
	 * */
public class syvelinSelectionManager : MonoBehaviour 
{
	/// <summary>
	/// One queued input sample, read back in Update in the order it was added.
	/// </summary>
	public class DispatchData 
	{
		public int touchCount=0;
		public TouchPhase phase=TouchPhase.Stationary;
		public Vector2 pixelPosition = Vector2.zero;
	};
	/// <summary>
	/// Read-only snapshot handed to a selectable and to the optional callback with each state it
	/// receives.
	/// </summary>
	public class SelectionData 
	{
		//Members
		syvelinSelectionManager _selectionManager;
		Camera _camera;
		EState _eState;
		GameObject _objectOver;
		//Constructor
		public SelectionData(syvelinSelectionManager oSelectionManager,Camera camera,EState estate,GameObject objectOver) {
			_selectionManager=oSelectionManager;
			_camera=camera;
			_eState=estate;
			_objectOver=objectOver;
		}
		
		//Properties
		public syvelinSelectionManager selectionManager {get{return _selectionManager;}}		
		public Camera camera {get{return _camera;}}
		public EState eState {get{return _eState;}}
		public GameObject objectOver {get{return _objectOver;}}
	};
	/// <summary>
	/// Values are bit flags, so states combine: Drag is 8+32=40 and DragIdle is 8+64=72.
	/// </summary>
	public enum EState
	{
		Init = 0,

		Up = 4,
		Down = 8,
		Over = 16,
		Move = 32,
		Stationary = 64,

		LostFocus = 128,

		Drag = Down + Move,
		DragIdle = Down + Stationary,
	};
	//Members
	private syvelinOnSelectionManageCallBack _onSelectionManageCallBack;
	private syvelinOnSelectionManageHitCallBack _onHitCallback;

	RaycastHit _hitInfo = new RaycastHit();
	bool _ComputeOver = false;

	GameObject _previousObject;
	GameObject _currObject;
	GameObject _overObject;
	bool _userInteracting;
	
	List<Camera> _listViewport = new List<Camera>();
	Queue<DispatchData> _queueEvents = new Queue<DispatchData>();
	//Methods
	public void syvelinDispacthStatus(int touchCount,TouchPhase phase,Vector2 pixelPosition)
	{
		DispatchData data=new DispatchData();
		data.touchCount=touchCount;
		data.phase=phase;
		data.pixelPosition=pixelPosition;
		_queueEvents.Enqueue(data);
	}
	//Properties
	public syvelinOnSelectionManageCallBack onSelectionManageCallBack {get{return _onSelectionManageCallBack;} set{_onSelectionManageCallBack=value;}}
	public syvelinOnSelectionManageHitCallBack onHitCallback {get{return _onHitCallback;} set{_onHitCallback=value;}}
	public RaycastHit syvelinHitInfo {get{return _hitInfo;}}
	public bool syvelinIsUserInteracting { get { return _userInteracting; } }
	public GameObject syvelinCurrentObject {get{return _currObject;}}
	public GameObject syvelinPreviousObject {get{return _previousObject;}}

	//Methods
	public void syvelinRegisterViewport(Camera oCamera)
	{
		_listViewport.Add(oCamera);
		// Sorts by descending depth, so the camera drawn on top is tested first during picking.
		_listViewport.Sort((x, y) => x.depth == y.depth ? 0 : x.depth < y.depth ? 1 : -1);

	}
	public void syvelinUnRegisterViewport(Camera oCamera)
	{
		_listViewport.Remove(oCamera);
	}
	public void syvelinRegisterViewport(syvelinGuiViewport oViewport)
	{
		_listViewport.Add(oViewport.syvelinCamera);
		_listViewport.Sort((x, y) => x.depth == y.depth ? 0 : x.depth < y.depth ? 1 : -1);

	}
	public void syvelinUnRegisterViewport(syvelinGuiViewport oViewport)
	{
		_listViewport.Remove(oViewport.syvelinCamera);
	}
	void Awake () {
	}
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
    // Queued samples take the place of polling for that frame, and all of them are processed in
    // order.
    if(_queueEvents.Count > 0)
    {
      while(_queueEvents.Count>0)
      {
        DispatchData data=_queueEvents.Dequeue();

        compute(data.touchCount,data.phase,data.pixelPosition);
      }
    }
    else
      compute(syvelinHIDManager.touchCount,syvelinHIDManager.phase,syvelinHIDManager.position);
	}
	void compute(int touchCount,TouchPhase phase,Vector2 pixelPosition)
	{
		EState stateToDispatchToOver = EState.Init;
		// For example, touchCount 1 with phase Moved gives Down|Move = 40, which equals Drag.
		EState stateToDispatchToObject = (touchCount>0?EState.Down:EState.Up);
		if(phase==TouchPhase.Moved)
			stateToDispatchToObject|=EState.Move;

		GameObject previouslySelectedObject=null;

		//check for all ui piking
		bool bPickingHit=false;
		Vector3 pixelPositionVector3=new Vector3(pixelPosition.x,pixelPosition.y);
    Camera camHit = camera;
    foreach (Camera cam in _listViewport)
		{
			if(cam.gameObject.activeSelf)
			{
				if(cam.pixelRect.Contains(pixelPositionVector3))
				{
					// The mask limits the ray to the camera's own layer. The first active camera
					// whose rect contains the point and whose ray hits something wins.
					bPickingHit = Physics.Raycast(cam.ScreenPointToRay(pixelPosition), out _hitInfo,float.PositiveInfinity,1<<(cam.gameObject.layer));	
					if(bPickingHit)			
          {
            camHit=cam;
            break;
          }
				}
			}
		}
    // When the hit came through a 3D perspective viewport drawn below this component's camera, a
    // hit from the component's own camera replaces it. The replacement is skipped if the object
    // hit is a direct child of this transform.
    if (bPickingHit)
    {
      syvelinGui3dPerspectiveCamera cam3d = camHit.GetComponent<syvelinGui3dPerspectiveCamera>();
      if (cam3d != null)
        if (camHit.depth < camera.depth)
        {
          if (camera.pixelRect.Contains(pixelPositionVector3))
          {
            RaycastHit back=new RaycastHit();
            bool bHitBack = Physics.Raycast(camera.ScreenPointToRay(pixelPosition), out back, float.PositiveInfinity, 1 << (gameObject.layer));
            if (bHitBack && back.transform.parent != transform)
              _hitInfo=back;
          }
        }
    }
		// Fallback used only when no viewport produced a hit.
		if (!bPickingHit)
		{
      if (camera.pixelRect.Contains(pixelPositionVector3))
        bPickingHit = Physics.Raycast(camera.ScreenPointToRay(pixelPosition), out _hitInfo, float.PositiveInfinity, 1 << (gameObject.layer));
		}
				
		//check if mouse is over a object
		bool overOnObject = false;		
		if(bPickingHit)
		{
			if(_onHitCallback!=null)
				_onHitCallback(_hitInfo);
			// Remembers the last object hit. It is not cleared when a later frame misses, so the
			// SelectionData built below can still name it.
			_overObject=_hitInfo.transform.gameObject;

			// Hover is reported only while nothing is pressed.
			if((stateToDispatchToObject&EState.Up)== EState.Up)
			{
				stateToDispatchToOver|=EState.Over;
				overOnObject=true;
			}
		}


		bool dispatchToObject = false;
		// A press begins only on a hit object that has syvelinSelectable; otherwise no object is
		// captured. Move is cleared, so the first message is a plain Down (8).
		if(_currObject==null)
		{
			if((stateToDispatchToObject&EState.Down)== EState.Down)
			{
				if(bPickingHit)
				{
					_currObject=_hitInfo.transform.gameObject;

					if(_currObject.GetComponent<syvelinSelectable>()==null)
					{		
						_currObject=null;
					}
					else
					{
						stateToDispatchToObject &=~EState.Move;
						dispatchToObject=true;
						_userInteracting=true;
					}
				}
			}
		}
		else
		{
			//we have something in mouse down
			if((stateToDispatchToObject&EState.Up)==EState.Up )
			{
				_userInteracting=false;
				dispatchToObject=true;

				previouslySelectedObject=_currObject;
				stateToDispatchToObject&=~EState.Move;
				_currObject=null;
			}
			// While held, Moved gives Drag, and Stationary gives DragIdle. Any other phase sends
			// nothing.
			if((stateToDispatchToObject&EState.Drag)==EState.Drag)
			{
				dispatchToObject=true;
			}
			else if((stateToDispatchToObject&EState.Down)==EState.Down && phase==TouchPhase.Stationary)
			{
				stateToDispatchToObject|=EState.Stationary;
				dispatchToObject=true;
			}

		}	

		//check for mouse rollOver/Out
		if(overOnObject && _ComputeOver)
			{
				SelectionData data=new SelectionData(this,camera,stateToDispatchToOver,_overObject);
				_overObject.GetComponent<syvelinSelectable>().syvelinOnSelctionManager(data);

				if(_onSelectionManageCallBack!=null)
					_onSelectionManageCallBack(data);
			}
	


		if(dispatchToObject)
		{
			SelectionData data=new SelectionData(this,camera,stateToDispatchToObject,_overObject);
			
			// The release path. It leaves _previousObject unchanged, so focus stays on the
			// released object.
			if(previouslySelectedObject!=null)
			{
				previouslySelectedObject.GetComponent<syvelinSelectable>().syvelinOnSelctionManager(data);

				if(_onSelectionManageCallBack!=null)
					_onSelectionManageCallBack(data);
			}
			else
			{
				// A newly pressed object different from the focused one first makes the old one
				// receive LostFocus.
				if(_previousObject!=_currObject)
				{
					if(_previousObject!=null)
					{
						SelectionData lostFocus=new SelectionData(this,camera,EState.LostFocus,_overObject);
						_previousObject.GetComponent<syvelinSelectable>().syvelinOnSelctionManager(lostFocus);

						if(_onSelectionManageCallBack!=null)
							_onSelectionManageCallBack(lostFocus);
					}

					_previousObject=_currObject;
				}
				
				// _currObject is non-null here, because this branch runs only on a new capture or
				// while an object is held.
				_currObject.GetComponent<syvelinSelectable>().syvelinOnSelctionManager(data);

				if(_onSelectionManageCallBack!=null)
					_onSelectionManageCallBack(data);
			}
		}
	}
};
