/*
 * Result that also carries raw bytes in a public Data field.
 */
using System;
using Utility.Status;

namespace AiApi.Definition
{
    public class DataResult : Result
    {
        public Byte[] Data;

        public DataResult()
        {
        }
    }
}
