/*
 * Copies every public instance property value from a source object onto a new T.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Norrimex.Class.Utility
{
  public class CastSupport
  {
    /// <summary>
    /// Cast a comuni
    /// </summary>
    public static void ParentToChild<T>(object cSource, out T cCasted)
    {
      cCasted = Activator.CreateInstance<T>();

      if (cSource == null)
        throw new Exception("Custom Error: Object required");

      string cFields = string.Empty;
      try
      {
        // Properties come from the source's runtime type but are written onto cCasted, so T must
        // be that type or derive from it. Any failure is rethrown with the name of the last
        // property tried.
        foreach (var xItem in cSource.GetType().GetProperties(
                BindingFlags.Public | BindingFlags.Instance).ToList())
        {
          cFields = xItem.Name;
          xItem.SetValue(cCasted, xItem.GetValue(cSource, null), null);
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Invalid Cast on field " + cFields + Environment.NewLine + " "
          + ex.Message, ex.InnerException);
      }
    }
  }
}
