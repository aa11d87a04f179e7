/*
 * Top-level wrapper holding one project, null until assigned.
 */
namespace MapMobData.Net.VA
{
    public class MapMobRootVA
    {
        public MapMobProject project { get; set; }
    }
}
