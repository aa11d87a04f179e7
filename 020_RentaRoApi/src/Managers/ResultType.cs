/*
 * Declares two result formats, JSON and String; JSON is member zero, so it is the default value.
 */
namespace RentaRo.Api.Managers
{
    public enum ResultType
    {
        JSON,
        String,
    }
}
