/*
 * Numeric status codes carried by Status.Result. Values start at zero for SUCCESS and rise by one
 * in declaration order, so inserting or moving a member renumbers every member after it. The
 * trailing aliases reuse existing values rather than adding new ones.
 */
using System;

namespace Utility
{
    namespace Status
    {
        public enum eStatus : Int32
        {
            /// <summary>
            /// SUCCESS is zero, so default(eStatus) and a Result built with no arguments both
            /// report success.
            /// </summary>
            SUCCESS,
            INVALID_INPUT,
            /// <summary>
            /// Status.Result(Exception) assigns this code.
            /// </summary>
            ERROR,
            ERROR_DB_CONNECTION,
            OBJ_REQUIRED,
            NO_ITEM_FIND,
            XPO_SESSION_REQUIRED,
            INVALID_ID,
            INVALID_IP,
            INVALID_DB_NAME,
            FILE_NOT_FOUND,
            KEY_EXIST,
            ACCESS_DENIED,
            CANCELED,
            INVALID_LOGIN,
            INVALID_COUNT,
            EMPTY_ENVIRONMENT,
            ERROR_SERIALIZE,
            ERROR_LOAD_VIEW,
            RELATION_REQUIRED,
            INITIALIZE_LOGGER,
            ITEMS_REQUIRED,
            INVALID_PARAMETER,
            FAILED,
            INVALID_HANDLE,
            CONTEXT_ERROR,
            INVALID_NUMBER,
            INVALID_CAST,
            ELIMINATION_NOT_ALLOWED,
            KEY_NOT_EXIST,
            OPERATION_NOT_ALLOWED,
            CHECK_RELATION,
            TYPE_NOT_IMPLEMENTED,
            INVALID_HEADER,
            COMMAND_NOT_FOUND,
            NOT_IMPLEMENTED,
            INVALID_ASSOCIATION,

            /// <summary>
            /// Numbering continues without a gap across the blank line above.
            /// </summary>
            ALREADY_INITIALIZED,
            INVALID_GUID,
            GUID_REQUIRED,
            NO_CONNECTION,
            PERMISSION_DENIED,
            DUPLICATE_SERIAL_CODE,
            DATABASE_UPDATED,
            CHECK_SERIES_RELATION,
            AVAILABLE,
            UNAVAILABLE,
            EXPIRED,
            UPDATED,
            OUTDATED,
            PRINTER_ERROR,
            ACCOUNT_NOT_CONFIRMED,
            LOG,
            MOBILE_PHONE_NOT_CONFIRMED,
            INCOMPLETE_PROFILE,
            TWO_FACTOR_AUTH_REQUIRED,
            DATABASE_NOT_UPDATED,
            DATABASE_VERSION_MISMATCH,
            OBJ_DELETED,
            LICENSE_EXPIRED,
            LICENSE_NOT_EXISTS,
            ERROR_GET_LICENSE,

            // Codes of the REST clients and the log manager, appended so that every number above stays as it is.
            EXCEPTION,
            SystemError,
            WARNING,
            BadRequest,
            REST_ERROR,
            CALL_FAILED,
            NO_DATA,
            InternalServerError,
            error_param,
            Faulted,
            PacketEmpty,
            NotInitialize,

            // Other spellings used by the REST clients and their callers for the same codes.
            OK = SUCCESS,
            /// <summary>
            /// Shared values mean ToString or interpolation may print any name mapped to that
            /// value. A switch also cannot have case labels for both an alias and its target.
            /// </summary>
            Ok = SUCCESS,
            ok = SUCCESS,
            Success = SUCCESS,
            /// <summary>
            /// C# names are case-sensitive, so Error and ERROR can both exist with one value.
            /// </summary>
            Error = ERROR,
            Failed = FAILED,
            FAILURE = FAILED,
            Exception = EXCEPTION,
            Warning = WARNING
            
        }


    }
}
