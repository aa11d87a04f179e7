/*
 * Holds shared string names for agro zones: layer "0" and three keys, each equal to its own field
 * name.
 */
namespace ZenriTra.Class.Agro
{
    public static class CallaTiaCommons
    {
        public static string AGS_ZONE_LAYER_NAME = "0";
        public static string AGS_ZONE_LABEL_HANDLE = "AGS_ZONE_LABEL_HANDLE";
        public static string AGS_ZONE_LABEL_VALUE = "AGS_ZONE_LABEL_VALUE";
        public static string AGS_ZONE_FUSE = "AGS_ZONE_FUSE";
    }
}
