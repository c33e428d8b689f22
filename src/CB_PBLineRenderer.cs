/*
 * Draws a straight textured line between two 2D points as one quad mesh, submitted each frame with
 * Graphics.DrawMesh. It offers LineRenderer-style calls (SetPosition, SetWidth, SetVertexCount)
 * for two points only. Property setters store values and mark the mesh dirty. Update rebuilds
 * vertices and UVs through updateMesh only when the mesh is dirty, then draws the quad at the
 * start point, rotated toward the end point. The texture tiles along the length by wrapSize and
 * can scroll through the material offset.
 */
using UnityEngine;

public class CB_PBLineRenderer : MonoBehaviour {
    public Material material;
    public bool useNGUIScale;
    public float horizontalOffsetAdjust;
    public float verticalOffsetAdjust;
    public float myWrapSize;

    /// <summary>
    /// The quad spans y from 0 to the line length in local space and is centred on x; position and
    /// rotation place it in the world.
    /// </summary>
    Mesh mesh;
    Vector3 position;
    Quaternion rotation;

    float _lineWidth;
    Vector2 _lineStart;
    Vector2 _lineEnd;
    float _wrapSize;
    float _zDepth;

    float lastLineWidth = -1;
    Vector2 lastLineEnd = Vector2.zero;
    Vector2 lastLineStart = Vector2.zero;
    float lastWrapSize;

    bool meshDirty;

    public Vector2 lineStart {
        set {
            _lineStart = value;
            meshDirty = true;
        }
        get { return _lineStart; }
    }

    public Vector2 lineEnd {
        set {
            _lineEnd = value;
            meshDirty = true;
        }
        get { return _lineEnd; }
    }

    public float lineWidth {
        set {
            if (useNGUIScale) {
                // With useNGUIScale the width is given in NGUI units and multiplied by the first
                // UIRoot's scale; for example, 10 at a root scale of 0.0025 gives 0.025.
                _lineWidth = value * UIRoot.list[0].transform.localScale.x;
            }
            else {
                _lineWidth = value;
            }
            meshDirty = true;
        }
        get { return _lineWidth; }
    }

    public float zDepth {
        get { return _zDepth; }
        set { _zDepth = value; meshDirty = true; }
    }

    public float wrapSize {
        get { return _wrapSize; }
        set {_wrapSize = value; meshDirty = true; }
    }

    void Awake() {
        // An unset inspector wrap size defaults to one texture repeat every 0.25 units of length.
        if (myWrapSize == 0) {
            myWrapSize = wrapSize = .25f;
        }
        
        mesh = new Mesh();
        mesh.vertices = new Vector3[] {
            new Vector3(-2.5f, 0, 0),
            new Vector3(-2.5f, 100, 0),
            new Vector3(2.5f, 100, 0), 
            new Vector3(2.5f, 0, 0),
        };
        mesh.uv = new Vector2[] {
            new Vector2(0, 0),
            new Vector2(0, 1),
            new Vector2(1, 1),
            new Vector2(1, 0)
        };
        mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        mesh.normals = new Vector3[] {
            new Vector3(0, 0, -1),
            new Vector3(0, 0, -1),
            new Vector3(0, 0, -1),
            new Vector3(0, 0, -1)
        };
        
        position = Vector2.zero;
        rotation = Quaternion.identity;
        
        lineWidth = 1;
        if (material != null) {
            material.mainTextureOffset = Vector2.zero;
        }
        updateMesh();
    }

    /// <summary>
    /// Only x and y are used for the endpoint, while z sets the depth of the whole line, so the
    /// latest call decides it.
    /// </summary>
    public void SetPosition(int index, Vector3 position) {
        Vector2 pos2d = new Vector2(position.x, position.y);
        zDepth = position.z;
        if (index == 0) {
            lineStart = pos2d;
        }
        else if (index == 1) {
            lineEnd = pos2d;
        }
        else {
            Debug.Log("Only supports two vertices right now");
        }
    }

    public void SetWidth(float w1, float w2) {
        lineWidth = w1;
    }

    public void SetVertexCount(int length) {
        if (length != 2) {
            Debug.Log("Only suppports two verticies");
        }
    }

    public void SetColors(Color start, Color end) {
    }

    public void updateMesh() {
        if (mesh == null)
            return;
        Vector3[] verts = mesh.vertices;
        Vector2[] uv = mesh.uv;

        if (_lineWidth != lastLineWidth) {
            // For example, a width of 4 puts the left edge at x = -2 and the right edge at x = +2.
            float half = _lineWidth / 2;
            verts[0].x = -half;
            verts[1].x = -half;
            verts[2].x = half;
            verts[3].x = half;
            lastLineWidth = lineWidth;
        }

        // Geometry is rebuilt when either endpoint, the wrap size or the depth differs from the
        // values of the last build.
        if (_lineStart != lastLineStart || _lineEnd != lastLineEnd || _wrapSize != lastWrapSize || _zDepth != position.z) {
            position = new Vector3(_lineStart.x, _lineStart.y, zDepth);
            lastLineStart = _lineStart;
            lastLineEnd = _lineEnd;
            Vector2 delta = lastLineEnd - lastLineStart;
            float length = delta.magnitude;
            // Atan2(-dx, dy) is the angle from +Y to the line. For example, from (0,0) to (10,0)
            // it gives -90 degrees, which turns the quad's +Y onto +X.
            float angleInRad = Mathf.Atan2(-delta.x, delta.y);
            rotation = Quaternion.Euler(0, 0, angleInRad * Mathf.Rad2Deg);

            verts[1].y = length;
            verts[2].y = length;
            if (_wrapSize > 0) {
                // V counts texture repeats: a length of 1 with a wrap of 0.25 gives v = 4, so the
                // texture repeats four times when the material wraps.
                float uvLength = length / _wrapSize;
                uv[1].y = uvLength;
                uv[2].y = uvLength;
                lastWrapSize = _wrapSize;
            }
        }

        mesh.uv = uv;
        mesh.vertices = verts;
        meshDirty = false;
    }


    void Update() {
        // myWrapSize is pushed through the wrapSize setter while it differs from the size last
        // applied to the UVs.
        if (myWrapSize != lastWrapSize) {
            wrapSize = myWrapSize;
        }
        if (horizontalOffsetAdjust != 0 || verticalOffsetAdjust != 0) {
            Vector2 offset = material.mainTextureOffset;
            // Scroll speeds are per second, scaled by the frame time.
            offset += new Vector2(horizontalOffsetAdjust * Time.deltaTime, verticalOffsetAdjust * Time.deltaTime);
            offset.x = PBInfo.ClampOffset(offset.x);
            offset.y = PBInfo.ClampOffset(offset.y);
            material.mainTextureOffset = offset;
        }
        if (mesh != null) {
            if (meshDirty)
                updateMesh();
            Graphics.DrawMesh(mesh, position, rotation, material, gameObject.layer);
        }
    }
}
