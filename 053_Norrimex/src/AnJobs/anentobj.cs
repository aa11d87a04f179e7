/*
 * Carries only a public native handle for a graphic element.
 */
namespace AnJobs
{
    //Elemento grafico
    public class AnEntObj
    {
        public UIntPtr m_hHandle;
    }
}
