/*
 * Holds app-wide static values: the loaded configuration in cfg, which Page3 reads the service URL
 * from, the key name "prostation", and a selected-item name that starts null.
 */
using System.IO.IsolatedStorage;
using System.Windows;
using evdevan.lib.common.Util;

namespace evdevan.lib.common.statics
{
    /*
     * 静态数据管理
     * */
    public class StaticValue
    {
        public static string ProviceStation = "prostation";

        /*
         * 配置文件
         * */
        public static ConfigBean cfg
        {
            get;
            set;
        }
		/*
		 * 选中的数据
		 * */
		public static string selectItemName = null;

        public StaticValue()
        {

        }
    }
}
