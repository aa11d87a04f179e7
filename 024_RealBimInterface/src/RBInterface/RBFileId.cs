/*
 * String type ids sent as the Type field of RBConnect.AddFile's upload; AddFileEx passes eOrtho.
 */
namespace RBInterface
{
    public class RBFileId
    {
        public RBFileId()
        {
        }
        static public string eDoc = "10000005";
        static public string eXls = "10000006";
        static public string ePdf = "10000009";
        static public string eOrtho = "10000014";    
        static public string eCloud = "10000002";    
        static public string eUndef = "Not existent type";    

    }

}
