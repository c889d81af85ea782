/*
 * Fits a second camera's viewport to the on-screen area of a world-space box and centres this
 * object on that area. The box's min and max corners are projected through the main GUI camera to
 * viewport coordinates, and bit flags record which edges fall inside the range 0..1. Those flags
 * select the viewport's rectangle, and a box entirely off view collapses the rectangle to zero.
 * The orthographic size then follows the rectangle's height. The static helpers build an
 * off-centre perspective projection that shifts a camera's vanishing point.
 */
using UnityEngine;

public class syvelinGuiViewport : MonoBehaviour 
{
	//---------------------
	// members
	//
	private Camera	_camera					= null;
	private	Rect	_rect					= new Rect();
		
	//---------------------
	// methods
	//
	
	public	bool	syvelinIsEnable { set { this.gameObject.SetActive(value);} get{ return this.gameObject.activeSelf;} } 
	public	float	syvelinDepth { set { this._camera.depth = value;} get{ return this._camera.depth;} } 
	public	Camera	syvelinCamera { get { return this._camera;}}
		
	public void syvelinSetLayer(int layerID)
	{ 
		if (layerID > -1)
		{	
			this.gameObject.layer= layerID;
			// The camera then renders only the given layer; a negative ID leaves both the layer
			// and the culling mask unchanged.
			this._camera.cullingMask = 1 << layerID;
		}
	}
	public void syvelinSetRect(Rect oRect) { this._camera.rect = oRect; }

	void Awake() 
	{	this._camera	= GetComponent<Camera>();
 		
		_rect.x			= 0.0f;
 		_rect.y			= 0.0f;
 		_rect.width		= 1.0f;
 		_rect.height	= 1.0f;
	}
	
	/// <summary>
	/// Bits 0 and 1 flag that max.y and min.y lie within 0..1, and bits 2 and 3 flag the same for
	/// max.x and min.x. Bits 13 and 14 start set, meaning the box is off view, and are cleared as
	/// soon as any edge is inside or the box covers the whole view. For example, min (0.2, -0.3)
	/// and max (0.6, 0.5) give a rectangle of x 0.2, width 0.4, y 0 and height 0.5.
	/// </summary>
	public void syvelinUpdateViewport(Vector3 min, Vector3 max, float worldZ=0)
	{
		Vector3	currentPosition = Vector3.zero;
				
		// compute NewRect
		Vector3	new_min	= syvelinGui3dSystem.mainCamera.camera.WorldToViewportPoint(min);
		Vector3	new_max = syvelinGui3dSystem.mainCamera.camera.WorldToViewportPoint(max);
		
		int flagRect	= (1<<13|1<<14);

		//--------------
		if (new_max.y >= 0.0f && new_max.y <= 1.0f)
		{
			flagRect |= (1<<0);	// has max
			flagRect &= ~(1<<13|1<<14);
		}		
		if (new_min.y >= 0.0f && new_min.y <= 1.0f)
		{	
			flagRect |= (1<<1);	// has min		
			flagRect &= ~(1<<13|1<<14);
		}
	    
		//--------------
		if ((new_max.x >= 0.0f) && (new_max.x <= 1.0f))
		{	
			flagRect |= (1<<2);	// has max
			flagRect &= ~(1<<13|1<<14);
		}
		if ((new_min.x >= 0.0f) && (new_min.x <= 1.0f))
		{	
			flagRect |= (1<<3);	// has min
			flagRect &= ~(1<<13|1<<14);
		}
		if (new_min.y < 0.0f && new_max.y > 1.0f && new_min.x < 0.0f && new_max.x > 1.0f)
			flagRect &= ~(1<<13|1<<14);	// covers the whole view
     		
     	//--------------	
		if ((flagRect & (1<<0|1<<1)) == (1<<0|1<<1))
		{
			_rect.height= (new_max.y-new_min.y);
			_rect.y		= new_min.y;
		}
		else if ((flagRect & (1<<0)) == (1<<0))
		{			
			_rect.y		= 0.0f;
			
			_rect.height= new_max.y;
		}
		else if ((flagRect & (1<<1)) == (1<<1))
		{
			_rect.y		= new_min.y;
			_rect.height= 1 - new_min.y;
		}
		else
		{
			_rect.y		= 0.0f;
			_rect.height= 1.0f-0.0f;
		}

		//--------------
		if ((flagRect & (1<<2|1<<3)) == (1<<2|1<<3))
		{
			_rect.width	= (new_max.x-new_min.x);
			_rect.x		= new_min.x;
		}
		else if ((flagRect & (1<<2)) == (1<<2))
		{
			_rect.x		= 0.0f;
			
			_rect.width	= new_max.x;
		}
		else if ((flagRect & (1<<3)) == (1<<3))
		{
			_rect.x		= new_min.x;
			_rect.width	= 1 - new_min.x;
		}
		else
		{
			_rect.x		= 0.0f;
			_rect.width	= 1.0f-0.0f;
		}
		
		//-----------------
		if ((flagRect & (1<<13|1<<14)) == (1<<13|1<<14)) // fora de view
		{
			float clipAnulate = 0;
			_rect.height= clipAnulate;
			_rect.width	= clipAnulate;
			_rect.y		= clipAnulate;
			_rect.x		= clipAnulate;
		}
		else
		{
			float x = _rect.x + (_rect.width  * 0.5f);
			float y = _rect.y + (_rect.height * 0.5f);
			
			// The rectangle's centre is converted to world space and given the caller's z; the z
			// of 0 passed in is replaced on the next line.
			currentPosition = syvelinGui3dSystem.mainCamera.camera.ViewportToWorldPoint(new Vector3(x, y, 0));
			currentPosition.z = worldZ;
		}
		
		// set viewport2d
		syvelinCamera.rect = _rect;
		
		// set postion2d
		transform.position = currentPosition;
		
		// set size
		syvelinCamera.orthographicSize = computeSize();
	}
	
	/// <summary>
	/// When the rectangle extends past the bottom or top, the height is scaled toward 0 by the
	/// fraction that lies outside; for example, y of -0.25 with a height of 0.5 gives 0.25.
	/// Otherwise the height is used as it is.
	/// </summary>
	float computeSize()
	{
		float sz = 1.0f;
		
		if (_rect.y < 0.0f)
		{
			sz = Mathf.Lerp(_rect.height, 0.0f, -_rect.y/_rect.height);
		}
		else if (_rect.y + _rect.height> 1.0f)
		{
			sz = Mathf.Lerp(_rect.height, 0.0f, ((_rect.y - (1.0f-_rect.height))/_rect.height));
		}
		else
		{
			sz = _rect.height;
		}
		
		return sz;
	}
	
private static void SetVanishingPoint(Camera oCam, Vector2 perspectiveOffset)
{
	Matrix4x4 m = oCam.projectionMatrix;
		
	// The near plane's width and height are recovered from the projection, since m00 = 2n/width
	// and m11 = 2n/height.
	float near_clip_right 	= 2.0f * oCam.nearClipPlane/ m.m00;
	float near_clip_top 	= 2.0f * oCam.nearClipPlane / m.m11;
	
	// The frustum keeps its size and is shifted by the offset; an offset of zero rebuilds the same
	// symmetric frustum.
	float l = -near_clip_right / 2.0f - perspectiveOffset.x;
	float r = l + near_clip_right;
	
	float b = -near_clip_top / 2.0f - perspectiveOffset.y;
	float t = b + near_clip_top;
	
	oCam.projectionMatrix = PerspectiveOffCenter(l, r,
        b, t,
        oCam.nearClipPlane, oCam.farClipPlane);
}
 
/// <summary>
/// Builds the standard off-centre perspective matrix of the glFrustum form; C and D are zero when
/// the bounds are symmetric, and G is -1, which puts -z_eye into w.
/// </summary>
private static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
{
	float rl = right - left;
    float tb = top - bottom;
    float fn = far - near;
 
    float A = 2.0f * near / rl;
    float B = 2.0f * near / tb;
    
    float C = (right + left) / rl;
    float D = (top + bottom) / tb;
    float E = -(far + near) / fn;
    
    float F = -(2.0f * far * near) / fn;
    float G = -1;
            
	Matrix4x4 mat = new Matrix4x4();
	
	// 0
	mat[0,0]=A;
	mat[0,1]=0;
	mat[0,2]=C;
	mat[0,3]=0;

	// 1
	mat[1,0]=0;
	mat[1,1]=B;
	mat[1,2]=D;
	mat[1,3]=0;

	// 2
	mat[2,0]=0;
	mat[2,1]=0;
	mat[2,2]=E;
	mat[2,3]=F;

	// 3
	mat[3,0]=0;
	mat[3,1]=0;
	mat[3,2]=G;
	mat[3,3]=0;
	
	return mat;
}
}
