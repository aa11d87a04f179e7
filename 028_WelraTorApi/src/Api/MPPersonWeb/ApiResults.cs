using System;
using System.Collections.Generic;
using WelraTor.Api.Managers;
using WelraTor.Api.Models;

namespace WelraTor.Api.Api.MPPersonWeb
{
    /// <summary>
    /// Public class ApiResults contains results request classes
    /// </summary>
    public class ApiResults
    {
        public ApiResults()
        {

        }

        /// <summary>
        /// Public class VisitorResult contains visitor info
        /// </summary>
        public class VisitorResult : RestResult
        {
            public MPVisitorRestModel Visitor;

            /// <summary>
            /// Constructor
            /// </summary>
            public VisitorResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public VisitorResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public VisitorResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class PersonsResult contains list of persons info
        /// </summary>
        public class PersonsResult : RestResult
        {
            /// <summary>
            /// Total comes from the server's "Total" key and stays 0 when that key is absent.
            /// </summary>
            public int Total;

            /// <summary>
            /// The request methods set this list to non-null only for OK results; on error results
            /// it stays null.
            /// </summary>
            public List<PersonRestModel> Persons;

            /// <summary>
            /// Constructor
            /// </summary>
            public PersonsResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public PersonsResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public PersonsResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class PersonResult contains Person info
        /// </summary>
        public class PersonResult : RestResult
        {
            public PersonRestModel Person;

            /// <summary>
            /// Constructor
            /// </summary>
            public PersonResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public PersonResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public PersonResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }
    }
}
