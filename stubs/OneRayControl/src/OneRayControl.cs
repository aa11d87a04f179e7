// Stand-in for OneRayControl.OneRayControl, OneRayWrap and RenderMode (OneRay SDK): the 3D view and
// its engine. There is no renderer: the engine keeps the scene's files, the render mode and the view
// size, and the control paints its background.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using OneGeomLib;

namespace OneRayControl
{
    public enum RenderMode
    {
        FastLoBounce,
        FastHiBounce,
        Quality
    }

    public class OneRayWrap
    {
        private static readonly string[] Formats = { ".red", ".one", ".stl", ".obj" };

        public List<string> SceneFiles { get; } = new List<string>();
        public RenderMode RenderMode { get; private set; }
        public Size ViewSize { get; private set; }
        public int RegenCount { get; private set; }

        public void SetRenderMode(RenderMode eMode)
        {
            RenderMode = eMode;
        }

        /// <summary>Adds a scene file of a format the engine reads (.red, .one, .stl, .obj).</summary>
        public OneStatus LoadFile(string csPath)
        {
            if (!File.Exists(csPath) || !Formats.Contains(Path.GetExtension(csPath).ToLowerInvariant()))
                return OneStatus.Error;
            SceneFiles.Add(csPath);
            return OneStatus.Success;
        }

        public void ClearScene()
        {
            SceneFiles.Clear();
        }

        public void Regen()
        {
            RegenCount++;
        }

        public void Resize(int nWidth, int nHeight)
        {
            ViewSize = new Size(nWidth, nHeight);
        }

        public void ResizeGradientBackground()
        {
        }
    }

    public class OneRayControl : System.Windows.Forms.Control
    {
        /// <summary>The version of the OneRay API this stand-in follows.</summary>
        private const int Version = 100117;

        public OneRayWrap OneRayWrap { get; private set; }

        public void Create(int nWidth, int nHeight, int nBackColor)
        {
            OneRayWrap = new OneRayWrap();
            OneRayWrap.Resize(nWidth, nHeight);
            Size = new Size(nWidth, nHeight);
            BackColor = Color.FromArgb(nBackColor & 0xFF, (nBackColor >> 8) & 0xFF, (nBackColor >> 16) & 0xFF);
        }

        public int GetVer()
        {
            return Version;
        }
    }
}
