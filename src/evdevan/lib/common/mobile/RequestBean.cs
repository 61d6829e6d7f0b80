/*
 * Carries the parameters the phone client sends, with every field typed as string. Ph7Util sets
 * appid, channel and sdkv from the stored config and fixes platform to "phone7". It also sets
 * phonemodel from the device name, and clientid and usercode from server responses or settings.
 * The whole object is cached in isolated storage under "reqbean" and reused across requests until
 * it is replaced.
 */
using System;

namespace evdevan.lib.common.mobile
{
    /// <summary>
    /// Fields that act as codes or switches, such as requestFlag, dateType, autoLogin or
    /// isShowNotice, are plain strings. A value like "1" is therefore kept as text, and no range or
    /// allowed value is checked here.
    /// </summary>
    public class RequestBean
    {
        //会话id
        //sessionid是用请求参数：clientid解除手机和客户数据库的关系
        //关系是：手机-->clientid-->sesssionid--》客户数据库
        public String sessionid { get; set; }

        //请求类型1表示列表，2表示详情，3表示客户端提交调用所绑定方法后数据，4客户端提交调用所绑定数据后是否成功，如果非1-4值则由业务方向处理
        public String requestFlag { get; set; }

        //1代表墨刀格式
        public String requrestOptType { get; set; }

        //手机终端申请的key，只在第一次请求时提交
        public String key { get; set; }

        //屏幕日期type 1：今日，2：明天，3：后天
        public String dateType { get; set; }

        //屏幕数据集合
        public String bussinessData { get; set; }
        //手机clientid，手机客户端唯一id，只在第一次请求时进行提交
        public String clientid { get; set; }
        //终端访问来源
        public String referer { get; set; }

        //屏幕高度
        public String height { get; set; }

        //屏幕宽度
        public String width { get; set; }

        //向sls发送偏好数据集
        public String sespublic { get; set; }

        //第三方请求cmd服务返回数据集
        public String cmdrep { get; set; }

        //手机渠道
        public String channel { get; set; }

        //手机终端平台
        public String platform { get; set; }

        //手机型号
        public string phonemodel { get; set; }

        //pc平台
        public string mplatform { get; set; }

        //用户房型代码
        public String usercode { get; set; }

        //手机渠道sdk版本
        public String sdkv { get; set; }


        //项目的appid,唯一的appid
        public String appid { get; set; }
        //额外数据
        public string extd { get; set; }

        /// <summary>
        /// 是否显示notice
        /// </summary>
        public string isShowNotice { get; set; }
       
        /// <summary>
        /// 是否自动登录
        /// </summary>
        public string autoLogin { get; set; }
     
        /// <summary>
        /// 关闭登录会员页面退出会员（默认登录后会员不退出，如果开启在登录页退出会员模式则与autologin无关直接退出）
        /// </summary>
        public string closeLoginout { get; set; }

        /// <summary>
        /// 房大全列表或详情
        /// </summary>
        public string listOrDetails { get; set; }
            
        /// <summary>
        /// rMc
        /// </summary>
        public string rememberpassclientcheck { get; set; }


    }
}
