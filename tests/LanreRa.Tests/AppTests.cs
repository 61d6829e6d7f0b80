using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using System.Threading;
using evdevan.lib.common.interfaces;
using evdevan.lib.common.mobile;
using evdevan.lib.common.statics;
using evdevan.lib.common.Util;
using LanreRa.Hcp.bean;
using Microsoft.Phone;
using Xunit;

namespace LanreRa.Tests
{
    /// <summary>Each job of the app as a user does it: taps, typing and Back on the phone stand-in.</summary>
    [Collection("server")]
    public class AppTests
    {
        /// <summary>
        /// The app's message for a failed request, looked for in the phone's output after
        /// ServerDown.
        /// </summary>
        const string NetworkError = "网络异常，请检查网络或与我联系";
        readonly ServerFixture server;

        public AppTests(ServerFixture server) { this.server = server; }

        /// <summary>Starts the app on the phone stand-in as a phone would; fresh means never run before.</summary>
        internal static Phone Launch(string answers = "", bool fresh = true)
        {
            string app = typeof(App).Assembly.Location;
            // File.Delete does nothing when the file is absent, so a first run needs no check.
            // Deleting it is what makes the launch fresh, while fresh: false keeps what the last
            // run stored.
            if (fresh) File.Delete(Path.Combine(Path.GetDirectoryName(app), Phone.SettingsFileName));
            // The answers reader supplies replies to the phone's prompts in order; the Back test
            // passes "cancel" and then "ok" for its two Backs.
            var phone = new Phone(new StringReader(answers), new StringWriter());
            phone.Launch(app);
            return phone;
        }

        /// <summary>
        /// Fails with the key's name when the setting is absent, rather than going on with a
        /// default value.
        /// </summary>
        static T Stored<T>(string key)
        {
            T value;
            Assert.True(IsolatedStorageSettings.ApplicationSettings.TryGetValue(key, out value), key + " is not stored");
            return value;
        }

        /// <summary>
        /// Searches a snapshot of the log from its end, so after a relaunch the newest report is
        /// found; the result is null when nothing has been reported.
        /// </summary>
        string LastReport() { return server.Log.FindLast(line => line.StartsWith("openhcp:")); }

        /// <summary>Makes the server unreachable for the rest of this run of the app.</summary>
        static void ServerDown() { StaticValue.cfg.url = "http://localhost:1/"; }

        [Fact]
        public void LaunchShowsTheSearchTabAndNoticeAndReportsThePreviousOpenTime()
        {
            Phone phone = Launch();

            string screen = phone.Screen();
            Assert.Contains("==== /MainPage.xaml ====", screen);
            Assert.Contains("[查询]   关于   反馈", screen);
            // The four search boxes start empty on a fresh install.
            foreach (string box in new[] { "startb", "etartb", "c_textbox", "st_textbox" }) Assert.Contains("[" + box + ": ]", screen);
            // The notice is the text the fixture passed to the server with --notice.
            Assert.Contains("[MessageBox] " + ServerFixture.Notice, phone.Output.ToString());

            ConfigBean config = Stored<ConfigBean>("config");
            // The stored config's url points at the port the fixture started the server on.
            Assert.Equal(new[] { "hcp-wp7", "wp7-market", "火车票查询", "1.0.2", "http://localhost:8080/" },
                         new[] { config.appid, config.channel, config.appname, config.sdkv, config.url });
            Assert.True(config.log);
            Assert.Contains(Stored<ResponseProivceStation>("prostation").response,
                            p => p.name == "北京市" && p.station.Exists(s => s.name == "北京西"));
            // Nothing is stored before a fresh first run, so the report's used field is empty
            // here; the relaunch below expects this run's opentime in that place.
            Assert.EndsWith("used|:", LastReport());
            Assert.Contains("usercode " + Ph7Util.GetRequestBean().usercode + " ", LastReport());

            string opentime = Stored<string>("opentime");
            phone.Close();
            Launch(fresh: false);
            Assert.EndsWith("used|" + opentime + ":", LastReport());
        }

        [Fact]
        public void StationToStationSearchListsTrainsAndKeepsThemForTheNextSearch()
        {
            Phone phone = Launch();
            phone.Type("startb", "北京");
            phone.Type("etartb", "上海虹桥");
            phone.Tap("submit");

            string list = phone.Screen();
            Assert.Contains("==== /Hcp/Page1.xaml ====", list);
            Assert.Contains("北京到上海虹桥", list);
            Assert.Contains("G1  09:00-13:48  详情...", list);
            Assert.DoesNotContain("载入中...", list);

            // A finger scrolling over a row, or over the 车次 line, opens nothing.
            phone.Slide("G1");
            Assert.Equal(list, phone.Screen());
            phone.Tap("G1");
            string details = phone.Screen();
            Assert.Contains("历时: 4小时48分", details);
            phone.Slide("G1");
            Assert.Equal(details, phone.Screen());
            phone.Tap("G1");
            Assert.Contains("(G1次)", phone.Screen());
            // The two Backs leave the stops page and then the details, and the list must come back
            // exactly as it was first drawn.
            phone.Back();
            phone.Back();
            Assert.Equal(list, phone.Screen());

            // Back on the main page, a second route is searched so the last result no longer
            // belongs to the first route, and then the first route is repeated without a server.
            phone.Back();
            phone.Type("startb", "北京西");
            phone.Type("etartb", "广州");
            phone.Tap("submit");
            phone.Back();
            phone.Type("startb", "北京");
            phone.Type("etartb", "上海虹桥");
            ServerDown();
            phone.Tap("submit");
            // The request fails and its error is shown, yet the list is still drawn, from what the
            // first search stored.
            Assert.Contains(NetworkError, phone.Output.ToString());
            Assert.Contains("G1  09:00-13:48  详情...", phone.Screen());
            // The details come from this route's stored list, not from the last route searched.
            phone.Tap("G1");
            Assert.Contains("历时: 4小时48分", phone.Screen());
        }

        [Fact]
        public void TrainNumberSearchListsStopsWithDetails()
        {
            Phone phone = Launch();
            phone.Type("c_textbox", "G1");
            phone.Tap("c_submit");

            string screen = phone.Screen();
            Assert.Contains("==== /Hcp/Page2.xaml ====", screen);
            Assert.Contains("(G1次)", screen);
            Assert.Contains("济南     10:45-10:47    详情...", screen);

            // A slide over a stop leaves the screen unchanged; only a tap opens its details.
            phone.Slide("济南");
            Assert.Equal(screen, phone.Screen());
            phone.Tap("济南");
            screen = phone.Screen();
            Assert.Contains("里程(公里): 495", screen);
            Assert.Contains("硬座: 29.7元", screen);

            // Another train, then this one again with no server: its stored stops give the details.
            phone.Back();
            phone.Back();
            phone.Type("c_textbox", "G79");
            phone.Tap("c_submit");
            phone.Back();
            phone.Type("c_textbox", "G1");
            ServerDown();
            phone.Tap("c_submit");
            phone.Tap("济南");
            Assert.Contains("里程(公里): 495", phone.Screen());
        }

        [Fact]
        public void StationSearchListsTrainsWithDetailsLeadingToTheirStops()
        {
            Phone phone = Launch();
            phone.Type("st_textbox", "济南");
            phone.Tap("st_submit");

            string screen = phone.Screen();
            Assert.Contains("==== /Hcp/Page3.xaml ====", screen);
            Assert.Contains("济南站", screen);
            Assert.Contains("T25   13:38-13:46  详情...", screen);

            phone.Slide("T25");
            Assert.Equal(screen, phone.Screen());
            phone.Tap("T25");
            screen = phone.Screen();
            Assert.Contains("车次: T25   ->途经站", screen);
            Assert.Contains("终点站: 青岛", screen);
            phone.Slide("T25");
            Assert.Equal(screen, phone.Screen());

            // Tapping T25 within the details opens that train's stops page.
            phone.Tap("T25");
            Assert.Contains("(T25次)", phone.Screen());

            // Another station, then this one again with no server: its stored trains give the details.
            phone.Back();
            phone.Back();
            phone.Back();
            phone.Type("st_textbox", "广州");
            phone.Tap("st_submit");
            phone.Back();
            phone.Type("st_textbox", "济南");
            ServerDown();
            phone.Tap("st_submit");
            phone.Tap("T25");
            Assert.Contains("终点站: 青岛", phone.Screen());
        }

        [Fact]
        public void StationPickerFillsTheBoxOnDoneAndClosesOnCancel()
        {
            Phone phone = Launch();
            // A tap on a box opens the station picker, with Done and Cancel on its app bar; a
            // province is tapped before one of its stations.
            phone.Tap("startb");
            Assert.Contains("---- app bar: 完成 | 取消", phone.Screen());
            phone.Tap("北京市");
            phone.Tap("北京西");
            phone.Tap("完成");
            string screen = phone.Screen();
            Assert.Contains("[startb: 北京西]", screen);
            Assert.DoesNotContain("---- popup ----", screen);

            phone.Tap("etartb");
            phone.Tap("广东省");
            phone.Tap("深圳");
            // Cancel closes the picker without writing the station that was chosen.
            phone.Tap("取消");
            screen = phone.Screen();
            Assert.Contains("[etartb: ]", screen);
            Assert.DoesNotContain("---- popup ----", screen);

            // Once 选择型输入 is tapped, tapping a box no longer opens the picker.
            phone.Tap("选择型输入");
            phone.Tap("etartb");
            Assert.DoesNotContain("---- popup ----", phone.Screen());
        }

        [Fact]
        public void AboutTabShowsTheVersionFromTheConfig()
        {
            Phone phone = Launch();
            phone.Tap("关于");

            string screen = phone.Screen();
            Assert.Contains("查询   [关于]   反馈", screen);
            Assert.Contains("名称: 火车票查询", screen);
            Assert.Contains("所属公司: ", screen);
            Assert.Contains("联系我:", screen);
            // The name and version shown are the appname and sdkv stored in the config, as the
            // launch test checks.
            Assert.Contains("当前版本: v1.0.2", screen);
            Assert.Contains("介绍: ", screen);
        }

        [Fact]
        public void FeedbackIsSubmittedOnceAndListedAsOwn()
        {
            Phone phone = Launch();
            phone.Tap("反馈");
            // This first submit, with the box still empty, is refused with the empty-box message.
            phone.Tap("提交");
            // 查 and 询 give a '+' in the request's Base64, which a form reads as a space unless encoded.
            string text = "希望增加余票查询 " + Guid.NewGuid().ToString("N").Substring(0, 8);
            phone.Type("textbox", text);
            phone.Tap("提交");
            // The repeated submit must not send the text again: below, the thanks appear once and
            // the empty-box message twice.
            phone.Tap("提交");

            string output = phone.Output.ToString();
            Assert.Single(Regex.Matches(output, "感谢您的宝贵建议！"));
            Assert.Equal(2, Regex.Matches(output, "还是说点什么吧！").Count);

            // Leaving the tab and coming back redraws the list, where the user's own entry is
            // marked with the usercode and 我.
            phone.Tap("查询");
            phone.Tap("反馈");
            string screen = phone.Screen();
            Assert.Contains("UID:" + Ph7Util.GetRequestBean().usercode + "(我)", screen);
            // The random suffix makes the text unique, so this match is this run's entry and not
            // an older one with the same words.
            Assert.Contains(text, screen);
        }

        [Fact]
        public void BackOnTheMainPageAsksAndOkSavesTheCloseTime()
        {
            // The answers reply to the two exit prompts in order: cancel keeps the app open and ok
            // closes it.
            Phone phone = Launch("cancel\nok\n");
            phone.Back();
            Assert.False(phone.Closed);
            Assert.Contains("==== /MainPage.xaml ====", phone.Screen());

            phone.Back();
            Assert.True(phone.Closed);
            string closetime = Stored<string>("closetime");

            // The closetime saved on exit survives the relaunch and ends that launch's report.
            Launch(fresh: false);
            Assert.Equal(closetime, Stored<string>("closetime"));
            Assert.EndsWith(":" + closetime, LastReport());
        }

        [Fact]
        public void EmptyFieldsAreRefusedAndAFailedRequestShowsTheNetworkError()
        {
            Phone phone = Launch();
            phone.Tap("submit");
            phone.Tap("c_submit");
            // Text of only spaces is refused in the same way as an empty box.
            phone.Type("st_textbox", "   ");
            phone.Tap("st_submit");
            string output = phone.Output.ToString();
            foreach (string message in new[] { "站名不能为空！", "车次不能为空！", "车站名不能为空！" }) Assert.Contains(message, output);
            Assert.Contains("==== /MainPage.xaml ====", phone.Screen());

            ServerDown();
            phone.Type("c_textbox", "G1");
            phone.Tap("c_submit");
            Assert.Contains(NetworkError, phone.Output.ToString());
            // The loading text is taken down after the failure as well.
            Assert.DoesNotContain("载入中...", phone.Screen());

            // Sent from a pool thread: WebClient would post its reply to this thread's context, which the wait blocks.
            var reply = new Reply();
            ThreadPool.QueueUserWorkItem(state => new HttpUtil(reply).HttpGet(StaticValue.cfg.url, 1));
            // A failed GET must still call back within 20 seconds.
            Assert.True(reply.Done.WaitOne(TimeSpan.FromSeconds(20)), "a failed GET gave no reply");
            Assert.Null(reply.Bean);
        }

        /// <summary>Takes the reply that HttpUtil hands back.</summary>
        class Reply : BaseInterFace
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            /// <summary>
            /// Starts non-null, so the null checked later can only come from the callback.
            /// </summary>
            public ResponseBean Bean = new ResponseBean();
            public void CallBackResult(ResponseBean resBean, int flag) { Bean = resBean; Done.Set(); }
            public void MenueCallBack(string[] str, int flag) { }
        }

        [Fact]
        public void RepliesSetTheUsercodeAndBadJsonGivesNull()
        {
            Launch();
            Assert.Null(JsonUtil.jsonToBean(null, typeof(ResponseBean)));
            Assert.Null(JsonUtil.jsonToBean("", typeof(ResponseBean)));
            // Cut-off JSON gives null, as null and empty text do, rather than throwing.
            Assert.Null(JsonUtil.jsonToBean("{\"cmd\":", typeof(ResponseBean)));

            // Text that is not JSON at all gives a null response.
            Assert.Null(Ph7Util.GetResponseBean("not json"));
            // The usercode is first checked to differ from 77, so the change below can only come
            // from this reply, whose cmd holds a setusercode call as escaped JSON text.
            Assert.NotEqual("77", Ph7Util.GetRequestBean().usercode);
            Assert.NotNull(Ph7Util.GetResponseBean("{\"cmd\":\"{\\\"method\\\":\\\"setusercode\\\",\\\"parm\\\":77}\"}"));
            Assert.Equal("77", Ph7Util.GetRequestBean().usercode);
        }
    }
}
