/*
 * Wraps a TextMesh that Init creates through syvelinFactory, keeping the text and style settings
 * in fields. Setters work before Init because update_font and update_content return while the mesh
 * is null. Text, colour, style and password setters apply at once through update_content, and font
 * size and resolution apply through update_font. Anchor, offset and container size take effect
 * only when Update lays the mesh out. update_content shows the placeholder with its own colour and
 * style when text is null or empty; otherwise it shows the text, masked with fontPasswordChar when
 * password is set.
 */
using UnityEngine;

// Text of a Gui3d item: a TextMesh child laid out inside containerSize (top-left pivot) by anchor and offset.
public class syvelinGui3dMeshText : syvelinIGui3dMeshText
{
	private TextMesh m_oTextMesh = null;
	private MeshRenderer m_oRenderer = null;
	private Rect m_rVisibleZone = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private Vector3 m_v3ContainerSize = Vector3.zero;
	private Vector3 m_v3Offset = Vector3.zero;
	private Color m_cColor = syvelinGui3dSystem.fontColor;
	private Color m_cColorPlaceholder = syvelinGui3dSystem.fontColorPlaceholder;
	private bool m_bEditable = false;
	private bool m_bPassword = false;
	private string m_strTextPlaceholder = string.Empty;
	private string m_strText = string.Empty;
	private float m_fFontSize = syvelinGui3dSystem.fontSize;
	private float m_fFontResolution = syvelinGui3dSystem.fontResolution;
	private FontStyle m_eFontStyle = syvelinGui3dSystem.fontStyle;
	private FontStyle m_eFontStylePlaceholder = syvelinGui3dSystem.fontStylePlaceholder;
	private TextAnchor m_eAnchor = syvelinGui3dSystem.fontAnchor;
	private bool m_bInfinite = false;

	/// <summary>
	/// These accessors read the mesh or its renderer, so Init must have run first.
	/// </summary>
	public GameObject gameObject { get { return m_oTextMesh.gameObject; } }
	public Transform transform { get { return m_oTextMesh.transform; } }
	public Rect visibleZone { get { return m_rVisibleZone; } set { m_rVisibleZone = value; } }
	public Vector3 containerSize { get { return m_v3ContainerSize; } set { m_v3ContainerSize = value; } }
	public Vector3 offset { get { return m_v3Offset; } set { m_v3Offset = value; } }
	public Color color { get { return m_cColor; } set { m_cColor = value; update_content(); } }
	public Color colorPlaceholder { get { return m_cColorPlaceholder; } set { m_cColorPlaceholder = value; update_content(); } }
	public bool editable { get { return m_bEditable; } set { m_bEditable = value; } }
	public bool password { get { return m_bPassword; } set { m_bPassword = value; update_content(); } }
	public string textPlaceholder { get { return m_strTextPlaceholder; } set { m_strTextPlaceholder = value; update_content(); } }
	public string text { get { return m_strText; } set { m_strText = value; update_content(); } }
	public Bounds textBounds { get { return m_oRenderer.bounds; } }
	public float fontSize { get { return m_fFontSize; } set { m_fFontSize = value; update_font(); } }
	public float fontResolution { get { return m_fFontResolution; } set { m_fFontResolution = value; update_font(); } }
	public FontStyle fontStyle { get { return m_eFontStyle; } set { m_eFontStyle = value; update_content(); } }
	public FontStyle fontStylePlaceholder { get { return m_eFontStylePlaceholder; } set { m_eFontStylePlaceholder = value; update_content(); } }
	public TextAnchor anchor { get { return m_eAnchor; } set { m_eAnchor = value; } }
	public bool isInfinite { get { return m_bInfinite; } set { m_bInfinite = value; } }

	public void Init()
	{
		m_oTextMesh = syvelinFactory.CreateText("syvelinGui3dMeshText");
		m_oRenderer = m_oTextMesh.gameObject.GetComponent<MeshRenderer>();
		update_font();
		update_content();
	}

	/// <summary>
	/// Puts the given string into the mesh, reads the renderer's bounds size, then restores the
	/// previous mesh text. The current font settings apply, and the password mask does not.
	/// </summary>
	public Vector3 MeasureText(string text)
	{
		string strCurrent = m_oTextMesh.text;
		m_oTextMesh.text = text;
		Vector3 v3Size = m_oRenderer.bounds.size;
		m_oTextMesh.text = strCurrent;
		return v3Size;
	}

	public float MeasureSpace()
	{
		// Width of one space: "x x" and "xx" differ only by that space, so the glyph widths
		// cancel. For example, 0.30 minus 0.22 gives 0.08.
		return MeasureText("x x").x - MeasureText("xx").x;
	}

	public void ResetVisibleZone()
	{
		m_rVisibleZone = new Rect(0.0f, 0.0f, m_v3ContainerSize.x, m_v3ContainerSize.y);
	}

	public void Update()
	{
		update_font();
		update_content();

		// Positions are in container space, with the top-left pivot at the origin. Centre anchors
		// shift right of the offset by half the width and right anchors by the whole width, and
		// the alignment matches. For example, width 4, offset x 0.2 and MiddleRight give x 4.2.
		Vector3 v3Position = m_v3Offset;
		TextAlignment eAlignment = TextAlignment.Left;
		switch (m_eAnchor)
		{
			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
			case TextAnchor.LowerCenter:
				v3Position.x += m_v3ContainerSize.x * 0.5f;
				eAlignment = TextAlignment.Center;
				break;
			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				v3Position.x += m_v3ContainerSize.x;
				eAlignment = TextAlignment.Right;
				break;
		}
		// Y grows upward, so middle anchors move down by half the height and lower anchors by the
		// full height. For example, height 2 with LowerCenter gives the offset's y minus 2.
		switch (m_eAnchor)
		{
			case TextAnchor.MiddleLeft:
			case TextAnchor.MiddleCenter:
			case TextAnchor.MiddleRight:
				v3Position.y -= m_v3ContainerSize.y * 0.5f;
				break;
			case TextAnchor.LowerLeft:
			case TextAnchor.LowerCenter:
			case TextAnchor.LowerRight:
				v3Position.y -= m_v3ContainerSize.y;
				break;
		}
		// Only x and y come from the layout; z keeps the mesh's current local depth.
		v3Position.z = m_oTextMesh.transform.localPosition.z;

		m_oTextMesh.anchor = m_eAnchor;
		m_oTextMesh.alignment = eAlignment;
		m_oTextMesh.transform.localPosition = v3Position;
	}

	private void update_font()
	{
		if (m_oTextMesh == null) { return; }
		// The pixel font size scales with resolution while characterSize shrinks by the same
		// factor, so their product stays near fontSize times 10. For example, fontSize 0.05 and
		// resolution 2 give 100 and 0.005, a product of 0.5. The floor of 1 keeps the division
		// below off zero.
		int iFontSize = Mathf.Max(1, Mathf.RoundToInt(m_fFontSize * m_fFontResolution * 1000.0f));
		m_oTextMesh.fontSize = iFontSize;
		m_oTextMesh.characterSize = m_fFontSize * 10.0f / iFontSize;
	}

	private void update_content()
	{
		if (m_oTextMesh == null) { return; }
		if (string.IsNullOrEmpty(m_strText))
		{
			m_oTextMesh.text = m_strTextPlaceholder;
			m_oTextMesh.color = m_cColorPlaceholder;
			m_oTextMesh.fontStyle = m_eFontStylePlaceholder;
		}
		else
		{
			m_oTextMesh.text = m_bPassword ? new string(syvelinGui3dSystem.fontPasswordChar, m_strText.Length) : m_strText;
			m_oTextMesh.color = m_cColor;
			m_oTextMesh.fontStyle = m_eFontStyle;
		}
	}
}
