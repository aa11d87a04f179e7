/*
 * ACL entry linking a plugin verb and alias to a user group, with zero defaults for ids and a
 * three-valued permission enum.
 */
using RentaRo.Api.Support;


namespace RentaRo.Api.Models
{
	public class AclRestModel
	{
		public enum eAclPermission
		{
			Inherit = 0,
			Allow = 1,
			Deny = 2
		}

		public int Oid { get; set; } = 0;

		public bool CanExecute { get; set; } = false;

		public string PluginName { get; set; }

		public string Alias { get; set; }

		public int UserGroupOid { get; set; } = 0;

		public string Verb { get; set; }

	}
}
