/*
 * Implements a popup station picker with two columns: a left ListBox of provinces and a right
 * ListBox of the chosen province's stations. Both are built from the ResponseProivceStation that
 * the constructor reads from application settings. Create opens the popup over the page, fills the
 * province column and replaces the page's application bar with a single submit button. Picking a
 * province refills the station column, and picking a station puts its name in the static
 * StaticValue.selectItemName. Submit closes the popup, hides the bar and sends that name, or an
 * empty string, to the MenueCallBack of the caller given to Create, together with Create's flag.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using evdevan.lib.common.Util;
using evdevan.lib.common.statics;
using LanreRa.Hcp.bean;
using evdevan.lib.common.interfaces;
using Microsoft.Phone.Shell;

namespace LanreRa.Hcp
{
    public partial class Test :UserControl
    {
           Popup gPopupControl;
           PhoneApplicationPage super;
           ResponseProivceStation prostation;
           BaseInterFace superinterface;
           /// <summary>
           /// Returned unchanged to MenueCallBack along with the result; it stays -1 until Create
           /// runs.
           /// </summary>
           int flag=-1;
        public Test(PhoneApplicationPage page)
        {
            InitializeComponent();
            super = page;
            // The station data is read only once, here, so a list stored later does not reach a
            // control that already exists.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<ResponseProivceStation>(StaticValue.ProviceStation,out prostation);
            InitPage();
        }
        ListBox list;
        ListBox liststation;
        /// <summary>
        /// Builds the two empty columns side by side: provinces at a 50-pixel left margin and
        /// stations at 200, each 125 wide and 800 tall. Only Create and addstation add content to
        /// them.
        /// </summary>
        private void InitPage() {
            
                ScrollViewer scr = new ScrollViewer();
                scr.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                scr.Margin = new Thickness(50, 0, 0, 0);
                 list = new ListBox();
                

              
                list.Width = 125;
                list.Height = 800;
              
                list.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                list.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                list.SelectionChanged += new SelectionChangedEventHandler(selectitem);
             
                 scr.Content = list;
                  LayoutRoot.Children.Add(scr);


                  ScrollViewer stationScr = new ScrollViewer();
                  stationScr.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                  stationScr.Margin = new Thickness(200, 0, 0, 0);
                 liststation = new ListBox();



                 liststation.Width = 125;
                 liststation.Height = 800;

                 liststation.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                 liststation.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                 liststation.SelectionChanged += new SelectionChangedEventHandler(selectstation);
                 
                 stationScr.Content = liststation;
                 LayoutRoot.Children.Add(stationScr);
        }

        public void Create(double x,double y,BaseInterFace superinterface,int flag)
        {
            this.superinterface = superinterface;
            this.flag = flag;
            gPopupControl = new Popup();
            // The control becomes the popup's content, and the zero offsets place it at the
            // top-left of the screen.
            gPopupControl.Child = this;
            LayoutRoot.Opacity = 0.895;
            gPopupControl.IsOpen = true;
            LayoutRoot.Background = new SolidColorBrush(Colors.Black);
            gPopupControl.HorizontalOffset = 0;
            gPopupControl.VerticalOffset = 0;
            // When no data is cached, the province column stays empty and only the submit button
            // can be used.
            if (prostation != null) {
                
                foreach (ProviceBean bean in prostation.response) {
                    Border border = new Border();
                    border.Margin = new Thickness(0, 10, 0, 0);
                    
                    border.Height = 120;
                    border.Width = 120;
                    border.BorderThickness = new Thickness(1, 1, 1, 1);
                    border.BorderBrush = new SolidColorBrush(Colors.White);
                    // The Border's Name holds the province id; selectitem passes it to addstation,
                    // which looks the province up by that id.
                    border.Name = bean.id;
                    TextBlock  name = new TextBlock();
                    name.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    name.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                    name.Text = bean.name;
                    name.FontSize = 25;
                    name.Width = 120;
                    name.TextWrapping = TextWrapping.Wrap;
                    border.Child = name;

                    list.Items.Add(border);
                }
            }
            LayoutRoot.Width = 800;
            // Any application bar the page had is replaced, and submit_Click only hides this new
            // bar; it does not restore the old one.
            super.ApplicationBar = new ApplicationBar();
            super.ApplicationBar.IsVisible = true;
            ApplicationBarIconButton check = new ApplicationBarIconButton(new Uri("/icons/appbar.check.rest.png", UriKind.Relative));
            check.Click += new EventHandler(submit_Click);
            check.Text = "提交";
            super.ApplicationBar.Buttons.Add(check);
        }

        /// <summary>
        /// Clears and refills the station column only when a province with this id is found,
        /// stopping at the first match. An unknown id leaves the column as it was.
        /// </summary>
        private void addstation(string id)
        {

            if (prostation != null)
            {

                foreach (ProviceBean bean in prostation.response)
                {
                    if (bean.id.Equals(id))
                    {
                           liststation.Items.Clear();
                          foreach(Station st in bean.station){
                            Border border = new Border();
                            border.Margin = new Thickness(0, 10, 0, 0);

                            border.Height = 120;
                            border.Width = 120;
                            border.BorderThickness = new Thickness(1, 1, 1, 1);
                            border.BorderBrush = new SolidColorBrush(Colors.White);
                            border.Name = st.id;
                            TextBlock name = new TextBlock();
                            name.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                            name.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                            name.Text = st.name;
                            name.FontSize = 25;
                            name.Width = 120;
                            name.TextWrapping = TextWrapping.Wrap;
                            border.Child = name;

                            liststation.Items.Add(border);
                        }
                          break;
                    }
                }
            }
        }

        /// <summary>
        /// Remembers the highlighted province so the next selection can first clear its blue
        /// background.
        /// </summary>
        Border Titem;
        private void selectitem(object o,SelectionChangedEventArgs e)
        {
            ListBox lst = (ListBox)o;
            if (Titem != null) {
                Titem.Background = new SolidColorBrush(Colors.Transparent);
            }
            Border item = ((Border)lst.Items[lst.SelectedIndex]);
            item.Background = new SolidColorBrush(Colors.Blue);
            Titem = item;
            addstation(item.Name);
        }
        Border TitemStation;
        private void selectstation(object o, SelectionChangedEventArgs e) {
            ListBox lst = (ListBox)o;
            if (TitemStation != null)
            {
                TitemStation.Background = new SolidColorBrush(Colors.Transparent);
            }

            // This local flag holds the selected index and is not the field passed to
            // MenueCallBack. A value of -1 means nothing is selected, so the highlight step is
            // skipped.
            int flag = lst.SelectedIndex;
            
            Logger.info("当前选择为:"+flag);
            if (flag >= 0)
            {
                Border item = ((Border)lst.Items[lst.SelectedIndex]);
                item.Background = new SolidColorBrush(Colors.Blue);
                TitemStation = item;
                TextBlock blk = (TextBlock)item.Child;
                // Only the displayed text is kept, not the station id, and it goes into a static
                // field that outlives this popup.
                StaticValue.selectItemName = blk.Text;
                Logger.info("nme:" + StaticValue.selectItemName);
            }
        }

        private void submit_Click(object o, EventArgs e) {
            gPopupControl.IsOpen = false;
            super.ApplicationBar.IsVisible = false;
            // The result always has exactly one element: the last chosen station name, or an empty
            // string if no station has been chosen.
            string[] str = new string[1];

            
                if (StaticValue.selectItemName != null)
                {
                    str[0] = StaticValue.selectItemName;
                }
                else
                {
                    str[0] = "";
                }
            superinterface.MenueCallBack(str, flag);
             
        
        }
    }
}
