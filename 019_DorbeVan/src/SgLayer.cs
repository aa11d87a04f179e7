/*
 * Plain holder for one layer's data: name, numeric id, colour as text and as index, and visible,
 * frozen and enabled flags, all left unset by the constructor.
 */
namespace DorbeVan
{
    public class SgLayer
    {
        public string Name;
        public int ObjectId;
        public string Color;
        public bool BIsVisible;
        public bool BIsFrozen;
        public bool BIsEnabled;
        public int ColorIndex;

        #region ------------------- CONSTRUCTOR -------------------

        public SgLayer()
        {

        }


        #endregion ------------------------ CONSTRUCTOR -----------------------


    }
}
