/*
 * Wraps a list of StationBean entries in one property named response.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace LanreRa.Hcp.bean
{
    public class ResponseStation
    {
         
        public List<StationBean> response
        {
            get;
            set;
        }
    }
}
