/*
 * Holds a title and a list of infoBean entries, each holding one string.
 */
using System.Collections.Generic;
namespace evdevan.lib.bean
{
    public class IpBean{

        public string title
        {
            get;
            set;
        }
        public List<infoBean> info
        {
            get;
            set;
        }
    }
}
