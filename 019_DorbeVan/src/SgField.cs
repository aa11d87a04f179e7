using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace DorbeVan
{
    using System.Data;
    using System.Data.OleDb;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.Runtime;

    /// <summary>
    /// This class hold all fields senders from htm pages.
    /// </summary>
    public class SgField : SgBlobMng
    {
        /// <summary>
        /// Group of Fileds
        /// </summary>
        private enum eField
        {
            /// <summary>
            /// Order of the '_' separated parts of a normal column name, as indexed in
            /// ParseToField: table, field, V, W, O, size, label.
            /// </summary>
            TBL_NAME = 0,
            FIELD_NAME,
            VISIBLE,
            WRITEABLE,
            OBBLIGATORY,
            SIZE,
            LABEL
        };

        private enum eField2
        {
            /// <summary>
            /// Layout of special columns, which have only a table and a field part.
            /// </summary>
            TBL_NAME = 0,
            FIELD_NAME
        };

        /// <summary>
        /// Type of field
        /// </summary>
        public enum eType
        {
            FLD_STRING = 0,
            FLD_INT = 1,
            FLD_DOUBLE = 2,
            FLD_COLOR = 3,
            FLD_BLOB = 4
        }

        #region Var
        // Tipo di campo
        private eType m_eType;

        // Lunghezza massima del campo
        private int m_nMaxLength;

        // Campo visibile o no
        private bool m_bVisible = true;

        // Campo editabile o no
        private bool m_bWriteable = true;

        // Campo Obbligatorio
        private bool m_bIsObb;

        // Nome del campo
        private string m_csLabel = "";

        // Descrizione del campo
        private string m_csField = "";

        // Il nome del campo preso direttamente dal DBMS
        private string m_csCompleteFieldName = "";

        public bool m_bIsSpecial = false;
        public bool m_bIsPK = false;

        // Valore del campo
        private string m_csValue = "";

        #endregion

        #region Properties

        /// <summary>
        /// Campo Tipo
        /// 0=FLD_STRING (VARCHAR)
        /// 1=FLD_INT (INT)
        /// 2=FLD_DOUBLE (DOUBLE)
        /// </summary>
        public eType EType
        {
            get { return m_eType; }
            set { m_eType = value; }
        }

        /// <summary>
        /// Lunghezza Massima
        /// </summary>
        public int NMaxLength
        {
            get { return m_nMaxLength; }
            set { m_nMaxLength = value; }
        }

        /// <summary>
        /// 1=Visibile
        /// 0=Nascosto
        /// </summary>
        public bool BVisible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }

        /// <summary>
        /// 1=Scrivibile
        /// 0=Non Scrivibile
        /// </summary>
        public bool BWriteable
        {
            get { return m_bWriteable; }
            set { m_bWriteable = value; }
        }

        /// <summary>
        /// 1=Obbligatorio
        /// 0=Facoltativo
        /// </summary>
        public bool BIsObb
        {
            get { return m_bIsObb; }
            set { m_bIsObb = value; }
        }

        /// <summary>
        /// Label descrittivo del campo
        /// </summary>
        public string CsLabel
        {
            get { return m_csLabel; }
            set { m_csLabel = value; }
        }

        /// <summary>
        /// La descrizione stessa del Campo
        /// </summary>
        public string CsField
        {
            get { return m_csField; }
            set { m_csField = value; }
        }

        /// <summary>
        /// Nome completo con cui è stato salvato il campo
        /// </summary>
        public string CsCompleteFieldName
        {
            get { return m_csCompleteFieldName; }
            set { m_csCompleteFieldName = value; }
        }

        /// <summary>
        /// Il valore del Campo
        /// </summary>
        public string CsValue
        {
            get { return m_csValue; }
            set { m_csValue = value; }
        }

        /// <summary>
        /// Ottiene il DataType da assegnare all'IDataParameter
        /// </summary>
        public DbType EDbType
        {
            get
            {
                // Prefixes are tested in this order and are case-sensitive, so "BB" is not caught
                // by "b". For example "nID" gives Int32, "csName" gives String, "BBImg" gives
                // Binary, and anything unmatched gives Object.
                if (this.CsField.StartsWith("Is")) { return DbType.Boolean; }
                if (this.CsField.StartsWith("b")) { return DbType.Boolean; }
                if (this.CsField.StartsWith("cs")) { return DbType.String; }
                if (this.CsField.StartsWith("n")) { return DbType.Int32; }
                if (this.CsField.StartsWith("d")) { return DbType.Double; }
                if (this.CsField.StartsWith("CL")) { return DbType.Int32; }
                if (this.CsField.StartsWith("BB")) { return DbType.Binary; }

                return DbType.Object;
            }
        }

        /// <summary>
        /// Ottiene il DataType da assegnare alla OleDbParameter
        /// </summary>
        public OleDbType EOleDbType
        {
            get
            {
                // Uses the same prefix rules as EDbType and must stay in step with it. An
                // unmatched name gives IUnknown.
                if (this.CsField.StartsWith("Is")) { return OleDbType.Boolean; }
                if (this.CsField.StartsWith("b")) { return OleDbType.Boolean; }
                if (this.CsField.StartsWith("cs")) { return OleDbType.VarChar; }
                if (this.CsField.StartsWith("n")) { return OleDbType.Integer; }
                if (this.CsField.StartsWith("d")) { return OleDbType.Double; }
                if (this.CsField.StartsWith("CL")) { return OleDbType.Integer; }
                if (this.CsField.StartsWith("BB")) { return OleDbType.Binary; }

                return OleDbType.IUnknown;
            }
        }
        #endregion

        #region MainMethod
        /// <summary>
        /// Single-letter codes: V/H for visibility, W/R for writeability, O/F for obligatory.
        /// </summary>
        public string GetV()
        {
            if (this.m_bVisible){ return "V"; }

            return "H";
        }

        public string GetW()
        {
            if (this.m_bWriteable) { return "W"; }

            return "R";
        }

        public string GetObbligatory()
        {
            if (this.m_bIsObb) { return "O"; }

            return "F";
        }
        #endregion

        #region Converter

        /// <summary>
        /// FLD_INT and FLD_COLOR both map to INT. A blob is IMAGE on Access and BLOB on every other
        /// DBMS.
        /// </summary>
        public string Type()
        {
            if (this.m_eType == SgField.eType.FLD_STRING ) { return "VARCHAR"; }
            if (this.m_eType == SgField.eType.FLD_DOUBLE) { return "DOUBLE"; }
            if (this.m_eType == SgField.eType.FLD_BLOB)
            {
                if (Program.GetDBMng.ETypeDBMS == ETypeDBMS.ACCESS)
                { return "IMAGE"; }
                
                return "BLOB";
            }

            return "INT"; 
        }
        
        public string GetSQLType()
        {
            if (this.m_eType == SgField.eType.FLD_STRING )
            {                
                // Only strings carry a length. For example, NMaxLength 50 gives "VARCHAR(50)".
                return this.Type() + "("+this.m_nMaxLength+")";
            }

            return Type();
        }                
        #endregion

        #region ParseMethod

        /// <summary>
        /// Fills this field from a column name. Any exception returns false and leaves the field
        /// partly filled.
        /// </summary>
        public bool ParseToField(DataColumn cCol)
        {
            try
            {
                string dfName = cCol.ColumnName;
                this.CsCompleteFieldName = dfName;

                // A table name containing '_' shifts every part. For example, "Tbl_X_nID" has 3
                // parts and is read as the special field "X".
                string[] vlFileds = dfName.Split('_');

                // Two or three parts mark a special column, for example "TblUsers_nID". Specials
                // are hidden integers with length 20.
                if (vlFileds.Length == 2 || vlFileds.Length == 3)
                {
                    // Alcuni campi per comodità sono salvati in formati diversi (per evitare di usare unicamente il tag nelle query)
                    // I campi speciali sono prefissati con CL o GP (CL=Color, GP=Group)
                    this.BVisible = false;
                    this.BWriteable = true;

                    // Evito che questi campi vengano valorizzati dall'esterno
                    this.m_bIsSpecial = true;

                    this.CsField = vlFileds[1];
                    this.EType = SgField.eType.FLD_INT;
                    this.NMaxLength = 20;

                    // nID is the primary key: read-only and given no default. Other specials
                    // default to "0".
                    if (this.CsField == "nID")
                    {
                        this.BWriteable = false;
                        this.m_bIsPK = true;
                    }
                    else
                    {
                        this.CsValue = "0";
                    }
                }
                else
                {
                    // Campi normali
                    this.m_bIsSpecial = false;

                    // Normal names need at least 7 parts, such as "Tbl_csName_V_W_O_50_Name":
                    // visible, writeable, obligatory, length 50, label "Name". Fewer parts throw,
                    // so the method returns false. Letters are case-insensitive, and any other
                    // letter means false.
                    if (vlFileds[3] == "w" || vlFileds[3] == "W") { this.BWriteable = true; }
                    else { this.BWriteable = false; }

                    if (vlFileds[2] == "v" || vlFileds[2] == "V") { this.BVisible = true; }
                    else { this.BVisible = false; }

                    if (vlFileds[4] == "o" || vlFileds[4] == "O") { this.BIsObb = true; }
                    else { this.BIsObb = false; }

                    // A non-numeric size throws and the method returns false.
                    this.NMaxLength = Convert.ToInt32(vlFileds[5]);

                    this.CsField = vlFileds[1];
                    // Only part 6 becomes the label, so text after a further '_' is dropped.
                    this.CsLabel = vlFileds[6];

                    // Int32 with a "CL" prefix becomes a color. Any type not tested here, such as
                    // Boolean or DateTime, falls back to string.
                    if (cCol.DataType == System.Type.GetType("System.Int32") )
                    { // I campi speciali sono inseriti già come campi d'interi, modificherò il campo alla creazione della form
                        if (this.CsField.StartsWith("CL")) { this.EType = SgField.eType.FLD_COLOR; } 
                        else { this.EType = SgField.eType.FLD_INT; }
                    }
                    else
                    if (cCol.DataType == System.Type.GetType("System.Double"))
                    { this.EType = SgField.eType.FLD_DOUBLE; }
                    else
                    if (cCol.DataType == System.Type.GetType("System.Byte[]"))
                    { this.EType = SgField.eType.FLD_BLOB; }
                    else
                    { this.EType = SgField.eType.FLD_STRING; }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion

        public SgField()
            : base()
        {
        }
    }
}
