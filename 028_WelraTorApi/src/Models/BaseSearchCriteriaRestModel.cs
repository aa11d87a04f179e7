using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    /// <summary>
    /// Classe generica di ricerca per opzioni comuni quali, pagina, conteggio record, ordinamento 
    /// </summary>
    public class BaseSearchCriteriaRestModel : SearchRestModel
    {
        #region Constructor
        public BaseSearchCriteriaRestModel() { }
        #endregion
        #region Attriute
        //
        //TAKE è una variabile per compatibilità delle chiamate alle api, lo vecchio filtro 
        //conteneva la variabile take, dove start e length sono variabili includete nello 
        //standard SearchRestModel utilizzato per la ricerca nelle tabelle dei risultati datatable
        //
        private int m_nTake = -1;
        private int m_nFrom = -1;
        private string m_OrderBy;
        private Support.Support.ColumnOrder m_OrderWay;
        #endregion
        #region Properties
        /// <summary>
        /// quantità di record da ritornare
        /// </summary>
        public int Take
        {
            // A negative length from the table means not set, and the old take value is used;
            // setting Take writes both, so they stay the same.
            get { return length < 0 ? m_nTake : length; }
            set { length = value; m_nTake = value; }
        }
        /// <summary>
        /// pagina in cui posizionarsi per la ricerca di resultset
        /// </summary>
        public int From
        {
            // Same rule as Take, here for start and m_nFrom.
            get { return start < 0 ? m_nFrom : start; }
            set { start = value; m_nFrom = value; }
        }
        /// <summary>
        /// chiave colonna di ordinamento
        /// </summary>
        public string OrderBy
        {
            get
            {
                // The sort taken from the table wins over the value set in m_OrderBy.
                if(order != null)
                {
                    foreach (var item in order)
                    {
                        if (item["column"] != null)
                        {
                            // int.Parse throws when the column index is not a number.
                            int nColumn = int.Parse(item["column"].ToString());
                            // An index outside the columns list is skipped and the next order
                            // entry is tried.
                            if (columns != null && columns.Count > nColumn)
                            {
                                var column = columns[nColumn];
                                if (column != null && column.ContainsKey("name"))
                                {
                                    string csOrderBy = column["name"];
                                    return csOrderBy;
                                }
                            }
                        }
                    }
                }
                // Falls back to "Oid" when nothing is set, so there is always a sort key.
                return (string.IsNullOrEmpty(this.m_OrderBy) ? "Oid" : this.m_OrderBy);
            }
            set { this.m_OrderBy = value; }
        }
        /// <summary>
        /// modalità ordinamento 
        /// </summary>
        public Support.Support.ColumnOrder OrderWay
        {
            get
            {
                if (order != null)
                {
                    foreach (var item in order)
                    {
                        if (item["dir"] != null)
                        {                            
                            string csOrderWay = item["dir"];
                            // A dir value other than asc or desc (any case) is skipped; with no
                            // usable entry the stored value is returned, which is Asc if never
                            // set.
                            if(csOrderWay.ToLower() == "asc")
                            {   
                                return Support.Support.ColumnOrder.Asc;
                            }
                            if(csOrderWay.ToLower() == "desc") 
                            {
                                return Support.Support.ColumnOrder.Desc;
                            }                            
                        }
                    }
                }

                return m_OrderWay; 
            }
            set { this.m_OrderWay = value; }
        }
        #endregion

    }
}
