namespace LicUtility.PelvaRia {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DateTimeSupp.eFrequency", Namespace="http://schemas.datacontract.org/2004/07/Utility")]
    public enum DateTimeSuppeFrequency : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Minuti = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ore = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Giorni = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mesi = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Anni = 4,
    }
}
