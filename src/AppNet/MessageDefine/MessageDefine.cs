using UnityEngine;

namespace AppNet.MessageDefine
{
    /// <summary>
    /// Values run on across groups: coin types 1–3, record types 4–5, text content types 6–11. No
    /// two constants share a value. Being static readonly, they cannot serve as switch case labels.
    /// </summary>
    public static class MessageDefine
    {
        /// <summary>
        /// 币子类型1.
        /// </summary>
        public static readonly int COIN_TYPE_1 = 1;

        /// <summary>
        /// 2.
        /// </summary>
        public static readonly int COIN_TYPE_2 = 2;

        /// <summary>
        /// 3.
        /// </summary>
        public static readonly int COIN_TYPE_3 = 3;


        /// <summary>
        /// 流水账单类型1
        /// </summary>
        public static readonly int RECORD_TYPE_1 = 4;

        /// <summary>
        /// 流水账单类型2
        /// </summary>
        public static readonly int RECORD_TYPE_2 = 5;
        /// <summary>
        /// 邀请码协议
        /// </summary>
        public static readonly int TEXT_CONTENT_TYPE_1 = 6;
        /// <summary>
        /// 用户登录后，解析内容时，如果是（邀请码：非空，邀请个数<3）消息类型
        /// </summary>
        public static readonly int TEXT_CONTENT_TYPE_2 = 7;

        /// <summary>
        /// 用户点击《我的世界》时,如果是（邀请码：非空，邀请个数<3）消息类型
        /// </summary>
        public static readonly int TEXT_CONTENT_TYPE_3 = 8;

        /// <summary>
        /// 用户兑换自己获得的币成系统币后，弹出充值界面时，如果是（邀请码：非空，邀请个数<3）消息类型
        /// </summary>
        public static readonly int TEXT_CONTENT_TYPE_4 = 9;

        /// <summary>
        /// 用户抢夺币，产生随机的型号且这种型号是第一次获取时，如果是（邀请码：非空，邀请个数<3）消息类型
        /// </summary>
        public static readonly int TEXT_CONTENT_TYPE_5 = 10;

        /// <summary>
        /// 实名认证页面显示完成时，如果是（邀请码：非空，邀请个数<3）消息类型
        /// </summary>
        public static readonly int TEXT_CONTENT_TYPE_6 = 11;


    }
}
