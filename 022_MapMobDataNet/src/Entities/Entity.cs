/*
 * Base map entity with display fields, layer and project links, child entities and attachments.
 * Several extra values (GNSS position, address, hyperlink, designations, classes, size, area) are
 * not serialized as JSON properties of their own; each sits under its own key in the inherited
 * XData string and is cached in a private field. A getter reads XData only while its cache is
 * null, and a setter updates the cache and writes the entry back through UpdateXData. Before
 * serialization the GNSS entry is written again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using VelriLix;

using MapMobData.Net.Managers;
using MapMobData.Net.Models;
using static MapMobData.Net.Utility.MobStatus;
using MapMobData.Net.VA;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MapMobData.Net.Entities
{
    public class Entity : DbBase
    {
        public const string GNSS_DATA_XDATA_KEY = "GNSS_DATA";
        public const string ADDRESS_DATA_XDATA_KEY = "ADDRESS_DATA";
        public const string ENTITY_STATES_XDATA_KEY = "ENTITY_STATES_DATA";
        public const string XDATA_HYPERLINK_KEY = "HYPERLINK";
        public const string XDATA_DESIGNATIONS_KEY = "DESIGNATIONS";
        public const string XDATA_CLASSES_KEY = "CLASSES";
        public const string XDATA_SIZE_KEY = "SIZE";
        public const string XDATA_AREA_KEY = "AREA";

        /// <summary>
        /// Caches for the XData-backed properties; null means not read yet or not present, so a
        /// getter looks again while its field stays null.
        /// </summary>
        private PositionDataModel mGnssData = null;
        private AddressDataModel mAddressData = null;
        private double? mArea = null;
        private string mSize = null;
        private List<string> mClasses = null;
        private List<string> mDesignations = null;
        private string mHyperlink = null;

        public string Name { get; set; } = "";
        public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public string Tag { get; set; } = "";
        public string FillColor { get; set; } = "";
        public string StrokeColor { get; set; } = "";
        public double StrokeWidth { get; set; } = 2;

        public long LayerOid { get; set; }
        public long ProjectOid { get; set; }
        public string LayerName { get; set; } = "";
        public string Mrkid { get; set; } = "";

        /// <summary>
        /// Written as the member name, not the number, e.g. RTK_FIXED rather than 9.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PositionDataModel.eGnssMode GnssMode { get; set; }

        public int SortOrder { get; set; }

        public List<AttachmentModel> Attachments { get; set; }

        public List<Entity> Entities { get; set; }

        public double ExtrusionHeight { get; set; }

        public int? EntityState { get; set; } = null;

        [JsonIgnore]
        public PositionDataModel GnssData
        {
            get
            {
                // A missing entry leaves the cache null, so the next get repeats the lookup.
                if (mGnssData == null)
                {
                    VelriLix.XData.Get(XData, GNSS_DATA_XDATA_KEY, out mGnssData);
                }
                return mGnssData;
            }
            set
            {
                mGnssData = value;
                this.UpdateXData(ref mGnssData, GNSS_DATA_XDATA_KEY);
            }
        }

        [JsonIgnore]
        public AddressDataModel AddressData
        {
            get
            {
                if (mAddressData == null)
                {
                    VelriLix.XData.Get(XData, ADDRESS_DATA_XDATA_KEY, out mAddressData);
                }
                return mAddressData;
            }
            set
            {
                mAddressData = value;
                this.UpdateXData(ref mAddressData, ADDRESS_DATA_XDATA_KEY);
            }
        }

        [JsonIgnore]
        public string Hyperlink
        {
            get
            {
                if (mHyperlink == null)
                {
                    VelriLix.XData.Get(XData, XDATA_HYPERLINK_KEY, out mHyperlink);
                }
                return mHyperlink;
            }
            set
            {
                mHyperlink = value;
                // A null string fails the `is string` test in UpdateXData, so clearing the
                // hyperlink goes through the generic Add overload, not the string one.
                this.UpdateXData(ref mHyperlink, XDATA_HYPERLINK_KEY);
            }
        }

        [JsonIgnore]
        public List<string> Designations
        {
            get
            {
                if (mDesignations == null)
                {
                    // Changing the returned list in place does not touch XData; only assigning a
                    // list through the setter rewrites the entry.
                    VelriLix.XData.Get(XData, XDATA_DESIGNATIONS_KEY, out mDesignations);
                }
                return mDesignations;
            }
            set
            {
                mDesignations = value;
                this.UpdateXData(ref mDesignations, XDATA_DESIGNATIONS_KEY);
            }
        }

        [JsonIgnore]
        public List<string> Classes
        {
            get
            {
                if (mClasses == null)
                {
                    VelriLix.XData.Get(XData, XDATA_CLASSES_KEY, out mClasses);
                }
                return mClasses;
            }
            set
            {
                mClasses = value;
                this.UpdateXData(ref mClasses, XDATA_CLASSES_KEY);
            }
        }

        [JsonIgnore]
        public string Size
        {
            get
            {
                if (mSize == null)
                {
                    VelriLix.XData.Get(XData, XDATA_SIZE_KEY, out mSize);
                }
                return mSize;
            }
            set
            {
                mSize = value;
                this.UpdateXData(ref mSize, XDATA_SIZE_KEY);
            }
        }

        [JsonIgnore]
        public double? Area
        {
            get
            {
                // The area is read as a string and parsed with invariant culture and
                // NumberStyles.Any, e.g. "1,234.5" gives 1234.5 whatever the device locale; a
                // missing or unparsable value leaves the cache null and the getter returns null.
                if (mArea == null)
                {
                    string cValue;
                    VelriLix.XData.Get(XData, XDATA_AREA_KEY, out cValue);
                    if (double.TryParse(cValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double nArea))
                    {
                        mArea = nArea;                        
                    }
                }
                return mArea;
            }
            set
            {
                mArea = value;
                // The nullable double takes the generic branch of UpdateXData, while the getter
                // reads the entry back as a string.
                this.UpdateXData(ref mArea, XDATA_AREA_KEY);
            }
        }

        /// <summary>
        /// Json.NET calls this before writing the object, so the GNSS entry in XData is rewritten
        /// from the GnssData getter; the other cached values are not rewritten here.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        public void OnSerializingMethod(System.Runtime.Serialization.StreamingContext context)
        {
            string cXDATA = XData;
            VelriLix.XData.Add(ref cXDATA, GnssData, GNSS_DATA_XDATA_KEY);
            XData = cXDATA;
        }

        /// <summary>
        /// Overwrites any existing Identifier with a fresh GUID in its default 36-character
        /// hyphenated form.
        /// </summary>
        public void SetRandomIdentifier()
        {
            Identifier = Guid.NewGuid().ToString();
        }
    }
}
