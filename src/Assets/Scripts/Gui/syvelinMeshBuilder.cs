/*
 * Builds flat Unity meshes in the XY plane: a segmented strip, plain and rounded rectangles,
 * rectangular frames, a colour-gradient grid and a row of bars. Each shape hangs down from the
 * origin, with its top-left at (0,0), x growing right and y growing negative. Every vertex has z
 * 0, a -forward normal and, except in the gradient grid, a white colour. The out-parameter
 * Rectangle computes the outline of a rounded rectangle; the rounded Rectangle overload fills that
 * outline as a fan, and Border stitches two such outlines into a ring. Each builder writes into
 * the caller's refMesh after clearing it, or into a new Mesh when none is given.
 */
using UnityEngine;

public class syvelinMeshBuilder
{

    /// <summary>
    /// Creates a mesh
    /// </summary>
    /// <param name="length">Length of line</param>
    /// <param name="thickness">Thickness of line</param>
    /// <param name="steps">Number of steps. A minimun of only 2 steps will be allowed (otherwise it won't be possible to create a regualar shape)</param>
    public static Mesh Line(float length, float thickness, int steps = 3, Mesh refMesh = null)
    {

        if (steps < 2) { steps = 2; } // Otherwise it won't be possible to create a regualar shape
        // Each step is one column of two vertices: the even index is the top at y 0 and the odd
        // index is the bottom at y -thickness.
        int vertCount = steps * 2;
        Vector3[] vertices = new Vector3[vertCount];
        Vector3[] normals = new Vector3[vertCount];
        Vector2[] uv = new Vector2[vertCount];
        Color[] colors = new Color[vertCount];
        // Columns are spaced so the first sits at x 0 and the last at x length. For example,
        // length 10 with steps 3 gives stepLength 5 and columns at 0, 5 and 10; the clamp above
        // keeps the divisor at 1 or more.
        float stepLength = length / (steps - 1);
        int count = 0;
        for (int i = 0; i < vertCount; i += 2)
        {
            float pos = stepLength * count;
            // U runs from 0 to 1 along the strip, while V is 1 on the top row and 0 on the bottom
            // row.
            float uv2pos = pos / length;
            vertices[i + 0] = new Vector3(pos, 0f);
            vertices[i + 1] = new Vector3(pos, -thickness);
            uv[i + 0] = new Vector2(uv2pos, 1f);
            uv[i + 1] = new Vector2(uv2pos, 0f);
            normals[i + 0] = normals[i + 1] = -Vector3.forward;
            colors[i + 0] = colors[i + 1] = Color.white;
            count++;
        }

        // Each gap between two columns becomes a quad of two triangles, which takes six indices
        // per segment.
        int[] triangles = new int[(steps - 1) * 6];
        count = 0;
        for (int i = 0; i < triangles.Length; i += 6)
        {
            // For a segment whose top-left vertex is c, the triangles are (c, c+2, c+1) and (c+3,
            // c+1, c+2). They share the diagonal from c+1 to c+2, and both wind clockwise as seen
            // from the -z side, which Unity treats as the front.
            triangles[i + 0] = count;
            triangles[i + 1] = count + 2;
            triangles[i + 2] = count + 1;
            triangles[i + 3] = count + 3;
            triangles[i + 4] = triangles[i + 2];
            triangles[i + 5] = triangles[i + 1];
            count += 2;
        }


        // Clear runs before the new arrays are assigned, so old triangle indices never point past
        // a shorter vertex array when a mesh is reused at a different size.
        Mesh mesh = refMesh;
        if (mesh == null) { mesh = new Mesh(); }
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uv;
        mesh.colors = colors;
        mesh.triangles = triangles;

        return mesh;
    }

    /// <summary>
    /// Creates a basic mesh, not suitable for a sprite.
    /// </summary>
    /// <param name="w">Rectangle width</param>
    /// <param name="h">Rectangle height</param>
    /// <param name="refMesh">Reference mesh (provide it if you want to recycle an old mesh)</param>
    /// <returns>The created mesh</returns>
    public static Mesh Rectangle(float w, float h, Mesh refMesh = null)
    {
        // With two steps the strip has four vertices, (0,0), (0,-h), (w,0) and (w,-h), so h acts
        // as the strip thickness and the result is a single w by h quad.
        return Line(w, h, 2, refMesh);
    }

    /// <summary>
    /// Creates a rounded rectangle (suitable for a sprite)
    /// </summary>
    /// <param name="w">Rectangle width</param>
    /// <param name="h">Rectangle height</param>
    /// <param name="radius">Rounded corners (the bigger the rounder)</param>
    /// <param name="steps">Corners steps (or curvature). A minimun of 2 will be allowed (otherwise it won't be possible to create a regualar shape)</param>
    /// <param name="corners">Which corners to round (if none selected, a basic rectangle mesh will be returned).</param>
    /// <param name="refMesh">Reference mesh (provide it if you want to recycle an old mesh)</param>
    public static Mesh Rectangle(float w, float h, float radius, int steps = 2, int corners = 15, Mesh refMesh = null)
    {
        // The steps check also keeps the outline builder from dividing the quarter turn by steps -
        // 1 = 0.
        if (radius == 0 || corners == 0 || steps < 2) { return Line(w, h, 2, refMesh); }

        Vector3[] vertices = null;
        Vector3[] normals = null;
        Vector2[] uv = null;
        Color[] colors = null;
        // This fills the outline vertices in clockwise order, starting on the left edge just below
        // the top-left corner.
        Rectangle(w, h, radius, steps, corners, out vertices, out normals, out uv, out colors);

        int trisCount = vertices.Length;
        // 6 + (n - 4) * 3 equals (n - 2) * 3, because a fan over n outline vertices has n - 2
        // triangles. For example, corners 15 with steps 3 gives 12 vertices, 10 triangles and 30
        // indices. The fan from vertex 0 holds only because the outline is convex.
        int[] triangles = new int[6 + (trisCount - 4) * 3];
        int count = 0;
        for (int i = 0; i < triangles.Length; i += 3)
        {
            // The first triangle is (0, 1, 2); later triangles start at vertex 3.
            if (i == 0)
            {
                triangles[i + 0] = count;
                triangles[i + 1] = count + 1;
                triangles[i + 2] = count + 2;
                count = 3;
            }
            else
            {
                // Each later triangle (count, 0, count-1) is a rotation of (0, count-1, count), so
                // it keeps the winding of the first one. The last one uses count n - 1.
                triangles[i] = count;
                triangles[i + 1] = 0;
                triangles[i + 2] = count - 1;
                count++;
            }
        }

        Mesh mesh = refMesh;
        if (mesh == null) { mesh = new Mesh(); }
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uv;
        mesh.colors = colors;
        mesh.triangles = triangles;

        return mesh;
    }

    /// <summary>
    /// Writes the outline of a w by h rectangle whose top-left is at the origin. Each bit of
    /// corners rounds one corner: 1 is top-left, 2 is top-right, 4 is bottom-right and 8 is
    /// bottom-left. A rounded corner adds steps points spread over a quarter turn, and a sharp
    /// corner adds one point at the exact corner. Steps must be at least 2, which both callers
    /// check first. For example, steps 3 with corners 5 yields 3+1+3+1 = 8 vertices.
    /// </summary>
    public static void Rectangle(float w, float h, float radius, int steps, int corners, out Vector3[] vertices, out Vector3[] normals, out Vector2[] uv, out Color[] colors)
    {
        // Calculating new Sin and Cos values
        // distribution points for "circles"
        float angle = Mathf.PI * 0.5f / (steps - 1);

        // Calculate the total amount of necessary verticess based on the steps ad rounded corners
        int vertCount = (corners & 1) == 1 ? steps : 1;
        // Every corner contributes steps vertices if its bit is set and one otherwise, so the
        // array sizes match what the four blocks below write.
        vertCount += (corners & 2) == 2 ? steps : 1;
        vertCount += (corners & 4) == 4 ? steps : 1;
        vertCount += (corners & 8) == 8 ? steps : 1;

        vertices = new Vector3[vertCount];
        normals = new Vector3[vertCount];
        uv = new Vector2[vertCount];
        colors = new Color[vertCount];

        int count = 0;

        // The top-left arc runs from 1.5π to 2π around the centre (radius, -radius). At 1.5π, sin
        // is -1 and cos is 0, giving (0, -radius) on the left edge; at 2π it reaches (radius, 0)
        // on the top edge.
        float ang = 1.5f * Mathf.PI;
        if ((corners & 1) == 1)
        {
            for (int i = 0; i < steps; i++)
            {
                float newAng = ang + i * angle;
                vertices[count] = new Vector3(Mathf.Sin(newAng) * radius + radius, Mathf.Cos(newAng) * radius - radius, 0f);
                normals[count] = -Vector3.forward;
                // u = x / w and v = 1 + y / h, so the top edge maps to v 1 and the bottom edge to
                // v 0. Both match the sharp-corner UVs.
                uv[count] = new Vector2(vertices[count].x / w, 1.0f - (vertices[count].y / -h));
                colors[count] = Color.white;
                count++;
            }
        }
        else
        {
            // Set an edge vertice
            vertices[count] = new Vector3(0.0f, 0.0f, 0f);
            normals[count] = -Vector3.forward;
            uv[count] = new Vector2(0.0f, 1.0f);
            colors[count] = Color.white;
            count++;
        }

        // The top-right arc is centred at (w - radius, -radius) and runs from (w - radius, 0) on
        // the top edge to (w, -radius) on the right edge.
        ang = 2f * Mathf.PI;
        if ((corners & 2) == 2)
        {
            for (int i = 0; i < steps; i++)
            {
                float newAng = ang + i * angle;
                vertices[count] = new Vector3(Mathf.Sin(newAng) * radius + (w - radius), Mathf.Cos(newAng) * radius - radius, 0f);
                normals[count] = -Vector3.forward;
                uv[count] = new Vector2(vertices[count].x / w, 1.0f - (vertices[count].y / -h)); ;
                colors[count] = Color.white;
                count++;
            }
        }
        else
        {
            // Set an edge vertice
            vertices[count] = new Vector3(w, 0.0f, 0f);
            normals[count] = -Vector3.forward;
            uv[count] = new Vector2(1.0f, 1.0f);
            colors[count] = Color.white;
            count++;
        }

        // The bottom-right arc is centred at (w - radius, -(h - radius)) and runs from (w, -(h -
        // radius)) down to (w - radius, -h).
        ang = 2.5f * Mathf.PI;
        if ((corners & 4) == 4)
        {
            for (int i = 0; i < steps; i++)
            {
                float newAng = ang + i * angle;
                vertices[count] = new Vector3(Mathf.Sin(newAng) * radius + (w - radius), Mathf.Cos(newAng) * radius - (h - radius), 0f);
                normals[count] = -Vector3.forward;
                // This is the same UV mapping as the top corners, written with y negated.
                uv[count] = new Vector2(vertices[count].x / w, 1.0f - (-vertices[count].y / h));
                colors[count] = Color.white;
                count++;
            }
        }
        else
        {
            // Set an edge vertice
            vertices[count] = new Vector3(w, -h, 0f);
            normals[count] = -Vector3.forward;
            uv[count] = new Vector2(1.0f, 0.0f);
            colors[count] = Color.white;
            count++;
        }

        // The bottom-left arc runs from (radius, -h) to (0, -(h - radius)), which closes the
        // outline just below where the first corner began.
        ang = 3f * Mathf.PI;
        if ((corners & 8) == 8)
        {
            for (int i = 0; i < steps; i++)
            {
                float newAng = ang + i * angle;
                vertices[count] = new Vector3(Mathf.Sin(newAng) * radius + radius, Mathf.Cos(newAng) * radius - (h - radius), 0f);
                normals[count] = -Vector3.forward;
                uv[count] = new Vector2(vertices[count].x / w, 1.0f - (-vertices[count].y / h));
                colors[count] = Color.white;
                count++;
            }
        }
        else
        {
            // Set an edge vertice
            vertices[count] = new Vector3(0f, -h, 0f);
            normals[count] = -Vector3.forward;
            uv[count] = new Vector2(0.0f, 0f);
            colors[count] = Color.white;
            count++;
        }

    }

    /// <summary>
    /// Builds a frame of the given thickness as a ring of quads between an outer outline (vertices
    /// 0 to n-1) and an inner outline (n to 2n-1). The two outlines have the same count and the
    /// same clockwise order. With bInner the frame lies inside the w by h box; otherwise it
    /// surrounds the box and extends thickness beyond every side. A zero radius or steps below 2
    /// gives sharp corners; otherwise both outlines come from the out-parameter Rectangle with the
    /// same radius.
    /// </summary>
    public static Mesh Border(float w, float h, float thickness, bool bInner = false, float radius = 0f, int steps = 2, int corners = 15, Mesh refMesh = null)
    {
        Vector3[] vertices = null;
        Vector3[] normals = null;
        Vector2[] uv = null;
        Color[] colors = null;
        int[] triangles = null;

        int vertCount = 0;
        int count = 0;

        if (radius == 0 || steps < 2)
        {
            // Each sharp outline has four corners, so 8 vertices form 4 quads, which need 24
            // indices.
            vertCount = 4;
            vertices = new Vector3[vertCount * 2];
            normals = new Vector3[vertCount * 2];
            uv = new Vector2[vertCount * 2];
            colors = new Color[vertCount * 2];
            triangles = new int[(vertCount * 2) * 3];

            if (bInner)
            {
                // Outer vertices/uvs
                vertices[0] = new Vector3(0f, 0f);
                vertices[1] = new Vector3(w, 0f);
                vertices[2] = new Vector3(w, -h);
                vertices[3] = new Vector3(0f, -h);
                uv[0] = new Vector2(0f, 1f);
                uv[1] = new Vector2(1f, 1f);
                uv[2] = new Vector2(1f, 0f);
                uv[3] = new Vector2(0f, 0f);
                normals[0] = normals[1] = normals[2] = normals[3] = -Vector3.forward;
                colors[0] = colors[1] = colors[2] = colors[3] = Color.white;
                // Inner vertices/uvs
                vertices[4] = new Vector3(thickness, -thickness);
                vertices[5] = new Vector3(w - thickness, -thickness);
                vertices[6] = new Vector3(w - thickness, -(h - thickness));
                vertices[7] = new Vector3(thickness, -(h - thickness));
                // The inner UVs move inward by thickness as a fraction of w and h. For example, w
                // 100, h 50 and thickness 5 give an offset of (0.05, 0.1) and uv[4] = (0.05, 0.9).
                Vector2 uvOffset = new Vector2(thickness / w, thickness / h);
                uv[4] = new Vector2(uvOffset.x, uv[0].y - uvOffset.y);
                uv[5] = new Vector2(uv[1].x - uvOffset.x, uv[1].y - uvOffset.y);
                uv[6] = new Vector2(uv[2].x - uvOffset.x, uvOffset.y);
                uv[7] = new Vector2(uvOffset.x, uvOffset.y);
                normals[4] = normals[5] = normals[6] = normals[7] = -Vector3.forward;
                colors[4] = colors[5] = colors[6] = colors[7] = Color.white;
            }
            else
            {
                // Outer vertices/uvs
                vertices[0] = new Vector3(0 - thickness, 0 + thickness);
                vertices[1] = new Vector3(w + thickness, 0 + thickness);
                vertices[2] = new Vector3(w + thickness, -(h + thickness));
                vertices[3] = new Vector3(0 - thickness, -(h + thickness));
                uv[0] = new Vector2(0f, 1f);
                uv[1] = new Vector2(1f, 1f);
                uv[2] = new Vector2(1f, 0f);
                uv[3] = new Vector2(0f, 0f);
                normals[0] = normals[1] = normals[2] = normals[3] = -Vector3.forward;
                colors[0] = colors[1] = colors[2] = colors[3] = Color.white;
                // Inner vertices/uvs
                vertices[4] = new Vector3(0, 0);
                vertices[5] = new Vector3(w, 0);
                vertices[6] = new Vector3(w, -h);
                vertices[7] = new Vector3(0, -h);
                Vector2 uvOffset = new Vector2(thickness / w, thickness / h);
                uv[4] = new Vector2(uvOffset.x, uv[0].y - uvOffset.y);
                uv[5] = new Vector2(uv[1].x - uvOffset.x, uv[1].y - uvOffset.y);
                uv[6] = new Vector2(uv[2].x - uvOffset.x, uvOffset.y);
                uv[7] = new Vector2(uvOffset.x, uvOffset.y);
                normals[4] = normals[5] = normals[6] = normals[7] = -Vector3.forward;
                colors[4] = colors[5] = colors[6] = colors[7] = Color.white;
            }
        }
        else
        {
            Vector3[] outVert = null;
            Vector3[] outNorm = null;
            Vector2[] outUv = null;
            Color[] outCol = null;
            Vector3[] inVert = null;
            Vector3[] inNorm = null;
            Vector2[] inUv = null;
            Color[] inCol = null;

            // vOffset moves an outline by thickness to the right and downward.
            Vector3 vOffset = new Vector3(thickness, -thickness);
            if (bInner)
            {
                // Create the rectangles/uvs at the respective sizes
                Rectangle(w, h, radius, steps, corners, out outVert, out outNorm, out outUv, out outCol);
                // The inner outline is built 2·thickness smaller and then shifted by vOffset, so
                // it lies thickness inside the outer outline on each side.
                Rectangle(w - (thickness * 2), h - (thickness * 2), radius, steps, corners, out inVert, out inNorm, out inUv, out inCol);

                // The amount of vertices is equal for both (because we're using the same steps/corners) so we can use one
                vertCount = outVert.Length;
                vertices = new Vector3[vertCount * 2];
                normals = new Vector3[vertCount * 2];
                uv = new Vector2[vertCount * 2];
                colors = new Color[vertCount * 2];
                triangles = new int[(vertCount * 2) * 3];

                // Same reference regardless which arrays we use (since it has the same amount of vertices)
                count = 0;
                for (int i = 0; i < vertCount; i++)
                {
                    vertices[count] = outVert[i];
                    colors[count] = outCol[i];
                    normals[count] = outNorm[i];
                    uv[count] = outUv[i];
                    count++;
                }

                // Workout where the inner vertices will start from
                Vector2 totalSize = new Vector2(w, h);
                // Only the y part is used. Because uvOffset.y is -1, v = y / h + 1, which places
                // the inner vertices in the outer outline's 0 to 1 UV space. For example, with w
                // 100 and h 50, the inner vertex (5, -5) gets uv (0.05, 0.9).
                Vector2 uvOffset = new Vector2(0 / totalSize.x, -h / totalSize.y);
                for (int i = 0; i < vertCount; i++)
                {
                    vertices[count] = inVert[i] + vOffset;
                    colors[count] = inCol[i];
                    normals[count] = inNorm[i];

                    uv[count].x = vertices[count].x / totalSize.x;
                    uv[count].y = (vertices[count].y / totalSize.y) - uvOffset.y;

                    count++;
                }

            }
            else
            {
                // Create the rectangles/uvs at the respective sizes
                Rectangle(w + (thickness * 2), h + (thickness * 2), radius, steps, corners, out outVert, out outNorm, out outUv, out outCol);
                Rectangle(w, h, radius, steps, corners, out inVert, out inNorm, out inUv, out inCol);

                // The amount of vertices is equal for both (because we're using the same steps/corners) so we can use one
                vertCount = outVert.Length;
                vertices = new Vector3[vertCount * 2];
                normals = new Vector3[vertCount * 2];
                uv = new Vector2[vertCount * 2];
                colors = new Color[vertCount * 2];
                triangles = new int[(vertCount * 2) * 3];

                // Same reference regardless which arrays we use (since it has the same amount of vertices)
                count = 0;
                for (int i = 0; i < vertCount; i++)
                {
                    vertices[count] = outVert[i] - vOffset;
                    colors[count] = outCol[i];
                    normals[count] = outNorm[i];
                    uv[count] = outUv[i];
                    count++;
                }

                // Workout where the inner vertices will start from
                Vector2 totalSize = new Vector2(w + (thickness * 2), h + (thickness * 2));
                // An inner vertex (x, y) gets u = (x + t) / (w + 2t) and v = (y + h + t) / (h +
                // 2t), which matches the outer outline's UV space. For example, w 100, h 50 and t
                // 5 map (0, 0) to about (0.045, 0.917).
                Vector2 uvOffset = new Vector2(thickness / totalSize.x, -(h + thickness) / totalSize.y);
                for (int i = 0; i < vertCount; i++)
                {
                    vertices[count] = inVert[i];
                    colors[count] = inCol[i];
                    normals[count] = inNorm[i];

                    uv[count].x = (inVert[i].x / totalSize.x) + uvOffset.x;
                    uv[count].y = (inVert[i].y / totalSize.y) - uvOffset.y;

                    count++;
                }
            }
        }

        // Iteration c makes the quad between outer edge c to c+1 and inner edge c+n to c+n+1,
        // using triangles (c, c+1, c+n+1) and (c+n, c, c+n+1). The loop runs n times because the
        // index array holds 6n entries.
        count = 0;
        for (int i = 0; i < triangles.Length; i += 6)
        {
            // The last quad wraps to vertices 0 and n instead of c+1 and c+n+1 to close the ring.
            // With n 4 the quads are (0,1,5,4), (1,2,6,5), (2,3,7,6) and (3,0,4,7).
            if (i == triangles.Length - 6)
            {
                triangles[i + 0] = count;
                triangles[i + 1] = 0;
                triangles[i + 2] = vertCount;
                triangles[i + 3] = count + vertCount;
                triangles[i + 4] = count;
                triangles[i + 5] = vertCount;
            }
            else
            {
                triangles[i + 0] = count;
                triangles[i + 1] = count + 1;
                triangles[i + 2] = count + vertCount + 1;
                triangles[i + 3] = count + vertCount;
                triangles[i + 4] = count;
                triangles[i + 5] = count + vertCount + 1;
            }

            count++;
        }

        Mesh mesh = refMesh;
        if (mesh == null) { mesh = new Mesh(); }
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uv;
        mesh.colors = colors;
        mesh.triangles = triangles;

        return mesh;
    }

    /// <summary>
    /// Lays out a grid of 7 columns by 4 rows of vertices, with cells w/6 wide and h/3 tall. A
    /// vertex index is row*7 + column.
    /// </summary>
    public static Mesh RgbRectangle(float w, float h, Mesh refMesh = null)
    {
        int vertCount = 28;
        Vector2[] newUv = new Vector2[vertCount];

        float width = w / 6;
        float height = h / 3;
        Vector3[] vertices = new Vector3[vertCount];
        vertices[0] = new Vector3(width * 0, 0, 0);
        vertices[1] = new Vector3(width * 1, 0, 0);
        vertices[2] = new Vector3(width * 2, 0, 0);
        vertices[3] = new Vector3(width * 3, 0, 0);
        vertices[4] = new Vector3(width * 4, 0, 0);
        vertices[5] = new Vector3(width * 5, 0, 0);
        vertices[6] = new Vector3(width * 6, 0, 0);

        vertices[7] = new Vector3(vertices[0].x, height * -1, 0);
        vertices[8] = new Vector3(vertices[1].x, vertices[7].y, 0);
        vertices[9] = new Vector3(vertices[2].x, vertices[7].y, 0);
        vertices[10] = new Vector3(vertices[3].x, vertices[7].y, 0);
        vertices[11] = new Vector3(vertices[4].x, vertices[7].y, 0);
        vertices[12] = new Vector3(vertices[5].x, vertices[7].y, 0);
        vertices[13] = new Vector3(vertices[6].x, vertices[7].y, 0);

        vertices[14] = new Vector3(vertices[0].x, height * -2, 0);
        vertices[15] = new Vector3(vertices[1].x, vertices[14].y, 0);
        vertices[16] = new Vector3(vertices[2].x, vertices[14].y, 0);
        vertices[17] = new Vector3(vertices[3].x, vertices[14].y, 0);
        vertices[18] = new Vector3(vertices[4].x, vertices[14].y, 0);
        vertices[19] = new Vector3(vertices[5].x, vertices[14].y, 0);
        vertices[20] = new Vector3(vertices[6].x, vertices[14].y, 0);

        vertices[21] = new Vector3(vertices[0].x, height * -3, 0);
        vertices[22] = new Vector3(vertices[1].x, vertices[21].y, 0);
        vertices[23] = new Vector3(vertices[2].x, vertices[21].y, 0);
        vertices[24] = new Vector3(vertices[3].x, vertices[21].y, 0);
        vertices[25] = new Vector3(vertices[4].x, vertices[21].y, 0);
        vertices[26] = new Vector3(vertices[5].x, vertices[21].y, 0);
        vertices[27] = new Vector3(vertices[6].x, vertices[21].y, 0);

        Vector3[] normals = new Vector3[] {-Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward,
        -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward,-Vector3.forward, -Vector3.forward,
        -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward };

        // The top row is white and the bottom row is black. The two middle rows run red, magenta,
        // blue, cyan, green, yellow and back to red. With a shader that uses vertex colours, hue
        // therefore changes across the grid and brightness changes from white through full colour
        // to black down it.
        Color[] colors = new Color[] {
            Color.white, Color.white, Color.white, Color.white, Color.white, Color.white, Color.white,
            Color.red, Color.magenta, Color.blue, Color.cyan, Color.green, Color.yellow, Color.red,
            Color.red, Color.magenta, Color.blue, Color.cyan, Color.green, Color.yellow, Color.red,
            Color.black, Color.black, Color.black, Color.black, Color.black, Color.black, Color.black };

        // There are 36 triangles, two per cell, and each cell is cut along the diagonal from its
        // lower-left vertex to its upper-right vertex. For example, the cell 0, 1, 7, 8 splits
        // into (0,1,7) and (7,1,8).
        int[] triangles = new int[] {
            //Row 1
            0,1,7,
            7,1,8,
            8,1,2,
            8,2,9,
            9,2,3,
            9,3,10,
            10,3,4,
            10,4,11,
            11,4,5,
            11,5,12,
            12,5,6,
            12,6,13,
            //Row 2
            7,8,14,
            14,8,15,
            15,8,9,
            15,9,16,
            16,9,10,
            16,10,17,
            17,10,11,
            17,11,18,
            18,11,12,
            18,12,19,
            19,12,13,
            19,13,20,
            //Row 3
            14,15,21,
            21,15,22,
            22,15,16,
            22,16,23,
            23,16,17,
            23,17,24,
            24,17,18,
            24,18,25,
            25,18,19,
            25,19,26,
            26,19,20,
            26,20,27
        };

        Mesh mesh = refMesh;
        if (mesh == null) { mesh = new Mesh(); }
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = newUv;
        mesh.colors = colors;
        mesh.triangles = triangles;

        return mesh;
    }

    /// <summary>
    /// Lays out barCount separate quads of full height h side by side, with a gap of space between
    /// neighbours. Each bar has its own four vertices.
    /// </summary>
    public static Mesh BarGraph(float w, float h, int barCount, float space, Mesh refMesh = null)
    {
        int vertCount = barCount * 4;
        int trisCount = barCount * 2 * 3;
        Vector3[] vertices = new Vector3[vertCount];
        Vector3[] normals = new Vector3[vertCount];
        Vector2[] uv = new Vector2[vertCount];
        Color[] colors = new Color[vertCount];
        int[] triangles = new int[trisCount];      

        // work out bar widths
        float barWidth = (float)w / (float)barCount
            + (float)space / (float)barCount;
        // barWidth is (w + space) / barCount and the inner width is barWidth - space, so barCount
        // bars and barCount-1 gaps fill exactly w. For example, w 100 with 4 bars and space 4
        // gives a stride of 26 and a width of 22, so bars start at 0, 26, 52 and 78 and the last
        // ends at 100.
        float barInnerWidth = (barWidth - space);

        // precalc normals/colors
        int count = 0;
        // Within each bar, i is top-left, i+1 is top-right, i+2 is bottom-left and i+3 is
        // bottom-right.
        for (int i = 0; i < vertCount; i += 4)
        {
            normals[i] = normals[i + 1] = normals[i + 2] = normals[i + 3] = -Vector3.forward;
            colors[i] = colors[i + 1] = colors[i + 2] = colors[i + 3] = Color.white;

            float pos = barWidth * count;
            vertices[i] = new Vector3(pos, 0f);
            vertices[i + 2] = new Vector3(pos, -h);
            pos += barInnerWidth;
            vertices[i + 1] = new Vector3(pos, 0f);
            vertices[i + 3] = new Vector3(pos, -h);

            // u = x / w and v = 1 + y / h, so each bar samples its own slice of a single texture
            // spread across the whole graph.
            uv[i] = new Vector2((vertices[i].x / w), 1f + (vertices[i].y / h));
            uv[i + 1] = new Vector2((vertices[i + 1].x / w), 1f + (vertices[i + 1].y / h));
            uv[i + 2] = new Vector2((vertices[i + 2].x / w), 1f + (vertices[i + 2].y / h));
            uv[i + 3] = new Vector2((vertices[i + 3].x / w), 1f + (vertices[i + 3].y / h));
            count++;
        }

        count = 0;
        // Each bar's triangles are (c, c+1, c+2) and (c+2, c+1, c+3), and c advances by four
        // vertices per bar.
        for (int i = 0; i < trisCount; i += 6)
        {
            triangles[i] = count;
            triangles[i + 1] = count + 1;
            triangles[i + 2] = count + 2;
            triangles[i + 3] = count + 2;
            triangles[i + 4] = count + 1;
            triangles[i + 5] = count + 3;
            count += 4;
        }

        Mesh mesh = refMesh;
        if (mesh == null) { mesh = new Mesh(); }
        else if(mesh.colors.Length == colors.Length) { colors = mesh.colors; }
        // When a reused mesh already holds as many colours as the new bars need, those colours
        // were taken just above, so they survive the rebuild. They have to be read before Clear,
        // which discards them.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uv;
        mesh.colors = colors;
        mesh.triangles = triangles;
        return mesh;
    }
}
