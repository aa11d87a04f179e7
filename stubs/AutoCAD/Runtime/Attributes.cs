// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Marks a method as a command with a global name.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public partial class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute() { }
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public CommandMethodAttribute(string globalName, CommandFlags flags) { GlobalName = globalName; Flags = flags; }
        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags) { GroupName = groupName; GlobalName = globalName; Flags = flags; }
        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags) : this(groupName, globalName, flags) { LocalizedNameId = localizedNameId; }

        public virtual string GroupName { get; set; }
        public virtual string GlobalName { get; set; }
        public virtual string LocalizedNameId { get; set; }
        public virtual CommandFlags Flags { get; set; }
    }

    /// <summary>Names the class that holds the commands of an assembly.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public partial class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute() { }
        public CommandClassAttribute(Type type) { Type = type; }
        public virtual Type Type { get; set; }
    }

    /// <summary>Names the IExtensionApplication class of an assembly.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public partial class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute() { }
        public ExtensionApplicationAttribute(Type type) { Type = type; }
        public virtual Type Type { get; set; }
    }

    /// <summary>Marks a method as a LISP function.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public partial class LispFunctionAttribute : Attribute
    {
        public LispFunctionAttribute() { }
        public LispFunctionAttribute(string globalName) { GlobalName = globalName; }
        public virtual string GlobalName { get; set; }
    }
}
