/*
 * Builds a phone search screen in code, as one ListBox holding four stacked sections: a switch for
 * picker-style input, a from/to station search, a train-number search and a station search.
 * InitPage must run before any handler, because it creates every control the handlers read. Each
 * submit handler checks its input, writes it to IsolatedStorageSettings application settings and
 * navigates the host page to a result page. Empty input shows a message instead. The station
 * picker is given this object and a flag from 1 to 3, and MenueCallBack maps that same flag back
 * to the text box it fills; CallBackResult handles a flag-1 response by storing the parsed result
 * and opening Page1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;
using LanreRa.Hcp.bean;
using evdevan.lib.common.Util;
using evdevan.lib.common;
using evdevan.lib.bean;
using evdevan.lib.common.mobile;
using evdevan.lib.common.interfaces;

namespace LanreRa.Hcp
{
    /// <summary>
    /// One instance serves one host page and holds only that page and its own controls; it is
    /// passed as 'this' to each StationSelectControl it opens.
    /// </summary>
    public class Search : BaseInterFace 
    {
        /// <summary>
        /// Host page whose Dispatcher, NavigationService and Focus are used by every handler, so it
        /// must be non-null before any event fires.
        /// </summary>
        private PhoneApplicationPage super;
        private Grid supergrid;
        private ListBox body;
        //选择框输入
        private ToggleSwitch toggls;

        //默认搜索
        private Grid selectinput;//选择站点是否可用输入框
        private Grid searchg;
        private TextBlock s_title;
        private TextBox startb;
        private TextBlock e_title;
        private TextBox etartb;
        private Button submit;

        //车次搜索
        private Grid searchcheci;
        private TextBlock c_title;
        private TextBox c_textbox;
        private Button c_submit;

        //车站搜索
        private Grid searchstation;
        private TextBlock st_title;
        private TextBox st_textbox;
        private Button st_submit;

        /// <summary>
        /// Only stores the references; no control exists until InitPage is called.
        /// </summary>
        public Search(PhoneApplicationPage super, Grid supergrid)
        {
            this.super = super;
            this.supergrid = supergrid;
        }

        /// <summary>
        /// Creates a new ListBox and reassigns every control field on each call, so after a second
        /// call the handlers read only the newest controls. The caller must place the returned
        /// ListBox in its visual tree; this method does not attach it to any parent.
        /// </summary>
        public ListBox InitPage()
        {
            body = new ListBox();
            body.Name = "body";
            body.Margin = new Thickness(0, 0, 0, 0);
            body.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            body.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            // The sections inside use absolute margins within this width: each text box runs from
            // x=82 to 282 (margin 82 + width 200), and each search button starts at x=302, leaving
            // a 20-pixel gap.
            body.Width = 480;

            //进行输入选择
            selectinput = new Grid();
            selectinput.Name = "selectinput";
            selectinput.Margin = new Thickness(0, 0, 0, 0);
            selectinput.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            selectinput.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            toggls = new ToggleSwitch();
            toggls.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            toggls.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            toggls.Header = "选择型输入                       ";
            toggls.Content = "是";
            // IsChecked is set before the Checked and Unchecked handlers are attached, so neither
            // handler runs for this starting value, and the Content of this opening state is set
            // directly above.
            toggls.IsChecked = true;
            toggls.Checked += new EventHandler<RoutedEventArgs>(toggleSwitch1_Checked);
            toggls.Unchecked += new EventHandler<RoutedEventArgs>(toggleSwitch1_Unchecked);

            selectinput.Children.Add(toggls);

            body.Items.Add(selectinput);

            //创建搜索
            searchg = new Grid();
            searchg.Name = "searchg";
            searchg.Margin = new Thickness(0, 0, 0, 0);
            searchg.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            searchg.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            // All children of searchg share one grid cell and are placed only by margins. Each
            // label sits 20 pixels lower than its box (label top 20 against box top 0, label top
            // 110 against box top 90), which lines its text up with the box's text.
            s_title = new TextBlock()
            {
                Height = 72,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new System.Windows.Thickness(2, 20, 0, 0),
                FontSize = 23.0,
                Name = "s_title",
                Text = "出发站:" //出发TextBlock
            };
            searchg.Children.Add(s_title);

            startb = new TextBox()
            {
                Height = 72,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new Thickness(82, 0, 0, 0),
                Width = 200,
                Name = "startb",
                FontSize = 23.0
            }; //出发站TextBox 
            // Focusing this box may open the station picker instead of the keyboard; see
            // Select_StartStation.
            startb.GotFocus += new RoutedEventHandler(Select_StartStation);
            searchg.Children.Add(startb);

            e_title = new TextBlock()
            {
                Height = 72,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new System.Windows.Thickness(2, 110, 0, 0),
                FontSize = 23.0,
                Name = "e_title",
                Text = "到达站:"
            };
            searchg.Children.Add(e_title);

            etartb = new TextBox()
            {
                Height = 72,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new System.Windows.Thickness(82, 90,0, 0),
                Width = 200,
                Name = "etartb",
                FontSize = 23.0
            };
            etartb.GotFocus +=new RoutedEventHandler(Select_endStation);
            searchg.Children.Add(etartb);

            // Top 42 plus height 100 puts this button from y=42 to 142, a single target spanning
            // both station rows to the right of the boxes.
            submit = new Button()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Height = 100,
                Margin = new Thickness(302, 42, 0, 0),
                Width = 100,
                Name = "submit",
                BorderThickness = new Thickness(1, 1, 1, 1),
                Background = new ImageBrush()
                 {
                     ImageSource = (new BitmapImage(new Uri("/LanreRa;component/source/img/appbar.feature.search.rest.png", UriKind.Relative)))
                 }
            };
            submit.Click += new RoutedEventHandler(submit_Click);
            searchg.Children.Add(submit);

            body.Items.Add(searchg);

            //创建车次搜索
            searchcheci = new Grid();
            searchcheci.Name = "searchcheci";
            searchcheci.Margin = new Thickness(0, 0, 0, 0);
            searchcheci.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            searchcheci.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            // Same offset rule as the station rows: the label top (40) is 20 below the box top
            // (20).
            c_title = new TextBlock()
            {
                Height = 72,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new System.Windows.Thickness(2, 40, 0, 0),
                FontSize = 23.0,
                Name = "c_title",
                Text = "   车次:"
            };
            searchcheci.Children.Add(c_title);

            // No GotFocus handler is attached here, so train numbers are always typed, whatever
            // the switch says.
            c_textbox = new TextBox()
            {
                Height = 72,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new Thickness(82, 20, 0, 0),
                Width = 200,
                Name = "c_textbox",
                FontSize = 23.0
            };
            searchcheci.Children.Add(c_textbox);

            // 80 by 80 at top 15, which centres it roughly on the single 72-high row of this
            // section.
            c_submit = new Button()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                BorderThickness = new Thickness(1, 1, 1, 1),
                Height = 80,
                Margin = new Thickness(302, 15, 0, 0),
                Width = 80,
                Name = "c_submit"
            };
            c_submit.Click += new RoutedEventHandler(c_submit_Click);
            c_submit.Background = new ImageBrush()
            {
                ImageSource = (new BitmapImage(new Uri("/LanreRa;component/source/img/appbar.feature.search.rest.png", UriKind.Relative)))
            };

            searchcheci.Children.Add(c_submit);
            body.Items.Add(searchcheci);

            //创建车站搜索
            searchstation = new Grid();
            searchstation.Name = "searchstation";
            searchstation.Margin = new Thickness(0, 0, 0, 0);
            searchstation.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            searchstation.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            st_title = new TextBlock()
            {
                Height = 72,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new System.Windows.Thickness(2, 40, 0, 0),
                FontSize = 23.0,
                Name = "st_title",
                Text = "车站名:"
            };
            searchstation.Children.Add(st_title);
            st_textbox = new TextBox()
            {
                Height = 72,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new Thickness(82, 20, 0, 0),
                Width = 200,
                Name = "st_textbox",
                FontSize = 23.0
            };
            // Focusing the station-name box can open the picker with flag 3; see
            // Select_StationStation.
            st_textbox.GotFocus += new RoutedEventHandler(Select_StationStation);
            searchstation.Children.Add(st_textbox);

            st_submit = new Button()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Height = 80,
                BorderThickness = new Thickness(1, 1, 1, 1),
                Margin = new Thickness(302, 15, 0, 0),
                Width = 80,
                Name = "st_submit"
            };
            st_submit.Click += new RoutedEventHandler(st_submit_Click);
            st_submit.Background = new ImageBrush()
            {
                ImageSource = (new BitmapImage(new Uri("/LanreRa;component/source/img/appbar.feature.search.rest.png", UriKind.Relative)))
            };

            searchstation.Children.Add(st_submit);
            body.Items.Add(searchstation);

            return body;
        }


        /// <summary>
        ///搜索默认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void submit_Click(object sender, RoutedEventArgs e)
        {
            // Both boxes must be non-empty. The raw Length is tested without trimming, so a box
            // holding only spaces passes this check.
            if (startb.Text.Length > 0 && etartb.Text.Length > 0)
            {
                // The settings indexer adds or replaces each key, and both values are stored
                // before the navigation is queued, so they are in settings by the time Page1 is
                // created.
                IsolatedStorageSettings.ApplicationSettings["startstation"] = startb.Text;
                IsolatedStorageSettings.ApplicationSettings["endstation"] = etartb.Text;

                // BeginInvoke queues the navigation on the page's UI thread; from a click handler
                // it runs after this handler has returned.
                super.Dispatcher.BeginInvoke(() =>
                {
                    super.NavigationService.Navigate(new Uri("/Hcp/Page1.xaml", UriKind.Relative));
                });

            }
            else
            {
                super.Dispatcher.BeginInvoke(() =>
                {
                    MessageBox.Show("站名不能为空！");
                });
            }
        }

        /// <summary>
        /// 将站点加入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Select_StartStation(object sender, RoutedEventArgs e)
        {
            //选择入口
            if (toggls.IsChecked != null && toggls.IsChecked == true)
            {
                //让当前的input没有焦点才能进入选择
                super.Focus();
                // A new picker is built on every qualifying focus. Flag 1 matches the branch in
                // MenueCallBack that writes into startb. When the switch is off, nothing happens
                // here and the box takes typed input as usual.
                StationSelectControl cuss = new StationSelectControl(super);
                cuss.Create(0, 0, this,1);
                return;
            }
        }
        /// <summary>
        /// Same flow as Select_StartStation, but with flag 2, which MenueCallBack maps to etartb.
        /// </summary>
        private void Select_endStation(object sender, RoutedEventArgs e)
        {
            //选择入口
            if (toggls.IsChecked != null && toggls.IsChecked == true)
            {
                //让当前的input没有焦点才能进入选择
                super.Focus();
                StationSelectControl cuss = new StationSelectControl(super);
                cuss.Create(0, 0, this, 2);
                return;
            }
        }
        /// <summary>
        /// Flag 3 is MenueCallBack's branch for st_textbox, so a picked name lands in the
        /// station-search box.
        /// </summary>
        private void Select_StationStation(object sender, RoutedEventArgs e)
        {
            //选择入口
            if (toggls.IsChecked != null && toggls.IsChecked == true)
            {
                //让当前的input没有焦点才能进入选择
                super.Focus();
                StationSelectControl cuss = new StationSelectControl(super);
                cuss.Create(0, 0, this, 3);
                return;
            }
        }

        /// <summary>
        /// 车次搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void c_submit_Click(object sender, RoutedEventArgs e)
        {
            // Trimmed before the check, as in the station search, so spaces alone count as empty.
            string text = c_textbox.Text.Trim();
            // For example, "  " trims to an empty string, fails this test and shows the
            // empty-input message.
            if (text.Length > 0)
            {
                // The station search writes the same "sdata" key, so whichever search ran last
                // decides the stored value.
                IsolatedStorageSettings.ApplicationSettings["sdata"] = text;

                super.Dispatcher.BeginInvoke(() =>
                {
                    // The train-number result opens Page2, while the station search opens Page3;
                    // both are fed by the shared "sdata" key.
                    super.NavigationService.Navigate(new Uri("/Hcp/Page2.xaml", UriKind.Relative));
                });
            }
            else
            {
                super.Dispatcher.BeginInvoke(() =>
                {
                    MessageBox.Show("车次不能为空！");
                });
            }
        }

        /// <summary>
        /// 车站搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void st_submit_Click(object sender, RoutedEventArgs e)
        {
            // Surrounding spaces are removed before both the check and the store, so " X " is
            // saved as "X".
            string text = st_textbox.Text.Trim();
            if (text.Length > 0)
            {
                IsolatedStorageSettings.ApplicationSettings["sdata"] = text;

                super.Dispatcher.BeginInvoke(() =>
                {
                    // Queued through the dispatcher like the other navigations, so it runs after
                    // the click handler returns.
                    super.NavigationService.Navigate(new Uri("/Hcp/Page3.xaml", UriKind.Relative));
                });
            }
            else
            {
                super.Dispatcher.BeginInvoke(() =>
                {
                    MessageBox.Show("车站名不能为空！");
                });
            }
        }

        /// <summary>
        /// Content mirrors the switch state. It must be rewritten on every toggle, because InitPage
        /// only sets the text for the starting checked state.
        /// </summary>
        void toggleSwitch1_Checked(object sender, RoutedEventArgs e)
        {
            toggls.Content = "是";
            Logger.info("已选择");
        }

        /// <summary>
        /// Turning the switch off only changes the label. The Select_ handlers read IsChecked at
        /// each focus, so typed input takes effect from the next tap.
        /// </summary>
        void toggleSwitch1_Unchecked(object sender, RoutedEventArgs e)
        {
            toggls.Content = "否";
            Logger.info("取消选择");
        }


        //~结果回调 
        public void CallBackResult(ResponseBean resBean, int flag)
        {
            // A null response is reported as a network error and ends the call before the flag is
            // examined.
            if (resBean == null)
            {
                ExceptionMessage();
                return;
            }
            // Only flag 1 is handled; a response with any other flag is ignored without a message.
            switch (flag)
            {
                case 1:
                    {
                        // The bussinessData of the response is parsed as JSON into a ReshcpBean. A
                        // null result is reported with the same network message as a null
                        // response.
                        ReshcpBean reshcp = (ReshcpBean)JsonUtil.jsonToBean(resBean.bussinessData, typeof(ReshcpBean));
                        if (reshcp != null)
                        {
                            // The parsed result is stored under "hcbean", the latest live result,
                            // before Page1 opens; Page1 shows its own route's stored list.
                            IsolatedStorageSettings.ApplicationSettings["hcbean"] = reshcp;
                            // Navigation is queued on the page's dispatcher, so it runs on the UI
                            // thread whichever thread delivered the response.
                            super.Dispatcher.BeginInvoke(() =>
                            {
                                super.NavigationService.Navigate(new Uri("/Hcp/Page1.xaml", UriKind.Relative));
                            });
                            
                        }
                        else
                        {
                            ExceptionMessage();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        //~异常
        private void ExceptionMessage()
        {
            // The message box is shown through the dispatcher, so ExceptionMessage can be called
            // from any thread that handles a response.
            super.Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("网络异常，请检查网络或与我联系(support@trainapp.example)");
            });
        }

        /// <summary>
        /// 回调
        /// </summary>
        /// <param name="str"></param>
        /// <param name="flag"></param>
        public void MenueCallBack(string[] str, int flag)
        {
            // An empty first element means nothing was picked, and every box is left unchanged.
            // Flags outside 1 to 3 also change nothing. For example, ["X"] with flag 2 sets etartb
            // to "X".
            if (str[0] != "")
            {
                if (flag == 1)
                {
                    // Setting Text in code does not raise GotFocus, so filling a box here does not
                    // reopen the picker.
                    startb.Text = str[0];
                    return;
                }
                if (flag == 2)
                {
                    etartb.Text = str[0];
                    return;
                }
                if (flag == 3)
                {
                    st_textbox.Text = str[0];
                    return;
                }
            }
        }
    }
}
