/*
 * Builds a station-lookup page entirely in code: a loading bar, a logo row, and a pivot whose
 * first item lists the trains at a station and whose second item shows one train's details. On
 * construction it posts the station name saved under "sdata" through HttpUtil with flag 1. If a
 * reply for that name is already stored, it shows that reply at once. CallBackResult then stores
 * the fresh reply under "stations" and under the name, and rebuilds the list on the UI thread.
 * Tapping a train fills the detail item from the stored reply, and tapping its "车次" line saves
 * that value as "sdata" and opens Page2.
 */
using Microsoft.Phone.Controls;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using evdevan.lib.common.interfaces;
using evdevan.lib.common.mobile;
using evdevan.lib.common.Util;
using evdevan.lib.common.statics;
using LanreRa.Hcp.bean;
using System.Windows.Navigation;
using Microsoft.Phone.Controls.Primitives;
using System.ComponentModel;

namespace LanreRa.Hcp
{
    public partial class Page3 : PhoneApplicationPage, BaseInterFace
    {
        private Pivot rootPivot;
        /// <summary>
        /// body holds the train list in the first pivot item, and bodyitem holds one train's fields
        /// in the second.
        /// </summary>
        private ListBox body,bodyitem;
        /// <summary>
        /// Holds the loading text and progress bar; it is collapsed once a fresh reply arrives or
        /// an error is shown.
        /// </summary>
        private Canvas topbar;
        private PivotItem item1, item2;
        private TextBlock ftitle;
        /// <summary>
        /// The station name read from "sdata" in getHttpSource; it is also the settings key under
        /// which that station's reply is cached, and toItem reads the list back from it.
        /// </summary>
        private string key;

        public Page3()
        {
            InitializeComponent();
            // Controls are built before the request starts, so every field the callbacks touch
            // exists before any reply can arrive.
            InitPage();
        }
        private void InitPage()
        {
            LayoutRoot.Background = new SolidColorBrush(Color.FromArgb(255, 0, 160, 233));

            // add top bar
            topbar = new Canvas();
            topbar.Background = new SolidColorBrush(Colors.White);
            topbar.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            topbar.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            topbar.Margin = new Thickness(0, 0, 0, 0);
            topbar.Height = 25;
            ftitle = new TextBlock();
            ftitle.Height = 25;
            ftitle.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            ftitle.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            ftitle.Margin = new Thickness(2, 0, 0, 0);
            ftitle.FontSize = 20;
            ftitle.Name = "ftitle";
            // This text changes when a cached reply is shown; the bar itself stays visible until a
            // fresh reply or an error collapses it.
            ftitle.Text = "载入中...";
            ftitle.Foreground = new SolidColorBrush(Colors.Red);
            topbar.Children.Add(ftitle);
            ProgressBar pg = new ProgressBar();
            pg.IsIndeterminate = true;
            // The 70-pixel left margin places the bar to the right of the title text.
            pg.Margin = new Thickness(70, 10, 0, 0);
            pg.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            pg.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            pg.Width = 410;
            pg.Height = 5;
            pg.Foreground = new SolidColorBrush(Colors.Red);
            topbar.Children.Add(pg);
            LayoutRoot.Children.Add(topbar);

            // add logo
            Canvas logo = new Canvas();
            logo.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            logo.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            // The top margin of 25 equals topbar's height, so the logo row sits directly below the
            // loading bar.
            logo.Margin = new Thickness(0, 25, 0, 0);
            Image img = new Image();
            img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/LanreRa;component/source/img/log.png", UriKind.RelativeOrAbsolute));
            img.Stretch = System.Windows.Media.Stretch.Fill;
            img.HorizontalAlignment = HorizontalAlignment.Left;
            img.VerticalAlignment = VerticalAlignment.Top;
            img.Width = 26;
            img.Height = 26;
            img.Margin = new Thickness(12, 0, 0, 0);
            logo.Children.Add(img);
            TextBlock tb = new TextBlock();
            tb.Text = "车站查询";
            tb.Height = 25;
            tb.Width = 250;
            tb.Margin = new Thickness(45, 0, 0, 0);
            tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tb.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            tb.Foreground = new SolidColorBrush(Color.FromArgb(255, 250, 245, 90));
            logo.Children.Add(tb);
            LayoutRoot.Children.Add(logo);

            // add pivot
            rootPivot = new Pivot();
            rootPivot.Name = "rootPivot";
            rootPivot.Title = " ";
            item1 = new PivotItem();
            item1.Header = "列车列表";
            item2 = new PivotItem();
            item2.Header = "列车详情";
            rootPivot.Items.Add(item1);
            rootPivot.Items.Add(item2);
            LayoutRoot.Children.Add(rootPivot);

            // add list box
            body = new ListBox();
            body.Name = "body";
            body.Margin = new Thickness(0, 0, 0, 0);
            body.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            body.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            body.Width = 480;
            item1.Content = body;
            bodyitem = new ListBox();
            bodyitem.Name = "bodyitem";
            bodyitem.Margin = new Thickness(0, 0, 0, 0);
            bodyitem.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            bodyitem.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            bodyitem.Width = 480;
            item2.Content = bodyitem;

            //获取数据
            getHttpSource();
        }

        /**
         * 获取网页资源
         */
        private void getHttpSource()
        {
            // Only bussinessData is filled in here; the other request fields come from Ph7Util.
            RequestBean r = Ph7Util.GetRequestBean();

            string sdata = null;
            // If "sdata" is unset, sdata stays null and the concatenation below turns it into an
            // empty string, giving {"station":""}; a saved name A gives {"station":"A"}.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue("sdata", out sdata);
            key = sdata;
            sdata = "{\"station\":\"" + sdata + "\"}";
            Logger.info("提交数据:" + sdata);
            // The JSON is sent as base64 of its UTF-8 bytes, placed inside the serialized request
            // bean that travels as the form field "content".
            r.bussinessData = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(sdata));

            string json = JsonUtil.BeanToJson(r);
            Logger.info("请求报文:" + json);
            IDictionary<string, Object> parameters = new Dictionary<string, Object>();
            parameters.Add("content", json);

            HttpUtil httpUtil = new HttpUtil(this);
            // Flag 1 is the only flag CallBackResult acts on. The post is asynchronous, so the
            // cache lookup below runs before the reply is handled.
            httpUtil.HttpPost(StaticValue.cfg.url+ "index.php/hcp/searchstation", parameters, 1);
            ResponseStation stations = new ResponseStation();
            // When nothing is stored under key, TryGetValue sets stations to null, so the instance
            // created above does not survive a miss.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue(key, out stations);
            if (stations != null)
            {
                // Both actions are queued in order: the title changes first, then the cached list
                // is drawn with strust 0, which leaves the loading bar visible.
                Dispatcher.BeginInvoke(() =>
                {
                    ftitle.Text = "更新中...";
                });
                Dispatcher.BeginInvoke(() =>
                {
                    additem(stations,0);
                });
            }
        }

        /**
         * post回掉
         */
        public void CallBackResult(evdevan.lib.common.mobile.ResponseBean resBean, int flag)
        {
            // A null bean, which HttpUtil sends when writing the request fails, ends in the error
            // message.
            if (resBean != null)
            {
                // With a non-null bean, any flag other than 1 is ignored.
                if (flag == 1)
                {
                    Logger.info("bussinessData:" + resBean.bussinessData);
                    ResponseStation station = (ResponseStation)JsonUtil.jsonToBean(resBean.bussinessData, typeof(ResponseStation));
                    // A reply with no entries counts as a failure, so an empty result shows the
                    // error message instead of an empty list.
                    if (station != null && station.response.Count > 0)
                    {
                        // Stored on the UI thread: the key entry keeps one answer per station, for
                        // toItem and the next visit; "stations" holds the latest answer.
                        Dispatcher.BeginInvoke(() =>
                        {
                            IsolatedStorageSettings.ApplicationSettings["stations"] = station;
                            IsolatedStorageSettings.ApplicationSettings[key] = station;
                            additem(station,1);
                        });
                    }
                    else
                    {
                        ExceptionMessage();
                    }
                }

            }
            else
            {
                ExceptionMessage();
            }
        }
        /**
         * 显示包含城市的items
         */
        private void additem(ResponseStation stations,int strust)
        {

            // strust 1 marks a fresh reply. It clears a cached list drawn earlier with strust 0
            // and hides the loading bar, so the station's trains are not listed twice.
            if (strust == 1)
            {
                body.Items.Clear();
                topbar.Visibility = Visibility.Collapsed;
            }
            // The first non-null entry is a header row: it gets no tap handler, and toItem uses
            // its values as labels.
            bool first = true;
            string sdata = null;
            IsolatedStorageSettings.ApplicationSettings.TryGetValue("sdata", out sdata);
            // A heading line with the station name followed by "站" always comes first, even if
            // every entry is null.
            TextBlock ct = new TextBlock();
            ct.Name = sdata;
            ct.Margin = new Thickness(5, 33, 0, 0);
            ct.FontSize = 23;
            ct.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            ct.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            ct.Text = sdata + "站";
            body.Items.Add(ct);
            // 每个城市的列表
            foreach (StationBean s in stations.response)
            {
                // Null entries are skipped and do not use up the header slot.
                if (s != null)
                {
                    TextBlock tb = new TextBlock();
                    // The train value is kept in Name so Item_Click can pass it to toItem.
                    tb.Name = s.train;
                    tb.Margin = new Thickness(5, 33, 0, 0);
                    tb.FontSize = 23;
                    tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    tb.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    if (first)
                    {
                        tb.Text = s.train + "   到站时间-离站时间";
                        first = false;
                    }
                    else
                    {
                        tb.Text = s.train + "   " + s.arrivaltime + "-" + s.offsitetime + "  详情...";
                        // Tap, not MouseEnter, which a finger scrolling the list also raises.
                        tb.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(Item_Click);
                    }
                    body.Items.Add(tb);
                }
            }

        }

        /**
         * 到详细页
         */
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            // GestureEventArgs derives from RoutedEventArgs, so this handler fits the Tap event.
            // The tapped line turns white, and the pivot moves to the detail item before toItem
            // fills it.
            TextBlock tb = (TextBlock)sender;
            tb.Foreground = new SolidColorBrush(Colors.White);
            rootPivot.SelectedIndex = 1;
            toItem(tb.Name);
        }
        /**
         * 跳转到station
         */
        private void Checi_Click(object sender, RoutedEventArgs e)
        {
            TextBlock tb = (TextBlock)sender;
            // AddItem set Name to the trimmed train value without the label text; that value
            // becomes the new "sdata" read before navigating.
            string boby = tb.Name.Trim();
            IsolatedStorageSettings.ApplicationSettings["sdata"] = boby;
            Dispatcher.BeginInvoke(() =>
            {

                this.NavigationService.Navigate(new Uri("/Hcp/Page2.xaml", UriKind.Relative));
            }
             );
        }
        /**
         * item详细页面
         */
        private void toItem(string train)
        {
            ResponseStation stations = new ResponseStation();
            // The list on screen, cached or fresh, is the one stored under this station's key.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue(key, out stations);
            // Earlier details are cleared so only the tapped train is shown.
            bodyitem.Items.Clear();
            // If no train matches, the empty bean stays and AddItem gets null values, shown blank.
            StationBean s = new StationBean();
            // 每个城市的列表
            foreach (StationBean sbean in stations.response)
            {
                // The first entry with an equal train value wins, and the search stops there.
                if (sbean.train.Equals(train))
                {
                    s = sbean;
                    break;

                }
            }
            // Entry 0 is the header row, so its values act as labels. Each AddItem call below
            // pairs a header field with the same field of the chosen train, for example
            // sinfo.arrivaltime with s.arrivaltime.
            StationBean sinfo = stations.response[0];
            // Nine lines are added in a fixed order. Only the first, labelled by the header's
            // train value, can be tapped, and only when that label is "车次".
            AddItem(sinfo.train, s.train);
            AddItem(sinfo.type, s.type);
            AddItem(sinfo.startstation, s.startstation);
            AddItem(sinfo.opentime, s.opentime);
            AddItem(sinfo.station, s.station);
            AddItem(sinfo.arrivaltime, s.arrivaltime);
            AddItem(sinfo.offsitetime, s.offsitetime);
            AddItem(sinfo.endstation, s.endstation);
            AddItem(sinfo.endtime, s.endtime);



        }
        /**
         * 添加item
         */
        private void AddItem(string title, string value)
        {
            TextBlock tb = new TextBlock();
            // Name keeps the trimmed value, or null, so Checi_Click can read the train value
            // without the label.
            tb.Name = value == null ? null : value.Trim();
            // Only the label "车次" gets a tap handler and the trailing marker; every other field is
            // plain text.
            if (title.Trim().Equals("车次"))
            {
                tb.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(Checi_Click);
                tb.Text = title.Trim() + ": " + value + "   ->途经站";
            }
            else
            {
                tb.Text = title + ": " + value;
            }
            tb.Margin = new Thickness(5, 33, 0, 0);
            tb.FontSize = 26;
            // Wrapping keeps long values inside the 480-pixel list.
            tb.TextWrapping = TextWrapping.Wrap;
            bodyitem.Items.Add(tb);

        }
        /**
         * 异常信息
         */
        private void ExceptionMessage()
        {
            // Both actions are queued in order. MessageBox.Show blocks until it is dismissed, so
            // the loading bar is hidden only after the message closes.
            Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("网络异常，请检查网络或与我联系(support@mail.example)");

            }
            );
            Dispatcher.BeginInvoke(() =>
            {
                this.topbar.Visibility = Visibility.Collapsed;
                return;
            });
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            Logger.info("select===============" + rootPivot.SelectedIndex);
            // On the detail item, Back is cancelled and the pivot returns to the list; on the
            // list, Back leaves the page as usual.
            if (rootPivot.SelectedIndex == 1)
            {
                e.Cancel = true;
                rootPivot.SelectedIndex = 0;
            }

            base.OnBackKeyPress(e);
        }
        /// <summary>
        /// Part of BaseInterFace; this page gives it no behaviour.
        /// </summary>
        public void MenueCallBack(string[] str, int flag)
        {
        }
    }
}
