/*
 * Seven broad media kinds for requests, with Unknown as the last value, 6.
 */
using WelraTor.Api.Models;

namespace WelraTor.Api.Models.Request
{
    public enum eMediaType
    {
        IMAGE,
        VIDEO,
        AUDIO,
        TEXT,
        LINK,
        FILE,
        Unknown
    }
}
