using System;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {
        //Il gestore non trattiene risorse: Dispose consente l'uso in blocchi using
        public void Dispose()
        {
        }
    }
}
