/*
 * Point entity with X, Y and Z coordinates, move and delete flags and a point type. Trilateration
 * points are read lazily from XData and are never returned as null.
 */
using MapMobData.Net.Models;
using static MapMobData.Net.Utility.MobStatus;

using Newtonsoft.Json;

namespace MapMobData.Net.Entities
{
    public class Point : Entity
    {
        public Point()
        {
            EntityName = "point";
            Attachments = new List<AttachmentModel>();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one leaves Attachments null.
        /// </summary>
        public Point(double x, double y, double z)
        {
            EntityName = "point";
            X = x;
            Y = y;
            Z = z;
        }

        public enum ePointType
        {
            SINGLE,
            TRILATERATION,
        }

        // Serializable data
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public bool CanMove { get; set; } = false;
        public bool CanDelete { get; set; }
        public ePointType PointType { get; set; } = ePointType.SINGLE;


        // Mem data
        [JsonIgnore]
        public List<TrilaterationPointModel> TrilaterationPoints 
        { 
            get
            {
                if (mTrilaterationPoints == null)
                {
                    VelriLix.XData.Get(XData, TRILATERATION_POINTS_XDATA_KEY, out mTrilaterationPoints);
                }
                // When XData holds no list, an empty one is cached so callers can add items
                // without a null check; nothing in this class writes the list back to XData.
                if (mTrilaterationPoints == null)
                    mTrilaterationPoints = new List<TrilaterationPointModel>();
                return mTrilaterationPoints;
            }
        }

        public const string TRILATERATION_PARAMS_XDATA_KEY = "TRILATERATION_PARAMS";
        public const string TRILATERATION_POINTS_XDATA_KEY = "TRILATERATION_POINTS";
        private List<TrilaterationPointModel> mTrilaterationPoints = null;
    }
}
