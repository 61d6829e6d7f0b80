/*
 * Gathers device details from DeviceExtendedProperties and combines them with a ConfigBean kept in
 * IsolatedStorageSettings under "config" to build the RequestBean the client sends. That request
 * is cached under "reqbean" and is shared by GetRequestBean, GetResponseBean and SaveRequestBean.
 * GetResponseBean parses server JSON into a ResponseBean and, on success, rewrites the cached
 * request. If the response's cmd is a setusercode command, it also copies the command's parameter
 * into usercode. The static val field passes the device ID from GetDeviceUniqueID to
 * GetDeivceInfo, so that call must come first.
 */
using System;
using System.IO.IsolatedStorage;
using evdevan.lib.common.mobile;
using Microsoft.Phone.Info;
using System.Windows.Resources;
using System.Windows;
using evdevan.lib.bean;
using LanreRa.lib.common.mobile;
using System.Windows.Controls;
namespace evdevan.lib.common.Util
{
    public class Ph7Util
    {
        /// <summary>
        /// Base64 text of the device ID from the latest GetDeviceUniqueID call, or null if the ID
        /// could not be read; every call overwrites it.
        /// </summary>
        public static String val;

        /// <summary>
        /// 获取手机设备标示ID
        /// </summary>
        /// <returns></returns>
        public static byte[] GetDeviceUniqueID()
        {
            byte[] ID = null;
            object deviceID;
            // When the property can't be read, ID stays null, so both the return value and val are
            // null.
            if (DeviceExtendedProperties.TryGetValue("DeviceUniqueId", out deviceID))
            {
                ID = (byte[])deviceID;
            }
            // Base64 turns the raw bytes into storable text; for example, the bytes 1, 2, 3 become
            // "AQID".
            val = ID != null ? Convert.ToBase64String(ID) : null; //转换为字符串值
            return ID;
        }
        /// <summary>
        /// 获取设备基本信息
        /// </summary>
        /// <returns></returns>
        public static PH7bean GetDeivceInfo()
        {
            PH7bean bean = new PH7bean();
            // Called for its side effect on val, which is read a few lines below; without it
            // deviceid would hold whatever an earlier call left, or null.
            GetDeviceUniqueID();
            bean.DeviceFirmwareVersion = DeviceExtendedProperties.GetValue("DeviceFirmwareVersion").ToString();
            bean.DeviceHardwareVersion = DeviceExtendedProperties.GetValue("DeviceHardwareVersion").ToString();
            bean.deviceid = val;
            bean.DeviceManufacturer = DeviceExtendedProperties.GetValue("DeviceManufacturer").ToString();
            bean.DeviceName = DeviceExtendedProperties.GetValue("DeviceName").ToString();
            bean.DeviceTotalMemory = DeviceExtendedProperties.GetValue("DeviceTotalMemory").ToString();
            return bean;
        }

        /// <summary>
        /// 获取请求封装体
        /// </summary>
        /// <returns></returns>
        public static RequestBean GetRequestBean()
        {
            RequestBean reqbean = null;
            ConfigBean config = null;
            //获取配置文件
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<RequestBean>("reqbean", out reqbean);
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<ConfigBean>("config", out config);
            // A new request is built only when none is cached, and it is not saved here. A
            // "config" entry must exist in that case, since its fields are read directly.
            if (reqbean == null)
            {


                PH7bean bean = GetDeivceInfo();
                reqbean = new RequestBean();
                reqbean.appid = config.appid;
                reqbean.phonemodel = bean.DeviceName;
                reqbean.platform = "phone7";
                reqbean.channel = config.channel;
                reqbean.sdkv = config.sdkv;
            }
            return reqbean;
        }

        /// <summary>
        /// 根据response解析成responsebean返回给调用者
        /// </summary>
        /// <returns></returns>
        public static ResponseBean GetResponseBean(String json)
        {
            
            // Stays null when json is null, empty, or fails to parse into a ResponseBean.
            ResponseBean response = null;

            RequestBean reqbean = null;
            ConfigBean config = null;
            //获取配置文件
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<RequestBean>("reqbean", out reqbean);
            IsolatedStorageSettings.ApplicationSettings.TryGetValue<ConfigBean>("config", out config);
            //解析response
            if (json != null && json.Length > 0)
            {
                // Every "<br />" is removed before parsing; for example, {"cmd":"x"}<br /> becomes
                // {"cmd":"x"}.
                json = json.Replace("<br />", "");//去掉服务器返回的坏节点，不过这一步处理最好服务端自己处理掉。
                response = (ResponseBean)JsonUtil.jsonToBean(json, typeof(ResponseBean));
 
                
                // Only a successfully parsed response changes the cached request.
                if (response != null)
                {
                    //更新业务逻辑所需的request
                    if (reqbean == null)
                    {
                        PH7bean bean = GetDeivceInfo();
                        reqbean = new RequestBean();
                        reqbean.appid = config.appid;
                        reqbean.clientid = response.clientid;
                        reqbean.platform = "phone7";
                        reqbean.channel = config.channel;
                        reqbean.sdkv = config.sdkv;
                        reqbean.phonemodel = bean.DeviceName;
                        Logger.info("cmd:" + response.cmd);
                       
                        //如果是设置房号，则保存该值
                        Cmd obj = (Cmd)JsonUtil.jsonToBean(response.cmd, typeof(Cmd));
                        // A cmd that parses but has no method is not a setusercode.
                        if (obj != null && "setusercode".Equals(obj.method))
                        {
                            // The command's parm is stored as text in usercode, and later requests
                            // carry it.
                            reqbean.usercode = obj.parm.ToString();
                        }
                        // Once saved under "reqbean", later GetRequestBean calls return this
                        // object instead of building a new one.
                        IsolatedStorageSettings.ApplicationSettings["reqbean"] = reqbean;
                    }
                    else if (reqbean != null)
                    {
                        reqbean.appid = config.appid;
                        string clientid = ""; IsolatedStorageSettings.ApplicationSettings.TryGetValue<string>("clientid", out clientid);
                        reqbean.clientid = clientid;
                        reqbean.platform = "phone7";
                        reqbean.channel = config.channel;
                        reqbean.sdkv = config.sdkv;
                        Logger.info("cmd:" + response.cmd);
                       
                        //如果是设置房号，则保存该值
                        Cmd obj = (Cmd)JsonUtil.jsonToBean(response.cmd, typeof(Cmd));
                        if (obj != null && "setusercode".Equals(obj.method))
                        {
                            reqbean.usercode = obj.parm.ToString();
                        }
                        IsolatedStorageSettings.ApplicationSettings["reqbean"] = reqbean;
                    }

                }
                else
                {
                    // response is null on this path, so nothing follows the "=" in the logged
                    // text.
                    Logger.info("解析出错response="+response);
                }
               

               
            }
            return response;
        }

        /// <summary>
        /// 保存request
        /// </summary>
        /// <param name="req"></param>
        public static void SaveRequestBean(RequestBean req) {

            // Replaces any cached request, so the next GetRequestBean or GetResponseBean call
            // starts from this object.
            IsolatedStorageSettings.ApplicationSettings["reqbean"] = req;
        }

        /// <summary>
        /// 获取本地缓存的关于房号的数据
        /// </summary>
        public static ResponseBean GetLocalRequestBean()
        {
            ResponseBean ob = null;
         

            return ob;
        }
    }
}
