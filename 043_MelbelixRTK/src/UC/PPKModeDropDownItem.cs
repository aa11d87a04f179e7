/*
 * A drop-down menu entry that carries one post-processing mode, plus a static lookup that turns
 * each mode into the lowercase mode string named by the method.
 */
using ReaLTaiizor;
using ReaLTaiizor.Child.Crown;
using ReaLTaiizor.Helper;
using ReaLTaiizor.Manager;
using ReaLTaiizor.Util;
using System;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;

namespace Melbelix.RTK.UC
{
    public class PPKModeDropDownItem : CrownDropDownItem
    {
        public enum PPKMode
        {
            Kinematic,
            Static,
            Single,
            PPPStatic,
            PPPKinematic,
            Convert,
            SlamBase
        };
        public PPKMode Mode;
        public static string PPKModeToRtkLib(PPKMode eMode)
        {
            switch (eMode)
            {
                case PPKMode.Kinematic: return "kinematic";
                case PPKMode.Static: return "static";
                case PPKMode.Single: return "single";
                case PPKMode.PPPStatic: return "ppp-static";
                case PPKMode.PPPKinematic: return "ppp-kinematic";
                // Convert has no string of its own and reuses "single", so after mapping it cannot
                // be told apart from Single.
                case PPKMode.Convert: return "single";
                // SlamBase, and any integer cast to PPKMode outside the listed values, land here
                // and yield an empty string.
                default: return "";
            }
        }
    }
}
