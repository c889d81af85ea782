/*
 * Builds and colours one bar-graph mesh for a Gui3d item, on a GameObject it creates itself.
 * Rebuild stores the bar count, visual and orientation, allocates one colour per bar, runs Update
 * to build the geometry and then restores the default green, yellow and red colours. Update lays
 * the bars out along x, optionally scales their heights, turns them for vertical graphs and
 * derives UVs from size. update_colors then writes each bar's colour into the mesh, with full or
 * reduced alpha depending on SetPosition. Both Update and update_colors assume every bar owns the
 * same number of vertices.
 */
using UnityEngine;

// Bar graph mesh of a Gui3d item: nBars bars inside size (top-left pivot), the bars up to the position lit.
public class syvelinGui3dMeshBarGraph : syvelinIGui3dMeshBarGraph
{
	/// <summary>
	/// Rim vertices per circle. Each circle bar uses this many triangles plus one centre vertex.
	/// </summary>
	private const int CIRCLE_STEPS = 12;

	private GameObject m_oGameObject = null;
	private MeshFilter m_oFilter = null;
	private MeshRenderer m_oRenderer = null;
	private Material m_oMaterial = null;
	private Mesh m_oMesh = null;
	private Vector3 m_v3Size = new Vector3(1.0f, 1.0f, 0.0f);
	private bool m_bEmpty = false;
	private bool m_bTrasparent = false;
	private Color m_cColor = Color.white;
	private Color m_cAlphaColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	private Texture2D m_oTexture = null;
	private Vector2[] m_aUv1 = null;
	private Vector2 m_v2TextureSize = Vector2.one;
	private Vector2 m_v2TextureOffset = Vector2.zero;
	private int m_iBars = 10;
	private EBarGraphVisual m_eVisual = EBarGraphVisual.Square;
	private EBarGraphOrientation m_eOrientation = EBarGraphOrientation.Horizontal;
	private Color[] m_aBarColors = null;
	/// <summary>
	/// Alpha for bars beyond the lit position; lit bars use m_fAlphaMax.
	/// </summary>
	private float m_fAlphaMin = 0.2f;
	private float m_fAlphaMax = 1.0f;
	/// <summary>
	/// Fraction of bars lit, clamped to 0..1 when the colours are computed.
	/// </summary>
	private float m_fPosition = 0.0f;

	public GameObject gameObject { get { return m_oGameObject; } }
	public Transform transform { get { return m_oGameObject.transform; } }
	public Vector3 size { get { return m_v3Size; } set { m_v3Size = value; } }
	/// <summary>
	/// Only hides the renderer; the geometry is kept.
	/// </summary>
	public bool isEmpty { get { return m_bEmpty; } set { m_bEmpty = value; update_visibility(); } }
	public bool isTrasparent { get { return m_bTrasparent; } set { m_bTrasparent = value; update_visibility(); } }
	public Color color { get { return m_cColor; } set { m_cColor = value; m_oMaterial.color = value; } }
	public Color alphaColor { get { return m_cAlphaColor; } set { m_cAlphaColor = value; m_oMaterial.SetColor("_AlphaColor", value); } }
	public Texture2D texture { get { return m_oTexture; } set { m_oTexture = value; m_oMaterial.SetTexture("_Texture0", value); } }
	public Vector2[] uv { get { return m_oMesh.uv; } set { m_oMesh.uv = value; } }
	public Vector2[] uv1 { get { return m_aUv1; } set { m_aUv1 = value; } }
	/// <summary>
	/// textureSize and textureOffset reach the UVs only at the next Update.
	/// </summary>
	public Vector2 textureSize { get { return m_v2TextureSize; } set { m_v2TextureSize = value; } }
	public Vector2 textureOffset { get { return m_v2TextureOffset; } set { m_v2TextureOffset = value; } }
	public Mesh mesh { get { return m_oMesh; } }

	public void Init()
	{
		m_oGameObject = new GameObject("syvelinGui3dMeshBarGraph");
		m_oMesh = new Mesh();
		m_oMesh.name = "syvelinGui3dMeshBarGraph";
		m_oFilter = m_oGameObject.AddComponent<MeshFilter>();
		m_oRenderer = m_oGameObject.AddComponent<MeshRenderer>();
		m_oRenderer.castShadows = false;
		m_oRenderer.receiveShadows = false;
		m_oMaterial = new Material(syvelinGui3dSystem.materialColorUV);
		m_oMaterial.color = m_cColor;
		m_oMaterial.SetColor("_AlphaColor", m_cAlphaColor);
		m_oMaterial.SetTexture("_Texture0", null);
		m_oRenderer.material = m_oMaterial;
		Rebuild(m_iBars, m_eVisual, m_eOrientation);
		m_oFilter.mesh = m_oMesh;
	}

	public void Rebuild(int nBars, EBarGraphVisual eMode = EBarGraphVisual.Square, EBarGraphOrientation eOrientation = EBarGraphOrientation.Horizontal)
	{
		m_iBars = nBars;
		m_eVisual = eMode;
		m_eOrientation = eOrientation;
		// The colour array is replaced, so per-bar colours set earlier are lost until
		// SetDefaultColors refills it after Update.
		m_aBarColors = new Color[nBars];
		Update();
		SetDefaultColors();
	}

	public void SetAlpha(float min, float max)
	{
		m_fAlphaMin = min;
		m_fAlphaMax = max;
		update_colors();
	}

	public void SetColor(Color color, int startBar)
	{
		// Fills from startBar to the last bar, so a later call with a higher start overwrites the
		// tail of an earlier one.
		for (int i = startBar; i < m_iBars; i++)
		{
			m_aBarColors[i] = color;
		}
		update_colors();
	}

	public void SetPosition(float position)
	{
		m_fPosition = position;
		update_colors();
	}

	public void SetDefaultColors()
	{
		SetColor(Color.green, 0);
		// With 10 bars, bars 0 to 5 are green, 6 and 7 yellow, and 8 and 9 red.
		SetColor(Color.yellow, Mathf.RoundToInt(m_iBars * 0.6f));
		SetColor(Color.red, Mathf.RoundToInt(m_iBars * 0.8f));
	}

	public void Update()
	{
		bool bVertical = m_eOrientation == EBarGraphOrientation.Vertical;
		float fLength = bVertical ? m_v3Size.y : m_v3Size.x;
		float fThickness = bVertical ? m_v3Size.x : m_v3Size.y;
		// The gap is a fifth of the length per bar: for length 10 and 10 bars it is 0.2.
		float fSpace = fLength / m_iBars * 0.2f;

		if (m_eVisual == EBarGraphVisual.Circle)
		{
			build_circles(fLength, fThickness, fSpace);
		}
		else
		{
			syvelinMeshBuilder.BarGraph(fLength, fThickness, m_iBars, fSpace, m_oMesh);
		}

		Vector3[] aVertices = m_oMesh.vertices;
		// A vertex's bar is its index divided by the per-bar count. This requires the builders to
		// emit the bars one after another with equal vertex counts.
		int iPerBar = aVertices.Length / m_iBars;
		for (int i = 0; i < aVertices.Length; i++)
		{
			int iBar = i / iPerBar;
			if (m_eVisual == EBarGraphVisual.SquareIncrease || m_eVisual == EBarGraphVisual.SquareDecrease)
			{
				float fRatio = (float)(iBar + 1) / m_iBars;
				if (m_eVisual == EBarGraphVisual.SquareDecrease) { fRatio = (float)(m_iBars - iBar) / m_iBars; }
				// Keeps the bottom edge at -fThickness and pulls the top toward it. Example: with
				// thickness 1 and 4 bars, bar 0 of SquareIncrease has ratio 0.25, so a top vertex
				// at y 0 moves to -0.75.
				aVertices[i].y = -fThickness + (aVertices[i].y + fThickness) * fRatio;
			}
			if (bVertical)
			{
				// Rotates the horizontal layout. x along the length becomes y from -fLength up to
				// 0, and depth y becomes x from 0 to fThickness, so bar 0 ends at the lowest y.
				aVertices[i] = new Vector3(-aVertices[i].y, aVertices[i].x - fLength, aVertices[i].z);
			}
		}
		Vector2[] aUv = new Vector2[aVertices.Length];
		for (int i = 0; i < aVertices.Length; i++)
		{
			// Maps the top-left-pivoted box to 0..1 before texture size and offset. x from 0 to
			// size.x gives u from 0 to 1; y 0 gives v 1 and y -size.y gives v 0.
			aUv[i] = new Vector2(m_v2TextureOffset.x + aVertices[i].x / m_v3Size.x * m_v2TextureSize.x, m_v2TextureOffset.y + (1.0f + aVertices[i].y / m_v3Size.y) * m_v2TextureSize.y);
		}
		m_oMesh.vertices = aVertices;
		m_oMesh.uv = aUv;
		update_colors();
		update_visibility();
	}

	private void build_circles(float fLength, float fThickness, float fSpace)
	{
		int iPerBar = CIRCLE_STEPS + 1;
		Vector3[] aVertices = new Vector3[m_iBars * iPerBar];
		Vector3[] aNormals = new Vector3[aVertices.Length];
		Color[] aColors = new Color[aVertices.Length];
		int[] aTriangles = new int[m_iBars * CIRCLE_STEPS * 3];
		// The pitch is chosen so that nBars bars with nBars-1 gaps fill fLength exactly: nBars
		// times the pitch, minus fSpace, equals fLength.
		float fBarWidth = (fLength + fSpace) / m_iBars;
		// The radius is half the smaller of bar width and thickness, so each circle fits its cell.
		float fRadius = Mathf.Min(fBarWidth - fSpace, fThickness) * 0.5f;
		for (int iBar = 0; iBar < m_iBars; iBar++)
		{
			int iFirst = iBar * iPerBar;
			Vector3 v3Center = new Vector3(fBarWidth * iBar + (fBarWidth - fSpace) * 0.5f, -fThickness * 0.5f, 0.0f);
			aVertices[iFirst] = v3Center;
			for (int i = 0; i < CIRCLE_STEPS; i++)
			{
				// Negative angles walk the rim clockwise (y up), so the fan triangles centre, i,
				// i+1 are wound clockwise.
				float fAngle = -2.0f * Mathf.PI * i / CIRCLE_STEPS;
				aVertices[iFirst + 1 + i] = v3Center + new Vector3(Mathf.Cos(fAngle) * fRadius, Mathf.Sin(fAngle) * fRadius, 0.0f);
				aTriangles[(iBar * CIRCLE_STEPS + i) * 3] = iFirst;
				aTriangles[(iBar * CIRCLE_STEPS + i) * 3 + 1] = iFirst + 1 + i;
				aTriangles[(iBar * CIRCLE_STEPS + i) * 3 + 2] = iFirst + 1 + (i + 1) % CIRCLE_STEPS;
			}
		}
		for (int i = 0; i < aVertices.Length; i++)
		{
			aNormals[i] = -Vector3.forward;
			// White is a placeholder; update_colors overwrites these colours per bar.
			aColors[i] = Color.white;
		}
		// Clears first so old triangles cannot refer to vertices the new array lacks.
		m_oMesh.Clear();
		m_oMesh.vertices = aVertices;
		m_oMesh.normals = aNormals;
		m_oMesh.colors = aColors;
		m_oMesh.triangles = aTriangles;
	}

	private void update_colors()
	{
		if (m_oMesh == null || m_aBarColors == null) { return; }
		Color[] aColors = m_oMesh.colors;
		// A mesh without a colour array is left untouched.
		if (aColors.Length == 0) { return; }
		int iPerBar = aColors.Length / m_iBars;
		// Example: position 0.47 with 10 bars gives round(4.7) = 5 lit bars. Bars 0 to 4 get
		// m_fAlphaMax and the rest get m_fAlphaMin.
		int iLit = Mathf.RoundToInt(Mathf.Clamp01(m_fPosition) * m_iBars);
		for (int i = 0; i < aColors.Length; i++)
		{
			int iBar = i / iPerBar;
			Color cBar = m_aBarColors[iBar];
			cBar.a = iBar < iLit ? m_fAlphaMax : m_fAlphaMin;
			aColors[i] = cBar;
		}
		m_oMesh.colors = aColors;
	}

	private void update_visibility()
	{
		if (m_oRenderer == null) { return; }
		// The graph is hidden when it is either empty or transparent.
		m_oRenderer.enabled = !m_bEmpty && !m_bTrasparent;
	}
}
