/*
 * Builds a feedback page: a text box for a new suggestion plus the list of earlier suggestions,
 * with any author replies. InitPage lays out the controls, puts a submit button on the host page's
 * application bar, and posts a request for the past suggestions. submit_Click escapes the typed
 * text into a small JSON object, Base64-encodes it into a request bean and posts it.
 * CallBackResult tells the two requests apart by the flag given to HttpPost, which is 2 for the
 * list and -1 for a submission. For the list, it hands the rows to additem on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using evdevan.lib.common.Util;
using evdevan.lib.common.statics;
using evdevan.lib.common.mobile;
using System.IO.IsolatedStorage;
using evdevan.lib.common.interfaces;
using LanreRa.Hcp.bean;
using Microsoft.Phone.Tasks;
using System.Windows.Threading;

namespace LanreRa.Hcp
{
    public class ReturnMe:BaseInterFace
    {
        /// <summary>
        /// Host page. Its ApplicationBar is replaced, it takes focus on submit, and its Dispatcher
        /// runs UI updates from CallBackResult.
        /// </summary>
        private Microsoft.Phone.Controls.PhoneApplicationPage super;
        /// <summary>
        /// Returned list that holds the input panel first and then every separator and suggestion
        /// row appended later.
        /// </summary>
        private ListBox body;
        private Grid panel;
        private TextBox textbox;
        private ListBox suggestlist;
        /// <summary>
        /// User code from the request bean; it is set in getHttpSource before the list request is
        /// posted, so it is ready when rows are labelled.
        /// </summary>
        private String uid;
        public ReturnMe(PhoneApplicationPage super)
        {
            this.super = super;
        }


        /// <summary>
        /// Must run before any other member, since it creates body and textbox, which the handlers
        /// and callbacks use.
        /// </summary>
        public ListBox InitPage()
        {
            body = new ListBox();
            body.Name = "body";
            body.Margin = new Thickness(0, 0, 0, 0);
            body.HorizontalAlignment = HorizontalAlignment.Left;
            body.VerticalAlignment = VerticalAlignment.Top;
            body.Width = 480;
            // A single Grid cell, so its children overlap and are placed only by their margins.
            panel = new Grid();
            panel.HorizontalAlignment = HorizontalAlignment.Left;
            panel.VerticalAlignment = VerticalAlignment.Top;
            TextBlock title = new TextBlock();
            title.Name = "title";
            title.Text = "我有话要说!";
            title.Height = 50;
            title.FontSize = 30;
            title.HorizontalAlignment = HorizontalAlignment.Left;
            title.VerticalAlignment = VerticalAlignment.Top;
            textbox = new TextBox();
            textbox.Name = "textbox";
            textbox.Width = 400;
            textbox.Height = 300;
            textbox.MaxLength = 150;
            textbox.TextWrapping = TextWrapping.Wrap;
            // The top margin of 52 puts the box just under the 50-high title.
            textbox.Margin = new Thickness(40, 52, 0, 0);
            textbox.HorizontalAlignment = HorizontalAlignment.Left;
            textbox.VerticalAlignment = VerticalAlignment.Top;

            TextBlock num = new TextBlock();
            num.Name = "tnum";
            num.Text = "150";
            num.Height = 30;
            num.FontSize = 25;
            num.HorizontalAlignment = HorizontalAlignment.Left;
            num.VerticalAlignment = VerticalAlignment.Top;
            // Top 352 = 52 + 300 puts the counter under the text box, and left 360 sits near its
            // right edge (40 + 400 = 440). The text "150" matches MaxLength.
            num.Margin = new Thickness(360, 352, 0, 0);


            suggestlist = new ListBox();
            suggestlist.Margin = new Thickness(0, 0, 0, 0);
            suggestlist.HorizontalAlignment = HorizontalAlignment.Left;
            suggestlist.VerticalAlignment = VerticalAlignment.Top;
            suggestlist.Width = 480;


            // Replaces any application bar the page had, so the submit button is its only button.
            super.ApplicationBar = new ApplicationBar();
            super.ApplicationBar.IsVisible = true;
            super.ApplicationBar.Opacity = 0.795;
            ApplicationBarIconButton b1 = new ApplicationBarIconButton(new Uri("/icons/appbar.check.rest.png", UriKind.Relative));
            b1.Click += new EventHandler(submit_Click);
            b1.Text = "提交";
            super.ApplicationBar.Buttons.Add(b1);
            panel.Children.Add(title);
            panel.Children.Add(textbox);
            panel.Children.Add(num);



            body.Items.Add(panel);
            // Posted after the panel is added, so suggestion rows arrive below the input area.
            getHttpSource();
            return body;
        }

        private void getHttpSource()
        {
            RequestBean requestbean = Ph7Util.GetRequestBean();
            string jsonsender = JsonUtil.BeanToJson(requestbean);
            // Kept for addsuggest, which labels each earlier suggestion with this code.
            uid = requestbean.usercode;
            Dictionary<string, object> map = new Dictionary<string, object>();
            map.Add("content", jsonsender);
            HttpUtil http = new HttpUtil(this);
            http.HttpPost(StaticValue.cfg.url + "index.php/hcp/suggest", map, 2);
        }


        private void submit_Click(object sender, EventArgs e)
        {
            // Moving focus to the page takes it off the text box before the text is read.
            super.Focus();
            string data = textbox.Text;
            if (data.Length > 0)
            {
                // Backslashes are doubled before quotes are escaped, so the backslashes added for
                // quotes are not doubled again: a\" becomes a\\" and then a\\\".
                string escaped = data.Replace("\\", "\\\\").Replace("\"", "\\\"");
                string info = "{\"context\":\"" + escaped + "\"}";
                string ret=null;
                IsolatedStorageSettings.ApplicationSettings.TryGetValue<string>("ret", out ret);
                // The last submitted JSON is kept in application settings under "ret". An
                // identical resubmission gets the prompt and is not sent.
                if (ret != null && ret.Equals(info))
                {
                    MessageBox.Show("还是说点什么吧！");
                    return;
                }
                RequestBean bean = Ph7Util.GetRequestBean();
                // The text is recorded before the post is made, and the thanks message then
                // appears without waiting for the callback.
                IsolatedStorageSettings.ApplicationSettings["ret"] = info;
                
                Logger.info("提交数据:" + info);
                // The JSON goes as UTF-8 bytes in Base64, so every 3 bytes become 4 characters,
                // and a 9-byte body becomes 12.
                bean.bussinessData = Convert.ToBase64String(Encoding.UTF8.GetBytes(info));
                string sendjson = JsonUtil.BeanToJson(bean);
                Logger.info("请求报文:" + sendjson);
                
                Dictionary<string, object> parame=new Dictionary<string,object>();
                parame.Add("content", sendjson);
                HttpUtil http=new HttpUtil(this);
                http.HttpPost(StaticValue.cfg.url + "index.php/hcp/returnme", parame, -1);
               
                MessageBox.Show("感谢您的宝贵建议！");
            }
            else
            {
                MessageBox.Show("还是说点什么吧！");
            }

        }



        /// <summary>
        /// For flag -1 only a log line is written. For flag 2 the business data is parsed as
        /// ResponseSuggest. A null response bean means the request failed in both cases.
        /// </summary>
        public void CallBackResult(ResponseBean resBean, int flag)
        {
            if (flag == -1)
            {
                if (resBean != null)
                {
                    Logger.info("提交成功了!");
                    
                }
                else
                {
                    Logger.info("网络有异常!");
                }
            }
            else if (flag == 2)
            {
                if (resBean != null)
                {
                    Logger.info("bussinessData:" + resBean.bussinessData);
                    ResponseSuggest suggests = JsonUtil.jsonToBean(resBean.bussinessData, typeof(ResponseSuggest)) as ResponseSuggest;
                    
                    // An empty list stores nothing and adds no rows.
                    if (suggests != null&&suggests.response.Count>0)
                    {
                            IsolatedStorageSettings.ApplicationSettings["suggests"] = suggests;
                            // BeginInvoke queues the row building on the page's UI thread, because
                            // body may only be changed there.
                            super.Dispatcher.BeginInvoke(() =>
                            {
                                additem(suggests,1); 
                            }
                                );
                    }
                }
                else
                {
                    Logger.info("网络有异常!");
                }
            }
        }
        /// <summary>
        /// Adds one top separator, then the rows for each suggestion in response order.
        /// </summary>
        private void additem(ResponseSuggest suggests,int struts)
        {
            Border bdersp=new Border();
            bdersp.HorizontalAlignment=HorizontalAlignment.Left;
            bdersp.VerticalAlignment=VerticalAlignment.Top;
            bdersp.Width = 450;
            bdersp.BorderThickness = new Thickness(0, 1, 0, 0);
            bdersp.BorderBrush = new SolidColorBrush(Colors.White);
            bdersp.Margin = new Thickness(0, 10, 0, 0);
            body.Items.Add(bdersp);
            foreach (Suggest suggest in suggests.response)
            {
                addsuggest(suggest.context,suggest.suggestback.backcontext);
            }
        }
        /// <summary>
        /// Appends three items, or four when there is a reply: the user's text under the UID label,
        /// an indented separator, the author reply if backcontext is non-empty, and a full-width
        /// closing separator.
        /// </summary>
        private void addsuggest(String context, String backcontext)
        {
            TextBlock userneir = new TextBlock();
            userneir.HorizontalAlignment = HorizontalAlignment.Left;
            userneir.VerticalAlignment = VerticalAlignment.Top;
            userneir.FontSize = 23;
            userneir.Foreground = new SolidColorBrush(Colors.Black);
            userneir.TextWrapping = TextWrapping.Wrap;
            userneir.Margin = new Thickness(10, 0, 10, 0);
            userneir.Text="UID:"+uid + "(我)\r\n"+context;
            body.Items.Add(userneir);
            Border bdersp = new Border();
            bdersp.HorizontalAlignment = HorizontalAlignment.Left;
            bdersp.VerticalAlignment = VerticalAlignment.Top;
            bdersp.Width = 450;
            bdersp.BorderThickness = new Thickness(0, 1, 0, 0);
            bdersp.BorderBrush = new SolidColorBrush(Colors.White);
            bdersp.Margin = new Thickness(20, 10, 0, 0);
            body.Items.Add(bdersp);
            if (backcontext.Length > 0)
            {
                TextBlock backuserneir = new TextBlock();
                backuserneir.HorizontalAlignment = HorizontalAlignment.Left;
                backuserneir.VerticalAlignment = VerticalAlignment.Top;
                backuserneir.FontSize = 23;
                backuserneir.Foreground = new SolidColorBrush(Colors.Black);
                backuserneir.TextWrapping = TextWrapping.Wrap;
                backuserneir.Margin = new Thickness(20, 10, 10, 0);
                backuserneir.Foreground = new SolidColorBrush(Colors.White);
                backuserneir.Text = "作者:\r\n" + backcontext;
                body.Items.Add(backuserneir);
                
            }

            Border bders = new Border();
            bders.HorizontalAlignment = HorizontalAlignment.Left;
            bders.VerticalAlignment = VerticalAlignment.Top;
            bders.Width = 450;
            bders.BorderThickness = new Thickness(0, 1, 0, 0);
            bders.BorderBrush = new SolidColorBrush(Colors.White);
            bders.Margin = new Thickness(0, 10, 0, 0);
            body.Items.Add(bders);
        }
        public void MenueCallBack(String[] str, int flag)
        {
        }
    }
}
