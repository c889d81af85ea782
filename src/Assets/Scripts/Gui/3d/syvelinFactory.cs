/*
 * Generates meshes, cameras, text objects and a single iBeacon receiver for the 3D GUI. Flat
 * shapes share one layout: the pivot is the top-left corner, x grows rightward and y runs downward
 * into negative values. Normals face -z toward a camera looking along +z. CreateQuadPoints yields
 * either four corners or four quarter-circle arcs. CreateBorder calls it twice and stitches the
 * outer and inner rings into a frame, while CreateRoundedQuadMesh fills the same arcs through
 * Triangulator. The receiver lives in a static field, so repeated requests return one object until
 * DestroyIBeaconReceiver clears it.
 */
using UnityEngine;

using syvelin.Unity;

public class syvelinFactory
{

    private static syvelinIBeaconReceiver _singleton_ibeacon_receiver = null;

    public static UnityEngine.Mesh CreateQuadMesh( float width, float height){

        UnityEngine.Mesh goMesh = new UnityEngine.Mesh();
        UnityEngine.Vector3[] vertices = new UnityEngine.Vector3[4];
        
        // Vertex 2 is the pivot at the top-left.
        vertices[0] = new UnityEngine.Vector3(0,-height,0);
        vertices[1] = new UnityEngine.Vector3(width,-height,0);
        vertices[2] = UnityEngine.Vector3.zero;
        vertices[3] = new UnityEngine.Vector3(width,0,0);
        
        UnityEngine.Vector3[] normals = new UnityEngine.Vector3[4];
        normals[0] = -UnityEngine.Vector3.forward;
        normals[1] = -UnityEngine.Vector3.forward;
        normals[2] = -UnityEngine.Vector3.forward;
        normals[3] = -UnityEngine.Vector3.forward;

        UnityEngine.Vector2[] uv = new UnityEngine.Vector2[4];
        uv[0] = new UnityEngine.Vector2(0,0);
        uv[1] = new UnityEngine.Vector2(1,0);
        uv[2] = new UnityEngine.Vector2(0,1);
        uv[3] = new UnityEngine.Vector2(1,1);

        UnityEngine.Color[] colors = new UnityEngine.Color[4];
		colors[0] = colors[1] = colors[2] = colors[3] = UnityEngine.Color.white;

        int[] tri = new int[6];
        // Both triangles wind clockwise seen from -z, which Unity treats as front-facing for a
        // camera looking along +z. UV (0,0) sits bottom-left and (1,1) top-right.
        tri[0] = 0;
        tri[1] = 2;
        tri[2] = 1;
        
        tri[3] = 2;
        tri[4] = 3;
        tri[5] = 1;

        goMesh.Clear();
        goMesh.name = "syvelinMeshQuad";
        goMesh.vertices = vertices;
        goMesh.normals = normals;
        goMesh.triangles = tri;
        goMesh.uv = uv;

        return goMesh;
    }

	public static UnityEngine.Vector3[] CreateQuadPoints(float width, float height, float offsetWidth=0, float offsetHeight=0, float cornerSize=0, int resolution=0) {
		UnityEngine.Vector2 size = new UnityEngine.Vector2(width,height);
		UnityEngine.Vector2 offset = new UnityEngine.Vector2(offsetWidth,offsetHeight);

		// With no radius or a resolution below 1, four corners are returned clockwise from the
		// top-left. Height extends downward from offsetHeight.
		if(cornerSize == 0 || resolution < 1) {
			return new UnityEngine.Vector3[] { 
        new UnityEngine.Vector3(offset.x, offset.y, 0), 
        new UnityEngine.Vector3(offset.x+size.x, offset.y, 0), 
        new UnityEngine.Vector3(offset.x+size.x, -size.y+offset.y, 0), 
        new UnityEngine.Vector3(offset.x, -size.y+offset.y, 0)
			};
		}

		int index = 0;
		// Each corner gets resolution+1 points, and increment is a quarter turn divided by
		// resolution. Resolution 2 therefore gives 3 points per corner, 12 in all, 45 degrees
		// apart.
		int nbVerticesTiers = resolution + 1;
		UnityEngine.Vector3[] vertices = new UnityEngine.Vector3[nbVerticesTiers*4];
		float circleAngle = UnityEngine.Mathf.PI * 0.5f;
		float increment = 2 * UnityEngine.Mathf.PI / ( resolution * 4 );
		UnityEngine.Vector3 tmp = UnityEngine.Vector3.zero;
		
		for(int i = 0 ; i < 4 ; i++){
			
			// tmp is the current corner's circle centre and carries over between iterations. Each
			// case changes only the coordinate that differs from the previous corner: top-right
			// (width-r, -r), then bottom-right, bottom-left and top-left (r, -r).
			switch(i){
				case 0:
					tmp.x = size.x - cornerSize;
					tmp.y =  -cornerSize;
					break;
				case 1:
					tmp.y =  -(size.y - cornerSize);
					break;
				case 2:
					tmp.x = cornerSize;
					break;
				case 3:
					tmp.y =-cornerSize;
					break;
				default:
					break;
			}
			
			for(int j = 0 ; j < nbVerticesTiers ; j++){

				// Corner i sweeps from i·90° to (i+1)·90°. With (sin, cos), angle 0 points up, so
				// the top-right arc runs from its top point to its right point and the outline
				// continues clockwise.
				float angle = increment * j + circleAngle * i;
				UnityEngine.Vector3 vectorOnCircle = new UnityEngine.Vector3(UnityEngine.Mathf.Sin( angle ) * cornerSize, UnityEngine.Mathf.Cos( angle ) * cornerSize, 0);

                vertices[index] = new UnityEngine.Vector3(offset.x, offset.y, 0) + tmp + vectorOnCircle;

				index++;
			}
		}
		
		return vertices;
	}

	public static UnityEngine.Mesh CreateBorder(float width, float height, float offsetWidth=0, float offsetHeight=0, float borderWidth=0.1f, float borderHeight=0.1f, float cornerRadius=0, int cornerResolution=0) {
		UnityEngine.Mesh outMesh = new UnityEngine.Mesh();
		UnityEngine.Vector2 borderSize = new UnityEngine.Vector2(borderWidth,borderHeight);
				
		// Both rings use the same radius and resolution, so they have equal point counts and inner
		// point k pairs with outer point k. The inner ring shrinks by the border on each side and
		// shifts right by borderWidth and down by borderHeight.
		UnityEngine.Vector3[] verticesOut = CreateQuadPoints(width,height,offsetWidth,offsetHeight,cornerRadius,cornerResolution);
        UnityEngine.Vector3[] verticesIn = CreateQuadPoints(width-(borderWidth*2),height-(borderHeight*2),offsetWidth+borderWidth,offsetHeight+-borderHeight,cornerRadius,cornerResolution);
		
		UnityEngine.Color[] colors = new UnityEngine.Color[verticesIn.Length + verticesOut.Length];
        UnityEngine.Vector3[] normals = new UnityEngine.Vector3[verticesIn.Length + verticesOut.Length];
		UnityEngine.Vector3[] vertices = new UnityEngine.Vector3[verticesIn.Length + verticesOut.Length];
		
		//Grab all out vertices
		int index = 0;
		for(int i = 0 ; i < verticesOut.Length ; i++){
			vertices[index] = verticesOut[i];
			normals[index] = -UnityEngine.Vector3.forward;
			colors[index] = UnityEngine.Color.white;
			index++;
		}
		
		//Grab all in vertices
		for(int i = 0 ; i < verticesIn.Length ; i++){
			vertices[index] = verticesIn[i];
			normals[index] = -UnityEngine.Vector3.forward;
			colors[index] = UnityEngine.Color.white;
			index++;
		}
		
		int over = verticesIn.Length;
		int iterator = 0;
		
		// Outer points are 0..n-1 and inner points n..2n-1, with n = over. The 6n indices form one
		// two-triangle quad per segment: segment k uses k, k+1, k+n and k+n+1. For four square
		// corners (n = 4), segment 0 is (0,1,5) and (4,0,5).
		int[] tri = new int[vertices.Length * 3];
		for(int i = 0 ; i < tri.Length ; i+=6){
			// The last segment wraps back to the first points, for n = 4 giving (3,0,4) and
			// (7,3,4), which closes the frame.
			if(i == tri.Length-6){
				tri[i] = iterator;
				tri[i+1] = 0;
				tri[i+2] = over;
				tri[i+3] = iterator + over;
				tri[i+4] = iterator;
				tri[i+5] = over;
			}
			else{
				tri[i] = iterator;
				tri[i+1] = iterator + 1;
				tri[i+2] = iterator + over + 1;
				tri[i+3] = iterator + over;
				tri[i+4] = iterator;
				tri[i+5] = iterator + over + 1;
			}
			
			iterator+=1;
		}
		
		outMesh.vertices = vertices;
		outMesh.triangles = tri;
		outMesh.normals = normals;
		outMesh.colors = colors;

		outMesh.RecalculateBounds();
		
		UnityEngine.Bounds bounds = outMesh.bounds;
		// Dividing by size and then subtracting min/size gives u = (x - min.x)/size.x, so the UVs
		// span 0..1 across the mesh bounds.
		UnityEngine.Vector2 center = new UnityEngine.Vector2(bounds.min.x/bounds.size.x,bounds.min.y/bounds.size.y);
		
		//Calc UV;
		UnityEngine.Vector2[] newUV = new UnityEngine.Vector2[outMesh.vertices.Length];
		
		for(int i = 0 ; i < outMesh.vertices.Length ; i++){
			newUV[i] = new UnityEngine.Vector2(outMesh.vertices[i].x/bounds.size.x, outMesh.vertices[i].y/bounds.size.y);
			newUV[i].x -= center.x;
			newUV[i].y -= center.y;
		}
		
		outMesh.uv = newUV;

		return outMesh;
    }



	public static UnityEngine.Mesh CreateRoundedQuadMesh( float width, float height, float cornerSize, int resolution){


		int index = 0;
		int nbVerticesTiers = resolution + 1;
		UnityEngine.Vector2[] vertices = new UnityEngine.Vector2[nbVerticesTiers*4];
		float circleAngle = UnityEngine.Mathf.PI * 0.5f;
		// The spacing divides by resolution*4, so resolution must be at least 1. Unlike
		// CreateQuadPoints, this method has no fallback to a plain rectangle.
		float increment = 2 * UnityEngine.Mathf.PI / ( resolution * 4 );
		UnityEngine.Vector2 tmp = UnityEngine.Vector3.zero;
		
		for(int i = 0 ; i < 4 ; i++){
			
			switch(i){
				case 0:
					tmp.x = width - cornerSize;
					tmp.y =  -cornerSize;
					break;
				case 1:
					tmp.y =  -(height - cornerSize);
					break;
				case 2:
					tmp.x = cornerSize;
					break;
				case 3:
					tmp.y =-cornerSize;
					break;
				default:
					break;
			}
			
			for(int j = 0 ; j < nbVerticesTiers ; j++){

				float angle = increment * j + circleAngle * i;
				UnityEngine.Vector2 vectorOnCircle = new UnityEngine.Vector2(UnityEngine.Mathf.Sin( angle ) * cornerSize, UnityEngine.Mathf.Cos( angle ) * cornerSize);

				vertices[index] = tmp + vectorOnCircle;

				index++;
			}
		}




		// The arcs form only an outline, so Triangulator supplies fill triangles over those same
		// vertex indices.
		Triangulator tr = new Triangulator(vertices);
		int[] tri = tr.Triangulate();
		UnityEngine.Vector3[] vertices3 = new UnityEngine.Vector3[vertices.Length];

		for(int i=0; i<vertices3.Length; i++){
			vertices3[i] = new UnityEngine.Vector3(vertices[i].x, vertices[i].y, 0);
		}

		UnityEngine.Mesh msh = new Mesh();
		msh.vertices = vertices3;
		msh.triangles = tri;
		msh.RecalculateNormals();
		msh.RecalculateBounds();


		UnityEngine.Bounds bounds = msh.bounds;
		// With width 2 and height 1, bounds min is (0,-1) and size is (2,1). Vertex (2,0) then
		// maps to UV (1,1) and (0,-1) maps to (0,0).
		UnityEngine.Vector2 center = new UnityEngine.Vector2(bounds.min.x/bounds.size.x,bounds.min.y/bounds.size.y);
		
		//Calc UV;
		UnityEngine.Vector2[] newUV = new UnityEngine.Vector2[vertices.Length];
		
		for(int i = 0 ; i < vertices3.Length ; i++){
			newUV[i] = new UnityEngine.Vector2(vertices[i].x/bounds.size.x, vertices[i].y/bounds.size.y);
			newUV[i].x += center.x;
			newUV[i].y -= center.y;
		}
		
		msh.uv = newUV;

		return msh;
	}




	public static UnityEngine.Camera CreateCamera(string name="Camera") {
		UnityEngine.GameObject go = new UnityEngine.GameObject( name );

        UnityEngine.Camera cam = go.AddComponent<UnityEngine.Camera>();

        return cam;
    }

	public static UnityEngine.TextMesh CreateText(string name="Text") {
        UnityEngine.GameObject go = new UnityEngine.GameObject( name );

        UnityEngine.TextMesh textmesh = go.AddComponent<UnityEngine.TextMesh>();
        
        textmesh.font = syvelinGui3dSystem.font;
		// Adding a TextMesh also brings a MeshRenderer, which GetComponent finds here.
		UnityEngine.MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
        meshRenderer.castShadows = false;
        meshRenderer.receiveShadows = false;
        meshRenderer.enabled = true;
        meshRenderer.material = syvelinGui3dSystem.fontMaterial;
        
        textmesh.richText = false;
		textmesh.alignment = UnityEngine.TextAlignment.Left;
		// MiddleLeft puts the object's position at the text's left edge, vertically centred.
		textmesh.anchor = TextAnchor.MiddleLeft;

		return textmesh;
    }

	public static syvelinIBeaconReceiver CreateIBeaconReceiver(string strUUID="B9407F30-F5F8-466E-AFF9-25556B57FE6D", string strRegion="com.example.office"){
		// Only the first call creates the receiver and applies strUUID and strRegion; later calls
		// return it and ignore both arguments. Unity's null check treats a destroyed component as
		// null, so a receiver destroyed elsewhere is rebuilt.
		if( _singleton_ibeacon_receiver == null ) {
			UnityEngine.GameObject goIBeacon = new UnityEngine.GameObject( "IBeaconReceiver" );
			iBeaconReceiver ibeacon = goIBeacon.AddComponent<iBeaconReceiver>();
			ibeacon.uuid = strUUID;
			ibeacon.region = strRegion;
			
			_singleton_ibeacon_receiver = goIBeacon.AddComponent<syvelinIBeaconReceiver>();
		}
		_singleton_ibeacon_receiver.gameObject.name = "IBeaconReceiver";
		return _singleton_ibeacon_receiver;
    }

	public static void DestroyIBeaconReceiver() {
		if( _singleton_ibeacon_receiver != null ) {
			// The controller is stopped before its GameObject is destroyed. The field is cleared
			// so the next CreateIBeaconReceiver builds a new receiver.
			_singleton_ibeacon_receiver.syvelinController.Stop();
			UnityEngine.GameObject.Destroy( _singleton_ibeacon_receiver.gameObject );
			_singleton_ibeacon_receiver = null;
		}
	}

}
