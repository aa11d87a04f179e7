/*
 * Holds a project's entities, coordinates and settings, and keeps three extra values (entity
 * states, address data and one string) packed inside the XData string instead of as JSON members.
 * Each of the three JsonIgnore properties reads its value out of XData on first access and caches
 * it in a private field. Each setter fills the cache and writes the value back into XData through
 * UpdateXData, so serializing the project carries these values only through XData. ExistPoly scans
 * Entities for a polyline matching a given layer, area and barycentre.
 */
using VelriLix;
using MapMobData.Net.Entities;
using MapMobData.Net.Models;
using Newtonsoft.Json;

namespace MapMobData.Net
{
    public class MapMobProject
    {
        public long Oid { get; set; }

        [JsonIgnore]
        public List<EntityStateModel> EntityStates
        {
            get
            {
                // The cache is filled from XData only while it is null, so assigning XData
                // directly after a first read does not refresh the value returned here.
                if (mEntityStates == null)
                {
                    VelriLix.XData.Get(XData, "ENTITY_STATES_DATA", out mEntityStates);
                }

                return mEntityStates;
            }
            set
            {
                // The field is assigned first because UpdateXData is handed this same field by ref
                // and writes whatever it holds.
                mEntityStates = value;
                this.UpdateXData(ref mEntityStates, "ENTITY_STATES_DATA");                
            }
        }

        [JsonIgnore]
        public AddressDataModel AddressData
        {
            get
            {
                if (mAddressData == null)
                {
                    VelriLix.XData.Get(XData, "ADDRESS_DATA", out mAddressData);
                }

                return mAddressData;
            }
            set
            {
                mAddressData = value;
                this.UpdateXData(ref mAddressData, "ADDRESS_DATA");
            }
        }

        [JsonIgnore]
        public string Matterport
        {
            get
            {
                if (mMatterport == null)
                {
                    VelriLix.XData.Get(XData, XDATA_MATTERPORT_KEY, out mMatterport);                    
                }

                return mMatterport;
            }
            set
            {
                mMatterport = value;
                this.UpdateXData(ref mMatterport, XDATA_MATTERPORT_KEY);
            }
        }

        public List<ReferenceStationModel> ReferenceStations { get; set; }        
        public double PointProphAntenna { get; set; }
        public string CurLayer { get; set; } = "";
        public List<Entity> Entities { get; set; } = new List<Entity>();
        public DateTime? UpdateDate { get; set; }
        public DateTime? EntryData { get; set; }
        public string Name { get; set; } = "";
        public string PointPropCode { get; set; } = "";

        public string PointPropName { get; set; } = "";
        public string PointPrefix { get; set; } = "";
        public string LastLatitude { get; set; } = "";
        public string LastLongitude { get; set; } = "";
        public string Latitude { get; set; } = "";
        public string Longitude { get; set; } = "";
        public int Epsg { get; set; }
        /// <summary>
        /// Carries the packed values read and written by EntityStates, AddressData and the
        /// XDATA_MATTERPORT_KEY property; it starts empty rather than null.
        /// </summary>
        public string XData { get; set; } = "";
        public string Identifier { get; set; } = "";
        public bool IsArchived { get; set; }
        public List<DbBase> Addons { get; set; } = new List<DbBase>();
        public double Zoom { get; set; }

        public const string XDATA_MATTERPORT_KEY = "MATTERPORT";

        private AddressDataModel mAddressData;
        private List<EntityStateModel> mEntityStates;
        private string mMatterport;


        /// <summary>
        /// Only CurLayer and PointProphAntenna differ from the initializers; the three point-prop
        /// strings are already empty.
        /// </summary>
        public MapMobProject()
        {
            CurLayer = "0";
            PointProphAntenna = 2.0;
            PointPropName = "";
            PointPropCode = "";
            PointPrefix = "";
        }

        /// <summary>
        /// Returns true when some Polyline on layer csLayer (exact, case-sensitive match) has an
        /// area within 0.01 of dAreaPoly, when it has an area, and barycentre X and Y each within
        /// 0.01 of cCurBary. Area 10.005 against 10.0 passes, but a barycentre X of 3.015 against
        /// 3.0 fails; entities that are not polylines are ignored.
        /// </summary>
        public bool ExistPoly(string csLayer, Point cCurBary, double dAreaPoly)
        {
            foreach (Entity cEnt in Entities)
            {
                if (cEnt is Polyline)
                {
                    Polyline cPl = cEnt as Polyline;
                    if (cPl.LayerName != csLayer) continue;
                    // A polyline with no stored area is compared by barycentre alone.
                    if (cPl.Area.HasValue)
                    {
                        if (Math.Abs(cPl.Area.Value - dAreaPoly) >= 0.01) continue;
                    }

                    Point bary = cPl.Bary;

                    if (Math.Abs(cPl.Bary.X - cCurBary.X) >= 0.01) continue;
                    if (Math.Abs(cPl.Bary.Y - cCurBary.Y) >= 0.01) continue;
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// Stores data in XData under key and reassigns XData, because VelriLix.XData.Add edits a
        /// local copy by ref.
        /// </summary>
        public void UpdateXData<T>(ref T data, string key)
        {
            string xdata = this.XData;
            // A null string fails this test and goes to the object overload instead; the two
            // overloads take key and value in different orders.
            if(data is string)
            {
                string str = data as string;                                
                VelriLix.XData.Add(ref xdata, key, str);
            }
            else VelriLix.XData.Add(ref xdata, data, key);
            this.XData = xdata;
        }
    }
}
