/*
 * Loads an assembly from a file path and creates an instance of the first exported type that
 * implements the named interface, passing args to its constructor.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace ReMap
{
  class AssemblyLoader
  {
    public AssemblyLoader()
    {
    }

    public object CreateInstance(string assemblyName, string interfaceName, params object[] args)
    {
      try
      {
        Assembly cAssembly = Assembly.LoadFrom(assemblyName);
        foreach (Type type in cAssembly.GetExportedTypes())
        {
          Type t = type.GetInterface(interfaceName);
          if (t != null)
            return Activator.CreateInstance(type, args);
        }
        return null;
      }
      catch
      {
        // Any exception, such as a missing file or no constructor matching args, returns null, the
        // same as when no type implements the interface.
        return null;
      }
    }
  }
}
