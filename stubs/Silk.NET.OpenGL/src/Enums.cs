// Stand-in for the Silk.NET.OpenGL enums that 009_IxriVo uses (values are the OpenGL constants).
using System;

namespace Silk.NET.OpenGL
{
    public enum ShaderType { FragmentShader = 0x8B30, VertexShader = 0x8B31 }
    public enum ShaderParameterName { CompileStatus = 0x8B81 }
    public enum ProgramPropertyARB { LinkStatus = 0x8B82 }
    public enum BufferTargetARB { ArrayBuffer = 0x8892, ElementArrayBuffer = 0x8893 }
    public enum BufferUsageARB { StaticDraw = 0x88E4, DynamicDraw = 0x88E8 }
    public enum VertexAttribPointerType { UnsignedByte = 0x1401, Float = 0x1406 }
    public enum DrawElementsType { UnsignedInt = 0x1405 }
    public enum PrimitiveType { Points = 0x0000, Lines = 0x0001, Triangles = 0x0004 }
    public enum EnableCap { CullFace = 0x0B44, DepthTest = 0x0B71, ProgramPointSize = 0x8642 }
    public enum TriangleFace { Front = 0x0404, Back = 0x0405 }
    [Flags] public enum ClearBufferMask { DepthBufferBit = 0x0100, ColorBufferBit = 0x4000 }
    public enum TextureTarget { Texture2D = 0x0DE1 }
    public enum TextureUnit { Texture0 = 0x84C0 }
    public enum TextureParameterName { TextureMagFilter = 0x2800, TextureMinFilter = 0x2801, TextureWrapS = 0x2802, TextureWrapT = 0x2803 }
    public enum GLEnum { Linear = 0x2601, LinearMipmapLinear = 0x2703, Repeat = 0x2901 }
    public enum InternalFormat { Rgba8 = 0x8058, Depth24Stencil8 = 0x88F0 }
    public enum PixelFormat { DepthComponent = 0x1902, Rgba = 0x1908 }
    public enum PixelType { UnsignedByte = 0x1401, Float = 0x1406 }
    public enum FramebufferTarget { Framebuffer = 0x8D40 }
    public enum RenderbufferTarget { Renderbuffer = 0x8D41 }
    public enum FramebufferAttachment { ColorAttachment0 = 0x8CE0, DepthStencilAttachment = 0x821A }
}
