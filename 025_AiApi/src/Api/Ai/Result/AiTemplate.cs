namespace AiApi.Api.Ai.Result
{
    /// <summary>
    /// A document template the service offers.
    /// </summary>
    public class AiTemplate
    {
        public string Id { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
    }
}
