/*
 * Result pairs an eStatus code with an optional exception and an execution time. For any status
 * other than SUCCESS, reading Error never yields null. When no exception was given, the first read
 * creates a generic one naming the status and keeps it.
 */
using System;

namespace Utility
{
    namespace Status
    {
		public class Result
        {
            public Result(eStatus eStatus, Exception cException = null)
            {
                Status = eStatus;
                Error = cException;
            }

            /// <summary>
            /// An empty or null message leaves Error unset, so it is filled lazily like a missing
            /// exception.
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
            /// Status is ERROR even when no exception is passed; success needs the parameterless
            /// constructor or an explicit SUCCESS.
            /// </summary>
            public Result(Exception cException = null)
            {
                Status = eStatus.ERROR;
                Error = cException;
            }

            /// <summary>
            /// Status stays at SUCCESS, its zero value, and Error reads as null.
            /// </summary>
            public Result() { }

            public eStatus Status { get; set; }

            public Exception Error
            {
                get
                {
                    // A stored null, including one assigned through the setter, is replaced on the
                    // next read whenever the status is not SUCCESS.
                    if ((m_cError == null) && (Status != eStatus.SUCCESS))
                    {
                        m_cError = new Exception($"Operation Error. Status {Status}");
                    }

                    return m_cError;
                }
                set
                {
                    m_cError = value;
                }
            }

            Exception m_cError { get; set; }

            public long ExecutionTime { get; set; }

        }
           
    }
}
