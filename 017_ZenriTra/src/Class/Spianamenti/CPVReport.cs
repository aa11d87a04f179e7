/*
 * Bundles the inputs of one volume report: the Logo and VolumeImage strings, a description, and
 * the two model names with their areas. It also holds an AnpVolumeRow total, a details file name,
 * the CompletePrinting and DislivelloMinimo options and a CutAndFillContext.
 */
using Autodesk.AutoCAD.Internal.Reactors;
using System.Runtime.ConstrainedExecution;

namespace ZenriTra.Class.Spianamenti
{
    public class CPVReport
    {
        public string Logo { get; set; }
        public string VolumeImage { get; set; }
        public string Description { get; set; }
        public string ModelloTerreno { get; set; }
        public string ModelloProgetto { get; set; }
        public double AreaTerreno { get; set; }
        public double AreaProgetto { get; set; }
        public AnpVolumeRow Volume { get; set; }
        public string DetailsFileName { get; set; }
        public bool CompletePrinting { get; set; }
        public double DislivelloMinimo { get; set; }

        public CutAndFillContext Context { get; set; }
    }
}
