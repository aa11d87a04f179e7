/*
 * Result containers for the product request methods, nested inside ApiResults and each deriving
 * from RestResult, so status, error and the raw Result come from the base. Get-style types add a
 * typed list plus a Total, save-style types add the single stored record, and delete types add
 * nothing because their requests read no payload. The added members are plain public fields, not
 * properties. ApiRequests fills them only after an OK status; on another status or a caught
 * exception they are left as the result was built. Each type repeats three constructors that
 * forward to RestResult: one with no arguments, one with a status and an optional exception, and
 * one with a status and an error message.
 */
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using System;
using System.Collections.Generic;
using Status = Utility.Status;

namespace RentaRo.Api.Apis.MPProductWeb
{
    public class ApiResults
    {
        #region Constructors

        public ApiResults()
        {

        }

        #endregion

        #region Methods       

        #region Public Static Methods

        /// <summary>
        /// Returned by the int overload of GetProductDownloadLinks.
        /// </summary>
        public class DownloadLinksResult : RestResult
        {
            /// <summary>
            /// Filled from the reply's DownloadLinks entry; stays unset on a non-OK status.
            /// </summary>
            public List<DownloadLinkRestModel> DownloadLinks;

            public DownloadLinksResult() : base() { }
            public DownloadLinksResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public DownloadLinksResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }


        /// <summary>
        /// Returned by Get; Products is filled on every OK reply, while Total is filled only when
        /// the reply carries it.
        /// </summary>
        public class ProductsGetResult : RestResult
        {
            public List<ProductRestModel> Products;
            /// <summary>
            /// Left at 0 when the reply has no Total entry.
            /// </summary>
            public int Total;

            public ProductsGetResult() : base() { }
            public ProductsGetResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public ProductsGetResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        /// <summary>
        /// Returned by GetProductExt; when Status is OK, this field is non-null.
        /// </summary>
        public class ProductExtResult : RestResult
        {
            public ProductRestModel.ProductExtData ProductExtData;

            public ProductExtResult() : base() { }
            public ProductExtResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public ProductExtResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        /// <summary>
        /// Returned by Save; Product is the server's copy of the saved record.
        /// </summary>
        public class ProductsSaveResult : RestResult
        {
            public ProductRestModel Product;

            public ProductsSaveResult() : base() { }
            public ProductsSaveResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public ProductsSaveResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        /// <summary>
        /// Carries only the base status and error; the delete request reads nothing else.
        /// </summary>
        public class ProductsDeleteResult : RestResult
        {
            public ProductsDeleteResult() : base() { }
            public ProductsDeleteResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public ProductsDeleteResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }





        /// <summary>
        /// Returned by GetProductPersonRows; on OK the list is never null, but it may be empty.
        /// </summary>
        public class ProductPersonRowsGetResult : RestResult
        {
            public List<ProductPersonRowRestModel> ProductPersonRows;
            /// <summary>
            /// 0 when the reply omits Total.
            /// </summary>
            public int Total;

            public ProductPersonRowsGetResult() : base() { }
            public ProductPersonRowsGetResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public ProductPersonRowsGetResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }


        /// <summary>
        /// Returned by SaveProductPersonRow with the stored row.
        /// </summary>
        public class ProductPersonRowSaveResult : RestResult
        {
            public ProductPersonRowRestModel ProductPersonRow;

            public ProductPersonRowSaveResult() : base() { }
            public ProductPersonRowSaveResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public ProductPersonRowSaveResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        /// <summary>
        /// Status-only result for DeleteProductPersonRows.
        /// </summary>
        public class ProductPersonRowsDeleteResult : RestResult
        {
            public ProductPersonRowsDeleteResult() : base() { }
            public ProductPersonRowsDeleteResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public ProductPersonRowsDeleteResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }






        /// <summary>
        /// Returned by the criteria overload of GetProductDownloadLinks.
        /// </summary>
        public class ProductDownloadLinksGetResult : RestResult
        {
            /// <summary>
            /// Filled from the ProductDownloadLinks entry despite the Rows suffix; on OK it is
            /// never null.
            /// </summary>
            public List<ProductDownloadLinkRestModel> ProductDownloadLinkRows;
            public int Total;

            public ProductDownloadLinksGetResult() : base() { }
            public ProductDownloadLinksGetResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public ProductDownloadLinksGetResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }


        /// <summary>
        /// Returned by SaveProductDownloadLink with the stored link.
        /// </summary>
        public class ProductDownloadLinkSaveResult : RestResult
        {
            public ProductDownloadLinkRestModel ProductDownloadLink;

            public ProductDownloadLinkSaveResult() : base() { }
            public ProductDownloadLinkSaveResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public ProductDownloadLinkSaveResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        /// <summary>
        /// Status-only result for DeleteProductDownloadLinks.
        /// </summary>
        public class ProductDownloadLinksDeleteResult : RestResult
        {
            public ProductDownloadLinksDeleteResult() : base() { }
            public ProductDownloadLinksDeleteResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public ProductDownloadLinksDeleteResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }



        /// <summary>
        /// Returned by GetCategories; Categories is filled on every OK reply, and Total only when
        /// the reply carries it.
        /// </summary>
        public class CategoryGetResult : RestResult
        {
            public List<CategoryRestModel> Categories;
            public int Total;

            public CategoryGetResult() : base() { }
            public CategoryGetResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CategoryGetResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }


        /// <summary>
        /// Returned by SaveCategory; the request fills Category from the reply.
        /// </summary>
        public class CategorySaveResult : RestResult
        {
            public CategoryRestModel Category;
            /// <summary>
            /// SaveCategory sets Category only, so this field keeps its default of 0.
            /// </summary>
            public int Total;

            public CategorySaveResult() : base() { }
            public CategorySaveResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CategorySaveResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        /// <summary>
        /// Status-only result for DeleteCategory.
        /// </summary>
        public class CategoryDeleteResult : RestResult
        {
            public CategoryDeleteResult() : base() { }
            public CategoryDeleteResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public CategoryDeleteResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
        }







        #endregion

        #region Private   


        #endregion

        #endregion
    }
}
