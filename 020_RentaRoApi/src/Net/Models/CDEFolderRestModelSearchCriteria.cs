/*
 * Folder search filter by name, parent, project, type and code, where only State is non-nullable
 * and so defaults to Active.
 */
using RentaRo.Api.Support;
using System;
using static RentaRo.Api.Support.Support;
using RentaRo.Api.Models;
using static RentaRo.Api.Net.Models.CDEFolderRestModel;

namespace RentaRo.Api.Net.Models
{
	public class CDEFolderRestModelSearchCriteria : BaseSearchCriteriaRestModel
	{
		public string Name { get; set; }
		public int? ParentOid { get; set; }
		public int? ProjectOid { get; set; }
		public EType? Type { get; set; }

		public string Code { get; set; }

		public Support.Support.eState State { get; set; }
	}
}
