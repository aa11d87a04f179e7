/*
 * Workflow data object that carries one PictureProvider and reads or writes it as a child
 * PictureProvider element during XML serialization.
 */
using System.Xml.Linq;
using CalneDor.Core.Workflows;

namespace CalneDor.Base.Workflows
{
    public sealed class PictureProviderDataObject : DataObject
    {
        internal const string PictureProviderId = "PictureProvider";

        /// <summary>
        /// The id under which workflow tasks find this data object in the repository.
        /// </summary>
        public const string Name = PictureProviderId;

        private PictureProvider pictureProvider;

        public PictureProvider PictureProvider
        {
            get
            {
                return this.pictureProvider;
            }
        }

        /// <summary>
        /// The constructor is internal, so outside code gets instances through BaseFactory, which
        /// passes no provider and leaves it null until FromXmlInternal runs.
        /// </summary>
        internal PictureProviderDataObject(PictureProvider pictureProvider = null)
            : base(PictureProviderId)
        {
            this.pictureProvider = pictureProvider;
        }

        protected override void FromXmlInternal(XElement element)
        {
            // Replaces any existing provider with the one parsed from the child element.
            this.pictureProvider = PictureProvider.FromXml(element.Element(XName.Get("PictureProvider")));
        }

        /// <summary>
        /// Calls ToXml on the provider directly, so the provider must already be set, either by the
        /// constructor or by loading XML.
        /// </summary>
        protected override void ToXmlInternal(XElement element)
        {
            element.Add(this.PictureProvider.ToXml());
        }
    }
}
