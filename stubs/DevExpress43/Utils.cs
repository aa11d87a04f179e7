// Stand-in for DevExpress.Utils.DefaultBoolean.
namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}
