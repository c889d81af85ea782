/*
 * Assembles ready-to-use GameObjects for the GUI: orthographic GUI cameras and viewports, flat
 * coloured quads, Eden client and scene holders, and the root system object. Each Build method
 * creates a fresh GameObject, configures its components and returns the script component it added.
 * Cameras come from syvelinFactory.CreateCamera and quad meshes from
 * syvelinFactory.CreateQuadMesh. BuildSystem sets the shared frame rate and calls
 * syvelinGui3dSystem.Init. BuildQuad copies syvelinGui3dSystem.materialColorUV, so that material
 * must exist before any quad is built.
 */
using UnityEngine;

using syvelin.Unity;

public class syvelinBuilder
{
	public static syvelinGui3dOrthogonalCamera BuildGuiOrthographicCamera(int layerID=-1, float depth=1 ) {
		UnityEngine.Camera oCam = syvelinFactory.CreateCamera( "syvelinCamera" );
		UnityEngine.Transform oTransf = oCam.transform;
		UnityEngine.GameObject oGo = oCam.gameObject;
		oTransf.position = new UnityEngine.Vector3(0,0,-10);

		oCam.orthographic = true;
		// An orthographic size of 1 makes the visible height two world units at any resolution.
		// Clearing only depth lets this camera draw over cameras with a lower depth.
		oCam.orthographicSize = 1;
		oCam.clearFlags = UnityEngine.CameraClearFlags.Depth;

		oCam.backgroundColor = UnityEngine.Color.black;
		oCam.rect = new UnityEngine.Rect( 0, 0, 1, 1 );
		oCam.depth = depth;
		
		oCam.useOcclusionCulling = false;

		// Layer 8 gives a culling mask of 256, so this camera renders only that layer. The same
		// bit is removed from Camera.main's mask, so the main camera stops rendering the layer.
		// Only the main camera present at this call is changed, and -1 leaves every mask alone.
		if( layerID > -1 ) {
			oGo.layer = layerID;
			oCam.cullingMask = 1 << layerID;

			if( UnityEngine.Camera.main != null ) {
				UnityEngine.Camera.main.cullingMask = UnityEngine.Camera.main.cullingMask & ~oCam.cullingMask; 
			}
		}

		syvelinGui3dOrthogonalCamera oGuiCam = oGo.AddComponent<syvelinGui3dOrthogonalCamera>();

		return oGuiCam;
	}

	public static syvelinGuiViewport BuildGuiViewport(int layerID=-1, float depth=1 ) {
		UnityEngine.Camera oCam = syvelinFactory.CreateCamera( "syvelinViewport" );
		UnityEngine.Transform oTransf = oCam.transform;
		UnityEngine.GameObject oGo = oCam.gameObject;
		// Unlike the GUI camera at z = -10, the viewport camera stays at the origin. The rest of
		// the setup matches BuildGuiOrthographicCamera.
		oTransf.position = UnityEngine.Vector3.zero;

		oCam.orthographic = true;
		oCam.orthographicSize = 1;
		oCam.clearFlags = UnityEngine.CameraClearFlags.Depth;

		oCam.backgroundColor = UnityEngine.Color.black;
		oCam.rect = new Rect( 0, 0, 1, 1 );
		oCam.depth = depth;
		
		oCam.useOcclusionCulling = false;

		if( layerID > -1 ) {
			oGo.layer = layerID;
			oCam.cullingMask = 1 << layerID;

			if( UnityEngine.Camera.main != null ) {
				UnityEngine.Camera.main.cullingMask = UnityEngine.Camera.main.cullingMask & ~oCam.cullingMask; 
			}
		}

		syvelinGuiViewport oViewport = oGo.AddComponent<syvelinGuiViewport>();
		return oViewport;
	}

	public static UnityEngine.GameObject BuildQuad(float width, float height, UnityEngine.Color color, int layerID=-1, bool bCollider=true){
		UnityEngine.GameObject go = new UnityEngine.GameObject("syvelinQuad");
		if( layerID > -1 ) {
			go.layer = layerID;
		}
				
		UnityEngine.Mesh goMesh = syvelinFactory.CreateQuadMesh(width,height);
		
		UnityEngine.MeshFilter filter = go.AddComponent<MeshFilter>();
		filter.mesh = goMesh;
		
		UnityEngine.MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
		meshRenderer.enabled = true;
		
		// A new Material copied from the shared one is used, so setting this quad's colour does
		// not tint other quads.
		UnityEngine.Material goMat = new UnityEngine.Material(syvelinGui3dSystem.materialColorUV);
		goMat.color = color;
		goMat.SetTexture( "_Texture0", null );
		go.renderer.material = goMat;
				
		if( bCollider ) {
			UnityEngine.BoxCollider collider = go.AddComponent<BoxCollider>();
			collider.isTrigger = true;
			// The mesh spans x 0..width and y -height..0 from the pivot, so the trigger collider
			// is centred at (width/2, -height/2) and has no depth.
			collider.size = new UnityEngine.Vector3(width,height,0);
			collider.center = new UnityEngine.Vector3(width*0.5f,-height*0.5f,0);
		}

		return go;
	}

	public static syvelinEdenClient BuildEdenClient() {
		syvelinEdenClient eclient = new UnityEngine.GameObject("syvelinEdenClient") { isStatic = true }.AddComponent<syvelinEdenClient>();
		return eclient;
	}

	public static syvelinEdenScene BuildEdenScene() {
		syvelinEdenScene escene = new UnityEngine.GameObject("syvelinEdenScene") { isStatic = true }.AddComponent<syvelinEdenScene>();
		return escene;
	}

	public static syvelin.Unity.syvelinSystem BuildSystem( string strSystemName="syvelinSystem", int frameRate=60) {
		UnityEngine.GameObject goSys = new UnityEngine.GameObject( strSystemName );
		// The static frame rate is stored before the syvelinSystem component is added, so it is
		// already set when that component appears.
		goSys.isStatic = true;
		syvelin.Unity.syvelinSystem.frameRate = frameRate;

		syvelin.Unity.syvelinSystem oSys = goSys.AddComponent<syvelin.Unity.syvelinSystem>();
		goSys.AddComponent<syvelinHIDManager>();

		syvelinGui3dSystem.Init( goSys );

		return oSys;
	}
}
