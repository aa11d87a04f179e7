// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>The user profile, kept in memory for the session (no registry).</summary>
    public partial class UserConfigurationManager
    {
        private readonly ProfileSection currentProfile = new ProfileSection("Profile");

        public UserConfigurationManager() { }

        /// <summary>The root section of the current profile; what is written stays for the rest of the session.</summary>
        public virtual IConfigurationSection OpenCurrentProfile() { return currentProfile; }

        /// <summary>A section kept in memory: property names and subsection names are case-insensitive.</summary>
        private sealed class ProfileSection : IConfigurationSection
        {
            private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, ProfileSection> subsections = new Dictionary<string, ProfileSection>(StringComparer.OrdinalIgnoreCase);

            internal ProfileSection(string name) { Name = name; }

            internal string Name { get; }

            public bool ContainsSubsection(string name) => subsections.ContainsKey(name);

            public IConfigurationSection OpenSubsection(string name) =>
                subsections.TryGetValue(name, out ProfileSection s) ? s : throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, "No subsection \"" + name + "\" in " + Name + ".");

            /// <summary>The new subsection (or the existing one of that name).</summary>
            public IConfigurationSection CreateSubsection(string name)
            {
                if (!subsections.TryGetValue(name, out ProfileSection s)) subsections[name] = s = new ProfileSection(name);
                return s;
            }

            public object ReadProperty(string name, object defaultValue) => properties.TryGetValue(name, out object v) ? v : defaultValue;
            public void WriteProperty(string name, object value) => properties[name] = value;
            public void Close() { }
        }
    }
}
