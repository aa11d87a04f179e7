/* Stand-in for the SmartKey dongle driver ankeylink.dll, entry point AnKeylink (used by
   SMARTKEY.SKEYLINK.smartlink). No key is ever present: every call answers ST_NONE_KEY (-1)
   in the status field of the packed KEY_NET block and returns -1. */
#include <stdint.h>
#include <string.h>

#pragma pack(push, 1)
typedef struct {
    int16_t net_command;
    int32_t net_password;
    int16_t lpt;
    int16_t command;
    uint8_t label[16];
    uint8_t password[16];
    uint8_t data[64];
    int16_t fail_counter;
    int16_t status;
    uint8_t ext_data[352];
} KEY_NET;
#pragma pack(pop)

int16_t AnKeylink(KEY_NET *key)
{
    if (key != NULL)
    {
        memset(key->data, 0, sizeof(key->data));
        key->status = -1; /* ST_NONE_KEY */
    }
    return -1;
}
