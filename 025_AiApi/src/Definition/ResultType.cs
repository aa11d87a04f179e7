namespace AiApi.Definition
{
    /// <summary>
    /// Rappresenta il tipo di processo della chiamata REST (POST).
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// JSON is zero and therefore the default value of this enum.
        /// </summary>
        JSON,
        String
    }
}
