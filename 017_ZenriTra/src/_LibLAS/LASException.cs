/*
 * Exception raised by the LAS wrappers when a native call fails; GetString ignores its argument
 * and returns fixed text.
 */
using System;

namespace _LibLAS
{ 
[Serializable]
public class LASException : ApplicationException
{
    public LASException( string message ) : base( message ) { }

    public static string GetString( int value ) 
    { 
        return "LibLAS exception";
    }
};
}
