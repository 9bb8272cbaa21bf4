/*
 * Turns call arguments and cached user data into JSON text packets, each tagged with a MsgId from
 * MessageID. Every builder is static: it makes a fresh LitJson.JsonData, fills it by string keys,
 * which turns it into a JSON object, and returns ToJson. Calls share no state beyond the UserData
 * values some of them read. Most builders in the TEST region use fixed values and add a MsgCode
 * from MessageCode, a key the request builders never set.
 */
using UnityEngine;
using AppNet.MessageDefine;
using System;

/// <summary>
/// 消息内容组装器
/// </summary>
public class MessageBuilder
{
    /// <summary>
    /// Every builder is static, so no instance is needed to build a packet.
    /// </summary>
    public MessageBuilder()
    {
    }

    /// <summary>
    /// 请求验证码
    /// </summary>
    public static String buildReqVerifyCodePacket(string celNum)
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.ReqVerifyCode_c2s;
        // Cel carries celNum exactly as given; its format and emptiness are not checked here.
        _jd["Cel"] = celNum;
        return _jd.ToJson();
    }

    /// <summary>
    /// 验证验证码
    /// </summary>
    public static String buildCheckVerifyCode(string verifyCode)
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.CheckVerifyCode_c2s;
        _jd["VerifyCode"] = verifyCode;
        return _jd.ToJson();
    }

    /// <summary>
    /// 验证身份信息
    /// </summary>
    public static String buildCheckIdentity(string name, string identity)
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.CheckIdentity_c2s;
        _jd["Name"] = name;
        // Name and Identity go out together in one packet without any check here.
        _jd["Identity"] = identity;
        return _jd.ToJson();
    }

    /// <summary>
    /// 验证邀请码
    /// </summary>
    public static String buildCheckInviteCode(string inviteCode)
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.CheckInviteCode_c2s;
        _jd["InviteCode"] = inviteCode;
        return _jd.ToJson();
    }

    /// <summary>
    /// 请求设置个人昵称
    /// </summary>
    public static String buildSetNickName(string nickname)
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.SetNickName_c2s;
        _jd["NickName"] = nickname;
        return _jd.ToJson();
    }

    /// <summary>
    /// 登录信息包
    /// </summary>
    public static String buildLoginPacket(string cellNum, string uid)
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["Cel"] = cellNum;
        _jd["Uid"] = uid;
        _jd["MsgId"] = MessageID.Login_c2s;
        return _jd.ToJson();
    }

    /// <summary>
    /// 世界信息请求包
    /// </summary>
    public static String buildMyWorldInfoPacket()
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.MyWorldInfo_c2s;
        // Uid is read from the shared UserData instance when the packet is built, so it reflects
        // whatever was stored there before this call.
        _jd["Uid"] = UserCache.UserData.getInstance().Uid;
        return _jd.ToJson();
    }

    /// <summary>
    /// 排行榜请求包
    /// </summary>
    public static String buildRankListPacket()
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.RankList_c2s;
        // The requested list size is fixed at 20; the test rank builder reads this same key back
        // to size its lists.
        _jd["ListMax"] = 20;
        return _jd.ToJson();
    }

    /// <summary>
    /// 收集新币
    /// </summary>
    public static string buildGetNewCoin(string did)
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.GetNewCoin_c2s;
        // The DID string is passed through unchanged, and buildTestGetNewCoin echoes it the same
        // way.
        _jd["DID"] = did;
        return _jd.ToJson();
    }

    /// <summary>
    /// 兑换系统币到APP币
    /// </summary>
    public static string buildAddNewCoin(int type, int count)
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.AddNewCoin_c2s;
        // Cel comes from the shared UserData instance at call time, as in buildLogOut.
        _jd["Cel"] = UserCache.UserData.getInstance().CellNum;
        _jd["Type"] = type;
        // Count is written as a string while Type stays a number: type 2 and count 5 give "Type":2
        // and "Count":"5".
        _jd["Count"] = count.ToString();
        return _jd.ToJson();
    }

    /// <summary>
    /// 发送离开游戏世界的包
    /// </summary>
    public static string buildLogOut()
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.LogOut_c2s;
        _jd["Cel"] = UserCache.UserData.getInstance().CellNum;
        return _jd.ToJson();
    }

    /// <summary>
    /// 请求流水账
    /// </summary>
    public static string buildTransactionRecord()
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.TradeRecord_c2s;
        // Only MsgId is sent, with no other fields.
        return _jd.ToJson();
    }

    /// <summary>
    /// 心跳包
    /// </summary>
    public static string buildHeartBeat()
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        // Like the trade record request, this packet holds MsgId alone.
        _jd["MsgId"] = MessageID.HeartBeat_c2s;
        return _jd.ToJson();
    }

    /// <summary>
    /// 提交用户信息
    /// </summary>
    public static string buildCommitTextContent(int type, string content)
    {
        LitJson.JsonData _jd = new LitJson.JsonData();
        _jd["MsgId"] = MessageID.CommitTextContent_c2s;
        // Type is stored as a number and Content as given.
        _jd["Type"] = type;
        _jd["Content"] = content;
        return _jd.ToJson();
    }

    #region TEST:

    /// <summary>
    /// 请求验证码:测试
    /// </summary>
    public static String buildTestReqVerifyCodePacket()
    {
        LitJson.JsonData jd = new LitJson.JsonData();
        jd["MsgId"] = MessageID.ReqVerifyCode_c2s;
        jd["MsgCode"] = MessageCode.Success;
        // VerifyCode is a number here, whereas buildTestCheckVerifyCode stores its code as a
        // string.
        jd["VerifyCode"] = 3030;
        return jd.ToJson();
    }

    /// <summary>
    /// 验证验证码:测试
    /// </summary>
    public static String buildTestCheckVerifyCode()
    {
        LitJson.JsonData jd = new LitJson.JsonData();
        jd["MsgId"] = MessageID.CheckVerifyCode_c2s;
        jd["MsgCode"] = MessageCode.Success;
        jd["VerifyCode"] = "1123";
        return jd.ToJson();
    }

    /// <summary>
    /// 验证用户身份:测试
    /// </summary>
    public static String buildTestCheckIdentity()
    {
        LitJson.JsonData jd = new LitJson.JsonData();
        jd["MsgId"] = MessageID.CheckIdentity_c2s;
        jd["Name"] = "张三";
        jd["Identity"] = "110101199001010000";
        return jd.ToJson();
    }

    /// <summary>
    /// 设置用户昵称:测试
    /// </summary>
    public static String buildTestSetNickName()
    {
        LitJson.JsonData jd = new LitJson.JsonData();
        jd["MsgId"] = MessageID.SetNickName_c2s;
        jd["NickName"] = "昵称测试1";
        return jd.ToJson();
    }

    /// <summary>
    /// 登录信息包:测试
    /// </summary>
    public static String buildTestLoginPacket()
    {
        LitJson.JsonData jd = new LitJson.JsonData();
        jd["Cel"] = "13800000001";
        jd["Uid"] = "123123123123";
        jd["MsgId"] = MessageID.Login_c2s;
        // MsgCode is Login_Done here rather than Success.
        jd["MsgCode"] = MessageCode.Login_Done;
        return jd.ToJson();
    }

    /// <summary>
    /// 个人世界信息包:测试
    /// </summary>
    public static String buildTestMyWorldInfoPacket()
    {



        LitJson.JsonData jd = new LitJson.JsonData();
        jd["MsgId"] = MessageID.MyWorldInfo_c2s;
        jd["MsgCode"] = MessageCode.Success;
        jd["Index"] = "12345678";
        jd["NickName"] = "昵称";
        jd["Name"] = "我是新用户";
        jd["Identity"] = "1*********1";
        jd["ShowCoin1"] = "9999999.123456";
        jd["ShowCoin2"] = "2345678.912345";
        // Assigning an empty JsonData and then calling Add on it turns NewCoin into a JSON array.
        jd["NewCoin"] = new LitJson.JsonData();
        jd["Notice"] = "欧特链星球欢迎您来此开采红钻,邀请好友得更多币子，币子很值钱很值钱很值钱很值钱，来韭菜来韭菜来韭菜来韭菜!";
        jd["InviteCode"] = "ASDL";
        jd["InviteCount"] = 10;
        jd["AppConnact"] = "13800000002";
        jd["AppTotalOut"] = "999999999";
        jd["AppYesterdayOut"] = "270000";

        // Builds 22 entries: i = 0 gives Count "10" and DID "1", and i = 21 gives Count "31" and
        // DID "22".
        for (int i = 0; i < 22; i++)
        {
            LitJson.JsonData _jd = new LitJson.JsonData();
            _jd["Name"] = "OCC";
            _jd["Count"] = (10 + i).ToString();
            _jd["DID"] = (1 + i).ToString();
            jd["NewCoin"].Add(_jd);
        }
        return jd.ToJson();
    }

    /// <summary>
    /// 排行榜信息:测试
    /// </summary>
    public static String buildTestRankListPacket()
    {
        LitJson.JsonData jd = new LitJson.JsonData();
        jd["MsgId"] = MessageID.RankList_c2s;
        jd["MsgCode"] = MessageCode.Success;
        jd["ListMax"] = 20;
        jd["WorldList"] = new LitJson.JsonData();

        // The bound reads ListMax back through an explicit int cast, so changing the value stored
        // above changes the length of both lists; 20 yields entries with Index 1 to 20.
        for (int i = 0; i < (int)jd["ListMax"]; i++)
        {
            LitJson.JsonData _jd = new LitJson.JsonData();
            _jd["Index"] = (i + 1);
            _jd["NickName"] = "星球用户_" + i;
            // Index is a number but the coin values are strings: i = 0 gives Coin1 "999999", Coin2
            // "999998", Coin3 "9998", and i = 19 gives "999980", "999979", "9979".
            _jd["Coin1"] = (999999 - i).ToString();
            _jd["Coin2"] = (999998 - i).ToString();
            _jd["Coin3"] = (9998 - i).ToString();
            jd["WorldList"].Add(_jd);
        }

        jd["FriendList"] = new LitJson.JsonData();

        for (int i = 0; i < (int)jd["ListMax"]; i++)
        {
            LitJson.JsonData _jd = new LitJson.JsonData();
            _jd["Index"] = (i + 1);
            _jd["NickName"] = "星球好友_" + i;
            // FriendList repeats the construction with its own bases: i = 0 gives Coin1 "777777",
            // Coin2 "777775", Coin3 "8765".
            _jd["Coin1"] = (777777 - i).ToString();
            _jd["Coin2"] = (777775 - i).ToString();
            _jd["Coin3"] = (8765 - i).ToString();
            jd["FriendList"].Add(_jd);
        }
        return jd.ToJson();
    }

    /// <summary>
    /// 收集币子:测试
    /// </summary>
    public static String buildTestGetNewCoin(string did)
    {
        LitJson.JsonData jd = new LitJson.JsonData();
        jd["MsgId"] = MessageID.GetNewCoin_c2s;
        jd["MsgCode"] = MessageCode.Success;
        jd["DID"] = did;
        return jd.ToJson();
    }

    /// <summary>
    /// 登出:测试
    /// </summary>
    public static String buildTestLogOut()
    {
        LitJson.JsonData jd = new LitJson.JsonData();
        jd["MsgId"] = MessageID.LogOut_c2s;
        jd["MsgCode"] = MessageCode.Success;
        return jd.ToJson();
    }

    /// <summary>
    /// 记录:测试
    /// </summary>
    public static String buildTestTransactionRecord()
    {
        LitJson.JsonData jd = new LitJson.JsonData();
        jd["MsgId"] = MessageID.TradeRecord_c2s;
        jd["MsgCode"] = MessageCode.Success;
        jd["Total"] = "12341.4567";
        jd["RecordList"] = new LitJson.JsonData();
        // Makes 25 records, all of type RECORD_TYPE_1 with the same Content.
        for (int i = 0; i < 25; i++)
        {
            LitJson.JsonData _jd = new LitJson.JsonData();
            _jd["Type"] = MessageDefine.RECORD_TYPE_1;
            // TimeStamp drops by one per record and is stored as a string: record 0 holds the
            // starting value and record 24 that value minus 24.
            _jd["TimeStamp"] = (1521439962 - i).ToString();
            _jd["Content"] = "+0.03585";
            jd["RecordList"].Add(_jd);
        }
        return jd.ToJson();
    }

    #endregion

}
