/*
 * Result containers for CDE calls, each extending RestResult with one or more typed payload fields
 * that stay null until assigned. Every class repeats the same three constructors: a default one,
 * one taking a status and an optional exception, and one taking a status and an error message.
 * Several fields name their models with global:: for the reason noted on CDEProject.
 */
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using System.Collections.Generic;
using System;
using Utility.Status;

namespace RentaRo.Api.Apis.MPCDEWeb
{
    public class ApiResults
    {
        public class CDEProjectResult : RestResult
        {
            /// <summary>
            /// This uses the fully qualified name because this namespace also sees
            /// RentaRo.Api.Models, so a bare name could resolve to a different type.
            /// </summary>
            public global::RentaRo.Api.Net.Models.CDEProjectRestModel CDEProject;
            public CDEProjectResult() : base() { }
            /// <summary>
            /// Because the exception argument is optional, new CDEProjectResult(eStatus.FAILURE)
            /// binds here. Passing a bare null as the second argument does not compile, since it
            /// fits both this overload and the string one, so cast it or leave it out; the same
            /// holds for every class in this file.
            /// </summary>
            public CDEProjectResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CDEProjectResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class CDEFolderResult: RestResult
        {
            /// <summary>
            /// Uses the global:: form for the same reason as CDEProject, so the folder model is the
            /// one from RentaRo.Api.Net.Models.
            /// </summary>
            public global::RentaRo.Api.Net.Models.CDEFolderRestModel CDEFolder;
            public CDEFolderResult() : base() { }
            public CDEFolderResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CDEFolderResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class CDEItemResult : RestResult
        {
            /// <summary>
            /// One CDEItemResult can carry the item together with its handler, its component list
            /// and a string-to-string credential map. Each of the four fields is independent and
            /// may be null while the others are set.
            /// </summary>
            public CDEItemRestModel CDEItem;
            public CDEHandlerRestModel CDEHandler;
            public List<CDEComponentRestModel> CDEComponents;
            public Dictionary<string, string> CDECredential;
            public CDEItemResult() : base() { }
            public CDEItemResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CDEItemResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class CDELicenseResult : RestResult
        {
            public CDELicenseRestModel CDELicense;
            public CDELicenseResult() : base() { }
            public CDELicenseResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CDELicenseResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class CDEHandlerResult : RestResult
        {
            public CDEHandlerRestModel CDEHandler;
            public CDEHandlerResult() : base() { }
            public CDEHandlerResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CDEHandlerResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class CDERestResult : RestResult
        {
            /// <summary>
            /// Typed only as object, so a caller must cast or convert it and already know what
            /// shape was stored there.
            /// </summary>
            public object CDEResult;
            public CDERestResult() : base() { }
            public CDERestResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CDERestResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class CDEShareResult : RestResult
        {
            public CDEShareRestModel CDEShare;
            public CDEShareResult() : base() { }
            public CDEShareResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CDEShareResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class CDEProjectProjectResult : RestResult
        {
            /// <summary>
            /// Holds a list even though the field name is singular.
            /// </summary>
            public List<CDEProjectProjectRestModel> CDEProjectProject;
            public CDEProjectProjectResult() : base() { }
            public CDEProjectProjectResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CDEProjectProjectResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class CDEProjectsResult : RestResult
        {
            /// <summary>
            /// Uses the global:: form for the same reason as the single-project field, so each list
            /// element is the RentaRo.Api.Net.Models project model.
            /// </summary>
            public List<global::RentaRo.Api.Net.Models.CDEProjectRestModel> CDEProjects;
            public CDEProjectsResult() : base() { }
            public CDEProjectsResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CDEProjectsResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class CDEFoldersResult : RestResult
        {
            public List<global::RentaRo.Api.Net.Models.CDEFolderRestModel> CDEFolders;
            public CDEFoldersResult() : base() { }
            public CDEFoldersResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CDEFoldersResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class CDEItemsResult : RestResult
        {
            public List<CDEItemRestModel> CDEItems;
            public CDEItemsResult() : base() { }
            public CDEItemsResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CDEItemsResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
    }
}
