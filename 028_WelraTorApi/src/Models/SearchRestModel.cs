/*
 * Adds a table query to CastOptions. start and length give the row window, search holds string
 * pairs, and order and columns hold one string dictionary per sort rule and per column.
 */
using WelraTor.Api.Support;
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    public class SearchRestModel : CastOptions
    {
        public int start { get; set; }
        public int length { get; set; }
        public Dictionary<string,string> search { get; set; }
        public List<Dictionary<string,string>> order { get; set; }
        public List<Dictionary<string,string>> columns { get; set; }
    }
}
