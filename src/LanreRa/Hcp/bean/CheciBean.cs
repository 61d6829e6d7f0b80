/*
 * Holds one row of train-number data as plain string properties: station, date, two times, mileage
 * and one value per seat or berth kind.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace LanreRa.Hcp.bean
{
    /// <summary>
    /// Every value, mileage included, is a string, so any numeric parsing is left to the code that
    /// reads it.
    /// </summary>
    public class CheciBean
    {
        
          
        public string station
        {
            get;
            set;
        }
        public string date
        {
            get;
            set;
        }
       

        public string stoptime
        {
            get;
            set;
        }
        public string opentime
        {
            get;
            set;
        }
        public string mileage
        {
            get;
            set;
        }
        public string hardseat
        {
            get;
            set;
        }
        public string sleepermiddleseat
        {
            get;
            set;
        }
        public string softseat
        {
            get;
            set;
        }
        public string sleeperbuttonseat
        {
            get;
            set;
        }
    }
}
