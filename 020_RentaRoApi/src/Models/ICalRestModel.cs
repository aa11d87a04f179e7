/*
 * Calendar event data kept in public fields rather than properties; Priority starts at 3 and the
 * dates read as DateTime.MinValue until assigned.
 */
using System;

namespace RentaRo.Api.Models
{
    public class ICalRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Fields

        public DateTime DateStart;
        public DateTime DateEnd;
        public string Summary;
        public string Description;
        public string Location;
        public int Priority = 3;

        #endregion
    }
}
