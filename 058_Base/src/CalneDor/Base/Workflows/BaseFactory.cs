/*
 * Singleton factory, registered under the name "Base", that creates this module's workflow data
 * objects by id; it knows only the picture provider object and returns null for every workflow id.
 */
using System;
using CalneDor.Core.Workflows;

namespace CalneDor.Base.Workflows
{
    public sealed class BaseFactory : Factory
    {
        public static readonly BaseFactory Instance = new BaseFactory();

        private BaseFactory()
            : base("Base")
        {
        }

        /// <summary>
        /// An unknown id raises ArgumentException; the returned object holds no provider until it
        /// is loaded from XML.
        /// </summary>
        protected override DataObject CreateDataObjectInternal(string id)
        {
            switch (id)
            {
                case PictureProviderDataObject.PictureProviderId:
                    return new PictureProviderDataObject();
            }

            throw new ArgumentException(string.Format("Invalid DataObject identifier: '{0}'.", id));
        }

        protected override Workflow CreateWorkflowInternal(string id)
        {
            return null;
        }
    }
}
