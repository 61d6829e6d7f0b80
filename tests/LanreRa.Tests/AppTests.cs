using System.IO;
using System.IO.IsolatedStorage;
using evdevan.lib.common.Util;
using LanreRa.Hcp.bean;
using Microsoft.Phone;
using Xunit;

namespace LanreRa.Tests
{
    public class AppTests
    {
        /// <summary>Starts the app on the phone stand-in as a phone would; fresh means never run before.</summary>
        internal static Phone Launch(string answers = "", bool fresh = true)
        {
            string app = typeof(App).Assembly.Location;
            if (fresh) File.Delete(Path.Combine(Path.GetDirectoryName(app), Phone.SettingsFileName));
            var phone = new Phone(new StringReader(answers), new StringWriter());
            phone.Launch(app);
            return phone;
        }

        [Fact]
        public void LaunchShowsTheSearchTabWithConfigAndStationsStored()
        {
            Phone phone = Launch();

            string screen = phone.Screen();
            Assert.Contains("==== /MainPage.xaml ====", screen);
            Assert.Contains("[查询]   关于   反馈", screen);
            foreach (string box in new[] { "startb", "etartb", "c_textbox", "st_textbox" }) Assert.Contains("[" + box + ": ]", screen);

            ConfigBean config;
            Assert.True(IsolatedStorageSettings.ApplicationSettings.TryGetValue("config", out config));
            Assert.Equal(new[] { "hcp-wp7", "wp7-market", "火车票查询", "1.0.2", "http://localhost:8080/" },
                         new[] { config.appid, config.channel, config.appname, config.sdkv, config.url });
            Assert.True(config.log);

            ResponseProivceStation stations;
            Assert.True(IsolatedStorageSettings.ApplicationSettings.TryGetValue("prostation", out stations));
            Assert.Contains(stations.response, p => p.name == "北京市" && p.station.Exists(s => s.name == "北京西"));
        }
    }
}
