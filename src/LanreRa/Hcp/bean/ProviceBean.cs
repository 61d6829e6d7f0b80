/*
 * Holds one province: its id, its name and its list of Station entries.
 */
using System.Collections.Generic;

namespace LanreRa.Hcp.bean
{
    public class ProviceBean
    {

        /**
         * 省份编码
         */
        public string id { get; set; }
        /**
         * 省份名称
         */
        public string name { get; set; }
        /**
         * 城市编码
         */
        public List<Station> station { get; set; }

    }
}
