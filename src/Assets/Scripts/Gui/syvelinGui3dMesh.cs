/*
 * Owns the mesh, material and renderer that draw one rectangular Gui3d item on a given GameObject.
 * Init adds the components and a private copy of the shared colour-UV material. Update then asks
 * syvelinMeshBuilder for the rectangle, keeps its UVs as a base and rescales them with the texture
 * size and offset. Size and corner settings are only stored by their setters and take effect at
 * the next Update, while colour, texture and transparency apply at once. Term destroys the
 * material and mesh it created, not the GameObject.
 */
using UnityEngine;

// Visual quad of a Gui3d item: pivot top-left, spans (0,0) to (size.x,-size.y), optional rounded corners.
public class syvelinGui3dMesh : syvelinIGui3dMesh
{
	public static class TCornerMask
	{
		public const int TopLeft = 1;
		public const int TopRight = 2;
		public const int BottomRight = 4;
		public const int BottomLeft = 8;
	}

	private GameObject m_oGameObject = null;
	private MeshFilter m_oFilter = null;
	private MeshRenderer m_oRenderer = null;
	private Material m_oMaterial = null;
	private Mesh m_oMesh = null;
	private Vector3 m_v3Size = new Vector3(1.0f, 1.0f, 0.0f);
	/// <summary>
	/// When set, Update keeps the vertices and UVs but drops all triangles, so nothing is drawn
	/// while the renderer stays enabled.
	/// </summary>
	private bool m_bEmpty = false;
	private bool m_bTrasparent = false;
	private Color m_cColor = Color.white;
	private Color m_cAlphaColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	private Texture2D m_oTexture = null;
	private WebCamTexture m_oTextureWebCam = null;
	/// <summary>
	/// These are the UVs straight from the builder. update_uv always starts from them, so repeated
	/// textureSize or textureOffset changes do not compound.
	/// </summary>
	private Vector2[] m_aBaseUv = null;
	private Vector2[] m_aUv1 = null;
	private Vector2 m_v2TextureSize = Vector2.one;
	private Vector2 m_v2TextureOffset = Vector2.zero;
	private int m_iCornerMask = TCornerMask.TopLeft | TCornerMask.TopRight | TCornerMask.BottomRight | TCornerMask.BottomLeft;
	private int m_iCornerResolution = 0;
	private float m_fCornerRadius = 0.0f;

	public GameObject gameObject { get { return m_oGameObject; } }
	public Vector3 size { get { return m_v3Size; } set { m_v3Size = value; } }
	public bool isEmpty { get { return m_bEmpty; } set { m_bEmpty = value; Update(); } }
	public bool isTrasparent { get { return m_bTrasparent; } set { m_bTrasparent = value; update_visibility(); } }
	public Color color { get { return m_cColor; } set { m_cColor = value; m_oMaterial.color = value; } }
	public Color alphaColor { get { return m_cAlphaColor; } set { m_cAlphaColor = value; m_oMaterial.SetColor("_AlphaColor", value); } }
	public Texture2D texture { get { return m_oTexture; } set { m_oTexture = value; m_oMaterial.SetTexture("_Texture0", value); } }
	public WebCamTexture textureWebCam { get { return m_oTextureWebCam; } set { m_oTextureWebCam = value; m_oMaterial.SetTexture("_Texture0", value); } }
	/// <summary>
	/// Writing uv sets the mesh directly. The next Update, or the next textureSize or textureOffset
	/// change, replaces it from the base UVs.
	/// </summary>
	public Vector2[] uv { get { return m_oMesh.uv; } set { m_oMesh.uv = value; } }
	public Vector2[] uv1 { get { return m_aUv1; } set { m_aUv1 = value; } }
	public Vector2 textureSize { get { return m_v2TextureSize; } set { m_v2TextureSize = value; update_uv(); } }
	public Vector2 textureOffset { get { return m_v2TextureOffset; } set { m_v2TextureOffset = value; update_uv(); } }
	public int cornerMask { get { return m_iCornerMask; } set { m_iCornerMask = value; } }
	public int cornerResolution { get { return m_iCornerResolution; } set { m_iCornerResolution = value; } }
	public float cornerRadius { get { return m_fCornerRadius; } set { m_fCornerRadius = value; } }
	public Mesh mesh { get { return m_oMesh; } }

	public void Init(GameObject oObj)
	{
		m_oGameObject = oObj;
		m_oMesh = new Mesh();
		m_oMesh.name = "syvelinGui3dMesh";
		m_oFilter = oObj.AddComponent<MeshFilter>();
		m_oRenderer = oObj.AddComponent<MeshRenderer>();
		m_oRenderer.castShadows = false;
		m_oRenderer.receiveShadows = false;
		// Each item gets its own Material, so its colour and texture changes do not reach other
		// items built from materialColorUV.
		m_oMaterial = new Material(syvelinGui3dSystem.materialColorUV);
		m_oMaterial.color = m_cColor;
		m_oMaterial.SetColor("_AlphaColor", m_cAlphaColor);
		m_oMaterial.SetTexture("_Texture0", null);
		m_oRenderer.material = m_oMaterial;
		// Builds the geometry before the mesh is handed to the filter.
		Update();
		m_oFilter.mesh = m_oMesh;
	}

	public void Term()
	{
		Object.Destroy(m_oMaterial);
		Object.Destroy(m_oMesh);
	}

	public void Update()
	{
		syvelinMeshBuilder.Rectangle(m_v3Size.x, m_v3Size.y, m_fCornerRadius, m_iCornerResolution, m_iCornerMask, m_oMesh);
		if (m_bEmpty) { m_oMesh.triangles = new int[0]; }
		m_aBaseUv = m_oMesh.uv;
		update_uv();
		update_visibility();
	}

	private void update_uv()
	{
		// There is nothing to remap before the first Update.
		if (m_aBaseUv == null) { return; }
		Vector2[] aUv = new Vector2[m_aBaseUv.Length];
		for (int i = 0; i < aUv.Length; i++)
		{
			// Example: base (1,1) with textureSize (0.5,0.5) and textureOffset (0.25,0) gives
			// (0.75,0.5).
			aUv[i] = new Vector2(m_v2TextureOffset.x + m_aBaseUv[i].x * m_v2TextureSize.x, m_v2TextureOffset.y + m_aBaseUv[i].y * m_v2TextureSize.y);
		}
		m_oMesh.uv = aUv;
	}

	private void update_visibility()
	{
		// Lets isTrasparent be set before Init without touching a renderer.
		if (m_oRenderer == null) { return; }
		m_oRenderer.enabled = !m_bTrasparent;
	}
}
