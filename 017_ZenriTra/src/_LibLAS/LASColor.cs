/*
 * Wraps a native color handle and exposes its red, green and blue channels as ushort properties
 * that read and write through CAPI calls; each setter throws LASException when the native call
 * returns nonzero.
 */
using System;

namespace _LibLAS
{
public class LASColor : IDisposable
{ 
    #region private variables

    /// <summary>
    /// Handle received from the caller; Dispose does nothing, so this class never releases it.
    /// </summary>
    private IntPtr hColor;

    #endregion

    public LASColor(IntPtr hLASColor)
    {
        this.hColor = hLASColor;
    }

    #region interface

    #region def properties
        
    public ushort Red 
    { 
        get 
        { 
            return CAPI.LASColor_GetRed(hColor); 
        }
        set 
        {
            // A nonzero native return code is treated as failure.
            if (CAPI.LASColor_SetRed(hColor, value) != 0)
            {
                throw new LASException("Exception in Set RED.");
            }
        }
    }
    
    public ushort Green 
    { 
        get 
        { 
            return CAPI.LASColor_GetGreen(hColor); 
        }
        set 
        {
            if (CAPI.LASColor_SetGreen(hColor, value) != 0)
            {
                throw new LASException("Exception in Set GREEN.");
            } 
        }
    }

    public ushort Blue 
    { 
        get 
        { 
            return CAPI.LASColor_GetBlue(hColor); 
        }
        set 
        {
            if (CAPI.LASColor_SetBlue(hColor, value) != 0)
            {
                throw new LASException("Exception in Set BLUE.");
            }
        }
    }

    #endregion

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
 
    }

    #endregion
}

}
