/*
 * Runs the startup exchange with the server and seeds the cached station data. Open serializes the
 * device info to JSON and wraps it in a request bean with the last stored open and close times. It
 * posts the same form body to two endpoints under the configured url, tagging the first post with
 * flag 1 and the second with flag 2. HttpUtil reports back through CallBackResult with that flag:
 * flag 1 may show a server alert, and flag 2 may replace the cached province station list.
 * StaticValue.cfg must be set before Open is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using evdevan.lib.common.interfaces;
using evdevan.lib.common.Util;
using evdevan.lib.common.mobile;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using LanreRa.Hcp.source;
using evdevan.lib.common.statics;
using LanreRa.Hcp.bean;
using LanreRa.lib.common.Util;
using LanreRa;

namespace LanreRa.Hcp
{
    public class SoftOpen : BaseInterFace
    {
        PhoneApplicationPage super;
        public void Open(PhoneApplicationPage super) {
            this.super = super;
          string devicejson = JsonUtil.BeanToJson(Ph7Util.GetDeivceInfo());
            Logger.info("硬件信息:" + devicejson);
            string opentime = null;
            string closetime = null;
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<string>("opentime", out opentime);
            // A missing key leaves its string null, which concatenates as empty text, so with
            // neither key stored extd is "used|:".
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<string>("closetime", out closetime);

           RequestBean body= Ph7Util.GetRequestBean();
           // The device JSON is carried inside the request JSON as Base64 of its UTF-8 bytes.
           body.bussinessData = Convert.ToBase64String(Encoding.UTF8.GetBytes(devicejson));
           body.extd = "used|" + opentime+":"+closetime;
           string requestjson = JsonUtil.BeanToJson(body);
            Logger.info("请求报文:"+requestjson);
           Dictionary<string,Object> dicts = new Dictionary<string,Object>();
           dicts.Add("content", requestjson);
           HttpUtil test = new HttpUtil(this);
           test.HttpPost(StaticValue.cfg.url+"index.php/hcp/openhcp",dicts,1);
           HttpUtil t1 = new HttpUtil(this);
           t1.HttpPost(StaticValue.cfg.url+"index.php/hcp/getstation",dicts,2);
           // Fills the cache from the bundled station JSON only when nothing is stored yet.
           LoadStation();
           // Stores the year followed by GetDateString's ten MMddHHmmss digits, which is fourteen
           // characters for a four-digit year; the next Open sends this value back in extd.
           IsolatedStorageSettings.ApplicationSettings["opentime"]=DateUtil.GetNowTime().Year+DateUtil.GetDateString();
        
        
        }

        private void LoadStation() {
            ResponseProivceStation  station=null;
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<ResponseProivceStation>(StaticValue.ProviceStation,out  station);
            if(station == null){
            Logger.info("Station:"+source.station.stationjson);
            station = (ResponseProivceStation)JsonUtil.jsonToBean(source.station.stationjson,typeof(ResponseProivceStation));
            // Only a parsed list with at least one entry is cached, so an empty result leaves the
            // key unset and the next call parses the bundled JSON again.
            if (station != null && station.response.Count>0){
                IsolatedStorageSettings.ApplicationSettings[StaticValue.ProviceStation] = station;
            }
            }
        }

        public void CallBackResult(ResponseBean resBean, int flag) {
            if (flag == -1) { return; }
            if (flag == 1&&resBean!=null)
            {
                if (resBean.alertContent != null)
                {

                    // The alert is queued on the page's dispatcher so that MessageBox.Show runs on
                    // the UI thread.
                    super.Dispatcher.BeginInvoke(() =>
                    {
                        
                         MessageBox.Show(resBean.alertContent); 
                    
                    });
                   
                }
            }
            if (flag == 2 && resBean != null) {
                Logger.info("bussinessData:"+resBean.bussinessData);
                ResponseProivceStation station = (ResponseProivceStation)JsonUtil.jsonToBean(resBean.bussinessData,  typeof(ResponseProivceStation));
                // A server list with at least one entry overwrites whatever LoadStation stored;
                // otherwise the cached copy stays.
                if (station != null && station.response.Count > 0)
                {
                    IsolatedStorageSettings.ApplicationSettings[StaticValue.ProviceStation] = station;
                }
            }
        }

        public void MenueCallBack(string[] str, int flag)
        {
        }
    }
}
