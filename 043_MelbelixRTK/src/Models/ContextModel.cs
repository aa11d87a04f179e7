namespace Melbelix.RTK.Models
{
    /// <summary>
    /// Who hosts the PPK control: nobody (stand-alone, results shown in their folder) or Melbelix,
    /// which takes the result back through MainUc.Completed.
    /// </summary>
    public class ContextModel
    {
        public enum eContextType
        {
            None,
            Melbelix
        }

        public eContextType _eContextType;

        public ContextModel(eContextType eContextType)
        {
            _eContextType = eContextType;
        }
    }
}
