using UnityEngine;

namespace AppNet.MessageDefine
{
    /// <summary>
    /// These are reply codes compared against a reply's MsgCode, with values 1 to 13 in order. They
    /// are static readonly rather than const, so they cannot be used as switch case labels.
    /// </summary>
    public static class MessageCode
    {
        /// <summary>
        /// 成功 
        /// </summary>
        public static readonly int Success = 1;
        /// <summary>
        /// 登陆完成
        /// </summary>
        public static readonly int Login_Done = 2;
        /// <summary>
        /// 最一次登陆
        /// </summary>
        public static readonly int Login_1st = 3;
        /// <summary>
        /// 退出完成
        /// </summary>
        public static readonly int LogOut_Done = 4;
        /// <summary>
        /// 用户未验证身份
        /// </summary>
        public static readonly int VerifyIdentity_None = 5;
        /// <summary>
        /// 昵称重复
        /// </summary>
        public static readonly int NickNameRepeat = 6;
        /// <summary>
        /// 昵称满足规则
        /// </summary>
        public static readonly int NickNameConform = 7;
        /// <summary>
        /// 身份未验证
        /// </summary>
        public static readonly int VerifyIdentity_Error = 8;
        /// <summary>
        /// 验证码错误
        /// </summary>
        public static readonly int VerifyCode_Error = 9;
        /// <summary>
        /// 请求验证码次数超标
        /// </summary>
        public static readonly int ReqVerifyCode_Limit = 10;
        /// <summary>
        /// 手机号未注册
        /// </summary>
        public static readonly int Login_NoRegister = 11;
        /// <summary>
        /// 用户未验证邀请码
        /// </summary>
        public static readonly int VerifyInviteCode_None = 12;
        /// <summary>
        /// 邀请码错误
        /// </summary>
        public static readonly int InviteCode_Error = 13;

    }
}
