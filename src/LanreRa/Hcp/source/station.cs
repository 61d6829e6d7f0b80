/*
 * Keeps the app's built-in list of provinces and their stations as one JSON string constant.
 */
namespace LanreRa.Hcp.source
{
    /// <summary>
    /// The bundled province and station list, the JSON of a ResponseProivceStation; SoftOpen stores
    /// it when no downloaded list is stored yet.
    /// </summary>
    public class station
    {
        /// <summary>
        /// The text is an object whose "response" array holds one entry per province, each with a
        /// string id, a name and a "station" array of id and name pairs. Each station id is its
        /// province id followed by two digits, so province "11" has stations "1101" and "1102". The
        /// quotes must stay escaped for the text to remain valid JSON.
        /// </summary>
        public const string stationjson = "{\"response\":[{\"id\":\"1\",\"name\":\"北京市\",\"station\":[{\"id\":\"101\",\"name\":\"北京\"},{\"id\":\"102\",\"name\":\"北京西\"}]},{\"id\":\"2\",\"name\":\"天津市\",\"station\":[{\"id\":\"201\",\"name\":\"天津\"}]},{\"id\":\"3\",\"name\":\"河北省\",\"station\":[{\"id\":\"301\",\"name\":\"石家庄\"}]},{\"id\":\"4\",\"name\":\"山东省\",\"station\":[{\"id\":\"401\",\"name\":\"济南\"},{\"id\":\"402\",\"name\":\"青岛\"}]},{\"id\":\"5\",\"name\":\"江苏省\",\"station\":[{\"id\":\"501\",\"name\":\"南京\"},{\"id\":\"502\",\"name\":\"苏州\"}]},{\"id\":\"6\",\"name\":\"上海市\",\"station\":[{\"id\":\"601\",\"name\":\"上海\"},{\"id\":\"602\",\"name\":\"上海虹桥\"}]},{\"id\":\"7\",\"name\":\"浙江省\",\"station\":[{\"id\":\"701\",\"name\":\"杭州\"}]},{\"id\":\"8\",\"name\":\"河南省\",\"station\":[{\"id\":\"801\",\"name\":\"郑州\"}]},{\"id\":\"9\",\"name\":\"湖北省\",\"station\":[{\"id\":\"901\",\"name\":\"武汉\"}]},{\"id\":\"10\",\"name\":\"湖南省\",\"station\":[{\"id\":\"1001\",\"name\":\"长沙\"}]},{\"id\":\"11\",\"name\":\"广东省\",\"station\":[{\"id\":\"1101\",\"name\":\"广州\"},{\"id\":\"1102\",\"name\":\"深圳\"}]}]}";
    }
}
