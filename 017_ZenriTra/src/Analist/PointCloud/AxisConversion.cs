/*
 * Three axis conversion choices; None is zero and therefore the default value.
 */
namespace Analist.PointCloud {
    public enum AxisConversion { None, ZUpToYUp, YUpToZUp }
}
