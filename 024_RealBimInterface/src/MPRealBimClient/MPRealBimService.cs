using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace MPRealBimClient.MPRealBimService
{
    /// <summary>A named field of a message or of an item; the value is base64 encoded text.</summary>
    [DataContract(Namespace = "urn:bim_wsdl")]
    public partial class datafield
    {
        [DataMember(Order = 0)] public string name { get; set; }
        [DataMember(Order = 1)] public string value { get; set; }
    }

    /// <summary>A record returned by the service (e.g. a project), as a list of fields.</summary>
    [DataContract(Namespace = "urn:bim_wsdl")]
    public partial class item
    {
        [DataMember(Order = 0)] public datafield[] itemfields { get; set; }
    }

    /// <summary>state "0" is success; any other state comes with ErrorMessage.</summary>
    [DataContract(Namespace = "urn:bim_wsdl")]
    public partial class MAPLoginResponse
    {
        [DataMember(Order = 0)] public string state { get; set; }
        [DataMember(Order = 1)] public string ErrorMessage { get; set; }
    }

    [DataContract(Namespace = "urn:bim_wsdl")]
    public partial class MAPProjectsListResponse
    {
        [DataMember(Order = 0)] public string state { get; set; }
        [DataMember(Order = 1)] public string ErrorMessage { get; set; }
        [DataMember(Order = 2)] public item[] projects { get; set; }
    }

    [DataContract(Namespace = "urn:bim_wsdl")]
    public partial class MAPProjectResourceUploadResponse
    {
        [DataMember(Order = 0)] public string state { get; set; }
        [DataMember(Order = 1)] public string ErrorMessage { get; set; }
    }

    [ServiceContract(Namespace = "urn:bim_wsdl", ConfigurationName = "MPRealBimService.bim_wsdlPortType")]
    public interface bim_wsdlPortType
    {
        [OperationContract(Action = "urn:bim_wsdl#MAPLogin")]
        MAPLoginResponse MAPLogin(datafield[] data, string token);

        [OperationContract(Action = "urn:bim_wsdl#MAPProjectsList")]
        MAPProjectsListResponse MAPProjectsList(datafield[] data, string token);

        [OperationContract(Action = "urn:bim_wsdl#MAPProjectResourceUpload")]
        MAPProjectResourceUploadResponse MAPProjectResourceUpload(datafield[] data, string token);
    }

    public partial class bim_wsdlPortTypeClient : ClientBase<bim_wsdlPortType>, bim_wsdlPortType
    {
        public bim_wsdlPortTypeClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public MAPLoginResponse MAPLogin(datafield[] data, string token)
        {
            return Channel.MAPLogin(data, token);
        }

        public MAPProjectsListResponse MAPProjectsList(datafield[] data, string token)
        {
            return Channel.MAPProjectsList(data, token);
        }

        public MAPProjectResourceUploadResponse MAPProjectResourceUpload(datafield[] data, string token)
        {
            return Channel.MAPProjectResourceUpload(data, token);
        }
    }
}
