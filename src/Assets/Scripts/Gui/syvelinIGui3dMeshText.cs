/*
 * Declares a text mesh contract with separate colour, style and string for the real text and for
 * its placeholder. It also has editing and password flags, a settable visible zone with a reset,
 * and anchoring.
 */
using UnityEngine;

public interface syvelinIGui3dMeshText
{
    #region Properties
    GameObject gameObject { get; }
    Transform transform { get; }
    Rect visibleZone { get; set; } 
    Vector3 containerSize { get; set; }
    Vector3 offset { get; set; }
    
    Color color { get; set; }
    Color colorPlaceholder { get; set; }

    bool editable { get; set; }
    bool password { get; set; }
    string textPlaceholder { get; set; }
    string text { get; set; }
    Bounds textBounds { get; }
    float fontSize { get; set; }
    float fontResolution { get; set; }
    FontStyle fontStyle { get; set; }
    FontStyle fontStylePlaceholder { get; set; }

    TextAnchor anchor { get; set; }
    bool isInfinite { get; set; }
    #endregion

    #region Methods
    /// <summary>
    /// Takes its own string argument rather than reading the text property, and returns a Vector3.
    /// </summary>
    Vector3 MeasureText( string text );
    void ResetVisibleZone();
    void Update();
    #endregion
}
