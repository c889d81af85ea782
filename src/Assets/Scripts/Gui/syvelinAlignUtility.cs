/// <summary>
/// Computes where to move a GUI object so that a point, or a set of world bounds, lines up with a
/// screen edge, a corner or the centre. Each method projects world positions to screen pixels
/// through the camera and rewrites the x and/or y pixel from syvelinSystem.width and height. It
/// then projects back, so the depth and any axis a mode leaves alone stay unchanged. The bounds
/// variants shift the pivot by its distance from the bounds edge, so the bounds rather than the
/// pivot touch the edge. Overloads accept a plain Camera or a syvelinGui3dOrthogonalCamera, reading
/// its syvelinCamera.
/// </summary>
public class syvelinAlignUtility
{

    /// <summary>
    /// Single-edge modes change one axis; Center and the corner and edge-centre modes set both.
    /// </summary>
    public enum EMode { Top, Left, Bottom, Right, Center, TopLeft, TopRight, TopCenter, BottomLeft, BottomRight, BottomCenter }

	public static UnityEngine.Vector3 ObjectPositionToScreen( syvelinAlignUtility.EMode eMode, syvelinGui3dOrthogonalCamera oCam, UnityEngine.Vector3 globalPosition ) {
		// The z from WorldToScreenPoint is the distance from the camera, and it is kept, so
		// ScreenToWorldPoint returns a point at the same depth.
		UnityEngine.Vector3 posHandle = oCam.syvelinCamera.WorldToScreenPoint( globalPosition );

		switch( eMode ) {
		// Screen y is 0 at the bottom, so Top uses height and Bottom uses 0. With width 800,
		// Center puts the pivot at x 400.
		case EMode.Center: posHandle.x = syvelin.Unity.syvelinSystem.width * 0.5f; posHandle.y = syvelin.Unity.syvelinSystem.height * 0.5f; break;
		
		case EMode.Right: posHandle.x = syvelin.Unity.syvelinSystem.width; break;
		case EMode.Left: posHandle.x = 0; break;
		case EMode.Top: posHandle.y = syvelin.Unity.syvelinSystem.height; break;
		
		case EMode.TopLeft: posHandle.y = syvelin.Unity.syvelinSystem.height; posHandle.x = 0; break;
		case EMode.TopRight: posHandle.y = syvelin.Unity.syvelinSystem.height; posHandle.x = syvelin.Unity.syvelinSystem.width; break;
		case EMode.TopCenter: posHandle.y = syvelin.Unity.syvelinSystem.height; posHandle.x = syvelin.Unity.syvelinSystem.width * 0.5f; break;
		
		case EMode.Bottom: posHandle.y = 0; break;
		case EMode.BottomLeft: posHandle.y = 0; posHandle.x = 0; break;
		case EMode.BottomRight: posHandle.y = 0; posHandle.x = syvelin.Unity.syvelinSystem.width; break;
		case EMode.BottomCenter: posHandle.y = 0; posHandle.x = syvelin.Unity.syvelinSystem.width * 0.5f; break;
		}

		return oCam.syvelinCamera.ScreenToWorldPoint( posHandle );
	}

	public static UnityEngine.Vector3 ObjectBoundsToScreen( syvelinAlignUtility.EMode eMode, UnityEngine.Camera oCam, UnityEngine.Vector3 globalPosition, UnityEngine.Bounds globalBounds ) {

		// Only the new pivot position is returned; the caller must apply it. The bounds have to be
		// in the same world space as globalPosition.
		UnityEngine.Vector3 posHandle = oCam.WorldToScreenPoint( globalPosition );

		switch( eMode ) {
		case EMode.Center:
			UnityEngine.Vector3 oBoundsMinCenter = oCam.WorldToScreenPoint( globalBounds.min );
			UnityEngine.Vector3 oBoundsMaxCenter = oCam.WorldToScreenPoint( globalBounds.max );
			// Take width 800, bounds x from 80 to 180 and pivot at 100: 400 - 50 + 20 = 370. That
			// places the bounds at 350..450, centred. The same is done for y with height.
			posHandle.x = syvelin.Unity.syvelinSystem.width * 0.5f - ( oBoundsMaxCenter.x - oBoundsMinCenter.x ) * 0.5f + ( posHandle.x - oBoundsMinCenter.x );
			posHandle.y = syvelin.Unity.syvelinSystem.height * 0.5f - ( oBoundsMaxCenter.y - oBoundsMinCenter.y ) * 0.5f + ( posHandle.y - oBoundsMinCenter.y );
			break;
			
		case EMode.Right:
			UnityEngine.Vector3 posRight = oCam.WorldToScreenPoint( globalBounds.max );
			// Take width 800, bounds right edge at 150 and pivot at 100: the pivot moves to 750,
			// and the right edge lands on 800.
			posHandle.x = syvelin.Unity.syvelinSystem.width - posRight.x + posHandle.x;
			break;

		case EMode.Left:
			UnityEngine.Vector3 posLeft = oCam.WorldToScreenPoint( globalBounds.min );
			// With the left edge at 80 and the pivot at 100, the pivot moves to 20 so the left
			// edge lands on 0.
			posHandle.x -= posLeft.x;
			break;

		case EMode.Top:
			UnityEngine.Vector3 posTop = oCam.WorldToScreenPoint( globalBounds.max );
			// Mirror of Right for y: the top edge, projected from bounds.max, is placed on height.
			posHandle.y = syvelin.Unity.syvelinSystem.height - posTop.y + posHandle.y;
			break;

		case EMode.TopLeft:
			// Corner modes combine the edge formulas, here x as in Left and y as in Top.
			UnityEngine.Vector3 posTopLeftMin = oCam.WorldToScreenPoint( globalBounds.min );
			UnityEngine.Vector3 posTopLeftMax = oCam.WorldToScreenPoint( globalBounds.max );
			posHandle.y = syvelin.Unity.syvelinSystem.height - posTopLeftMax.y + posHandle.y;
			posHandle.x = posHandle.x - posTopLeftMin.x;
			break;

		case EMode.TopRight:
			UnityEngine.Vector3 posTopRightMax = oCam.WorldToScreenPoint( globalBounds.max );
			posHandle.y = syvelin.Unity.syvelinSystem.height - posTopRightMax.y + posHandle.y;
			// Both axes come from bounds.max, as in Top and Right.
			posHandle.x = syvelin.Unity.syvelinSystem.width - posTopRightMax.x + posHandle.x;
			break;

		case EMode.TopCenter:
			UnityEngine.Vector3 posWitdthTopMinCenter = oCam.WorldToScreenPoint( globalBounds.min );
			UnityEngine.Vector3 posWitdthTopMaxCenter = oCam.WorldToScreenPoint( globalBounds.max );
			posHandle.y = syvelin.Unity.syvelinSystem.height - posWitdthTopMaxCenter.y + posHandle.y;
			// The bounds are centred horizontally as in Center, and the top edge is placed as in
			// Top.
			posHandle.x = syvelin.Unity.syvelinSystem.width * 0.5f - ( posWitdthTopMaxCenter.x - posWitdthTopMinCenter.x ) * 0.5f + ( posHandle.x - posWitdthTopMinCenter.x );
			break;

		case EMode.Bottom:
			UnityEngine.Vector3 posBottom = oCam.WorldToScreenPoint( globalBounds.min );
			// The bottom edge, from bounds.min.y, moves to pixel 0, as Left does for x.
			posHandle.y -= posBottom.y;
			break;

		case EMode.BottomLeft:
			UnityEngine.Vector3 posBottomLeft = oCam.WorldToScreenPoint( globalBounds.min );
			posHandle.y -= posBottomLeft.y;
			posHandle.x -= posBottomLeft.x;
			break;
			
		case EMode.BottomRight:
			UnityEngine.Vector3 posBottomRightMin = oCam.WorldToScreenPoint( globalBounds.min );
			UnityEngine.Vector3 posBottomRightMax = oCam.WorldToScreenPoint( globalBounds.max );
			posHandle.y -= posBottomRightMin.y;
			// y follows Bottom and x follows Right.
			posHandle.x = syvelin.Unity.syvelinSystem.width - posBottomRightMax.x + posHandle.x;
			break;
			
		case EMode.BottomCenter:
			UnityEngine.Vector3 posBottomCenterMin = oCam.WorldToScreenPoint( globalBounds.min );
			UnityEngine.Vector3 posBottomCenterMax = oCam.WorldToScreenPoint( globalBounds.max );
			posHandle.y = posHandle.y - posBottomCenterMin.y;
			// y follows Bottom and x is centred as in Center.
			posHandle.x = syvelin.Unity.syvelinSystem.width * 0.5f - ( posBottomCenterMax.x - posBottomCenterMin.x ) * 0.5f + ( posHandle.x - posBottomCenterMin.x );
			break;
		}
		
		return oCam.ScreenToWorldPoint( posHandle );
	}
	

	/// <summary>
	/// Same placement as the Camera overload, but projecting through the GUI camera's
	/// syvelinCamera.
	/// </summary>
	public static UnityEngine.Vector3 ObjectBoundsToScreen( syvelinAlignUtility.EMode eMode, syvelinGui3dOrthogonalCamera oCam, UnityEngine.Vector3 globalPosition, UnityEngine.Bounds globalBounds ) {
		
		UnityEngine.Vector3 posHandle = oCam.syvelinCamera.WorldToScreenPoint( globalPosition );

		switch( eMode ) {
		case EMode.Center:
			// bounds.min and bounds.max are projected separately, so min is taken as the
			// lower-left on screen and max as the upper-right.
			UnityEngine.Vector3 oBoundsMinCenter = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.min );
			UnityEngine.Vector3 oBoundsMaxCenter = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.max );
			posHandle.x = syvelin.Unity.syvelinSystem.width * 0.5f - ( oBoundsMaxCenter.x - oBoundsMinCenter.x ) * 0.5f + ( posHandle.x - oBoundsMinCenter.x );
			posHandle.y = syvelin.Unity.syvelinSystem.height * 0.5f - ( oBoundsMaxCenter.y - oBoundsMinCenter.y ) * 0.5f + ( posHandle.y - oBoundsMinCenter.y );
			break;
			
		case EMode.Right:
			UnityEngine.Vector3 posRight = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.max );
			posHandle.x = syvelin.Unity.syvelinSystem.width - posRight.x + posHandle.x;
			break;

		case EMode.Left:
			UnityEngine.Vector3 posLeft = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.min );
			posHandle.x -= posLeft.x;
			break;

		case EMode.Top:
			UnityEngine.Vector3 posTop = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.max );
			posHandle.y = syvelin.Unity.syvelinSystem.height - posTop.y + posHandle.y;
			break;

		case EMode.TopLeft:
			UnityEngine.Vector3 posTopLeftMin = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.min );
			UnityEngine.Vector3 posTopLeftMax = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.max );
			posHandle.y = syvelin.Unity.syvelinSystem.height - posTopLeftMax.y + posHandle.y;
			posHandle.x = posHandle.x - posTopLeftMin.x;
			break;

		case EMode.TopRight:
			UnityEngine.Vector3 posTopRightMax = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.max );
			posHandle.y = syvelin.Unity.syvelinSystem.height - posTopRightMax.y + posHandle.y;
			posHandle.x = syvelin.Unity.syvelinSystem.width - posTopRightMax.x + posHandle.x;
			break;

		case EMode.TopCenter:
			UnityEngine.Vector3 posWitdthTopMinCenter = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.min );
			UnityEngine.Vector3 posWitdthTopMaxCenter = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.max );
			posHandle.y = syvelin.Unity.syvelinSystem.height - posWitdthTopMaxCenter.y + posHandle.y;
			posHandle.x = syvelin.Unity.syvelinSystem.width * 0.5f - ( posWitdthTopMaxCenter.x - posWitdthTopMinCenter.x ) * 0.5f + ( posHandle.x - posWitdthTopMinCenter.x );
			break;

		case EMode.Bottom:
			UnityEngine.Vector3 posBottom = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.min );
			posHandle.y -= posBottom.y;
			break;

		case EMode.BottomLeft:
			UnityEngine.Vector3 posBottomLeft = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.min );
			posHandle.y -= posBottomLeft.y;
			posHandle.x -= posBottomLeft.x;
			break;
			
		case EMode.BottomRight:
			UnityEngine.Vector3 posBottomRightMin = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.min );
			UnityEngine.Vector3 posBottomRightMax = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.max );
			posHandle.y -= posBottomRightMin.y;
			posHandle.x = syvelin.Unity.syvelinSystem.width - posBottomRightMax.x + posHandle.x;
			break;
			
		case EMode.BottomCenter:
			UnityEngine.Vector3 posBottomCenterMin = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.min );
			UnityEngine.Vector3 posBottomCenterMax = oCam.syvelinCamera.WorldToScreenPoint( globalBounds.max );
			posHandle.y = posHandle.y - posBottomCenterMin.y;
			posHandle.x = syvelin.Unity.syvelinSystem.width * 0.5f - ( posBottomCenterMax.x - posBottomCenterMin.x ) * 0.5f + ( posHandle.x - posBottomCenterMin.x );
			break;
		}
		
		return oCam.syvelinCamera.ScreenToWorldPoint( posHandle );
	}
	
    public static void FitObjectBoundsToScreen( syvelinGui3dOrthogonalCamera oCam, UnityEngine.Vector3 globalPosition, UnityEngine.Bounds globalBounds, out UnityEngine.Vector3 outGlobalPosition, out UnityEngine.Vector3 outAddScale ) {
		
        outGlobalPosition = globalPosition;
        outAddScale = UnityEngine.Vector3.zero;

        UnityEngine.Vector3 posHandle = oCam.syvelinCamera.WorldToScreenPoint(globalPosition);
        UnityEngine.Vector3 boundsMin = oCam.syvelinCamera.WorldToScreenPoint(globalBounds.min);
        UnityEngine.Vector3 boundsMax = oCam.syvelinCamera.WorldToScreenPoint(globalBounds.max);
        // The bounds are centred exactly as in EMode.Center. Their screen min, max and size are
        // logged, and the new pivot goes to outGlobalPosition.
        posHandle.x = syvelin.Unity.syvelinSystem.width * 0.5f - (boundsMax.x - boundsMin.x) * 0.5f + (posHandle.x - boundsMin.x);
        posHandle.y = syvelin.Unity.syvelinSystem.height * 0.5f - (boundsMax.y - boundsMin.y) * 0.5f + (posHandle.y - boundsMin.y);
		
        UnityEngine.Debug.Log("Screen Min  " + boundsMin);
        UnityEngine.Debug.Log("Screen Max  " + boundsMax);
        UnityEngine.Debug.Log("Screen Size " + (boundsMax - boundsMin));

        outGlobalPosition = oCam.syvelinCamera.ScreenToWorldPoint(posHandle);

        // For an orthographic camera, viewport (0,0) and (1,1) give the world lower-left and
        // upper-right whatever the depth, so max - min is the visible world size.
        UnityEngine.Vector3 min = oCam.syvelinCamera.ViewportToWorldPoint(new UnityEngine.Vector3(0, 0, 0));
        UnityEngine.Vector3 max = oCam.syvelinCamera.ViewportToWorldPoint(new UnityEngine.Vector3(1, 1, 0));
        // This is the amount to add to the bounds size to fill the view. With orthographicSize 1
        // on a 16:9 screen the view is about 3.56 by 2, so 1 by 1 bounds give about (2.56, 1). z
        // is minus the bounds depth, because both viewport points share one depth.
        outAddScale = (max - min) - globalBounds.size;
	}
	
}
