/*
 * Declares a bar-graph mesh contract that shares the plain mesh's size, colour, texture and UV
 * members. It adds Rebuild, per-bar colouring from a start index, an alpha range, a position and a
 * reset to default colours.
 */
using UnityEngine;

public interface syvelinIGui3dMeshBarGraph
{
    #region Properties
    GameObject gameObject { get; }
    Transform transform { get; }
    Vector3 size { get; set; }
    bool isEmpty { get; set; }

    bool isTrasparent { get; set; }

    Color color { get; set; }
    Color alphaColor { get; set; }
    Texture2D texture { get; set; }

    Vector2[]    uv { get; set; }
    Vector2[] uv1 { get; set; }

    Vector2 textureSize { get; set; }
    Vector2 textureOffset { get; set; }

	Mesh mesh { get; }
	#endregion

	#region Methods
	/// <summary>
	/// Takes a bar count; the visual style and orientation default to Square and Horizontal when
	/// omitted.
	/// </summary>
	void Rebuild(int nBars, EBarGraphVisual eMode = EBarGraphVisual.Square, EBarGraphOrientation eOrientation  = EBarGraphOrientation.Horizontal);
    void SetAlpha(float min, float max);
    void SetColor(Color color, int startBar);    
    void SetPosition(float position);
    void SetDefaultColors();
    void            Update();
    #endregion
}
