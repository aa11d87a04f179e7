/*
 * Light ACL entry that reuses AclRestModel's permission enum for both its own and its last node's
 * permission, plus a parent Oid and an Overwritten flag.
 */
using RentaRo.Api.Support;
using System;

namespace RentaRo.Api.Models
{
	public class AclLightRestModel
	{
		public int Oid { get; set; }
		public DateTime Entry { get; set; }
		public string Title { get; set; }
		public string PluginName { get; set; }
		public string Verb { get; set; }
		public bool Overwritten { get; set; }
		public AclRestModel.eAclPermission Permission { get; set; }
		public AclRestModel.eAclPermission LastNodePermission { get; set; }

		public int ParentOid { get; set; }

	}
}
