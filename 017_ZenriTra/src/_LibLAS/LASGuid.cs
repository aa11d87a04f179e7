/*
 * Wraps a native GUID handle that it owns and releases through CAPI in Dispose or the finalizer.
 * Comparison, text form and hashing all go through the native calls, and the hash is taken from
 * the string form.
 */
using System;

namespace _LibLAS
{
/// <summary>
/// Summary description for LASGuid.
/// </summary>
public class LASGuid : IDisposable
{ 
    #region IDisposable implementation
    protected virtual void Dispose(bool disposing)
    {				
        // Setting the handle to zero after destroying it makes a second Dispose or a later
        // finalizer call do nothing.
        if (hguid != IntPtr.Zero)
        {
            CAPI.LASGuid_Destroy(hguid);
		
            hguid = IntPtr.Zero;
        }
    }

    /// <summary>
	/// Free resources in using block
	/// </summary>
    public void Dispose() 
    {
        Dispose(true);
		
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~LASGuid()	
    {
        // The finalizer passes false, but the same handle release still runs, since Dispose(bool)
        // does not look at the flag.
        Dispose(false);
    }
    #endregion

    #region private variables

    private IntPtr hguid;

    #endregion // private variables

    #region constructors/destructors

    public LASGuid()
    {
        hguid = CAPI.LASGuid_Create();
    }
    
    /// <summary>
    /// Adopts the given handle, and this instance will destroy it when disposed, so the caller must
    /// not release it as well.
    /// </summary>
    public LASGuid(IntPtr hGuid)
    {
        this.hguid = hGuid;
    }

    public LASGuid(string guidString)
    {
        hguid = CAPI.LASGuid_CreateFromString(guidString);
    }
	
    #endregion // constructors/destructors

    #region interface
	
    public override string ToString()
    {
        return CAPI.LASGuid_AsString(hguid);
    }

    internal IntPtr GetPointer()
    {
        return hguid;
    }

    public override bool Equals(object obj) 
    {
        if (obj == null)
        {
            return false;
        }

        LASGuid other = obj as LASGuid;
	 
        if (other == null)
        {
            return false;
        }

        // The native comparison signals equality by returning 1; any other value counts as not
        // equal.
        if (CAPI.LASGuid_Equals(hguid, other.GetPointer()) == 1)
        {
            return true;
        }
        return false;
    }

    public override int GetHashCode() 
    {
        return ToString().GetHashCode();
    }

    /// <summary>
    /// Typed overload with the same native comparison as Equals(object).
    /// </summary>
    public bool Equals(LASGuid obj) 
    {
        if (obj == null)
        {
            return false;
        }

        if (CAPI.LASGuid_Equals(hguid, obj.GetPointer()) == 1)
        {
            return true;
        }
        return false;
    }
    
    #endregion // interface

}  // end class

}  // namespace _LibLAS
