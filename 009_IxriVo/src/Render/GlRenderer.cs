using System.Numerics;
using System.Runtime.InteropServices;
using IxriVo.Core;
using static IxriVo.Core.ObjLoader;
using Silk.NET.OpenGL;
using StbImageSharp;

namespace IxriVo.Render;

/// <summary>
/// Отсечение через uClipPlane во фрагментном шейдере — без GL_CLIP_DISTANCE.
/// </summary>
public sealed class GlRenderer : IDisposable
{
    /// <summary>
    /// Stays null until Initialize, and every GL-using method checks it first.
    /// </summary>
    private GL? _gl;
    /// <summary>
    /// Mesh VAO, vertex buffer, index buffer and optional vertex-colour buffer; a zero value means
    /// the object is absent, which CleanupMesh and Render depend on.
    /// </summary>
    private uint _vao, _vbo, _ebo, _cbo;
    private uint _program;
    /// <summary>
    /// Uniform locations of the mesh program, looked up once in CompileShaders.
    /// </summary>
    private int _locMVP, _locHasTex, _locModelView, _locTex, _locHasVertexColor;
    private int _locClipCount;
    /// <summary>
    /// One location per element of the six-element uClipPlane array in the fragment shader.
    /// </summary>
    private int[] _locClipPlanes = new int[6];
    private int _totalIndices;
    /// <summary>
    /// Each entry covers a contiguous run of the index buffer sharing one texture; Render issues
    /// one draw call per entry.
    /// </summary>
    private MaterialRange[] _materialRanges = Array.Empty<MaterialRange>();
    /// <summary>
    /// Every texture created by UploadMesh, so that CleanupMesh can delete them when the mesh is
    /// replaced or disposed.
    /// </summary>
    private readonly List<uint> _textureIds = new();
    private bool _hasVertexColors;
    private bool _disposed;
    private bool _initialized;

    /// <summary>
    /// Двусторонний рендеринг (отключить backface culling).
    /// </summary>
    public bool DoubleSided { get; set; }

    /// <summary>
    /// Number of planes in _clipPlaneData, capped at 6; Render sends it as uClipCount.
    /// </summary>
    private int _clipPlaneCount;
    /// <summary>Коэффициенты плоскостей отсечения для uClipPlane.</summary>
    private float[][] _clipPlaneData = Array.Empty<float[]>();

    // ── Section line overlay ──────────────────────────────────────
    private uint _lineProg;
    private uint _lineVao;
    private uint _lineVbo;
    private int _locLineMVP;
    private int _locLineColor;
    private int _lineVertCount;
    /// <summary>
    /// Overlay vertices are laid out as red lines first, then cyan lines from _redVertCount up to
    /// _lineVertCount, then grip points from _gripStartIndex.
    /// </summary>
    private int _redVertCount;       // первые N вершин — красный цвет
    /// <summary>
    /// Grip points are stored in the same VBO after the line vertices.
    /// </summary>
    private int _gripStartIndex;     // индекс начала грипов в VBO
    private int _gripCount;
    private bool _lineReady;

    /// <summary>
    /// Overlay vertex shader; the 10-pixel point size only takes effect while RenderOverlay has
    /// ProgramPointSize enabled for the grips.
    /// </summary>
    private const string LineVertSrc = @"#version 330 core
layout(location=0) in vec3 aPos;
uniform mat4 uMVP;
void main() {
    gl_PointSize = 10.0;
    gl_Position = uMVP * vec4(aPos, 1.0);
}
";

    /// <summary>
    /// Fills every fragment with the single uColor, so each colour group is drawn in its own call.
    /// </summary>
    private const string LineFragSrc = @"#version 330 core
uniform vec3 uColor;
out vec4 FragColor;
void main() {
    FragColor = vec4(uColor, 1.0);
}
";

    /// <summary>
    /// Must run before any other method; a second call does nothing.
    /// </summary>
    public void Initialize()
    {
        if (_initialized)
            return;

        // The GL entry points are loaded through WglInterop.GetGLProc, after which the mesh
        // shaders can be built.
        _gl = GL.GetApi(WglInterop.GetGLProc);
        CompileShaders();
        _initialized = true;
    }

    /// <summary>True, если OpenGL контекст создан через <see cref="Initialize"/>.</summary>
    public bool IsInitialized => _initialized;

    /// <summary>
    /// Passes the raw vertex position on as vWorldPos, so the clip planes apply to the coordinates
    /// as uploaded and no model transform is involved.
    /// </summary>
    private const string VertSrc = @"#version 330 core
layout(location = 0) in vec3 aPos;
layout(location = 1) in vec3 aNormal;
layout(location = 2) in vec2 aUV;
layout(location = 3) in vec4 aColor;
uniform mat4 uMVP;
uniform mat4 uModelView;
out vec3 vNormalVS;
out vec2 vUV;
out vec4 vColor;
out vec3 vWorldPos;
void main() {
    vNormalVS = mat3(uModelView) * aNormal;
    vUV = aUV;
    vColor = aColor;
    vWorldPos = aPos;
    gl_Position = uMVP * vec4(aPos, 1.0);
}
";

    /// <summary>
    /// Any fragment with plane distance below zero is discarded. Colour comes from the texture if
    /// bound, otherwise from the vertex colour, otherwise from a grey Lambert term. The normal is
    /// flipped on back faces so that double-sided models are lit on both sides. Example: with diff
    /// 1 the colour is the full albedo, with diff 0 it is 35% of it.
    /// </summary>
    private const string FragSrc = @"#version 330 core
in vec3 vNormalVS;
in vec2 vUV;
in vec4 vColor;
in vec3 vWorldPos;
uniform sampler2D uTexture;
uniform int uHasTexture;
uniform int uHasVertexColor;
uniform int uClipCount;
uniform vec4 uClipPlane[6];
out vec4 FragColor;
void main() {
    for (int i = 0; i < uClipCount; i++) {
        float d = dot(uClipPlane[i].xyz, vWorldPos) + uClipPlane[i].w;
        if (d < 0.0) discard;
    }
    vec3 color;
    if (uHasTexture != 0) {
        color = texture(uTexture, vUV).rgb;
    } else if (uHasVertexColor != 0) {
        color = vColor.rgb;
    } else {
        vec3 N = normalize(gl_FrontFacing ? vNormalVS : -vNormalVS);
        vec3 albedo = vec3(0.7, 0.7, 0.75);
        vec3 L = normalize(vec3(0.3, 0.5, 0.7));
        float diff = max(dot(N, L), 0.0);
        color = albedo * (0.35 + 0.65 * diff);
    }
    FragColor = vec4(color, 1.0);
}
";

    /// <summary>
    /// Compiles and links the mesh program, throwing InvalidOperationException with the GL info log
    /// on a compile or link failure.
    /// </summary>
    private void CompileShaders()
    {
        GL gl = _gl!;
        uint vs = gl.CreateShader(ShaderType.VertexShader);
        gl.ShaderSource(vs, VertSrc);
        gl.CompileShader(vs);
        CheckShader(gl, vs, "vertex");

        uint fs = gl.CreateShader(ShaderType.FragmentShader);
        gl.ShaderSource(fs, FragSrc);
        gl.CompileShader(fs);
        CheckShader(gl, fs, "fragment");

        _program = gl.CreateProgram();
        gl.AttachShader(_program, vs);
        gl.AttachShader(_program, fs);
        gl.LinkProgram(_program);
        CheckProgram(gl, _program);

        // Shaders stay in use by the linked program, so the handles can be released at once.
        gl.DeleteShader(vs);
        gl.DeleteShader(fs);

        _locMVP = gl.GetUniformLocation(_program, "uMVP");
        _locModelView = gl.GetUniformLocation(_program, "uModelView");
        _locHasTex = gl.GetUniformLocation(_program, "uHasTexture");
        _locHasVertexColor = gl.GetUniformLocation(_program, "uHasVertexColor");
        _locTex = gl.GetUniformLocation(_program, "uTexture");
        _locClipCount = gl.GetUniformLocation(_program, "uClipCount");
        // Array uniforms are addressed element by element, so each uClipPlane[i] gets its own
        // location.
        for (int i = 0; i < 6; i++)
            _locClipPlanes[i] = gl.GetUniformLocation(_program, $"uClipPlane[{i}]");
    }

    /// <summary>
    /// Throws with the driver's compile log when GL reports a zero CompileStatus.
    /// </summary>
    private static void CheckShader(GL gl, uint shader, string label)
    {
        gl.GetShader(shader, ShaderParameterName.CompileStatus, out int ok);
        if (ok == 0)
        {
            string log = gl.GetShaderInfoLog(shader);
            throw new InvalidOperationException($"GLSL {label} shader error: {log}");
        }
    }

    private static void CheckProgram(GL gl, uint program)
    {
        gl.GetProgram(program, ProgramPropertyARB.LinkStatus, out int ok);
        if (ok == 0)
        {
            string log = gl.GetProgramInfoLog(program);
            throw new InvalidOperationException($"GLSL link error: {log}");
        }
    }

    /// <summary>
    /// Replaces the current mesh and returns how many material textures were loaded. The result is
    /// 0 with no context, with an empty mesh, or when no texture could be read.
    /// </summary>
    public unsafe int UploadMesh(TriangleMesh mesh)
    {
        if (_gl is null)
            return 0;

        GL gl = _gl;
        // The previous mesh is deleted before the emptiness check, so uploading an empty mesh
        // leaves nothing to draw, and Render then returns early because _vao is 0.
        CleanupMesh();

        int vertCount = mesh.VertexCount;
        int triCount = mesh.TriangleCount;
        if (vertCount == 0 || triCount == 0)
            return 0;

        // Copies each vertex into the tightly packed position/normal/UV layout that the attribute
        // pointers below describe.
        var gpuVerts = new GpuVertex[vertCount];
        for (int i = 0; i < vertCount; i++)
        {
            MeshVertex v = mesh.Vertices[i];
            gpuVerts[i] = new GpuVertex
            {
                PX = v.Position.X,
                PY = v.Position.Y,
                PZ = v.Position.Z,
                NX = v.Normal.X,
                NY = v.Normal.Y,
                NZ = v.Normal.Z,
                U = v.UV.X,
                V = v.UV.Y,
            };
        }

        // Группируем треугольники по материалу
        var triByMat = new SortedDictionary<int, List<int>>();
        for (int t = 0; t < triCount; t++)
        {
            // A triangle beyond the end of TriangleMaterialIndices is filed under material 0.
            // SortedDictionary keeps the groups in ascending material order.
            int matIdx = t < mesh.TriangleMaterialIndices.Length ? mesh.TriangleMaterialIndices[t] : 0;
            if (!triByMat.TryGetValue(matIdx, out var triList))
            {
                triList = new List<int>();
                triByMat[matIdx] = triList;
            }
            triList.Add(t);
        }

        // Строим индексы, упорядоченные по материалам
        var orderedIdx = new uint[triCount * 3];
        var mrList = new List<MaterialRange>();
        int cur = 0;
        // Writes each material's triangles as one contiguous block of the new index array and
        // records its offset and count. Example: 5 triangles of material 0 and 3 of material 2
        // give ranges (0,15) and (15,9).
        foreach (var (matIdx, triList) in triByMat)
        {
            int start = cur;
            foreach (int t in triList)
            {
                int si = t * 3;
                // A triangle whose three indices would run past mesh.Indices is skipped, so a
                // range can hold fewer indices than its triangle count suggests.
                if (si + 2 >= mesh.Indices.Length)
                    continue;
                orderedIdx[cur++] = (uint)mesh.Indices[si];
                orderedIdx[cur++] = (uint)mesh.Indices[si + 1];
                orderedIdx[cur++] = (uint)mesh.Indices[si + 2];
            }
            // One range per material key, including an empty one if all of its triangles were
            // skipped, and with no texture yet.
            mrList.Add(new MaterialRange { IndexOffset = start, IndexCount = cur - start, TextureId = 0 });
        }

        // cur now counts the indices actually written, which can be fewer than triCount * 3, and
        // only that many are uploaded.
        _totalIndices = cur;
        _vao = gl.GenVertexArray();
        gl.BindVertexArray(_vao);

        _vbo = gl.GenBuffer();
        gl.BindBuffer(BufferTargetARB.ArrayBuffer, _vbo);
        unsafe
        {
            // 32 bytes per vertex (8 floats, Pack = 1).
            fixed (GpuVertex* p = gpuVerts)
                gl.BufferData(BufferTargetARB.ArrayBuffer, (nuint)(vertCount * sizeof(GpuVertex)), p, BufferUsageARB.StaticDraw);
        }

        _ebo = gl.GenBuffer();
        gl.BindBuffer(BufferTargetARB.ElementArrayBuffer, _ebo);
        unsafe
        {
            fixed (uint* p = orderedIdx)
                gl.BufferData(BufferTargetARB.ElementArrayBuffer, (nuint)(cur*4), p, BufferUsageARB.StaticDraw);
        }

        // Attribute offsets 0, 12 and 24 bytes match the position, normal and UV fields of
        // GpuVertex.
        uint stride = (uint)sizeof(GpuVertex);
        unsafe
        {
            gl.VertexAttribPointer(0, 3, VertexAttribPointerType.Float, false, stride, (void*)0);
            gl.EnableVertexAttribArray(0);
            gl.VertexAttribPointer(1, 3, VertexAttribPointerType.Float, false, stride, (void*)12);
            gl.EnableVertexAttribArray(1);
            gl.VertexAttribPointer(2, 2, VertexAttribPointerType.Float, false, stride, (void*)24);
            gl.EnableVertexAttribArray(2);

            // Vertex colours go into a separate buffer of 4 bytes per vertex, indexed by the same
            // element indices as the main vertex buffer.
            _hasVertexColors = mesh.VertexColorsRgba?.Length > 0;
            if (_hasVertexColors)
            {
                _cbo = gl.GenBuffer();
                gl.BindBuffer(BufferTargetARB.ArrayBuffer, _cbo);
                fixed (byte* p = mesh.VertexColorsRgba)
                    gl.BufferData(BufferTargetARB.ArrayBuffer, (nuint)mesh.VertexColorsRgba!.Length, p, BufferUsageARB.StaticDraw);
                // Normalized unsigned bytes reach the shader as floats from 0 to 1, with a stride
                // of 4 for tightly packed RGBA.
                gl.VertexAttribPointer(3, 4, VertexAttribPointerType.UnsignedByte, true, 4, (void*)0);
                gl.EnableVertexAttribArray(3);
            }
        }

        // Unbinding the VAO keeps later buffer binds, such as the texture loading below or the
        // overlay VBO, from changing its state.
        gl.BindVertexArray(0);

        // Загрузка текстур материалов (уменьшение разрешения при большом числе текстур)
        int texLoaded = 0;
        // Materials is dereferenced without a null check, so a mesh passed here must carry a
        // materials array.
        int matCount = mesh.Materials!.Length;
        int totalWithTex = mesh.Materials.Count(m => m.TexturePath is not null);
        // The resolution cap shrinks as the textured-material count grows: more than 100 gives
        // 512, 21 to 100 gives 1024, and up to 20 gives 2048. Example: 30 textured materials cap
        // each texture at 1024 pixels on its longer side.
        int maxSz = totalWithTex > 100 ? 512 : totalWithTex > 20 ? 1024 : 2048;
        // The keys come out in the same ascending order in which mrList was built, so
        // sortedKeys[mIdx] is the material of mrList[mIdx].
        var sortedKeys = triByMat.Keys.ToList();
        for (int mIdx = 0; mIdx < mrList.Count; mIdx++)
        {
            int matIdxKey = sortedKeys[mIdx];
            // Material indices outside the materials array keep TextureId 0 and are drawn
            // untextured.
            if (matIdxKey >= 0 && matIdxKey < matCount)
            {
                string? texPath = mesh.Materials![matIdxKey].TexturePath;
                if (texPath is not null)
                {
                    // A zero handle means the file was missing or could not be decoded, and the
                    // range stays untextured.
                    uint texId = LoadTexture(gl, texPath, maxSz);
                    if (texId != 0)
                    {
                        // MaterialRange is a struct, so the modified copy has to be written back
                        // into the list.
                        MaterialRange range = mrList[mIdx];
                        range.TextureId = texId;
                        mrList[mIdx] = range;
                        _textureIds.Add(texId);
                        texLoaded++;
                    }
                }
            }
        }

        // Publishing the ranges last means Render sees them only after all texture handles are
        // filled in.
        _materialRanges = mrList.ToArray();
        return texLoaded;
    }

    /// <summary>
    /// Decodes the image as RGBA with StbImageSharp, limits its size, flips it, and uploads it with
    /// mipmaps and repeat wrapping. Returns 0 if the file does not exist or if any step throws.
    /// </summary>
    private static unsafe uint LoadTexture(GL gl, string path, int maxSize)
    {
        if (!File.Exists(path))
            return 0;

        try
        {
            using var stream = File.OpenRead(path);
            ImageResult img = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
            int w = img.Width;
            int h = img.Height;
            byte[] pixels = img.Data;

            // Текстуры больше maxSize уменьшаются с сохранением пропорций.
            if (w > maxSize || h > maxSize)
            {
                // Both sides are scaled by the same factor, which keeps the aspect ratio. Example:
                // 4096x2048 with a cap of 2048 gives scale 0.5 and 2048x1024.
                float scale = Math.Min((float)maxSize / w, (float)maxSize / h);
                int newW = Math.Max(1, (int)(w * scale));
                int newH = Math.Max(1, (int)(h * scale));
                // Four bytes per pixel because the image was decoded as RGBA.
                pixels = ResizeNearest(pixels, w, h, newW, newH, 4);
                w = newW;
                h = newH;
            }

            // Image rows start at the top, while texture row 0 is the bottom in OpenGL, so the
            // rows are reversed before upload.
            FlipVertical(pixels, w, h, 4);

            uint handle = gl.GenTexture();
            gl.BindTexture(TextureTarget.Texture2D, handle);
            fixed (byte* ptr = pixels)
                gl.TexImage2D(TextureTarget.Texture2D, 0, InternalFormat.Rgba8, (uint)w, (uint)h,
                              0, PixelFormat.Rgba, PixelType.UnsignedByte, ptr);
            // Mipmaps must exist before the LinearMipmapLinear minification filter below can
            // sample correctly.
            gl.GenerateMipmap(TextureTarget.Texture2D);
            gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)GLEnum.LinearMipmapLinear);
            gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)GLEnum.Linear);
            // Repeat wrapping lets UVs outside 0 to 1 tile the texture.
            gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)GLEnum.Repeat);
            gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)GLEnum.Repeat);

            return handle;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>Вертикальный flip RGBA (превращает Y-top в Y-bottom для OpenGL).</summary>
    private static void FlipVertical(byte[] data, int w, int h, int channels)
    {
        // Swaps row y with row h-1-y through a one-row temporary buffer, working in place.
        // Example: with h = 5 rows 0 and 4 swap, 1 and 3 swap, and row 2 stays.
        int rowBytes = w * channels;
        var temp = new byte[rowBytes];
        for (int y = 0; y < h / 2; y++)
        {
            int top = y * rowBytes;
            int bot = (h - 1 - y) * rowBytes;
            Buffer.BlockCopy(data, top, temp, 0, rowBytes);
            Buffer.BlockCopy(data, bot, data, top, rowBytes);
            Buffer.BlockCopy(temp, 0, data, bot, rowBytes);
        }
    }

    /// <summary>Быстрое изменение размера nearest-neighbor.</summary>
    private static byte[] ResizeNearest(byte[] src, int sw, int sh, int dw, int dh, int ch)
    {
        // Each destination pixel copies the source pixel at the proportionally scaled position,
        // with no filtering.
        var dst = new byte[dw * dh * ch];
        for (int y = 0; y < dh; y++)
        {
            // Integer scaling keeps the source index below sh. Example: sh = 4096 and dh = 2048
            // give srcY = 2y.
            int srcY = y * sh / dh;
            for (int x = 0; x < dw; x++)
            {
                int srcX = x * sw / dw;
                int srcIdx = (srcY * sw + srcX) * ch;
                int dstIdx = (y * dw + x) * ch;
                for (int c = 0; c < ch; c++)
                    dst[dstIdx + c] = src[srcIdx + c];
            }
        }
        return dst;
    }

    /// <summary>
    /// Stores at most six planes as (a, b, c, d). A fragment survives only where a*x + b*y + c*z +
    /// d is at least 0 for every plane. The data is sent to the shader on the next Render.
    /// </summary>
    public void SetClipPlanes(Vector4[] planes)
    {
        // Planes beyond the sixth are dropped to fit the uClipPlane[6] array.
        _clipPlaneCount = Math.Min(planes.Length, 6);
        _clipPlaneData = new float[_clipPlaneCount][];
        for (int i = 0; i < _clipPlaneCount; i++)
            _clipPlaneData[i] = new[] { planes[i].X, planes[i].Y, planes[i].Z, planes[i].W };
    }

    /// <summary>Удалить плоскости отсечения.</summary>
    public void ClearClipPlanes()
    {
        // With a count of 0 the shader loop runs no iterations and nothing is clipped.
        _clipPlaneCount = 0;
        _clipPlaneData = Array.Empty<float[]>();
    }

    /// <summary>
    /// Builds the overlay program and its VAO/VBO on first use. _lineReady makes later calls do
    /// nothing.
    /// </summary>
    private unsafe void InitLineOverlay()
    {
        // The overlay needs a context, so without Initialize it is never created and RenderOverlay
        // stays inert.
        if (_lineReady || _gl is null) return;
        GL gl = _gl!;

        uint vs = gl.CreateShader(ShaderType.VertexShader);
        gl.ShaderSource(vs, LineVertSrc);
        gl.CompileShader(vs);

        uint fs = gl.CreateShader(ShaderType.FragmentShader);
        gl.ShaderSource(fs, LineFragSrc);
        gl.CompileShader(fs);

        _lineProg = gl.CreateProgram();
        gl.AttachShader(_lineProg, vs);
        gl.AttachShader(_lineProg, fs);
        gl.LinkProgram(_lineProg);
        gl.DeleteShader(vs);
        gl.DeleteShader(fs);

        _locLineMVP = gl.GetUniformLocation(_lineProg, "uMVP");
        _locLineColor = gl.GetUniformLocation(_lineProg, "uColor");

        _lineVao = gl.GenVertexArray();
        _lineVbo = gl.GenBuffer();
        gl.BindVertexArray(_lineVao);
        gl.BindBuffer(BufferTargetARB.ArrayBuffer, _lineVbo);
        gl.EnableVertexAttribArray(0);
        // Overlay vertices are bare positions of 3 floats, bound once to attribute 0 of the
        // overlay VAO.
        gl.VertexAttribPointer(0, 3, VertexAttribPointerType.Float, false, sizeof(float) * 3, (void*)0);
        gl.BindVertexArray(0);

        _lineReady = true;
    }

    /// <summary>
    /// Секущая линия + стрелки + грипы.
    /// </summary>
    public unsafe void SetSectionLine(System.Numerics.Vector3 p1, System.Numerics.Vector3 p2, System.Numerics.Vector3 arrowTip, bool showGrips = true)
    {
        // Fills the overlay with one section line extended past both ends, a cyan arrow from the
        // line's midpoint to arrowTip, and optionally three grip points at p1, p2 and the
        // midpoint.
        if (_gl is null) return;
        InitLineOverlay();
        GL gl = _gl!;

        System.Numerics.Vector3 dir = System.Numerics.Vector3.Normalize(p2 - p1);
        // The line is extended by 30% of its length at each end. Example: p1 = (0,0,0) and p2 =
        // (10,0,0) give a red segment from (-3,0,0) to (13,0,0).
        float ext = System.Numerics.Vector3.Distance(p1, p2) * 0.30f;

        System.Numerics.Vector3 left  = p1 - dir * ext;
        System.Numerics.Vector3 right = p2 + dir * ext;

        // ── Направление от середины линии к наконечнику стрелки ─
        System.Numerics.Vector3 mid2d = (p1 + p2) * 0.5f;
        // The arrow shaft runs from the line's midpoint to arrowTip, and its length sets the size
        // of the arrowhead.
        System.Numerics.Vector3 secToArrow = arrowTip - mid2d;
        float secLen = secToArrow.Length();
        // A near-zero shaft length is replaced by 1 before the head length is derived from it.
        if (secLen < 0.001f) secLen = 1.0f;
        System.Numerics.Vector3 secDir = System.Numerics.Vector3.Normalize(secToArrow);

        // Основание наконечника: четверть расстояния от наконечника к середине
        float arrowLen = secLen * 0.25f;
        // The head base sits a quarter of the shaft length back from the tip. Each wing is offset
        // sideways by 40% of the head length.
        System.Numerics.Vector3 arrB = arrowTip - secDir * arrowLen;

        // Перпендикуляр для крыльев стрелки
        System.Numerics.Vector3 side = System.Numerics.Vector3.Cross(secDir, System.Numerics.Vector3.UnitZ);
        // Crossing with Z fails when the arrow points along Z, so X is used as the fallback axis
        // for the wing direction.
        if (side.LengthSquared() < 0.001f)
            side = System.Numerics.Vector3.Cross(secDir, System.Numerics.Vector3.UnitX);
        side = System.Numerics.Vector3.Normalize(side) * arrowLen * 0.4f;

        // Eight line vertices in pairs: the red extended line, then the cyan pairs midpoint-tip,
        // tip-wing1 and tip-wing2.
        var verts = new List<float>
        {
            left.X, left.Y, left.Z,     right.X, right.Y, right.Z,
            mid2d.X, mid2d.Y, mid2d.Z,
            arrowTip.X, arrowTip.Y, arrowTip.Z,
            arrowTip.X, arrowTip.Y, arrowTip.Z,
            arrB.X + side.X, arrB.Y + side.Y, arrB.Z + side.Z,
            arrowTip.X, arrowTip.Y, arrowTip.Z,
            arrB.X - side.X, arrB.Y - side.Y, arrB.Z - side.Z,
        };

        // Indices 0-1 are red, 2-7 are cyan, and grips, if any, start at index 8.
        _lineVertCount = 8;
        _redVertCount = 2;
        _gripStartIndex = 8;
        _gripCount = 0;

        // The grip order p1, p2, midpoint matches RenderOverlay, which colours the first two green
        // and the third yellow.
        if (showGrips)
        {
            verts.AddRange(new[] { p1.X, p1.Y, p1.Z, p2.X, p2.Y, p2.Z, mid2d.X, mid2d.Y, mid2d.Z });
            _gripCount = 3;
        }

        float[] flat = verts.ToArray();
        // DynamicDraw because the overlay buffer is refilled every time one of the Set* methods
        // runs.
        gl.BindBuffer(BufferTargetARB.ArrayBuffer, _lineVbo);
        fixed (float* p = flat)
            gl.BufferData(BufferTargetARB.ArrayBuffer, (nuint)(flat.Length * sizeof(float)),
                          p, BufferUsageARB.DynamicDraw);
        gl.BindBuffer(BufferTargetARB.ArrayBuffer, 0);
    }

    /// <summary>Только линия из двух точек (для предпросмотра при привязке).</summary>
    public unsafe void SetPreviewLine(System.Numerics.Vector3 from, System.Numerics.Vector3 to)
    {
        if (_gl is null) return;
        InitLineOverlay();
        GL gl = _gl!;
        // A single red segment with no arrows or grips. Because _redVertCount equals
        // _lineVertCount, RenderOverlay draws no cyan part.
        float[] flat = { from.X, from.Y, from.Z, to.X, to.Y, to.Z };
        _lineVertCount = 2;
        _redVertCount = 2;
        _gripStartIndex = 2;
        _gripCount = 0;
        gl.BindBuffer(BufferTargetARB.ArrayBuffer, _lineVbo);
        fixed (float* p = flat)
            gl.BufferData(BufferTargetARB.ArrayBuffer, (nuint)(flat.Length * sizeof(float)),
                          p, BufferUsageARB.DynamicDraw);
        gl.BindBuffer(BufferTargetARB.ArrayBuffer, 0);
    }

    /// <summary>Убрать секущую линию.</summary>
    public void ClearSectionLine()
    {
        // Only the counts are reset; RenderOverlay then returns early because fewer than 2 line
        // vertices remain, and the VBO keeps its contents.
        _lineVertCount = 0;
        _redVertCount = 0;
        _gripCount = 0;
    }

    /// <summary>
    /// Горизонтальное сечение: 2 линии + 2 стрелки + 3 грипа.
    /// </summary>
    public unsafe void SetHorizSectionOverlay(
        System.Numerics.Vector3 topP1, System.Numerics.Vector3 topP2,
        System.Numerics.Vector3 botP1, System.Numerics.Vector3 botP2,
        System.Numerics.Vector3 topArrowTip, System.Numerics.Vector3 botArrowTip,
        System.Numerics.Vector3 topGrip, System.Numerics.Vector3 botGrip, System.Numerics.Vector3 midGrip)
    {
        if (_gl is null) return;
        InitLineOverlay();
        GL gl = _gl!;

        // ── Верхняя стрелка ───────────────────────────
        System.Numerics.Vector3 topMid2d = (topP1 + topP2) * 0.5f;
        // The top arrowhead is 30% of the distance from the top line's midpoint to its tip, and
        // its wings lie parallel to the top line.
        System.Numerics.Vector3 topSecDir = System.Numerics.Vector3.Normalize(topArrowTip - topMid2d);
        float topLen = (topArrowTip - topMid2d).Length() * 0.30f;
        System.Numerics.Vector3 topArrB = topArrowTip - topSecDir * topLen;
        System.Numerics.Vector3 topSide = System.Numerics.Vector3.Normalize(topP2 - topP1) * topLen * 0.4f;

        // ── Нижняя стрелка ───────────────────────────
        System.Numerics.Vector3 botMid2d = (botP1 + botP2) * 0.5f;
        System.Numerics.Vector3 botSecDir = System.Numerics.Vector3.Normalize(botArrowTip - botMid2d);
        // The bottom arrow reuses the top arrow's head length and wing offset instead of deriving
        // its own.
        System.Numerics.Vector3 botArrB = botArrowTip - botSecDir * topLen;
        System.Numerics.Vector3 botSide = topSide;

        var verts = new List<float>
        {
            // Индексы 0-3: верхняя и нижняя секущие линии
            topP1.X, topP1.Y, topP1.Z,  topP2.X, topP2.Y, topP2.Z,
            botP1.X, botP1.Y, botP1.Z,  botP2.X, botP2.Y, botP2.Z,
            // Индексы 4-9: верхняя стрелка
            topMid2d.X, topMid2d.Y, topMid2d.Z,
            topArrowTip.X, topArrowTip.Y, topArrowTip.Z,
            topArrowTip.X, topArrowTip.Y, topArrowTip.Z,
            topArrB.X + topSide.X, topArrB.Y + topSide.Y, topArrB.Z + topSide.Z,
            topArrowTip.X, topArrowTip.Y, topArrowTip.Z,
            topArrB.X - topSide.X, topArrB.Y - topSide.Y, topArrB.Z - topSide.Z,
            // Индексы 10-15: нижняя стрелка
            botMid2d.X, botMid2d.Y, botMid2d.Z,
            botArrowTip.X, botArrowTip.Y, botArrowTip.Z,
            botArrowTip.X, botArrowTip.Y, botArrowTip.Z,
            botArrB.X + botSide.X, botArrB.Y + botSide.Y, botArrB.Z + botSide.Z,
            botArrowTip.X, botArrowTip.Y, botArrowTip.Z,
            botArrB.X - botSide.X, botArrB.Y - botSide.Y, botArrB.Z - botSide.Z,
        };

        // Red covers the two section lines (indices 0-3), cyan the two arrows (4-15), and grips
        // take indices 16-18.
        _lineVertCount = 16;
        _redVertCount = 4;
        _gripStartIndex = 16;
        _gripCount = 3;

        // Grips are given explicitly here, with the third (midGrip) drawn yellow and the others
        // green.
        verts.AddRange(new[] { topGrip.X, topGrip.Y, topGrip.Z,
            botGrip.X, botGrip.Y, botGrip.Z, midGrip.X, midGrip.Y, midGrip.Z });

        float[] flat = verts.ToArray();
        gl.BindBuffer(BufferTargetARB.ArrayBuffer, _lineVbo);
        fixed (float* p = flat)
            gl.BufferData(BufferTargetARB.ArrayBuffer, (nuint)(flat.Length * sizeof(float)),
                          p, BufferUsageARB.DynamicDraw);
        gl.BindBuffer(BufferTargetARB.ArrayBuffer, 0);
    }

    // ── Рендер оверлея ────────────────────────────────────────────

    public unsafe void RenderOverlay(OrbitCamera camera, int viewWidth, int viewHeight)
    {
        // Draws the overlay on top of the current frame. It needs a context, a built overlay and
        // at least one line segment.
        if (_gl is null || !_lineReady || _lineVertCount < 2)
            return;

        GL gl = _gl;
        gl.UseProgram(_lineProg);

        // Writes the aspect ratio into the camera before reading its matrix, so the caller's
        // camera is changed as a side effect.
        camera.AspectRatio = viewWidth / (float)Math.Max(1, viewHeight);
        System.Numerics.Matrix4x4 vp = camera.ViewProjection;
        // The view-projection alone is used as MVP, so overlay points are in the same coordinate
        // space as the uploaded mesh vertices.
        gl.UniformMatrix4(_locLineMVP, 1, false, (float*)&vp);

        // Depth testing is off so the overlay is never hidden by the mesh; it is turned back on at
        // the end.
        gl.Disable(EnableCap.DepthTest);

        // Секущие линии: красные
        gl.LineWidth(2.5f);
        gl.BindVertexArray(_lineVao);

        // The red group starts at index 0 and the cyan group follows it directly in the same VBO.
        if (_redVertCount > 0)
        {
            gl.Uniform3(_locLineColor, 1.0f, 0.15f, 0.15f);
            gl.DrawArrays(PrimitiveType.Lines, 0, (uint)_redVertCount);
        }

        // Стрелки + вспомогательная линия: циан
        int cyanCount = _lineVertCount - _redVertCount;
        // For SetSectionLine this draws 6 vertices (3 segments), and for SetHorizSectionOverlay it
        // draws 12.
        if (cyanCount > 0)
        {
            gl.Uniform3(_locLineColor, 0.0f, 0.9f, 0.9f);
            gl.DrawArrays(PrimitiveType.Lines, _redVertCount, (uint)cyanCount);
        }

        // Грипы: цветные точки
        if (_gripCount > 0)
        {
            // Required for gl_PointSize in the overlay vertex shader to set the grip size.
            gl.Enable(EnableCap.ProgramPointSize);
            for (int i = 0; i < _gripCount; i++)
            {
                // mid — жёлтый, p1/p2 — зелёный
                if (i < 2)
                    gl.Uniform3(_locLineColor, 0.2f, 1.0f, 0.2f);
                else
                    gl.Uniform3(_locLineColor, 1.0f, 1.0f, 0.2f);
                // One draw call per grip, because each grip's colour is set through the uniform
                // before its call.
                gl.DrawArrays(PrimitiveType.Points, _gripStartIndex + i, 1);
            }
            gl.Disable(EnableCap.ProgramPointSize);
        }

        gl.BindVertexArray(0);
        gl.UseProgram(0);
        // Restores depth testing, which Render also enables at the start of each frame.
        gl.Enable(EnableCap.DepthTest);
    }

    // ── Рендер в экран (для WinFormsHost) ─────────────────────────

    public unsafe void Render(OrbitCamera camera, int viewWidth, int viewHeight, bool transparentBackground = false)
    {
        // Draws nothing without a context or an uploaded mesh, and does not clear the target in
        // that case.
        if (_gl is null || _vao == 0)
            return;

        GL gl = _gl;
        // The viewport follows the given size, which RenderToPixels relies on to fill its
        // offscreen buffers.
        gl.Viewport(0, 0, (uint)viewWidth, (uint)viewHeight);
        if (transparentBackground)
            gl.ClearColor(0.0f, 0.0f, 0.0f, 0.0f);
        else
            gl.ClearColor(0.12f, 0.12f, 0.14f, 1.0f);
        // Colour and depth are cleared every frame. A transparent background leaves alpha 0 for
        // pixels the mesh does not cover.
        gl.Clear((uint)(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit));
        gl.Enable(EnableCap.DepthTest);
        // Back faces are culled unless DoubleSided is set, in which case the fragment shader's
        // normal flip lights both sides.
        if (DoubleSided)
        {
            gl.Disable(EnableCap.CullFace);
        }
        else
        {
            gl.Enable(EnableCap.CullFace);
            gl.CullFace(TriangleFace.Back);
        }

        // The clip plane data is uploaded below on each frame, so changes from SetClipPlanes and
        // ClearClipPlanes appear on the next Render.
        gl.UseProgram(_program);

        camera.AspectRatio = viewWidth / (float)Math.Max(1, viewHeight);
        Matrix4x4 vp = camera.ViewProjection;
        gl.UniformMatrix4(_locMVP, 1, false, (float*)&vp);
        Matrix4x4 mv = camera.ViewMatrix;
        gl.UniformMatrix4(_locModelView, 1, false, (float*)&mv);
        // The sampler reads texture unit 0, which is the unit each textured range binds below.
        gl.Uniform1(_locTex, 0);
        gl.Uniform1(_locHasVertexColor, _hasVertexColors ? 1 : 0);
        // Only the first _clipPlaneCount elements are written; the shader loop reads no further.
        gl.Uniform1(_locClipCount, _clipPlaneCount);
        for (int i = 0; i < _clipPlaneCount && i < 6; i++)
        {
            float[] cp = _clipPlaneData[i];
            gl.Uniform4(_locClipPlanes[i], cp[0], cp[1], cp[2], cp[3]);
        }

        // One draw per material range, with the uHasTexture flag switching between the texture
        // path and the vertex-colour or grey path.
        gl.BindVertexArray(_vao);
        for (int mi = 0; mi < _materialRanges.Length; mi++)
        {
            MaterialRange mr = _materialRanges[mi];
            // A range with TextureId 0 is drawn without a texture.
            if (mr.TextureId != 0)
            {
                gl.ActiveTexture(TextureUnit.Texture0);
                gl.BindTexture(TextureTarget.Texture2D, mr.TextureId);
                gl.Uniform1(_locHasTex, 1);
            }
            else
            {
                gl.Uniform1(_locHasTex, 0);
            }
            // The byte offset into the bound index buffer is IndexOffset * 4. Example: IndexOffset
            // 15 starts at byte 60.
            gl.DrawElements(PrimitiveType.Triangles, (uint)mr.IndexCount,
                DrawElementsType.UnsignedInt, (void*)(mr.IndexOffset * sizeof(uint)));
        }

        gl.BindVertexArray(0);
        gl.UseProgram(0);
    }

    /// <summary>Чтение глубины в пикселе (Y сверху, OpenGL Y — снизу). Возвращает 1.0 (far), если нет контекста.</summary>
    public unsafe float ReadDepthAt(int x, int y, int viewHeight)
    {
        // Reads the depth buffer value at one pixel of the currently bound framebuffer. The result
        // is in the 0 to 1 range, where 1 means the far plane or nothing drawn.
        if (_gl is null) return 1f;
        GL gl = _gl;
        float depth = 1f;
        // Converts a top-origin window row to GL's bottom-origin row. Example: viewHeight 600 and
        // y = 0 give glY = 599.
        int glY = viewHeight - 1 - y;
        gl.ReadPixels(x, glY, 1, 1, PixelFormat.DepthComponent, PixelType.Float, &depth);
        return depth;
    }

    // ── Offscreen FBO рендер ──────────────────────────────────────

    public unsafe byte[]? RenderToPixels(OrbitCamera camera, int width, int height, bool transparentBackground = false)
    {
        // Returns null without a context or mesh; otherwise returns width * height * 4 RGBA bytes.
        if (_gl is null || _vao == 0)
            return null;

        GL gl = _gl;
        // A fresh framebuffer and renderbuffers are created and deleted on each call, so the
        // window's default framebuffer is not touched.
        uint fbo = gl.GenFramebuffer();
        gl.BindFramebuffer(FramebufferTarget.Framebuffer, fbo);

        uint rboColor = gl.GenRenderbuffer();
        gl.BindRenderbuffer(RenderbufferTarget.Renderbuffer, rboColor);
        // The colour buffer uses 8 bits per channel, which matches the RGBA byte readback below.
        gl.RenderbufferStorage(RenderbufferTarget.Renderbuffer, InternalFormat.Rgba8, (uint)width, (uint)height);
        gl.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0,
            RenderbufferTarget.Renderbuffer, rboColor);

        uint rboDepth = gl.GenRenderbuffer();
        gl.BindRenderbuffer(RenderbufferTarget.Renderbuffer, rboDepth);
        // Render enables depth testing, so the framebuffer needs its own depth attachment.
        gl.RenderbufferStorage(RenderbufferTarget.Renderbuffer, InternalFormat.Depth24Stencil8, (uint)width, (uint)height);
        gl.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.DepthStencilAttachment,
            RenderbufferTarget.Renderbuffer, rboDepth);

        // Render leaves the viewport set to width x height, so it covers the whole offscreen
        // buffer.
        Render(camera, width, height, transparentBackground);

        var pixels = new byte[width * height * 4];
        // glReadPixels returns rows from the bottom of the image up, so row 0 of the array is the
        // bottom row.
        fixed (byte* p = pixels)
            gl.ReadPixels(0, 0, (uint)width, (uint)height, PixelFormat.Rgba, PixelType.UnsignedByte, p);

        // Rebinding framebuffer 0 before deleting the attachments returns later drawing to the
        // default framebuffer.
        gl.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
        gl.DeleteRenderbuffer(rboColor);
        gl.DeleteRenderbuffer(rboDepth);
        gl.DeleteFramebuffer(fbo);

        return pixels;
    }

    /// <summary>
    /// Deletes every GL object owned by the current mesh and zeroes its handles, so Render sees no
    /// mesh and a later upload starts from empty state.
    /// </summary>
    private void CleanupMesh()
    {
        if (_gl is null)
            return;

        GL gl = _gl;
        if (_vao != 0)
        {
            gl.DeleteVertexArray(_vao);
            _vao = 0;
        }

        if (_vbo != 0)
        {
            gl.DeleteBuffer(_vbo);
            _vbo = 0;
        }

        if (_ebo != 0)
        {
            gl.DeleteBuffer(_ebo);
            _ebo = 0;
        }

        if (_cbo != 0)
        {
            gl.DeleteBuffer(_cbo);
            _cbo = 0;
        }

        // The vertex-colour flag is reset together with its buffer so that Render does not set
        // uHasVertexColor for a mesh without colours.
        _hasVertexColors = false;

        // Deletes the textures that UploadMesh recorded; ranges without a texture were never added
        // to the list.
        foreach (uint tex in _textureIds)
            gl.DeleteTexture(tex);
        _textureIds.Clear();

        _materialRanges = Array.Empty<MaterialRange>();
        _totalIndices = 0;
    }

    /// <summary>
    /// Releases the mesh, both programs and the overlay objects, then the GL binding. Repeated
    /// calls return at once.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
            return;

        // The flag is set first, so a second Dispose returns before any GL call.
        _disposed = true;
        CleanupMesh();
        if (_gl is not null)
        {
            if (_program != 0)
                _gl.DeleteProgram(_program);
            if (_lineProg != 0)
                _gl.DeleteProgram(_lineProg);
            if (_lineVao != 0)
                _gl.DeleteVertexArray(_lineVao);
            if (_lineVbo != 0)
                _gl.DeleteBuffer(_lineVbo);

            _program = 0;
            _lineProg = 0;
        }

        // Disposed last, after every GL delete call that needs it.
        _gl?.Dispose();
    }

    /// <summary>Материал + его диапазон индексов.</summary>
    private struct MaterialRange
    {
        /// <summary>
        /// An offset in indices, not bytes; Render multiplies it by 4 for DrawElements.
        /// </summary>
        public int IndexOffset;   // offset (в индексах, не байтах)
        public int IndexCount;    // количество индексов
        public uint TextureId;    // GL текстура (0 = gray)
    }

    /// <summary>
    /// Pack = 1 keeps the layout at exactly 8 floats (32 bytes), which the stride and attribute
    /// offsets in UploadMesh assume.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct GpuVertex
    {
        /// <summary>
        /// Position at byte offset 0, normal at 12, and UV at 24.
        /// </summary>
        public float PX, PY, PZ;
        public float NX, NY, NZ;
        public float U, V;
    }
}
