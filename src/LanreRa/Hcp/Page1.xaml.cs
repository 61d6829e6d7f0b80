/*
 * Builds a two-tab train timetable page entirely in code and fills it from a server query for the
 * route saved in isolated storage. The constructor lays out the controls, then getHttpSource posts
 * the start and end stations and, if a result for the same route is already stored, draws it at
 * once. CallBackResult parses the reply, stores it under "hcbean" and under the route key, and
 * redraws the timetable. Tapping a row switches to the details tab, which toItem fills from the
 * stored result, and tapping the train-number line there saves "sdata" and opens Page2.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using evdevan.lib.common.Util;
using System.IO.IsolatedStorage;
using evdevan.lib.common.mobile;
using evdevan.lib.common.interfaces;
using evdevan.lib.bean;
using evdevan.lib.common;
using evdevan.lib.common.statics;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Shell;

namespace LanreRa.Hcp
{
    public partial class Page1 : PhoneApplicationPage,BaseInterFace
    {
        /// <summary>
        /// Pivot holding the timetable tab (index 0) and the details tab (index 1); Item_Click and
        /// OnBackKeyPress switch between them by index.
        /// </summary>
        private Pivot rootPivot;
        /// <summary>
        /// Timetable rows, rebuilt by additem; bodyitem holds the details lines written by AddItem.
        /// </summary>
        private ListBox body;
        private ListBox bodyitem;
        /// <summary>
        /// White 25-pixel strip with the loading text and progress bar; it is collapsed once live
        /// data arrives or a request fails.
        /// </summary>
        private Canvas topbar;
        private PivotItem item1;
        private PivotItem item2;
        private TextBlock ftitle;

        // 构造函数
        public Page1()
        {
            InitializeComponent();
            InitPage();
        }
        /// <summary>
        /// Route key of the form start + "到" + end, set in getHttpSource; it is the settings key
        /// for the stored result and the heading shown above the timetable.
        /// </summary>
        String stationmessage = "";

        //初始化页面
        private void InitPage()
        {
            //页面设置
            LayoutRoot.Background = new SolidColorBrush(Color.FromArgb(255, 0x00, 0xA0, 0xE9));
            //顶部载入
            topbar = new Canvas();
            topbar.Background = new SolidColorBrush(Colors.White);
            topbar.HorizontalAlignment = HorizontalAlignment.Left;
            topbar.VerticalAlignment = VerticalAlignment.Top;
            topbar.Margin = new Thickness(0, 0, 0, 0);
            topbar.Height = 25;
            //顶部站站查询
            this.ftitle = new TextBlock();
            this.ftitle.Height = 25;
            this.ftitle.HorizontalAlignment = HorizontalAlignment.Left;
            this.ftitle.VerticalAlignment = VerticalAlignment.Top;
            this.ftitle.Margin = new Thickness(2, 0, 0, 0);
            this.ftitle.FontSize = 20;
            this.ftitle.Name = "ftitle";
            // Loading text; it becomes "更新中..." when a stored result is shown while the live
            // request is still running.
            this.ftitle.Text = "载入中...";
            this.ftitle.Foreground = new SolidColorBrush(Colors.Red);
            topbar.Children.Add(this.ftitle);
            //载入条
            ProgressBar rt = new ProgressBar();
            rt.IsIndeterminate = true;
            // A left margin of 70 places the bar to the right of the loading text on the same
            // strip.
            rt.Margin = new Thickness(70, 10, 0, 0);
            rt.HorizontalAlignment = HorizontalAlignment.Left;
            rt.VerticalAlignment = VerticalAlignment.Top;
            rt.Width = 410;
            rt.Height = 5;
            rt.Foreground = new SolidColorBrush(Colors.Red);
            topbar.Children.Add(rt);

            LayoutRoot.Children.Add(topbar);
            //顶部布局
            Canvas cas = new Canvas();

            cas.HorizontalAlignment = HorizontalAlignment.Left;
            cas.VerticalAlignment = VerticalAlignment.Top;
            // A top margin of 25 puts this header row just below the 25-pixel top bar.
            cas.Margin = new Thickness(0, 25, 0, 0);
            Image icon = new Image();
            icon.Source = new BitmapImage(new Uri("/LanreRa;component/source/img/log.png", UriKind.Relative));
            icon.Stretch = Stretch.Fill;
            icon.HorizontalAlignment = HorizontalAlignment.Left;
            icon.VerticalAlignment = VerticalAlignment.Top;
            icon.Width = 26;
            icon.Height = 26;
            icon.Margin = new Thickness(12, 0, 0, 0);
            cas.Children.Add(icon);
            TextBlock wztb = new TextBlock();
            wztb.Text = "站站查询";
            wztb.Height = 25;
            wztb.Width = 250;
            wztb.Margin = new Thickness(45, 0, 0, 0);
            wztb.HorizontalAlignment = HorizontalAlignment.Left;
            wztb.VerticalAlignment = VerticalAlignment.Top;
            wztb.Foreground = new SolidColorBrush(Color.FromArgb(255, 0xFA, 0xF5, 0x5A));
            cas.Children.Add(wztb);
            LayoutRoot.Children.Add(cas);

            rootPivot = new Pivot();
            rootPivot.Name = "rootPivot";
            rootPivot.Title = " ";
            rootPivot.SelectionChanged += new SelectionChangedEventHandler(SelectionChanged);
            item1 = new PivotItem();
            item1.Header = "时刻表";
            item2 = new PivotItem();
            item2.Header = "车次详情";
            rootPivot.Items.Add(item1);
            rootPivot.Items.Add(item2);
            LayoutRoot.Children.Add(rootPivot);


            body = new ListBox();
            body.Name = "body";
            body.Margin = new Thickness(0, 0, 0, 0);
            body.HorizontalAlignment = HorizontalAlignment.Left;
            body.VerticalAlignment = VerticalAlignment.Top;
            body.Width = 480;
            item1.Content = body;
            bodyitem = new ListBox();
            bodyitem.Name = "bodyitem";
            bodyitem.Margin = new Thickness(0, 0, 0, 0);
            bodyitem.HorizontalAlignment = HorizontalAlignment.Left;
            bodyitem.VerticalAlignment = VerticalAlignment.Top;
            bodyitem.Width = 480;
            item2.Content = bodyitem;

            // The request starts last, so both list boxes exist before additem or CallBackResult
            // write into them.
            getHttpSource();
        }

        private void getHttpSource()
        {
            //请求报文
            RequestBean rebean = Ph7Util.GetRequestBean();
            String start = null;
            String end = null;
            // TryGetValue sets the out value to null when the key is missing, and concatenating
            // null gives an empty string, so a missing station yields a route key of just "到".
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<String>("startstation", out start);
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<String>("endstation", out end);
             stationmessage= start + "到"+ end;
            // With start "A" and end "B", the route key is "A到B" and this query is
            // {"start":"A","end":"B"}.
            String hcpre = "{\"start\":\"" + start + "\",\"end\":\"" + end+"\"}";
            Logger.info("提交数据:" + hcpre);
            // The query travels Base64-encoded from its UTF-8 bytes inside bussinessData; the
            // whole bean is then serialized and posted as the form field "content".
            rebean.bussinessData = Convert.ToBase64String(System.Text.UTF8Encoding.UTF8.GetBytes(hcpre));
            
            String reqJsonStr = JsonUtil.BeanToJson(rebean);
            Logger.info("请求报文:" + reqJsonStr);
            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms.Add("content", reqJsonStr);
            HttpUtil ht = new HttpUtil(this);
            // The last argument 1 comes back as flag in CallBackResult and selects the timetable
            // handling.
            ht.HttpPost( StaticValue.cfg.url + "index.php/hcp/huochepiao", parms, 1);


            ReshcpBean hcbean = new ReshcpBean();
            // Uses the route key set above; TryGetValue replaces the placeholder with null when
            // nothing is stored, so the check below decides whether a stored result is shown.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<ReshcpBean>(stationmessage, out hcbean);
            if(hcbean!=null)
            {
                this.Dispatcher.BeginInvoke(() => ftitle.Text = "更新中...");
                // additem with 0 neither clears the list nor hides the top bar, so the live reply
                // can still replace these rows when it arrives.
                this.Dispatcher.BeginInvoke(() => this.additem(hcbean, 0));
            }
           
        }
        /// <summary>
        /// 响应报文回调函数,业务层针对不同的请求对响应报文进行业务处理
        /// </summary>
        /// <param name="resBean"></param>
        /// <param name="flag"></param>
        public void CallBackResult(ResponseBean resBean, int flag)
        {
            //异常信息判断
            if (resBean != null)
            {
                //1:火车票检索模块
                if (flag == 1)
                {

                    //解析json
                    Logger.info("bussinessData:" + resBean.bussinessData);
                    // jsonToBean returns null on empty or unparsable data, which falls through to
                    // ExceptionMessage just like an empty response list.
                    ReshcpBean hcbean = (ReshcpBean)JsonUtil.jsonToBean(resBean.bussinessData, typeof(ReshcpBean));
                    if (hcbean != null && hcbean.response.Count > 0)
                    {
                        // Stored on the UI thread, where toItem reads the per-route key for the
                        // list on screen; "hcbean" holds the latest live result.
                        this.Dispatcher.BeginInvoke(() =>
                        {
                            IsolatedStorageSettings.ApplicationSettings["hcbean"] = hcbean;
                            IsolatedStorageSettings.ApplicationSettings[stationmessage] = hcbean;
                            this.additem(hcbean,1);
                        });
                        // Returning here skips the error message that follows for a null or empty
                        // result.
                        return;
                    }
                    // Reached only for flag 1; a non-null response with any other flag does
                    // nothing.
                    ExceptionMessage();
                }

            }
            else
            {
                ExceptionMessage();
            }
        }
        private void additem(ReshcpBean hcb,int struts)
        {
            // struts 1 marks a live result: old rows, including stored ones drawn first, are
            // cleared and the loading bar is hidden; with 0, rows are appended as they are.
            if(struts==1){
                body.Items.Clear();
                topbar.Visibility=System.Windows.Visibility.Collapsed;
            }
            // The first entry of response is a header row whose fields hold column titles; flag
            // makes it render without a tap handler.
            bool flag = true;
            TextBlock title = new TextBlock();
            title.Name = stationmessage;
            title.Margin = new Thickness(5, 33, 0, 0);
            title.FontSize =  23;
            title.HorizontalAlignment = HorizontalAlignment.Left;
            title.VerticalAlignment = VerticalAlignment.Top;
            title.Text = stationmessage;
            // The route heading is added before the loop, so it is always the top row.
            body.Items.Add(title);
            foreach (hcpBean hp in hcb.response)
            {
                if (hp != null)
                {
                    TextBlock tb = new TextBlock();
                    
                    // Name carries the train number so Item_Click can find this entry again
                    // through toItem.
                    tb.Name = hp.trainnumber;
                    tb.Margin = new Thickness(5, 33, 0, 0);
                    tb.FontSize = 23;
                    tb.HorizontalAlignment = HorizontalAlignment.Left;
                    tb.VerticalAlignment = VerticalAlignment.Top;
                    
                    if (flag)
                    {
                        tb.Text = hp.trainnumber + "     发时-到时";
                        flag = false;
                    }
                    else
                    {
                        // A data row reads as the train number, two spaces, setime, two spaces,
                        // then "详情...".
                        tb.Text = hp.trainnumber + "  " + hp.setime + "  详情...";
                        // Tap, not MouseEnter: a finger scrolling the list passes over rows.
                        tb.Tap += new EventHandler<GestureEventArgs>(Item_Click);
                    }

                    body.Items.Add(tb);

                }
            }

        }
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Logger.info("select:" + this.rootPivot.SelectedIndex);
        }
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            // The cast relies on this handler being attached only to TextBlocks, as additem does.
            TextBlock m = (TextBlock)sender;
            string showhc = m.Name;
            // Turns the tapped row white as a visited mark; the colour stays until the list is
            // rebuilt.
            m.Foreground = new SolidColorBrush(Colors.White);

            // Switches to the details tab before filling it.
            rootPivot.SelectedIndex = 1;
            this.toItem(showhc);



        }
        private void Checi_Click(object sender, RoutedEventArgs e)
        {
            TextBlock m = (TextBlock)sender;
            // Name was set to the shown value in AddItem; Trim drops surrounding spaces before the
            // code is stored.
            string hccode= m.Name.Trim();
            // The train number is handed over through the "sdata" setting; the navigation URI
            // carries no parameters.
            IsolatedStorageSettings.ApplicationSettings["sdata"] = hccode;
            this.Dispatcher.BeginInvoke(() => this.NavigationService.Navigate(new Uri("/Hcp/Page2.xaml", UriKind.Relative)));

        }
        /// <summary>
        /// Fills the details tab by pairing each field of the first response entry, used as labels,
        /// with the same field of the entry whose train number matches the tapped row.
        /// </summary>
        private void toItem(String showhc)
        {

            ReshcpBean hcbean = new ReshcpBean();
            // The list on screen, cached or live, is the one stored under this route's key.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<ReshcpBean>(stationmessage, out hcbean);
            bodyitem.Items.Clear();
            hcpBean showinform = new hcpBean();
            foreach(hcpBean hcp in hcbean.response)
            {
                // Takes the first entry with this train number; if none matches, showinform keeps
                // the fresh hcpBean created above.
                if(hcp.trainnumber.Equals(showhc))
                {
                    showinform = hcp;
                    break;
                }
            }
           
            // response[0] is the header entry, so its values serve as labels; CallBackResult
            // stores a result only when response has at least one entry.
            hcpBean first = hcbean.response[0];
            this.AddItem(first.trainnumber, showinform.trainnumber);
            this.AddItem(first.type, showinform.type);
            this.AddItem(first.sande, showinform.sande);
            this.AddItem(first.setime, showinform.setime);
            this.AddItem(first.rumtime, showinform.rumtime);
            this.AddItem(first.pric, showinform.pric);

           

        }
        /// <summary>
        /// Appends one "label: value" line to the details tab; the line labelled "车次" also gets a
        /// tap handler that opens the stops page.
        /// </summary>
        private void AddItem(String title, String value)
        {
            TextBlock type = new TextBlock();
           
            // The label comes from the header entry sent by the server, so the tap handler depends
            // on that entry's train-number title being exactly "车次".
            if (title.Equals("车次"))
            {
                type.Tap += new EventHandler<GestureEventArgs>(this.Checi_Click);
                type.Text = title + ": " + value+"   ->途经站";
            }
            else
            {
                type.Text = title + ": " + value;

            }
            // Name holds the raw value; for the train-number line Checi_Click reads it back as the
            // code.
            type.Name = value;
            type.Margin = new Thickness(5, 33, 0, 0);
            type.FontSize = 30;
            type.TextWrapping = TextWrapping.Wrap;
           
            bodyitem.Items.Add(type);
        }

        //异常跳转函数
        private void ExceptionMessage()
        {
            // Both steps are queued on the dispatcher so this can be called from CallBackResult on
            // any thread.
            this.Dispatcher.BeginInvoke(() => MessageBox.Show("网络异常，请检查网络或与我联系(support@mail.example)"));
            // Hides the loading bar so it stops showing progress after a failure.
            this.Dispatcher.BeginInvoke(() => topbar.Visibility = System.Windows.Visibility.Collapsed);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {

            Logger.info("select===============" + this.rootPivot.SelectedIndex);
            // On the details tab, Back returns to the timetable instead of leaving the page; on
            // the timetable it navigates back as usual.
            if(this.rootPivot.SelectedIndex== 1)
            {
                e.Cancel = true;
                rootPivot.SelectedIndex = 0;
            }
                // Still called when cancelled; e.Cancel stays true, so the page remains.
                base.OnBackKeyPress(e);
        }


        /// <summary>
        /// Has no body; this page takes no action on menu callbacks.
        /// </summary>
        public void MenueCallBack(string[] str, int flag)
        {
        }
    }
}
