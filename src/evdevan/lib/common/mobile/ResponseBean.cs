/*
 * Holds one server reply as settable string properties plus a string-to-string map, filled by JSON
 * parsing. ReturnMe reads only bussinessData, which for the suggestion request holds JSON that is
 * parsed again into ResponseSuggest. It checks only whether the whole bean is null.
 */
using System.Collections.Generic;

namespace evdevan.lib.common.mobile
{
    /// <summary>
    /// 数据响应bean
    /// </summary>
    public class ResponseBean
    {
        public string resultFlag { get; set; }
        public string resultExceptionfInfo { get; set; }
        public string key { get; set; }
        public string dateType { get; set; }
        public string sessionid { get; set; }
        public string clientid { get; set; }
        public string backurl { get; set; }
        public string bussinessData { get; set; }
        public string medium { get; set; }
        public string sespublic { get; set; }
        public string cmd { get; set; }
        public Dictionary<string, string> map { get; set; }
        public string alertContent { get; set; }
        public string closeLoginout { get; set; }
        public string pictureUrl { get; set; }
    }
}
