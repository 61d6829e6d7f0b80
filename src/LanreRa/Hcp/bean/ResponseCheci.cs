/*
 * Holds a list of CheciBean items under a single property named response.
 */
using System.Collections.Generic;

namespace LanreRa.Hcp.bean
{ public class ResponseCheci
    { 
        public List<CheciBean> response { get; set; }
    }
}
