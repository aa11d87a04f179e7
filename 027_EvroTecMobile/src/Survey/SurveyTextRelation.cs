/*
 * Enumerates two relation values with fixed numbers: OfMemo (0) and OfPhoto (1).
 */
namespace EvroTec.Mobile.Survey;

public enum SurveyTextRelation
{
    OfMemo = 0,
    OfPhoto = 1,
}
