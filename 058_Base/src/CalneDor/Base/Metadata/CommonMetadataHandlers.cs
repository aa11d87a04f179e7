using System.Collections;
using System.Collections.Generic;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Licensing;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Immutable metadata handler collection. Provides implicit reference information for metadata handling.
    /// </summary>
    public sealed class CommonMetadataHandlers : IEnumerable<string>
    {
        #region constants

        /// <summary>
        /// The content of a metadata tag's value, if it could not be handled.
        /// </summary>
        public const string Unknown = "Unknown";

        #endregion

        #region variables

        /// <summary>
        /// The array is built once in the static initializer, and this class only exposes it
        /// through the enumerators below.
        /// </summary>
        private static readonly string[] handlers = { LicenseProcessingInfo.CalneDorSuite.ToString() };

        #endregion

        #region disable construction

        /// <summary>
        /// With a private constructor and no factory shown, no instance of this class can be
        /// created from outside it.
        /// </summary>
        private CommonMetadataHandlers() { }

        #endregion

        #region public methods

        #region IEnumerable

        /// <summary>
        /// Gets an enumerator that enumerates the handler strings.
        /// </summary>
        /// <returns>An enumerator that enumerates the handler strings.</returns>
        public IEnumerator<string> GetEnumerator()
        {
            // The array is cast to IEnumerable<string> to get a strongly typed enumerator.
            // Array.GetEnumerator alone is non-generic.
            return ((IEnumerable<string>)handlers).GetEnumerator();
        }

        /// <summary>
        /// Gets an enumerator that enumerates the handler strings.
        /// </summary>
        /// <returns>An enumerator that enumerates the handler strings.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return handlers.GetEnumerator();
        }

        #endregion

        #endregion
    }
}
