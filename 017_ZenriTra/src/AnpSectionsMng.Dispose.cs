using System;

namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        //Il gestore non trattiene risorse: Dispose consente l'uso in blocchi using
        public void Dispose()
        {
        }
    }
}
