/*
 * Data holders with only auto-properties and no logic; ResponseProivceStation wraps the province
 * list that StationSelectControl reads from isolated storage.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace LanreRa.Hcp.bean
{
    public class StationBean
    {
        public String train { get; set; }
        public String type { get; set; }
        public String startstation { get; set; }
        public String opentime { get; set; }
        public String station { get; set; }
        public String arrivaltime { get; set; }
        public String offsitetime { get; set; }
        public String endstation { get; set; }
        public String endtime { get; set; }
    }
    public class Station
    {
        /// <summary>
        /// In StationSelectControl, id becomes a station tile's Name and name becomes its shown
        /// text, which is what a pick returns.
        /// </summary>
        public String id { get; set; }
        public String name { get; set; }
    }

    public class ResponseProivceStation
    {
        public List<ProviceBean> response { get; set; }
    }
}
