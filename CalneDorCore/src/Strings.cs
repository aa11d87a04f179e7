namespace CalneDor.Core
{
    /// <summary>
    /// Entries of the product's string table that the code reads by number. The table's texts are
    /// stored hidden and are not recovered here: each entry yields its own number as its text.
    /// </summary>
    public static class Strings
    {
        public static string _23738
        {
            get { return "#23738"; }
        }

        public static string _24006
        {
            get { return "#24006"; }
        }
    }
}
