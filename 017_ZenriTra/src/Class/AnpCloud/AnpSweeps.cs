/*
 * Data classes for sweep positions. Each AnpSweepPoint has a location, index, name, GUID and a
 * list of Skybox entries. Each Skybox holds a name, a GUID, a path and the GUID of its associated
 * 3D data.
 */
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace ZenriTra.Class.AnpCloud
{
    public class AnpSweepPoint
    {
        public AnpSweepPoint() { }

        public AnpSweepPoint(string csIndex,string csName, Point3d cPoint, string csGuid)
        {
            Index = csIndex;
            Name = csName;            
            Point = cPoint;
            GUID = csGuid;
            // Only this constructor creates the Skyboxes list; after the parameterless one it
            // stays null until assigned.
            Skyboxes = new List<Skybox>();
        }
        public Point3d Point { get; set; }
        public string  Index { get; set; }
        public string Name { get;set; }
        public string GUID { get; set; }
        public List<Skybox> Skyboxes { get; set; }
    }

    public class Skybox
    {
        public Skybox() { }

        public Skybox(string csName, string csGuid, string csAssociatedData3DGuid, string csPath)
        {
            Name = csName;
            GUID = csGuid;
            AssociatedData3DGuid = csAssociatedData3DGuid;
            Path = csPath;
        }
        public string Path { get; set; }
        public string AssociatedData3DGuid { get; set; }
        public string Name { get; set; }
        public string GUID { get; set; }
    }
}
