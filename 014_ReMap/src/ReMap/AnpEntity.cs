/*
 * Holds one drawing entity's geometry and display data as read-write properties over private
 * fields. Every list and string starts empty, so a new instance can be filled without null checks,
 * though each setter accepts any value, null included. Nothing keeps the point, normal, UV and
 * index lists in step.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    public class AnpEntity
    {
        /// <summary>
        /// Starts as the default ObjectId until set.
        /// </summary>
        public ObjectId ObjectId
        {
            get { return m_cObjectId; }
            set { m_cObjectId = value; }
        }
        private ObjectId m_cObjectId;

        public AnpEntityType EntityType
        {
            get { return m_cEntityType; }
            set { m_cEntityType = value; }
        }

        public List<Point3d> Points
        {
            get { return m_cPoints; }
            set { m_cPoints = value; }
        }

        public List<Vector3d> Normals
        {
            get { return m_cNormals; }
            set { m_cNormals = value; }
        }

        public List<Vector2d> UVs
        {
            get { return m_cUVs; }
            set { m_cUVs = value; }
        }

        public List<int> VertexIndex
        {
            get { return m_cVertexIndex; }
            set { m_cVertexIndex = value; }
        }

        public String Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }

        public SgPoint3d Location
        {
            get { return m_cLocation; }
            set { m_cLocation = value; }
        }

        public int ColorIndex
        {
            get { return m_nColorIndex; }
            set { m_nColorIndex = value; }
        }

        public string TexturePath
        {
            get { return m_csTexturePath; }
            set { m_csTexturePath = value; }
        }

        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value.
        /// </summary>
        private AnpEntityType m_cEntityType;

        private List<Point3d> m_cPoints = new List<Point3d>();

        private List<Vector3d> m_cNormals = new List<Vector3d>();

        private List<Vector2d> m_cUVs = new List<Vector2d>();

        private List<int> m_cVertexIndex = new List<int>();

        private String m_csName = "";

        private SgPoint3d m_cLocation = new SgPoint3d();

        /// <summary>
        /// Defaults to 0 until set.
        /// </summary>
        private int m_nColorIndex = 0;

        private string m_csTexturePath = "";
    }
}
