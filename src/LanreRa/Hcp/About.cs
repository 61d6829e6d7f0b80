/*
 * Builds the content of an about screen. InitPage creates a fixed-size ListBox and fills it with
 * five text lines, one of which shows the sdkv version read from the ConfigBean stored in
 * application settings under "config". That key is written by LoadSource.LoadConfig, so LoadConfig
 * must run before InitPage is called.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using evdevan.lib.common.interfaces;
using evdevan.lib.common.Util;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using LanreRa.Hcp.source;

namespace LanreRa.Hcp
{
    public class About
    {
       PhoneApplicationPage super;
       ListBox body;
       Grid panel;
       public About(PhoneApplicationPage super ) {
           this.super = super;
       }
        /// <summary>
        /// Creates a new ListBox on each call and stores it in body, so a second call replaces the
        /// reference while the earlier list stays wherever it was added.
        /// </summary>
        public ListBox InitPage()
        {
            
            body = new ListBox();
            body.Name = "body";
            body.Margin = new Thickness(0, 0, 0, 0);
            body.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            body.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            // The list has a fixed size of 480 by 700 pixels and no margin, anchored top-left,
            // instead of sizing to its container.
            body.Width = 480;
            body.Height = 700;

            ConfigBean config=null;
            // TryGetValue leaves config null when the key is absent, and the version line below
            // reads config.sdkv without a check, so the key must already exist.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<ConfigBean>("config",out config);
            TextBlock tb1=new TextBlock();
            tb1.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tb1.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            tb1.Margin = new Thickness(2, 10, 0, 0);
            tb1.FontSize = 23;
            tb1.Name = "title";
            // All five blocks share the same layout: aligned left and top, a 10-pixel top margin
            // and font size 23.
            tb1.Text = "名称: 火车票查询";



            TextBlock tb2 = new TextBlock();
            tb2.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tb2.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            tb2.Margin = new Thickness(2, 10, 0, 0);
            tb2.FontSize = 23;
            tb2.Name = "title";
            tb2.Text = "所属公司: Sample Studio";


            TextBlock tb3 = new TextBlock();
            tb3.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tb3.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            tb3.Margin = new Thickness(2, 10, 0, 0);
            tb3.FontSize = 23;
            tb3.Name = "title";
            tb3.Text = "联系我:support@sample-studio.example";


            TextBlock tb4 = new TextBlock();
            tb4.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tb4.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            tb4.Margin = new Thickness(2, 10, 0, 0);
            tb4.FontSize = 23;
            tb4.Name = "title";
            tb4.Text = "当前版本: v" + config.sdkv;


            TextBlock tb5 = new TextBlock();
            tb5.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            tb5.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            tb5.Margin = new Thickness(2, 10, 0, 0);
            tb5.FontSize = 23;
            tb5.Name = "title";
            tb5.Text = "介绍: 本软件提供国内火车票查询，站站查询，车次查询，站查询，希望大家在使用过程中给出更多的建议,谢谢!";
            // Only the description wraps; the four shorter lines each stay on a single line.
            tb5.TextWrapping = TextWrapping.Wrap;
            // Items are added in display order: name, company, contact, version, then description.
            body.Items.Add(tb1);
            body.Items.Add(tb2);
            body.Items.Add(tb3);
            body.Items.Add(tb4);
            body.Items.Add(tb5);
            return body;
        }

       

    }
}
