namespace CalneDor.Base
{
    /// <summary>
    /// Kinds of picture provider item, as written in the item's XML "type" attribute.
    /// </summary>
    public enum PictureProviderItemType
    {
        /// <summary>
        /// A picture read from a file.
        /// </summary>
        File,

        /// <summary>
        /// A picture held in memory.
        /// </summary>
        Memory,

        /// <summary>
        /// A picture cached from another item.
        /// </summary>
        Caching
    }
}
