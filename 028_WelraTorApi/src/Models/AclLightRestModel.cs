/*
 * Light ACL row for transport, with plugin, verb and parent link.
 */
using System;

namespace WelraTor.Api.Models
{
    public class AclLightRestModel
    {
        public int Oid { get; set; }
        public DateTime Entry { get; set; }
        public string Title { get; set; }
        public string PluginName { get; set; }

        public string Verb { get; set; }
        public bool Overwritten { get; set; }
        /// <summary>
        /// Both permission fields default to Inherit, the enum's first value, when not set.
        /// </summary>
        public AclRestModel.eAclPermission Permission { get; set; }
        public AclRestModel.eAclPermission LastNodePermission { get; set; }
        public int ParentOid { get; set; }
    }
}
