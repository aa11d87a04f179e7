/*
 * Carries the outcome of an operation: an eStatus code, an optional exception and an execution
 * time. Error is derived lazily: when no exception was given and the status is not SUCCESS, the
 * first read creates one that names the status, so a non-success result reports a non-null Error.
 */
using System;

namespace MapMobData.Net.Utility
{
    public class MobStatus
    {
        /// <summary>
        /// SUCCESS is 0, so a Result whose Status was never set counts as success.
        /// </summary>
        public enum eStatus
        {
            SUCCESS = 0,
            INVALID_INPUT = 1,
            ERROR = 2,
            ERROR_DB_CONNECTION = 3,
            OBJ_REQUIRED = 4,
            NO_ITEM_FIND = 5,
            XPO_SESSION_REQUIRED = 6,
            INVALID_ID = 7,
            INVALID_IP = 8,
            INVALID_DB_NAME = 9,
            FILE_NOT_FOUND = 10,
            KEY_EXIST = 11,
            ACCESS_DENIED = 12,
            CANCELED = 13,
            INVALID_LOGIN = 14,
            INVALID_COUNT = 15,
            EMPTY_ENVIRONMENT = 16,
            ERROR_SERIALIZE = 17,
            ERROR_LOAD_VIEW = 18,
            RELATION_REQUIRED = 19,
            INITIALIZE_LOGGER = 20,
            ITEMS_REQUIRED = 21,
            INVALID_PARAMETER = 22,
            FAILED = 23,
            INVALID_HANDLE = 24,
            CONTEXT_ERROR = 25,
            INVALID_NUMBER = 26,
            INVALID_CAST = 27,
            ELIMINATION_NOT_ALLOWED = 28,
            KEY_NOT_EXIST = 29,
            OPERATION_NOT_ALLOWED = 30,
            CHECK_RELATION = 31,
            TYPE_NOT_IMPLEMENTED = 32,
            INVALID_HEADER = 33,
            COMMAND_NOT_FOUND = 34,
            NOT_IMPLEMENTED = 35,
            INVALID_ASSOCIATION = 36,
            ALREADY_INITIALIZED = 37,
            INVALID_GUID = 38,
            GUID_REQUIRED = 39,
            NO_CONNECTION = 40,
            PERMISSION_DENIED = 41,
            DUPLICATE_SERIAL_CODE = 42,
            DATABASE_UPDATED = 43,
            CHECK_SERIES_RELATION = 44,
            AVAILABLE = 45,
            UNAVAILABLE = 46,
            EXPIRED = 47,
            UPDATED = 48,
            OUTDATED = 49,
            PRINTER_ERROR = 50,
            ACCOUNT_NOT_CONFIRMED = 51,
            LOG = 52,
            MOBILE_PHONE_NOT_CONFIRMED = 53,
            INCOMPLETE_PROFILE = 54,
            TWO_FACTOR_AUTH_REQUIRED = 55,
            DATABASE_NOT_UPDATED = 56,
            DATABASE_VERSION_MISMATCH = 57,
            OBJ_DELETED = 58,
        }

        public class Result
        {
            public eStatus Status { get; set; }

            public Exception Error
            {
                get
                {
                    // For example, Result(eStatus.INVALID_INPUT) holds no exception until Error is
                    // read; the read then creates and keeps "Operation Error. Status
                    // INVALID_INPUT".
                    if (m_cError == null && Status != eStatus.SUCCESS)
                    {
                        m_cError = new Exception($"Operation Error. Status {Status}");
                    }

                    return m_cError;
                }
                set { m_cError = value; }
            }

            private Exception m_cError { get; set; }

            public long ExecutionTime { get; set; }

            public Result(eStatus eStatus, Exception cException = null)
            {
                Status = eStatus;
                Error = cException;
            }

            /// <summary>
            /// An empty message leaves Error unset, so the getter's generic text is used instead.
            /// </summary>
            public Result(eStatus eStatus, string csError)
            {
                Status = eStatus;
                if (!string.IsNullOrEmpty(csError))
                {
                    Error = new Exception(csError);
                }
            }

            /// <summary>
            /// With no argument C# picks the parameterless constructor below, so new Result() means
            /// SUCCESS; this one gives ERROR only when called with an exception argument, even a
            /// null one.
            /// </summary>
            public Result(Exception cException = null)
            {
                Status = eStatus.ERROR;
                Error = cException;
            }

            /// <summary>
            /// Leaves Status at its default SUCCESS and Error null; ExtractAnlz returns this for a
            /// completed extraction.
            /// </summary>
            public Result()
            {
                ;
            }
        }
    }
}
