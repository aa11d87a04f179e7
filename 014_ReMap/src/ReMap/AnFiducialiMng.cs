/*
 * Wraps the static lookups of AnIntertafService so callers get a plain true or false. Names are
 * passed through unchanged and exceptions become false; only the list lookup shows the error
 * message. VerifyConnection tests the service by looking up one fixed name.
 */
#region Using Directives
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using System;

#endregion // Using Directives

namespace ReMap
{
	class AnFiducialiMng
	{
		public bool GetLatLongByName(string csPFName, out double dLatitude, out double dLongitude)
		{
			dLatitude = 0.0;
			dLongitude = 0.0;

			try
			{
				string lat = "";
				string Long = "";

				// The coordinates are converted after the lookup whether or not it reports a
				// match.
				bool bFound = AnIntertafService.GetLocationByName(csPFName, ref lat, ref Long);

				dLatitude = AnpUtil.ConvertToDouble(lat);
				dLongitude = AnpUtil.ConvertToDouble(Long);
				return bFound;
			}
			catch
			{
				return false;
			}
		}

		public bool GetLatLongListByName(string csPFName, out List<PF> cPFList)
		{
			cPFList = null;

			try
			{
				bool bFound = AnIntertafService.GetListOfPFByName(csPFName, out cPFList);
				return bFound;
			}
			catch (System.Exception e)
			{
				System.Windows.Forms.MessageBox.Show(e.Message);
				return false;
			}
		}

		public bool VerifyConnection()
		{
			try
			{
                string dLatitude = string.Empty;
                string dLongitude = string.Empty;

                // True when the request and parse complete; any exception from the request, such
                // as a network failure, becomes false.
                return AnIntertafService.GetLocationByName("PF01/0000/A220", ref dLatitude, ref dLongitude);
			}
			catch
			{
				return false;
			}
		}
	}
}
