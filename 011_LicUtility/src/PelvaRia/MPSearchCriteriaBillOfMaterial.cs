namespace LicUtility.PelvaRia {
    
    
    /// <summary>
    /// Classe di dati per MPSearchCriteriaBillOfMaterial.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaBillOfMaterial", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPSearchCriteriaBillOfMaterial : MPBaseSearchToExtend {
    }
}
