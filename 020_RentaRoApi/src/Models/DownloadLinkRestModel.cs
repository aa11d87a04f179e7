/*
 * Holds a link string with its start date; an unset StartDate reads as DateTime.MinValue.
 */
using RentaRo.Api.Support;
using System;

namespace RentaRo.Api.Models
{
    public class DownloadLinkRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int Oid { get; set; }

        public string Link { get; set; }

        public DateTime StartDate { get; set; }


        #endregion Properties
    }
}
