/*
 * Adds paging and ordering to the inherited search model by reading its start, length, order and
 * columns members. Take and From write through to start and length, and fall back to private
 * copies when those are negative. OrderBy and OrderWay look at the order entries first, then at
 * values set directly, and OrderBy finally defaults to "Oid".
 */
using WelraTor.Api.Models;
using RentaRo.Api.Support;

namespace RentaRo.Api.Models
{
    public class BaseSearchCriteriaRestModel:SearchRestModel
    {
        /// <summary>
        /// Valore per il numero di record da restituire nella query di ricerca (LIMIT)
        /// Se pari a 0 restituisci tutti i record
        /// </summary>
        public int Take { 
            // Setting Take stores the value in both places. Reading returns length unless it is
            // below zero, and then the private copy, which starts at -1. Example: after Take = 20,
            // a later length of -1 makes Take read 20 again.
            get
            {
                if (length < 0) return m_nTake;
                return length;
            }
            set
            {
                length = value;
                m_nTake = value;
            }
        }

        private int m_nTake = -1;

        /// <summary>
        /// Valore per l'inizio della query di ricerca (OFFSET)
        /// </summary>
        public int From { 
            // Same scheme as Take, using the inherited start and m_nFrom.
            get
            {
                if (start < 0) return m_nFrom;
                return start;
            }
            set
            {
                start = value;
                m_nFrom = value;
            }
        }

        private int m_nFrom = -1;


        /// <summary>
        /// Proprietà da utilizzare per l'ordinamento dei risultati della ricerca
        /// </summary>
        public string OrderBy
        {
            get
            {
                if (order != null)
                {
                    // The first entry whose column index lands on a named column wins. Entries
                    // with no column, an index past the columns count or an unnamed column are
                    // skipped. int.Parse throws when the column value is not numeric.
                    foreach (var r in order)
                    { 
                        if (r["column"] != null)
                        { 
                            int columnIndex = int.Parse(r["column"].ToString());

                            if (columns != null && columns.Count > columnIndex) { 

                                var column = columns[columnIndex];
                                if (column != null && column.ContainsKey("name"))
                                {
                                    string columnName = column["name"];
                                    return columnName;
                                }
                            }
                        }
                    }
                }

                if( !string.IsNullOrEmpty(m_OrderBy)) return m_OrderBy;

                return "Oid";
            }
            set
            {
                m_OrderBy = value;
            }
        }

        /// <summary>
        /// Ordinamento ascendente o Discendente
        /// </summary>
        private string m_OrderBy;
        public Support.Support.ColumnOrder OrderWay
        {
            get
            {
                if (order != null)
                {
                    // Returns the first entry whose dir is asc or desc in any letter case; other
                    // dir values are passed over, and with none found, the value set directly is
                    // used.
                    foreach (var r in order)
                    {
                        if (r["dir"] != null)
                        {
                            string csColumDirection = r["dir"];
                            if (csColumDirection.ToLower() == "asc") return RentaRo.Api.Support.Support.ColumnOrder.Asc;
                            if (csColumDirection.ToLower() == "desc") return RentaRo.Api.Support.Support.ColumnOrder.Desc;
                        }
                    }
                }
                return m_OrderWay;
            }
            set
            {
                m_OrderWay = value;
            }
        }
        private RentaRo.Api.Support.Support.ColumnOrder m_OrderWay;
    }
}
