namespace DorbeVan
{
    /// <summary>Chiavi delle variabili di sessione (SgDBVars).</summary>
    public enum SgDefaultVariables { VALUE, COLOR, OBJ_ID }

    /// <summary>Valori della variabile VALUE: the record is for a picked polyline or for an object.</summary>
    public enum SgDefaultValues { POLY, OBJECT }

    /// <summary>Controlli sui caratteri digitati.</summary>
    public static class SgValidation
    {
        /// <summary>
        /// True (the key is rejected) for anything but letters, digits and '_', the characters a table or
        /// field name may hold; control keys such as Backspace pass.
        /// </summary>
        public static bool ValidateOnlyText(char cKey)
        {
            if (char.IsControl(cKey))
                return false;
            if (cKey == '_' || (cKey < 128 && char.IsLetterOrDigit(cKey)))
                return false;
            return true;
        }
    }
}
