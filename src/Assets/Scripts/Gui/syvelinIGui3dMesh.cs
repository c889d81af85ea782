/*
 * Declares a mesh wrapper contract: size, colour, a texture or webcam texture, two UV sets,
 * texture size and offset, corner mask, resolution and radius, a read-only Mesh and an Update
 * method.
 */
using UnityEngine;

public interface syvelinIGui3dMesh
{
    #region Properties
    GameObject gameObject { get; }
    Vector3 size { get; set; }
    bool isEmpty { get; set; }
    bool isTrasparent { get; set; }
    Color color { get; set; }
    Color alphaColor { get; set; }
    Texture2D texture { get; set; }
    WebCamTexture textureWebCam { get; set; }
    Vector2[]    uv { get; set; }
    Vector2[] uv1 { get; set; }
    Vector2 textureSize { get; set; }
    Vector2 textureOffset { get; set; }
	int     cornerMask { get; set; }
	int cornerResolution { get; set; }
	float cornerRadius { get; set; }
	Mesh	mesh	{ get; }
	#endregion

	#region Methods
	void Update();
    #endregion
}
