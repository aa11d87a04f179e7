// Stand-in for Silk.NET.OpenGL.GL: a plain renderer stand-in. No GPU is behind it: object names are
// handed out in sequence, shaders compile and programs link, uniforms are located by name, and every
// drawing or state call does nothing. Pixel reads leave the caller's buffer as it was.
using System;
using System.Collections.Generic;

namespace Silk.NET.OpenGL
{
    public unsafe class GL : IDisposable
    {
        private uint _nextName;
        private readonly Dictionary<string, int> _uniforms = new Dictionary<string, int>();

        private GL()
        {
        }

        /// <summary>The entry points are looked up through getProcAddress; the stand-in needs none.</summary>
        public static GL GetApi(Func<string, IntPtr> getProcAddress)
        {
            if (getProcAddress == null) throw new ArgumentNullException(nameof(getProcAddress));
            return new GL();
        }

        private uint NextName() => ++_nextName;

        public void Dispose() { }

        public uint CreateShader(ShaderType type) => NextName();
        public void ShaderSource(uint shader, string source) { }
        public void CompileShader(uint shader) { }
        public void GetShader(uint shader, ShaderParameterName pname, out int value) { value = 1; }
        public string GetShaderInfoLog(uint shader) => string.Empty;
        public void DeleteShader(uint shader) { }
        public uint CreateProgram() => NextName();
        public void AttachShader(uint program, uint shader) { }
        public void LinkProgram(uint program) { }
        public void GetProgram(uint program, ProgramPropertyARB pname, out int value) { value = 1; }
        public string GetProgramInfoLog(uint program) => string.Empty;
        public void UseProgram(uint program) { }
        public void DeleteProgram(uint program) { }

        public int GetUniformLocation(uint program, string name)
        {
            string key = program + "/" + name;
            if (!_uniforms.TryGetValue(key, out int loc))
                _uniforms[key] = loc = _uniforms.Count;
            return loc;
        }

        public void Uniform1(int location, int value) { }
        public void Uniform3(int location, float x, float y, float z) { }
        public void Uniform4(int location, float x, float y, float z, float w) { }
        public void UniformMatrix4(int location, uint count, bool transpose, float* value) { }

        public uint GenVertexArray() => NextName();
        public void BindVertexArray(uint array) { }
        public void DeleteVertexArray(uint array) { }
        public uint GenBuffer() => NextName();
        public void BindBuffer(BufferTargetARB target, uint buffer) { }
        public void BufferData(BufferTargetARB target, nuint size, void* data, BufferUsageARB usage) { }
        public void DeleteBuffer(uint buffer) { }
        public void VertexAttribPointer(uint index, int size, VertexAttribPointerType type, bool normalized, uint stride, void* pointer) { }
        public void EnableVertexAttribArray(uint index) { }

        public uint GenTexture() => NextName();
        public void BindTexture(TextureTarget target, uint texture) { }
        public void ActiveTexture(TextureUnit texture) { }
        public void TexImage2D(TextureTarget target, int level, InternalFormat internalFormat, uint width, uint height, int border, PixelFormat format, PixelType type, void* pixels) { }
        public void TexParameter(TextureTarget target, TextureParameterName pname, int param) { }
        public void GenerateMipmap(TextureTarget target) { }
        public void DeleteTexture(uint texture) { }

        public uint GenFramebuffer() => NextName();
        public void BindFramebuffer(FramebufferTarget target, uint framebuffer) { }
        public void DeleteFramebuffer(uint framebuffer) { }
        public uint GenRenderbuffer() => NextName();
        public void BindRenderbuffer(RenderbufferTarget target, uint renderbuffer) { }
        public void RenderbufferStorage(RenderbufferTarget target, InternalFormat format, uint width, uint height) { }
        public void FramebufferRenderbuffer(FramebufferTarget target, FramebufferAttachment attachment, RenderbufferTarget rbTarget, uint renderbuffer) { }
        public void DeleteRenderbuffer(uint renderbuffer) { }

        public void Viewport(int x, int y, uint width, uint height) { }
        public void ClearColor(float r, float g, float b, float a) { }
        public void Clear(uint mask) { }
        public void Enable(EnableCap cap) { }
        public void Disable(EnableCap cap) { }
        public void CullFace(TriangleFace mode) { }
        public void LineWidth(float width) { }
        public void DrawArrays(PrimitiveType mode, int first, uint count) { }
        public void DrawElements(PrimitiveType mode, uint count, DrawElementsType type, void* indices) { }
        public void ReadPixels(int x, int y, uint width, uint height, PixelFormat format, PixelType type, void* pixels) { }
    }
}
