/*
 * Shows the stop list for the value stored under the "sdata" setting, then a detail view for a
 * tapped stop. The constructor builds a loading strip, a header and a two-item Pivot in code, then
 * getHttpSource posts the query with this page as the callback target. If a ResponseCheci is
 * already cached under the same value, getHttpSource also renders it at once. CallBackResult
 * parses the reply, caches it and re-renders with a cleared list. Tapping a row switches to the
 * second pivot item, where toItem rebuilds the detail rows from that cache, and the back key
 * returns from the detail item to the list before leaving the page.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using evdevan.lib.common.statics;
using System.IO.IsolatedStorage;
using evdevan.lib.common.interfaces;
using evdevan.lib.common.mobile;
using evdevan.lib.common.Util;
using LanreRa.Hcp.bean;
using System.Collections.Generic;

namespace LanreRa.Hcp
{
    public partial class Page2 : PhoneApplicationPage, BaseInterFace
    {
        /// <summary>
        /// Index 0 shows the stop list (body) and index 1 the details (bodyitem); Item_Click and
        /// OnBackKeyPress switch between them through SelectedIndex.
        /// </summary>
        private Pivot rootPivot;
        private ListBox body;
        private ListBox bodyitem;
        /// <summary>
        /// Loading strip with the status text and progress bar; it is collapsed once a fresh list
        /// is drawn or an error is shown, but stays visible while only cached data is on screen.
        /// </summary>
        private Canvas topbar;
        private PivotItem item1;
        private PivotItem item2;
        private TextBlock ftitle;
        /// <summary>
        /// The "sdata" value read in getHttpSource; it is both the value sent in the query and the
        /// isolated storage key under which the result list is cached and later read by toItem.
        /// </summary>
        private String key;
        public Page2()
        {
            InitializeComponent();
            InitPage();
        }
        private void InitPage()
        {
            //初始化头部
            LayoutRoot.Background = new SolidColorBrush(Color.FromArgb(255, 0, 160, 233));
            // Top 25 pixels: a white strip with the status text at the left and an indeterminate
            // bar starting 70 pixels in.
            topbar = new Canvas();
            topbar.Background = new SolidColorBrush(Colors.White);
            topbar.HorizontalAlignment = HorizontalAlignment.Left;
            topbar.VerticalAlignment = VerticalAlignment.Top;
            topbar.Margin = new Thickness(0, 0, 0, 0);
            topbar.Height = 25;
            ftitle = new TextBlock();
            ftitle.Height = 25;
            ftitle.HorizontalAlignment = HorizontalAlignment.Left;
            ftitle.VerticalAlignment = VerticalAlignment.Top;
            ftitle.Margin = new Thickness(2, 0, 0, 0);
            ftitle.FontSize = 20;
            ftitle.Name = "ftitle";
            ftitle.Text = "载入中...";
            ftitle.Foreground = new SolidColorBrush(Colors.Red);
            topbar.Children.Add(ftitle);
            ProgressBar pb = new ProgressBar();
            pb.IsIndeterminate = true;
            pb.Margin = new Thickness(70, 10, 0, 0);
            pb.HorizontalAlignment = HorizontalAlignment.Left;
            pb.VerticalAlignment = VerticalAlignment.Top;
            pb.Width = 410;
            pb.Height = 5;
            pb.Foreground = new SolidColorBrush(Colors.Red);
            topbar.Children.Add(pb);
            LayoutRoot.Children.Add(topbar);
            //获取头部
            Canvas headerCanvas = new Canvas();
            // Offset by 25 so the logo and title sit just under the loading strip.
            headerCanvas.HorizontalAlignment = HorizontalAlignment.Left;
            headerCanvas.VerticalAlignment = VerticalAlignment.Top;
            headerCanvas.Margin = new Thickness(0, 25, 0, 0);
            Image img = new Image();
            img.Source = new BitmapImage(new System.Uri("/LanreRa;component/source/img/log.png", UriKind.Relative));
            img.Stretch = Stretch.Fill;
            img.HorizontalAlignment = HorizontalAlignment.Left;
            img.VerticalAlignment = VerticalAlignment.Top;
            img.Width = 26;
            img.Height = 26;
            img.Margin = new Thickness(12, 0, 0, 0);
            headerCanvas.Children.Add(img);
            TextBlock thead = new TextBlock();
            thead.Text = "车次查询";
            thead.Height = 25;
            thead.Width = 250;
            thead.Margin = new Thickness(45, 0, 0, 0);
            thead.HorizontalAlignment = HorizontalAlignment.Left;
            thead.VerticalAlignment = VerticalAlignment.Top;
            thead.Foreground = new SolidColorBrush(Color.FromArgb(255, 250, 245, 90));
            headerCanvas.Children.Add(thead);
            LayoutRoot.Children.Add(headerCanvas);

            //初始化pivot
            rootPivot = new Pivot();
            rootPivot.Name = "rootPivot";
            rootPivot.Title = " ";
            rootPivot.SelectionChanged += new SelectionChangedEventHandler(SelectionChanged);
            item1 = new PivotItem();
            item1.Header = "车站列表";
            item2 = new PivotItem();
            item2.Header = "站详情";
            rootPivot.Items.Add(item1);
            rootPivot.Items.Add(item2);
            LayoutRoot.Children.Add(rootPivot);
            //初始化正文
            body = new ListBox();
            body.Name = "body";
            body.Margin = new Thickness(0, 0, 0, 0);
            body.HorizontalAlignment = HorizontalAlignment.Left;
            body.VerticalAlignment = VerticalAlignment.Top;
            // Fixed 480 width; the detail list bodyitem uses the same.
            body.Width = 480;
            item1.Content = body;
            //初始化次页面
            bodyitem = new ListBox();
            bodyitem.Name = "bodyitem";
            bodyitem.Margin = new Thickness(0, 0, 0, 0);
            bodyitem.HorizontalAlignment = HorizontalAlignment.Left;
            bodyitem.VerticalAlignment = VerticalAlignment.Top;
            bodyitem.Width = 480;
            item2.Content = bodyitem;
            //入口函数
            getHttpSource();
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        private void getHttpSource()
        {
            // Request envelope from Ph7Util; only bussinessData is set here.
            RequestBean rb = Ph7Util.GetRequestBean();
            String bus_data=null;
            // If "sdata" is missing, bus_data stays null and the concatenation below sends an
            // empty value.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<String>("sdata", out bus_data);
            key = bus_data;
            // Example: a stored value K gives {"checi":"K"}, which is UTF-8 encoded and then
            // Base64 encoded into bussinessData; the whole bean is then serialized to JSON and
            // posted as the "content" field.
            bus_data = "{\"checi\":\"" + bus_data + "\"}";
            Logger.info("提交数据:"+bus_data);
            rb.bussinessData = Convert.ToBase64String(Encoding.UTF8.GetBytes(bus_data));
            String jsonData = JsonUtil.BeanToJson(rb);
            Logger.info("请求报文:" + jsonData);
            Dictionary<string, object> map = new Dictionary<string, object>();
            map.Add("content", jsonData);
            //http方式commit
            HttpUtil hu = new HttpUtil(this);
            hu.HttpPost(StaticValue.cfg.url + "index.php/hcp/searchcheci", map, 1);
            //先从缓存中获取数据
            ResponseCheci checi = new ResponseCheci();
            // When nothing is cached under key, TryGetValue sets checi to null, replacing the new
            // instance, and nothing is drawn until the reply arrives.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<ResponseCheci>(key, out checi);
            if (checi != null)
            {
                // Both calls are queued on the dispatcher, so they run after the constructor
                // returns and in the order posted; strust 0 appends to the still empty body.
                base.Dispatcher.BeginInvoke(delegate()
                {
                    ftitle.Text = "更新中...";
                });
                base.Dispatcher.BeginInvoke(delegate()
                {
                    additem(checi,0);
                });
            }
        }


        /// <summary>
        /// Only logs the index; switching pivot items changes no state here.
        /// </summary>
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Logger.info("select:"+rootPivot.SelectedIndex);
        }

        /// <summary>
        /// Entry point for HTTP replies. A null bean shows the error; a non-null bean with any flag
        /// other than 1 is ignored. With flag 1, bussinessData is parsed directly as JSON into
        /// ResponseCheci, and a null result or an empty response list shows the error.
        /// </summary>
        public void CallBackResult(ResponseBean resBean, int flag)
        {
            if (resBean != null)
            {
                if (flag == 1)
                {
                    Logger.info("bussinessData:"+resBean.bussinessData);
                    ResponseCheci checibean=(ResponseCheci)JsonUtil.jsonToBean(resBean.bussinessData,typeof(ResponseCheci));
                    if (checibean != null&&checibean.response.Count>0)
                    {
                        // Stored on the UI thread, where toItem reads the key entry for the list
                        // on screen; "checibean" holds the latest fresh result.
                        //清空当前body
                        base.Dispatcher.BeginInvoke(delegate()
                        {
                            IsolatedStorageSettings.ApplicationSettings["checibean"] = checibean;//方便页面间的传递
                            IsolatedStorageSettings.ApplicationSettings[key] = checibean;//缓存
                            // strust 1 clears body first, so a cached list drawn earlier is
                            // replaced rather than doubled, and it hides the loading strip.
                            additem(checibean,1);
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
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="checi"></param>
        /// <param name="strust">1需要重新清空</param>
        private void additem(ResponseCheci checi,int strust)
        {
            // Any value other than 1 appends to the existing rows.
            if (strust==1)
            {
                body.Items.Clear();
                topbar.Visibility = Visibility.Collapsed;
            }
            
            // Stays true until the first non-null entry is drawn; that entry becomes the column
            // header row, gets no Tap handler and so opens no details.
            Boolean flag = true;
            String num = null;
            // Reads the same "sdata" setting that getHttpSource copied into key.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<String>("sdata", out num);
            //添加num
            TextBlock hnum = new TextBlock();
            hnum.Name = num;
            hnum.Margin = new Thickness(5, 33, 0, 0);
            hnum.FontSize = 23;
            hnum.HorizontalAlignment = HorizontalAlignment.Left;
            hnum.VerticalAlignment = VerticalAlignment.Top;
            // Example: a value K shows "(K次)" as the first row.
            hnum.Text = "(" + num + "次)";
            body.Items.Add(hnum);
            foreach (CheciBean bean in checi.response)
            {
                if (bean != null)
                {
                    TextBlock tb = new TextBlock();
                    // The row's Name carries the station text; Item_Click passes it to toItem,
                    // which matches it against CheciBean.station to find that row's data.
                    tb.Name = bean.station;
                    tb.Margin = new Thickness(5, 33, 0, 0);
                    tb.FontSize = 23;
                    tb.HorizontalAlignment = HorizontalAlignment.Left;
                    tb.VerticalAlignment = VerticalAlignment.Top;
                    if (flag)
                    {
                        tb.Text = bean.station + "    停车时间-开车时间";
                        flag = false;
                    }
                    else
                    {
                        // Example: station S with stoptime 08:00 and opentime 08:05 reads "S
                        // 08:00-08:05    详情...".
                        tb.Text = bean.station + "     " + bean.stoptime + "-" + bean.opentime + "    详情...";
                        // Bound to Tap, so a finger scrolling over a row does not open it.
                        tb.Tap += new EventHandler<GestureEventArgs>(Item_Click);
                    }
                    body.Items.Add(tb);
                }
            }
        }

        /// <summary>
        /// Tap handler; GestureEventArgs is accepted here as a RoutedEventArgs. It turns the tapped
        /// row white, moves the pivot to the detail item and builds that item's rows. The colour
        /// stays on the row until body is rebuilt.
        /// </summary>
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            TextBlock tb = (TextBlock)sender;
            tb.Foreground = new SolidColorBrush(Colors.White);
            rootPivot.SelectedIndex = 1;
            toItem(tb.Name);
        }
        /// <summary>
        /// 跳转到详细页
        /// </summary>
        /// <param name="showcheci"></param>
        private void toItem(String showcheci)
        {
            // The new instance is replaced by TryGetValue's result.
            ResponseCheci checibean=new ResponseCheci();
            // The list on screen, cached or fresh, is the one stored under this train's key.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<ResponseCheci>(key, out checibean);
            bodyitem.Items.Clear();
            // If no entry matches showcheci, zi stays an empty CheciBean and each detail row shows
            // only its label followed by ": ".
            CheciBean zi = new CheciBean();
            foreach (CheciBean bean in checibean.response)
            {
                if (bean.station.Equals(showcheci))
                {
                    zi = bean;
                    break;
                }
            }
            // Entry 0 supplies the labels and the matched entry supplies the values, the same
            // header-row layout that additem uses; each AddItem call yields one "label: value"
            // row, nine in all.
            CheciBean bean2 = checibean.response[0];
            AddItem(bean2.station, zi.station);
            AddItem(bean2.date, zi.date);
            AddItem(bean2.stoptime, zi.stoptime);
            AddItem(bean2.opentime, zi.opentime);
            AddItem(bean2.mileage, zi.mileage);
            AddItem(bean2.hardseat, zi.hardseat);
            AddItem(bean2.sleepermiddleseat, zi.sleepermiddleseat);
            AddItem(bean2.softseat, zi.softseat);
            AddItem(bean2.sleeperbuttonseat, zi.sleeperbuttonseat);
        }

        /// <summary>
        /// Adds one wrapped text row to the detail list; every row gets the same Name, and toItem
        /// clears bodyitem before each rebuild.
        /// </summary>
        private void AddItem(String title, String value)
        {
            TextBlock tb = new TextBlock();
            tb.Name = "tbbb";
            tb.Margin = new Thickness(5, 33, 0, 0);
            tb.FontSize = 26;
            tb.TextWrapping = TextWrapping.Wrap;
            tb.Text = title + ": " + value;
            bodyitem.Items.Add(tb);
        }

        /// <summary>
        /// 异常信息
        /// </summary>
        private void ExceptionMessage()
        {
            // Both updates are queued on the dispatcher; the message box is posted first, then the
            // loading strip is collapsed.
            base.Dispatcher.BeginInvoke(delegate()
            {
                MessageBox.Show("网络异常，请检查网络或与我联系(support@contact.example)");
            });
            base.Dispatcher.BeginInvoke(delegate()
            {
                topbar.Visibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// On the detail item, back is cancelled and the pivot returns to the stop list; on the
        /// list item it proceeds as normal and leaves the page.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            Logger.info("select==============="+rootPivot.SelectedIndex);
            if (rootPivot.SelectedIndex == 1)
            {
                e.Cancel = true;
                rootPivot.SelectedIndex = 0;
            }
            base.OnBackKeyPress(e);
        }

        /// <summary>
        /// Required by BaseInterFace; the body is empty, so any call is ignored here.
        /// </summary>
        public void MenueCallBack(string[] str, int flag)
        {
        }
    }
}
