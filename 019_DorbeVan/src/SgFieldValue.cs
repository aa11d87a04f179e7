namespace DorbeVan
{
    /// <summary>
    /// A single field value. IsBinary tells whether CBlob or CsValue carries the data.
    /// </summary>
    public class SgFieldValue
    {
        /// <summary>
        /// An Indicator about the data saved in CBlob.
        /// 
        /// If (IsBinary == true)   cBlob have to be read
        /// If (IsBinary == false)  csValue have to be read
        /// 
        /// </summary>
        public bool IsBinary;

        /// <summary>
        /// Value of the Field
        /// </summary>
        public string CsValue;

        /// <summary>
        /// The byte array of the image
        /// </summary>
        public byte[] CBlob;

        /// <summary>
        /// Implicit Tag. This could be used for save custom values
        /// </summary>
        public object cTag;

        public SgFieldValue()
        {
            ;
        }
    }
}
