/*
 * Plain data holder with four public string properties and no logic.
 */
using System;

namespace LanreRa.Hcp.bean
{
    public class SuggestBack
    {
        public String id { get; set; }
        public String sugid { get; set; }
        public String backcontext { get; set; }
        public String flag { get; set; }
    }
}
