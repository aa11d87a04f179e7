/*
 * Reset periods with implicit values, so None is 0 and Year is 4.
 */
namespace AiApi.Api.Ai.Result
{
    public enum eResetPeriod
    {
        None,

        Day,

        Week,
        
        Month,

        Year
    }
}
