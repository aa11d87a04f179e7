/*
 * Two provider values with fixed numbers: LOCAL 0, CLOUD 1.
 */
namespace MapMobData.Net.Models
{
    public enum Provider
    {
        LOCAL = 0,
        CLOUD = 1
    }
}
