using System.IO;
using Autodesk.AutoCAD.StandIn;

namespace ReMap.Tests
{
    internal static partial class Session
    {
        /// <summary>Starts a session of the host stand-in with ReMap loaded.</summary>
        public static StringWriter Start()
        {
            var output = new StringWriter();
            CommandHost.Output = output;
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            CommandHost.Load(typeof(ReMap.Program).Assembly);
            return output;
        }
    }
}
