/*
 * Full-screen popup picker with a left column of provinces and, beside it, the stations of the
 * chosen province, all read from a ResponseProivceStation cached in isolated storage under
 * StaticValue.ProviceStation. The constructor loads that data and builds the two empty list boxes.
 * Create must then be called to open the popup, fill the province column and put check (完成) and
 * close (取消) buttons on the host page's application bar. Picking a province fills the station
 * column, and picking a station stores its text in StaticValue.selectItemName. The check button
 * closes the popup and hands that name, with the flag given to Create, to the caller's
 * MenueCallBack.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
using evdevan.lib.common.statics;
using evdevan.lib.common.mobile;
using evdevan.lib.common.Util;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using evdevan.lib.common;
using evdevan.lib.common.interfaces;
using LanreRa.Hcp.bean;

namespace LanreRa.Hcp
{
    public partial class StationSelectControl : UserControl
    {
        Popup gPopupControl;
        /// <summary>
        /// Host page; Create replaces its ApplicationBar, and both button handlers hide the bar
        /// again when the popup closes.
        /// </summary>
        private PhoneApplicationPage super;
        /// <summary>
        /// Null when nothing is cached under StaticValue.ProviceStation; Create and addstation then
        /// add no rows.
        /// </summary>
        private ResponseProivceStation prostation;
        /// <summary>
        /// Set by Create and called only by submit_Click.
        /// </summary>
        private BaseInterFace superinterface;//要设置的接口
        private ListBox list;
        private ListBox liststation;
        private Border Titem;//标记上次选中的省份
        /// <summary>
        /// Last highlighted station tile, kept so the next pick can reset its background.
        /// </summary>
        private Border TitemStation;
        /// <summary>
        /// The caller's value from Create, returned unchanged as MenueCallBack's flag; it is -1
        /// until Create runs.
        /// </summary>
        int flag = -1;
        public StationSelectControl(PhoneApplicationPage page)
        {
            InitializeComponent();
            super = page;
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<ResponseProivceStation>(StaticValue.ProviceStation, out prostation);
            InitPage();
        }
        private void InitPage()
        {
            // Vertical scrolling is disabled on the outer viewer; the 800-high ListBox inside
            // scrolls its own rows.
            ScrollViewer sciew = new ScrollViewer();
            sciew.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            sciew.Margin = new Thickness(50, 0, 0, 0);
            list = new ListBox();
            list.Width = 125;
            list.Height = 800;
            list.HorizontalAlignment = HorizontalAlignment.Left;
            list.VerticalAlignment = VerticalAlignment.Top;
            list.SelectionChanged += new SelectionChangedEventHandler(selectitem);
            sciew.Content = list;
            LayoutRoot.Children.Add(sciew);
            //车站部分
            ScrollViewer sciewStation = new ScrollViewer();
            sciewStation.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            // The province column starts 50 pixels in and the station column at 200, each 125
            // wide.
            sciewStation.Margin = new Thickness(200, 0, 0, 0);
            liststation = new ListBox();
            liststation.Width = 125;
            liststation.Height = 800;
            liststation.HorizontalAlignment = HorizontalAlignment.Left;
            liststation.VerticalAlignment = VerticalAlignment.Top;
            liststation.SelectionChanged += new SelectionChangedEventHandler(selectstation);
            sciewStation.Content = liststation;
            LayoutRoot.Children.Add(sciewStation);
        }
        /// <summary>
        /// 创建一个弹窗
        /// </summary>
        public void Create(double x,double y ,BaseInterFace superinterface,int flag)
        {
            // Must run before either button can be pressed, because it sets the callback, the flag
            // and gPopupControl that the button handlers use.
            this.superinterface = superinterface;
            this.flag = flag;
            // A new popup starts with no station chosen.
            StaticValue.selectItemName = null;
            gPopupControl = new Popup();
            gPopupControl.Child = this;
            // A translucent black backing over the page, widened to 800 below.
            LayoutRoot.Opacity = 0.895;
            gPopupControl.IsOpen = true;
            LayoutRoot.Background = new SolidColorBrush(Colors.Black);
            gPopupControl.HorizontalOffset = 0;
            gPopupControl.VerticalOffset = 0;
            if (prostation != null)
            {
                foreach (ProviceBean bean in prostation.response)
                {
                    // Each province becomes a 120x120 bordered tile whose Name is the province id;
                    // selectitem reads that Name to find the province's stations.
                    Border b = new Border();
                    b.Margin = new Thickness(0, 10, 0, 0);
                    b.Height = 120;
                    b.Width = 120;
                    b.BorderThickness=new Thickness(1,1,1,1);
                    b.BorderBrush=new SolidColorBrush(Colors.White);
                    b.Name = bean.id;
                    TextBlock bk = new TextBlock();
                    bk.HorizontalAlignment = HorizontalAlignment.Center;
                    bk.VerticalAlignment = VerticalAlignment.Bottom;
                    bk.Text = bean.name;
                    bk.FontSize = 25.0;
                    bk.Width = 120;
                    bk.TextWrapping = TextWrapping.Wrap;
                    b.Child = bk;
                    list.Items.Add(b);
                }
            }
            LayoutRoot.Width = 800;
            //设置按钮
            super.ApplicationBar = new ApplicationBar();
            super.ApplicationBar.IsVisible = true;
            super.ApplicationBar.Opacity = 0.795;
            ApplicationBarIconButton appbarbutton = new ApplicationBarIconButton(new Uri("/icons/appbar.check.rest.png", UriKind.Relative));
            ApplicationBarIconButton appbarbutton2 = new ApplicationBarIconButton(new Uri("/icons/appbar.close.rest.png", UriKind.Relative));
            appbarbutton.Click += new EventHandler(submit_Click);
            appbarbutton2.Click += new EventHandler(Canel_Click);
            appbarbutton.Text = "完成";
            appbarbutton2.Text = "取消";
            super.ApplicationBar.Buttons.Add(appbarbutton);
            super.ApplicationBar.Buttons.Add(appbarbutton2);
        }
        /// <summary>
        /// 加入车站
        /// </summary>
        /// <param name="id"></param>
        private void addstation(String id)
        {
            if (prostation != null)
            {
                foreach (ProviceBean bean in prostation.response)
                {
                    // Only the first province with a matching id is used; an unknown id leaves the
                    // station column as it was.
                    if (bean.id.Equals(id))
                    {
                        liststation.Items.Clear();
                        // Another province: the station chosen in the last one no longer counts.
                        StaticValue.selectItemName = null;
                        foreach (Station station in bean.station)
                        {
                            Border b = new Border();
                            b.Margin = new Thickness(0, 10, 0, 0);
                            b.Height = 120;
                            b.Width = 120;
                            b.BorderThickness = new Thickness(1, 1, 1, 1);
                            b.BorderBrush = new SolidColorBrush(Colors.White);
                            // Station tiles are built like province tiles, with the station id as
                            // Name and the station name as the shown text.
                            b.Name = station.id;
                            TextBlock bk = new TextBlock();
                            bk.HorizontalAlignment = HorizontalAlignment.Center;
                            bk.VerticalAlignment = VerticalAlignment.Bottom;
                            bk.Text = station.name;
                            bk.FontSize = 25.0;
                            bk.Width = 120;
                            bk.TextWrapping = TextWrapping.Wrap;
                            b.Child = bk;
                            liststation.Items.Add(b);
                        }
                        break;
                    }
                }
            }
        }
            /// <summary>
            /// Highlights the tapped province in dark grey, resets the previous one to transparent
            /// and refills the station column from the tile's Name.
            /// </summary>
            private void selectitem(object o, SelectionChangedEventArgs e)
        {
            ListBox select = (ListBox)o;
            if (Titem != null)
            {
                Titem.Background = new SolidColorBrush(Colors.Transparent);
            }
            Border b = (Border)select.Items[select.SelectedIndex];
            b.Background = new SolidColorBrush(Color.FromArgb(255, 61, 61, 61));
            Titem = b;
            addstation(b.Name);
        }
        /// <summary>
        /// 选择站
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void selectstation(object o, SelectionChangedEventArgs e)
        {
            ListBox select = (ListBox)o;
            // The same highlight swap as selectitem, applied to the station column.
            if (TitemStation != null)
            {
                TitemStation.Background = new SolidColorBrush(Colors.Transparent);
            }
            int index=select.SelectedIndex;
            Logger.info("当前选择为:"+index);
            // addstation clears the station list, which can raise this event with no selection
            // (index -1); the guard skips that case.
            if (index >= 0)
            {
                
                //点击的站
                Border b = (Border)select.Items[select.SelectedIndex];
                b.Background = new SolidColorBrush(Color.FromArgb(255, 61, 61, 61));
                TitemStation = b;
                // The stored value is the tile's displayed text, that is Station.name, not its id.
                TextBlock tb = (TextBlock)b.Child;
                // The chosen name is kept in a static field; Create and a change of province clear
                // it, so a submit without a pick returns an empty name.
                StaticValue.selectItemName = tb.Text;
                Logger.info("nme:" + StaticValue.selectItemName);
            }
        }

        /// <summary>
        /// 提交执行函数
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void submit_Click(object o, EventArgs e)
        {
            // Closes the popup and hides the bar before calling back; the result is a one-element
            // array holding "" when no station is picked.
            gPopupControl.IsOpen = false;
            super.ApplicationBar.IsVisible = false;
            String[] str = new String[1];
            if (StaticValue.selectItemName != null)
            {
                str[0] = StaticValue.selectItemName;
            }
            else
            {
                str[0] = "";
            }
            superinterface.MenueCallBack(str,flag);
        }
        /// <summary>
        /// 取消操作
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void Canel_Click(object o, EventArgs e)
        {
            // Closes without calling superinterface, so the caller receives nothing; the last pick
            // stays in StaticValue.selectItemName until the next Create or province change.
            gPopupControl.IsOpen = false;
            super.ApplicationBar.IsVisible = false;
        }
    }
}
