namespace SMARTKEY {
    public enum SK_ERRORS: short {
        ST_OK               = 0,
        ST_NONE_KEY         = -1,  
        ST_SYNT_ERR         = -2,  
        ST_LABEL_FAILED     = -3,  
        ST_PW_DATA_FAILED   = -4,  
        ST_EXEC_ERROR       = -16,  
        ST_HW_FAILURE       = -20
    }

    public enum SK_CONSTANTS:int{
        LABEL_LENGTH           = 16,
        PASSWORD_LENGTH        = 16,
        DATA_LENGTH            = 64,
        EXTENDED_DATA_LENGTH   = 352, 
        SCRAMBLE_LENGTH        = 8
    }

    public enum SK_COMMANDS:short
    {
        SCRAMBLING_MODE        = 0x0073, // 's'
        READING_MODE           = 0x0072, // 'r'
        WRITING_MODE           = 0x0077, // 'w'
        FIXING_MODE            = 0x0066, // 'f'
        LOCATING_MODE          = 0x006c, // 'l'
        COMPARING_MODE         = 0x0063, // 'c'
        PROGRAMMING_MODE       = 0x0070, // 'p'

        MODEL_READING_MODE     = 0x006d, // 'm'
        ENCRYPTING_MODE        = 0x0065, // 'e'

        BLOCK_READING_MODE     = unchecked((short)0x7262), // 'rb'
        BLOCK_WRITING_MODE     = unchecked((short)0x7762), // 'wb'

        SERIAL_NUMBER_READING_MODE = 0x006e, // 'n'
        FIX_READING_MODE           = 0x0078, // 'x'
        EXT_MODEL_READING_MODE     = 0x0068, // 'h'
        FAIL_COUNTER_READING_MODE  = 0x0061, // 'a'

        DEACTIVATE_ACCESS_MODE    = unchecked((short)0x6464), // 'dd'
        ACTIVATE_ACCESS_MODE      = unchecked((short)0x6164), // 'ad'
        ANTIHACKER_MODE           = 0x0074 // 't'
    }
    public enum SK_MODELS:byte
    {
        SKEY_NONE         = 0x30,  // '0'

	    SKEY_FX           = 0x31,  // '1'
	    SKEY_PR           = 0x32,  // '2'
	    SKEY_EP           = 0x33,  // '3'
	    SKEY_NET_5        = 0x34,  // '4'
    	SKEY_NET_10       = 0x35,  // '5'
    	SKEY_NET_25       = 0x36,  // '6'
    	SKEY_NET_50       = 0x37,  // '7'

    	SKEY_NET_NL       = 0x38,  // '8'
    	SKEY_SP           = 0x39,  // '9'

    	SKEY_NET          = 0x41,  // 'A'
    	SKEY_SB           = 0x42,  // 'B'
    	SKEY_WI           = 0x43   // 'C'
    }
    public enum SK_NET_COMMANDS:short
    {
       // operating modes
        USER_NUMBER_MODE       = 0x0055,  // 'U'
        NET_KEY_OPEN           = 0x004f,  // 'O'
        NET_KEY_CLOSE          = 0x0043,  // 'C'
        NET_KEY_ACCESS         = 0x0041   // 'A'
    }
    public enum SK_NET_ERRORS:short{
       // standard errors
        ST_OK                 = 0,
        ST_NONE_KEY           = -1,  
        ST_SYNT_ERR           = -2,  
        ST_LABEL_FAILED       = -3,  
        ST_PW_DATA_FAILED     = -4,  
        ST_EXEC_ERROR         = -16,  
        ST_HW_FAILURE         = -20,
        ST_NET_ERROR          = -5,
        ST_CLOSE_ERROR        = -6,
        ST_ACCESS_ERROR       = -7,
        ST_USER_ERROR         = -8,
        ST_NET_PWD_ERR        = -9,
        ST_TSR_NOT_INST       = -10,
        ST_INIT_ERROR         = -11,
        ST_PATH_ERR           = -12,
        ST_DRIVER_NOT_INST    = -13,
        ST_TOO_MANY_OPEN_KEY  = -14,
        ST_NET_PASS_INVALID   = -15,
        ST_NET_CONF_ERROR     = -21,
        ST_NET_ANP_INIT_ERROR = -22,
        ST_NET_TCPIP_INIT_ERROR = -23,
        ST_NET_NOVELL_INIT_ERROR = -24,
        ST_NET_LOCAL_INIT_ERROR = -25,
        ST_NET_KEY_NOT_MAP    = -26 
    }
    public enum  SK_NET_TYPES:byte
    {
        NET_TYPE_LOCAL   = 0x00,
        NET_TYPE_IPX     = 0x01,
        NET_TYPE_ANP     = 0x02,
        NET_TYPE_TCPIP   = 0x03
    }
}
