/*
 * Pairs a method name string with an integer parm value.
 */
namespace LanreRa.lib.common.mobile
{
    public class Cmd
    {
        /**请求类型*/
        public string method { get; set; }

        public int parm { get; set; }

    }
}
