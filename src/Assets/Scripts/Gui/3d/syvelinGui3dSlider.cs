using UnityEngine;


/**
 * Goal 
 *  - Have a general 3D slider that replaces UI one,
 *    with a callback and a method to transform a 3d
 *    point into a value
 * 
 * 08/10/13:
 *  - Use a get/set instead of onChange/onUpdate.
 *    (learning lesson for me)
 *  - Use onDestroy to Dispose
 */

/**
 * The ugly version with all aspects in a component
 * rather than in a class.
 */
public class syvelinGui3dSlider : MonoBehaviour 
{
    /// <summary>
    /// Created with the component, so syvelinController is never null.
    /// </summary>
    private syvelinGui3dSliderController _controller         = new syvelinGui3dSliderController();
    public  syvelinIGui3dSliderController syvelinController
    {
        get { return _controller; }
    }

	// Use this for initialization
	void Awake () 
	{
		// Skips Unity's GUILayout pass for OnGUI.
		useGUILayout = false;
        // Binding in Awake makes the controller ready before any script's Start reads
        // syvelinController.
        _controller.onAwake(gameObject);
	}
	
    void OnDestroy()    
    {
        // Ties the controller's lifetime to this GameObject.
        _controller.onDestroy();
    }

    // Use this for initialization
    void Start ()  
    {

    }
	
    // Update is called once per frame
    void Update () 
    {
	
    }

    void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
}
