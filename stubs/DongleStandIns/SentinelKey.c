/* Stand-in for the Sentinel dongle library SentinelKey.dll (used by LicUtility.AnlSentinelKey).
   No dongle is ever present: ExistKey reports "no key" and GetKeyId finds no id. */
#include <stddef.h>

int ExistKey(void)
{
    return 1; /* non-zero: no key present */
}

int GetKeyId(char **pstr)
{
    if (pstr != NULL)
        *pstr = NULL;
    return 0; /* zero: no id could be read */
}
