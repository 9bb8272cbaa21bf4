// Stand-in for the game server's logic: in-memory players, the sign-up and log-in steps, the
// coins of each player's world, rankings and trade records. Each request is a JSON object with
// MsgId; each reply has MsgId + 1, MsgCode and the fields the client reads for it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>What one connection remembers: the phone asking for a code and the logged-in user.</summary>
public class Session
{
    public string Phone;
    public User User;
}

public class User
{
    public string Uid;
    public string Cel;
    public int Index;                  // order of sign-up, from 1
    public string InviteCode;          // this user's own code
    public string InvitedBy;           // Uid of the user whose code was used, or null
    public bool InviteStepDone;
    public string Name = string.Empty;
    public string Identity = string.Empty;
    public string NickName;
    public int InviteCount = 3;        // invites left
    public int InviteTotal = 3;
    public decimal ShowCoin1;          // collected coins
    public decimal ShowCoin2;          // energy, 10 for each friend who used this user's code
    public int CollectedCount;
    public List<Coin> Coins = new List<Coin>();        // not yet collected
    public List<Record> Records = new List<Record>();
}

public class Coin
{
    public string DID;
    public string Name;
    public decimal Count;
    public int Type;
}

public class Record
{
    public decimal Amount;
    public long TimeStamp;             // seconds since 1970 (UTC)
    public int Type;
}

public class Game
{
    // MessageCode values of src/AppNet/MessageDefine/MessageCode.cs.
    private const int Success = 1;
    private const int Login_Done = 2;
    private const int VerifyIdentity_None = 5;
    private const int VerifyIdentity_Error = 8;
    private const int VerifyCode_Error = 9;
    private const int ReqVerifyCode_Limit = 10;
    private const int Login_NoRegister = 11;
    private const int VerifyInviteCode_None = 12;
    private const int InviteCode_Error = 13;

    private const int CodeRequestLimit = 5;   // the sixth request for one phone is refused
    private const int CoinBatchSize = 12;

    public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,   // keeps Chinese readable in the log
    };

    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    private readonly object _lock = new object();
    private readonly Random _random = new Random();
    private readonly List<User> _users = new List<User>();
    private readonly Dictionary<string, string> _codes = new Dictionary<string, string>();        // phone -> code
    private readonly Dictionary<string, int> _codeRequests = new Dictionary<string, int>();       // phone -> count
    private int _lastDid;
    private int _replyId;                                                                         // MsgId of the reply being built

    /// <summary>
    /// Answers one request; null when it is not a JSON object with a MsgId.
    /// </summary>
    public string Handle(Session session, string text)
    {
        JsonObject request;
        int msgId;
        try
        {
            request = (JsonObject)JsonNode.Parse(text);
            msgId = request["MsgId"].GetValue<int>();
        }
        catch (Exception ex)
        {
            Console.WriteLine("  not a request: " + ex.Message);
            return null;
        }

        JsonObject reply;
        lock (_lock)
        {
            _replyId = msgId + 1;
            try
            {
                reply = Answer(session, msgId, request);
            }
            catch (Exception ex)
            {
                Console.WriteLine("  bad request: " + ex.Message);
                return null;
            }
        }
        return reply.ToJsonString(JsonOptions);
    }

    private JsonObject Answer(Session session, int msgId, JsonObject request)
    {
        switch (msgId)
        {
            case 1001: return RequestCode(session, Str(request, "Cel"));
            case 1003: return CheckCode(session, Str(request, "VerifyCode"));
            case 1005: return Login(session, Str(request, "Cel"), Str(request, "Uid"));
            case 1007: return World(session, Str(request, "Uid"));
            case 1009: return Ranking(session, request["ListMax"] != null ? request["ListMax"].GetValue<int>() : 10);
            case 1011: return CheckIdentity(session, Str(request, "Name"), Str(request, "Identity"));
            case 1013: return SetNickName(session, Str(request, "NickName"));
            case 1015: return CollectCoin(session, Str(request, "DID"));
            case 1017: return LogOut(session);
            case 1021: return TradeRecords(session);
            case 1023: return CheckInviteCode(session, Str(request, "InviteCode"));
            case 1025: return Reply(Success);
            default:
                Console.WriteLine("  no handler for MsgId " + msgId + ", answering Success");
                return Reply(Success);
        }
    }

    // 1001: a new 4-digit code for the phone; printed instead of texted.
    private JsonObject RequestCode(Session session, string cel)
    {
        session.Phone = cel;
        int count;
        _codeRequests.TryGetValue(cel, out count);
        _codeRequests[cel] = ++count;
        if (count > CodeRequestLimit)
        {
            return Reply(ReqVerifyCode_Limit);
        }
        string code = _random.Next(1000, 10000).ToString(Invariant);
        _codes[cel] = code;
        Console.WriteLine("code for " + cel + ": " + code);
        return Reply(Success);
    }

    // 1003: a right code logs the phone in, signing it up when new.
    private JsonObject CheckCode(Session session, string code)
    {
        string expected;
        if (session.Phone == null || !_codes.TryGetValue(session.Phone, out expected) || expected != code.Trim())
        {
            return Reply(VerifyCode_Error);
        }
        _codes.Remove(session.Phone);
        User user = _users.FirstOrDefault(u => u.Cel == session.Phone);
        if (user == null)
        {
            user = SignUp(session.Phone);
        }
        session.User = user;
        JsonObject reply = Reply(user.Identity.Length == 0 ? VerifyIdentity_None : Login_Done);
        reply["Uid"] = user.Uid;
        return reply;
    }

    private User SignUp(string cel)
    {
        User user = new User();
        user.Cel = cel;
        user.Index = _users.Count + 1;
        do
        {
            user.Uid = _random.NextInt64(100000000000, 1000000000000).ToString(Invariant);
        } while (_users.Any(u => u.Uid == user.Uid));
        const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        do
        {
            user.InviteCode = new string(Enumerable.Range(0, 6).Select(_ => letters[_random.Next(letters.Length)]).ToArray());
        } while (_users.Any(u => u.InviteCode == user.InviteCode));
        user.NickName = "居民" + user.Index.ToString(Invariant);
        _users.Add(user);
        Console.WriteLine("  new user #" + user.Index + " uid " + user.Uid + " invite code " + user.InviteCode);
        return user;
    }

    // 1011: name and ID number; one ID number for one user.
    private JsonObject CheckIdentity(Session session, string name, string identity)
    {
        User user = session.User;
        if (user == null || name.Length == 0 || identity.Length == 0
            || _users.Any(u => u != user && string.Equals(u.Identity, identity, StringComparison.OrdinalIgnoreCase)))
        {
            return Reply(VerifyIdentity_Error);
        }
        user.Name = name;
        user.Identity = identity;
        JsonObject reply = Reply(VerifyInviteCode_None);
        reply["Name"] = user.Name;
        return reply;
    }

    // 1023: empty skips the step; another user's code with invites left rewards that user.
    private JsonObject CheckInviteCode(Session session, string code)
    {
        User user = session.User;
        if (user == null)
        {
            return Reply(InviteCode_Error);
        }
        code = code.Trim();
        if (code.Length > 0)
        {
            User inviter = _users.FirstOrDefault(u => string.Equals(u.InviteCode, code, StringComparison.OrdinalIgnoreCase));
            if (inviter == null || inviter == user || inviter.InviteCount <= 0 || user.InvitedBy != null)
            {
                return Reply(InviteCode_Error);
            }
            inviter.InviteCount--;
            inviter.ShowCoin2 += 10;
            user.InvitedBy = inviter.Uid;
        }
        user.InviteStepDone = true;
        return Reply(Success);
    }

    // 1013: empty keeps the old nickname.
    private JsonObject SetNickName(Session session, string nickName)
    {
        nickName = nickName.Trim();
        if (session.User != null && nickName.Length > 0)
        {
            session.User.NickName = nickName;
        }
        JsonObject reply = Reply(Success);
        reply["NickName"] = session.User != null ? session.User.NickName : nickName;
        return reply;
    }

    // 1005: a saved Cel and Uid; the answer says which step the account stands at.
    private JsonObject Login(Session session, string cel, string uid)
    {
        User user = _users.FirstOrDefault(u => u.Uid == uid && u.Cel == cel);
        if (user == null)
        {
            return Reply(Login_NoRegister);
        }
        session.User = user;
        session.Phone = cel;
        if (user.Identity.Length == 0)
        {
            return Reply(VerifyIdentity_None);
        }
        if (!user.InviteStepDone)
        {
            return Reply(VerifyInviteCode_None);
        }
        return Reply(Login_Done);
    }

    // 1007: the user's world; a new batch of coins when none are left.
    private JsonObject World(Session session, string uid)
    {
        User user = _users.FirstOrDefault(u => u.Uid == uid) ?? session.User;
        if (user == null)
        {
            return Reply(Login_NoRegister);
        }
        session.User = user;
        if (user.Coins.Count == 0)
        {
            AddCoinBatch(user);
        }
        DateTime yesterday = DateTime.Now.Date.AddDays(-1);
        decimal yesterdayOut = _users.SelectMany(u => u.Records)
            .Where(r => DateTimeOffset.FromUnixTimeSeconds(r.TimeStamp).LocalDateTime.Date == yesterday)
            .Sum(r => r.Amount);

        JsonObject reply = Reply(Success);
        reply["NickName"] = user.NickName;
        reply["Name"] = user.Name;
        reply["Identity"] = user.Identity;
        reply["Index"] = user.Index.ToString(Invariant);
        reply["InviteCode"] = user.InviteCode;
        reply["InviteCount"] = user.InviteCount;
        reply["InviteTotal"] = user.InviteTotal;
        reply["ShowCoin1"] = Coin1Text(user.ShowCoin1);
        reply["ShowCoin2"] = Coin2Text(user.ShowCoin2);
        reply["AppConnact"] = "客服邮箱 help@example.test";
        reply["AppTotalOut"] = Coin1Text(_users.Sum(u => u.ShowCoin1));
        reply["AppYesterdayOut"] = Coin1Text(yesterdayOut);
        reply["Text01"] = "欢迎回到星球，" + user.NickName;
        JsonArray coins = new JsonArray();
        foreach (Coin coin in user.Coins)
        {
            coins.Add(new JsonObject
            {
                ["Name"] = coin.Name,
                ["Count"] = Coin1Text(coin.Count),
                ["DID"] = coin.DID,
                ["Type"] = coin.Type,
            });
        }
        reply["NewCoin"] = coins;
        return reply;
    }

    private void AddCoinBatch(User user)
    {
        for (int i = 0; i < CoinBatchSize; i++)
        {
            // Mostly types 1 and 2; now and then a lucky type 3 worth more.
            int roll = _random.Next(10);
            Coin coin = new Coin();
            coin.DID = (++_lastDid).ToString(Invariant);
            if (roll < 5)
            {
                coin.Type = 1;
                coin.Name = "红钻";
                coin.Count = _random.Next(1, 21) / 100m;
            }
            else if (roll < 9)
            {
                coin.Type = 2;
                coin.Name = "红钻";
                coin.Count = _random.Next(20, 51) / 100m;
            }
            else
            {
                coin.Type = 3;
                coin.Name = "幸运金";
                coin.Count = _random.Next(50, 201) / 100m;
            }
            user.Coins.Add(coin);
        }
        Console.WriteLine("  new coins for user #" + user.Index + ": " + string.Join(" ", user.Coins.Select(c => c.DID + ":" + c.Type + ":" + Coin1Text(c.Count))));
    }

    // 1009: users by collected coins, at most ListMax; friends are those linked by an invite.
    private JsonObject Ranking(Session session, int listMax)
    {
        User me = session.User;
        IEnumerable<User> friends = me == null
            ? Enumerable.Empty<User>()
            : _users.Where(u => u == me || u.Uid == me.InvitedBy || u.InvitedBy == me.Uid);
        JsonObject reply = Reply(Success);
        reply["WorldList"] = RankList(_users, listMax);
        reply["FriendList"] = RankList(friends, listMax);
        return reply;
    }

    private static JsonArray RankList(IEnumerable<User> users, int listMax)
    {
        JsonArray list = new JsonArray();
        int rank = 0;
        foreach (User user in users.OrderByDescending(u => u.ShowCoin1).ThenBy(u => u.Index).Take(Math.Max(0, listMax)))
        {
            list.Add(new JsonObject
            {
                ["Index"] = ++rank,
                ["NickName"] = user.NickName,
                ["Coin1"] = Coin1Text(user.ShowCoin1),
                ["Coin2"] = Coin2Text(user.ShowCoin2),
                ["Coin3"] = user.CollectedCount.ToString(Invariant),
            });
        }
        return list;
    }

    // 1015: collects one coin of the user's world.
    private JsonObject CollectCoin(Session session, string did)
    {
        User user = session.User;
        if (user == null)
        {
            return Reply(Login_NoRegister);
        }
        Coin coin = user.Coins.FirstOrDefault(c => c.DID == did);
        if (coin != null)
        {
            user.Coins.Remove(coin);
            user.ShowCoin1 += coin.Count;
            user.CollectedCount++;
            Record record = new Record();
            record.Amount = coin.Count;
            record.TimeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            record.Type = coin.Type == 3 ? 5 : 4;
            user.Records.Add(record);
        }
        else
        {
            Console.WriteLine("  no coin " + did + " for user #" + user.Index);
        }
        JsonObject reply = Reply(Success);
        reply["ShowCoin1"] = Coin1Text(user.ShowCoin1);
        reply["ShowCoin2"] = Coin2Text(user.ShowCoin2);
        return reply;
    }

    // 1017: the connection forgets its user.
    private JsonObject LogOut(Session session)
    {
        session.User = null;
        session.Phone = null;
        return Reply(Success);
    }

    // 1021: the logged-in user's records.
    private JsonObject TradeRecords(Session session)
    {
        User user = session.User;
        JsonObject reply = Reply(Success);
        reply["Total"] = Coin1Text(user != null ? user.ShowCoin1 : 0m);
        JsonArray list = new JsonArray();
        if (user != null)
        {
            foreach (Record record in user.Records)
            {
                list.Add(new JsonObject
                {
                    ["Content"] = "+" + Coin1Text(record.Amount),
                    ["TimeStamp"] = record.TimeStamp.ToString(Invariant),
                    ["Type"] = record.Type,
                });
            }
        }
        reply["RecordList"] = list;
        return reply;
    }

    /// <summary>A reply to the request being handled: MsgId + 1 and the code.</summary>
    private JsonObject Reply(int msgCode)
    {
        return new JsonObject { ["MsgId"] = _replyId, ["MsgCode"] = msgCode };
    }

    private static string Coin1Text(decimal value)
    {
        return value.ToString("0.00", Invariant);
    }

    private static string Coin2Text(decimal value)
    {
        return value.ToString("0.##", Invariant);
    }

    /// <summary>A string field of the request; empty when missing, a number's text when a number.</summary>
    private static string Str(JsonObject request, string key)
    {
        JsonNode node = request[key];
        if (node == null)
        {
            return string.Empty;
        }
        return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
    }
}
