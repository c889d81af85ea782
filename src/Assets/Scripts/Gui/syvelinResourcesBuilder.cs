/*
 * Turns raw image bytes into a texture and a canvas rectangle into the four UV corners of a quad.
 */
using UnityEngine;
using System.Xml.Serialization;


public class syvelinResourcesBuilder
{

	public static Texture2D BuildTexture2D(byte[] aData)
	{
		Texture2D oSourceTexture2D = new Texture2D(2,2, TextureFormat.PVRTC_RGBA4, false);
		oSourceTexture2D.LoadImage(aData);
		oSourceTexture2D.Apply(false,false);
		return oSourceTexture2D;
	}
	
	public static Vector2[] BuildQuadUVCoordinatesFromEveManagerData(	float canvasWidth,
	                                                               		float canvasHeight,
		 						                                       	Vector2 pos,
      		                                                    		Vector2 size)
	{
		Vector2[] oUVCoordinates = new Vector2[4];
		
		// For pos.x in [0, canvasWidth) this reduces to -pos.x. Example: a 100×100 canvas with pos
		// (20,30) and size (10,10) gives p0 (-20,-30) and p1 (-10,-20). After the y flip and
		// scaling these become (-0.2,1.3) and (-0.1,1.2).
		Vector2 p0 = new Vector2((canvasWidth - (canvasWidth - pos.x)) % canvasWidth * -1.0f, (canvasHeight - (canvasHeight - pos.y)) % canvasHeight * -1.0f);
		Vector2 p1 = new Vector2(p0.x + size.x, p0.y + size.y);
		
		p0.y = canvasHeight-p0.y;
		p1.y = canvasHeight-p1.y;
		
		p0.x /= canvasWidth;
		p0.y /= canvasHeight;
		p1.x /= canvasWidth;
		p1.y /= canvasHeight;
		
		oUVCoordinates[0] = new Vector2(p0.x, p0.y);
		oUVCoordinates[1] = new Vector2(p0.x, p1.y);
		oUVCoordinates[2] = new Vector2(p1.x, p0.y);
		oUVCoordinates[3] = new Vector2(p1.x, p1.y);
		
		return oUVCoordinates;
	}
	

}
