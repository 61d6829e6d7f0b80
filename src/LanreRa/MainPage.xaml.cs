/*
 * Builds the start page in code. It loads the configuration, calls SoftOpen, then adds a logo row
 * and a three-item pivot whose first item holds the Search view. The About and feedback items are
 * rebuilt each time they are selected, so their content is recreated on every visit. Back asks for
 * confirmation, and confirming stores a close time under "closetime" before the normal back
 * handling runs.
 */
using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using LanreRa.Hcp;
using LanreRa.lib.common.Util;
using evdevan.lib.common.Util;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Controls.Primitives;

namespace LanreRa
{
    public partial class MainPage : PhoneApplicationPage
    {
        private Pivot rootPivot;
        private PivotItem item1, item2, item3;
        /// <summary>
        /// The constructor blocks for 3000 ms after InitializeComponent, so the page and the
        /// controls initpage adds are ready only after that wait.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            // 延迟显示加载
            Thread.Sleep(3000);
            //初始化架构
            initpage();

        }

        /**
         * 初始化页面
         */
        private void initpage()
        {
            // 加载配置文件
            evdevan.lib.common.Util.LoadSource.LoadConfig();

            (new Hcp.SoftOpen()).Open(this);
            LayoutRoot.Background = new SolidColorBrush(Color.FromArgb(255, 0, 175, 236));

            // add Logo
            Canvas logo = new Canvas();
            logo.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            logo.VerticalAlignment = VerticalAlignment.Top;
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
            tb.Text = "火车票查询";
            tb.Height = 25;
            tb.Width = 250;
            tb.Margin = new Thickness(45, 0, 0, 0);
            tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tb.VerticalAlignment = VerticalAlignment.Top;
            tb.Foreground = new SolidColorBrush(Color.FromArgb(255, 250, 245, 90));
            logo.Children.Add(tb);
            LayoutRoot.Children.Add(logo);


            // add pivot
            rootPivot = new Pivot();
            rootPivot.Name = "rootPivot";
            rootPivot.Title = " ";
            rootPivot.SelectionChanged += new SelectionChangedEventHandler(SelectionChanged);
            item1 = new PivotItem();
            item1.Header = "查询";
            // Search receives this page and LayoutRoot. Its InitPage result becomes the first
            // item's content and is built only once, here.
            Hcp.Search search = new Hcp.Search(this, LayoutRoot);
            item1.Content = search.InitPage();
            item2 = new PivotItem();
            item2.Header = "关于";
            item3 = new PivotItem();
            item3.Header = "反馈";
            rootPivot.Items.Add(item1);
            rootPivot.Items.Add(item2);
            rootPivot.Items.Add(item3);
            LayoutRoot.Children.Add(rootPivot);

        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The dialog offers OK and Cancel: Cancel keeps the app open, and OK records a close
            // time and then lets the base handling proceed.
            MessageBoxResult result = MessageBox.Show("你确定要退出吗?", "提示!", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
            }
            else if (result == MessageBoxResult.OK)
            {
                // The stored value is built from the current year and DateUtil.GetDateString().
                IsolatedStorageSettings.ApplicationSettings["closetime"] = DateUtil.GetNowTime().Year + DateUtil.GetDateString();
            }

            base.OnBackKeyPress(e);
        }

        /**
         * pivot改变事件
         * */
        void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Focus();
            PivotItem pivotItem = (PivotItem)rootPivot.SelectedItem;
            // Any pivot change hides the application bar, and nothing in this class shows it
            // again.
            if (ApplicationBar != null)
            {
                ApplicationBar.IsVisible = false;
            }

            // Index 0 keeps the Search content built in initpage. Indexes 1 and 2 create a new
            // About or ReturnMe view on every selection, replacing the previous content.
            switch (rootPivot.SelectedIndex)
            {
                case 0:
                    break;
                case 1:
                    Logger.info("select:" + rootPivot.SelectedIndex);
                    Hcp.About about = new Hcp.About(this);
                    item2.Content = about.InitPage();
                    break;
                case 2:
                    Logger.info("select:" + rootPivot.SelectedIndex);
                    Hcp.ReturnMe r = new Hcp.ReturnMe(this);
                    item3.Content = r.InitPage();
                    break;

            }
        }
    }
}
