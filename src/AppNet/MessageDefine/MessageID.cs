/*
 * Numeric ids for client-server protocol messages, grouped in pairs by feature. In every pair the
 * client-to-server request takes an odd id and the server-to-client reply takes the next even id,
 * running from 1001 to 1028 with no gaps. To keep that pattern, a new pair would take 1029 and
 * 1030. The values are plain int constants, so the compiler does not catch two messages that share
 * an id.
 */
namespace AppNet.MessageDefine {
    public static class MessageID {
        public const int ReqVerifyCode_c2s = 1001;         // 请求验证码协议 client to server
        public const int ReqVerifyCode_s2c = 1002;         // 请求验证码协议 server to client

        public const int CheckVerifyCode_c2s = 1003;       // 检查验证码协议 client to server
        public const int CheckVerifyCode_s2c = 1004;       // 检查验证码协议 server to client

        public const int Login_c2s = 1005;
        public const int Login_s2c = 1006;

        public const int MyWorldInfo_c2s = 1007;
        public const int MyWorldInfo_s2c = 1008;

        public const int RankList_c2s = 1009;
        public const int RankList_s2c = 1010;

        public const int CheckIdentity_c2s = 1011;          // 检查身份协议
        public const int CheckIdentity_s2c = 1012;

        public const int SetNickName_c2s = 1013;          // 设置昵称
        public const int SetNickName_s2c = 1014;

        public const int GetNewCoin_c2s = 1015;         // 获取新币
        public const int GetNewCoin_s2c = 1016;

        public const int LogOut_c2s = 1017;         // 离开游戏
        public const int LogOut_s2c = 1018;

        public const int AddNewCoin_c2s = 1019;     // 相加新币
        public const int AddNewCoin_s2c = 1020;

        public const int TradeRecord_c2s = 1021;    // 交易记录
        public const int TradeRecord_s2c = 1022;

        public const int CheckInviteCode_c2s = 1023;    // 检查受邀码有效性
        public const int CheckInviteCode_s2c = 1024;

        public const int HeartBeat_c2s = 1025;          // 客户端发送心跳
        public const int HeartBeat_s2c = 1026;          // 服务端回复心跳

        public const int CommitTextContent_c2s = 1027;  // 提交文本内容
        public const int CommitTextContent_s2c = 1028;


    }
}
