/*
 * Holds a deserialized list of Suggest items under its response property.
 */
using System.Collections.Generic;

namespace LanreRa.Hcp.bean
{
    public class ResponseSuggest
    {

        public List<Suggest> response { get; set; }
    }
}
