/*
 * Holds a list of hcpBean entries under a single property named response.
 */
using System.Collections.Generic;

namespace evdevan.lib.bean
{
   public  class ReshcpBean
    {
       public List<hcpBean> response { get; set; }
    }
}
