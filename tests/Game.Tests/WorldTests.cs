/*
 * Signs a new player up and checks the world and the pages reached from it: balances, the coin
 * field, the ranking, Mine and settings, trade records, invites, tasks, and nickname change.
 * SignedUp returns a GameRun that is already in the world, and each test disposes it in a using
 * block next to its server. Paths under _UIRoot are built from the Main, World and Mine prefixes.
 * Two tests push packets straight into the network manager's listeners to set the ranking or
 * record contents. Several tests read the status bar colour from the setstatusbar call after a
 * page opens or closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// JOBS 11 to 19: the world and its pages, for a player who has just signed up.
    /// </summary>
    public class WorldTests
    {
        /// <summary>
        /// Path prefixes for Find, where World and Mine point into the content of their scroll
        /// views.
        /// </summary>
        private const string Main = "UIMainPanel(Clone)/";
        private const string World = Main + "SRWorld/Viewport/Content/";
        private const string Mine = Main + "SRMine/Viewport/Content/Bg/";

        /// <summary>
        /// The caller owns the returned GameRun and disposes it. Every account made here has phone
        /// 13800000001, IdA and the nickname 星星.
        /// </summary>
        private static GameRun SignedUp(ServerProcess server)
        {
            GameRun game = new GameRun(server.CdnUrl);
            SignUpTests.SignUp(game, server, "13800000001", SignUpTests.IdA, "星星");
            return game;
        }

        /// <summary>
        /// Lists the children under NewCoinPanel in child order, which is what the tests count as
        /// coins on screen.
        /// </summary>
        private static List<Transform> Coins()
        {
            Transform panel = GameObject.Find("_UIRoot").transform.Find(World + "Bg/NewCoinPanel");
            List<Transform> coins = new List<Transform>();
            for (int i = 0; i < panel.childCount; i++)
            {
                coins.Add(panel.GetChild(i));
            }
            return coins;
        }

        /// <summary>
        /// Returns the first recorded argument of the setstatusbar call, compared with white or
        /// black.
        /// </summary>
        private static string StatusBar()
        {
            return (string)AndroidJavaObject.Calls["u3d_call_android_setstatusbar"][0];
        }

        [Fact]
        public void WorldShowsBalancesCoinsNoticeIndexAndRankingAndItsTabs()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = SignedUp(server))
            {
                UserCache.UserData user = UserCache.UserData.getInstance();
                Assert.Equal(user.ShowCoin1, game.TextOf(World + "Bg/ImgCoin/TxtCoin"));
                Assert.Equal(user.ShowCoin2, game.TextOf(World + "Bg/ImgEnergy/TxtEnergy"));
                Assert.NotEqual("", user.Notice);
                Assert.Equal(user.Notice, game.TextOf(World + "Bg/ImgNotice/MaskNotice/TxtNotice"));
                // On a new server, the first player is resident number 1.
                Assert.EndsWith("第1位居民", game.TextOf(Mine + "TxtIndex"));

                List<Transform> coins = Coins();
                // The user cache holds 12 new coins, but only 10 are shown at a time.
                Assert.Equal(10, coins.Count);
                Assert.Equal(12, user.NewCoins.Count);
                Vector2 area = ((RectTransform)GameObject.Find("_UIRoot").transform.Find(World + "Bg/NewCoinPanel")).sizeDelta;
                // Every shown coin must lie inside the panel, and each pair must be at least 241
                // apart in x or 315 in y. For example, coins at x 0 and x 300 pass on x alone,
                // whatever their y.
                for (int i = 0; i < coins.Count; i++)
                {
                    Vector2 p = ((RectTransform)coins[i]).anchoredPosition;
                    Assert.InRange(p.x, 0, area.x);
                    Assert.InRange(p.y, 0, area.y);
                    for (int j = 0; j < i; j++)
                    {
                        Vector2 q = ((RectTransform)coins[j]).anchoredPosition;
                        Assert.True(System.Math.Abs(p.x - q.x) >= 241 || System.Math.Abs(p.y - q.y) >= 315, "coins overlap");
                    }
                }

                // With only one player, row 0 shows the nickname and the medal image, and its
                // number text is empty.
                Assert.Equal("星星", game.TextOf(World + "RankWorld/ImgCell0/TxtNickName"));
                Assert.True(game.Active(World + "RankWorld/ImgCell0/ImgIndex"));
                Assert.Equal("", game.TextOf(World + "RankWorld/ImgCell0/TxtIndex"));

                // the tabs
                game.Click("BtnToMine");
                Assert.True(game.Active(Main + "SRMine"));
                Assert.False(game.Active(Main + "SRWorld"));
                // BtnIsMine and BtnIsWorld each send one more my-world data request, and the count
                // goes up by exactly one per click.
                int asked = game.LogCount("请求我的世界数据");
                game.Click("BtnIsMine");
                Assert.Equal(asked + 1, game.LogCount("请求我的世界数据"));
                game.Click("BtnToWorld");
                Assert.True(game.Active(Main + "SRWorld"));
                game.Click("BtnIsWorld");
                Assert.Equal(asked + 2, game.LogCount("请求我的世界数据"));
                // Back on the world tab, the status bar is white.
                Assert.Equal("white", StatusBar());
            }
        }

        [Fact]
        public void RankingShowsMedalsForTheFirstThreeAndNumbersAfter()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = SignedUp(server))
            {
                string list = "";
                for (int i = 1; i <= 12; i++)
                {
                    // Builds 12 entries with Index 1 to 12, nickname P plus the index, and Coin1
                    // of 100 minus the index. For example, entry 10 is P10 with 90.
                    list += (i > 1 ? "," : "") + "{\"Index\":" + i + ",\"NickName\":\"P" + i + "\",\"Coin1\":\"" + (100 - i) + "\",\"Coin2\":\"0\",\"Coin3\":\"0\"}";
                }
                // Hands a MsgId 1010 packet to the listeners as if it had come from the server,
                // and the ranking is redrawn from its WorldList.
                AppNet.Manager.NetWorkManager.getInstance().callINetListener("{\"MsgId\":1010,\"MsgCode\":1,\"WorldList\":[" + list + "],\"FriendList\":[]}");

                // Rows 0 to 2 show medals with empty number text. From row 3 on, the number text
                // shows the index, so row 3 shows 4.
                Assert.True(game.Active(World + "RankWorld/ImgCell2/ImgIndex"));
                Assert.Equal("", game.TextOf(World + "RankWorld/ImgCell2/TxtIndex"));
                Assert.False(game.Active(World + "RankWorld/ImgCell3/ImgIndex"));
                Assert.Equal("4", game.TextOf(World + "RankWorld/ImgCell3/TxtIndex"));
                // Row 9 holds the tenth entry, P10, with Coin1 of 90.
                Assert.Equal("P10", game.TextOf(World + "RankWorld/ImgCell9/TxtNickName"));
                Assert.Equal("90", game.TextOf(World + "RankWorld/ImgCell9/TxtCoin1"));
            }
        }

        [Fact]
        public void CollectingEveryCoinOfARoundShowsTheNextRoundThenThePlaceholder()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = SignedUp(server))
            {
                string before = game.TextOf(World + "Bg/ImgCoin/TxtCoin");
                // A click plays a sound object and removes that coin at once, but the balance text
                // changes only after the server answers.
                game.Click("UICoin(Clone)");
                Assert.NotNull(GameObject.Find("AudioEffect"));
                Assert.Equal(9, Coins().Count);
                game.Until(() => game.TextOf(World + "Bg/ImgCoin/TxtCoin") != before, "the new balance");

                // Nine more clicks take plain or lucky coins. With 10 of the 12 collected, 2
                // remain, and these are both the shown coins and the user cache's list.
                for (int i = 0; i < 9; i++)
                {
                    Assert.True(EngineLoop.Click("UICoin(Clone)") || EngineLoop.Click("UICoinLuck(Clone)"));
                    EngineLoop.Step();
                }
                Assert.Equal(2, Coins().Count);
                Assert.Equal(2, UserCache.UserData.getInstance().NewCoins.Count);

                // The last two clicks empty the round. A single placeholder then shows the
                // generating text and cannot be clicked as a coin.
                for (int i = 0; i < 2; i++)
                {
                    Assert.True(EngineLoop.Click("UICoin(Clone)") || EngineLoop.Click("UICoinLuck(Clone)"));
                    EngineLoop.Step();
                }
                Assert.Single(Coins());
                Assert.True(game.Shows("正在生成中..."));
                Assert.False(EngineLoop.Click("UICoin(Clone)"));
                // Waits for the server log to confirm all 12 coins, then for the sound objects to
                // go, before the run is disposed.
                game.Until(() => game.LogCount("获取新币子成功") == 12, "every coin counted");
                game.Until(() => GameObject.Find("AudioEffect") == null, "the sounds to finish");
            }
        }

        [Fact]
        public void FriendsRankingIsNotOpenYet()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = SignedUp(server))
            {
                // The friends ranking only opens a coming-soon dialog, and BtnClose removes it.
                game.Click("BtnRankFriend");
                Assert.True(game.Shows("即将开放好友系统，敬请期待！"));
                game.Click("BtnClose");
                Assert.False(game.Active("UICommonDialog(Clone)"));
            }
        }

        [Fact]
        public void MineAndSettingsShowTheAccount()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = SignedUp(server))
            {
                game.Click("BtnToMine");
                Assert.Equal("星星", game.TextOf(Mine + "TxtNickName"));
                // The Mine page shows the nickname and the AppTC01 text from the user cache.
                Assert.Equal(UserCache.UserData.getInstance().AppTC01, game.TextOf(Mine + "ImgContent/TxtContent"));
                game.Click("BtnOpition");
                string settings = Main + "SROpition/Viewport/Content/Bg/";
                Assert.Equal("13800000001", game.TextOf(settings + "TxtAcount/TxtCotent"));
                Assert.Equal("张三", game.TextOf(settings + "TxtName/TxtCotent"));
                Assert.Equal(SignUpTests.IdA, game.TextOf(settings + "TxtIdentity/TxtCotent"));
                Assert.Equal("0.0.0.2", game.TextOf(settings + "TxtVersion/TxtCotent"));
                Assert.Equal(UserCache.UserData.getInstance().AppConnact, game.TextOf(settings + "TxtConnact/TxtCotent"));
                Assert.NotEqual("", UserCache.UserData.getInstance().AppConnact);
                // Opening settings turns the status bar black, and Back turns it white again.
                Assert.Equal("black", StatusBar());
                game.Click("SROpition/ImgTitle/BtnBack");
                Assert.False(game.Active(Main + "SROpition"));
                Assert.Equal("white", StatusBar());
            }
        }

        [Fact]
        public void IntroduceAndDescriptShowTheConfigTexts()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = SignedUp(server))
            {
                UserCache.UserData user = UserCache.UserData.getInstance();
                game.Click("BtnDescript");
                // The description page shows AppTC03, which must not be empty.
                Assert.Equal(user.AppTC03, game.TextOf(Main + "SRDescript/Viewport/Content/Bg/ImgTitle00/TxtContent"));
                Assert.NotEqual("", user.AppTC03);
                game.Click("SRDescript/ImgTitle/BtnBack");
                Assert.False(game.Active(Main + "SRDescript"));

                game.Click("BtnToMine");
                game.Click("BtnIntroduce");
                string bg = Main + "SRIntroduce/Viewport/Content/Bg/";
                // The introduction page fills its texts from AppTC06, AppTC30 and AppTotalOut, and
                // its Back restores the white bar.
                Assert.Equal(user.AppTC06, game.TextOf(bg + "TxtNameInfo00"));
                Assert.Equal(user.AppTC30, game.TextOf(bg + "ImgCt02/ImgContent02/TxtContent"));
                Assert.Equal(user.AppTotalOut, game.TextOf(bg + "TxtTotal/TxtContent"));
                Assert.Equal("black", StatusBar());
                game.Click("SRIntroduce/ImgTitle/BtnBack");
                Assert.False(game.Active(Main + "SRIntroduce"));
                Assert.Equal("white", StatusBar());
            }
        }

        [Fact]
        public void TradeRecordsListNewestFirstWithTheTotal()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = SignedUp(server))
            {
                string cells = Main + "SRTradeRecord/Viewport/Content/Bg/Cells";
                game.Click("BtnToMine");
                game.Click("BtnMyAssets");
                // Before any coin is collected, the server reports no records, no cells are built,
                // and the bottom image is disabled.
                game.Until(() => game.LogCount("没有交易记录") == 1, "the empty list");
                Assert.Equal(0, GameObject.Find("_UIRoot").transform.Find(cells).childCount);
                Assert.False(GameObject.Find("_UIRoot").transform.Find(Main + "SRTradeRecord/Viewport/Content/Bg/ImgBottom").GetComponent<Image>().enabled);
                game.Click("SRTradeRecord/ImgTitle/BtnBack");

                game.Click("BtnToWorld");
                // Collecting one coin produces one record, and the list's total equals the shown
                // coin balance.
                game.Click("UICoin(Clone)");
                game.Until(() => game.LogCount("获取新币子成功") == 1, "the coin counted");
                game.Click("BtnToMine");
                game.Click("BtnMyAssets");
                game.Until(() => GameObject.Find("_UIRoot").transform.Find(cells).childCount == 1, "one record");
                Assert.Equal(UserCache.UserData.getInstance().ShowCoin1, game.TextOf(Main + "SRTradeRecord/Viewport/Content/Bg/TxtTotal/Text"));

                // the order comes from the client: an older record first in the packet is listed last
                AppNet.Manager.NetWorkManager.getInstance().callINetListener("{\"MsgId\":1022,\"MsgCode\":1,\"Total\":\"3.5\",\"RecordList\":["
                    + "{\"Content\":\"+1\",\"TimeStamp\":\"86400\",\"Type\":4},{\"Content\":\"+2\",\"TimeStamp\":\"172800\",\"Type\":5}]}");
                // One Step lets the client rebuild the list from the packet. The packet lists
                // timestamp 86400 with Type 4 before 172800 with Type 5. The client shows 172800
                // first under the lucky-gold title and 86400 second under the daily-claim title.
                // The total text comes from the packet's Total, 3.5.
                EngineLoop.Step();
                Transform cellsObj = GameObject.Find("_UIRoot").transform.Find(cells);
                Assert.Equal(2, cellsObj.childCount);
                Transform first = cellsObj.GetChild(0);
                Assert.Equal("幸运金", first.Find("TxtTitle").GetComponent<Text>().text);
                // The time text is TimeUtil.NormalizeTimpstamp applied to the record's timestamp.
                Assert.Equal(TimeUtil.NormalizeTimpstamp(172800), first.Find("TxtTime").GetComponent<Text>().text);
                Assert.Equal("+2", first.Find("TxtContent").GetComponent<Text>().text);
                Assert.Equal("日常领取", cellsObj.GetChild(1).Find("TxtTitle").GetComponent<Text>().text);
                Assert.Equal("3.5", game.TextOf(Main + "SRTradeRecord/Viewport/Content/Bg/TxtTotal/Text"));
                game.Click("SRTradeRecord/ImgTitle/BtnBack");
                Assert.False(game.Active(Main + "SRTradeRecord"));
            }
        }

        [Fact]
        public void InviteCopiesTheFilledInviteTextToTheClipboard()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = SignedUp(server))
            {
                UserCache.UserData user = UserCache.UserData.getInstance();
                game.Click("BtnInvite");
                string bg = Main + "SRInvite/Viewport/Content/Bg/";
                // A new player has 3 invites left out of 3.
                Assert.Equal("剩余邀请次数3次", game.TextOf(bg + "TxtInviteCount"));
                Assert.Contains("总共可邀请3位好友", game.TextOf(bg + "TxtTotalCount"));
                Assert.Equal(user.InviteCode, game.TextOf(bg + "TxtInviteCode"));
                game.Click("BtnCopy");
                string copied = (string)AndroidJavaObject.Calls["u3d_call_android_setclipboard"][0];
                // The copied text is InviteContent formatted with the nickname as {0} and the
                // invite code as {1}.
                Assert.Equal(string.Format(user.InviteContent, "星星", user.InviteCode), copied);
                Assert.Contains(user.InviteCode, copied);
                Assert.True(game.Shows("复制成功"));
                // The copy notice is gone once 200 frames have been stepped.
                EngineLoop.Step(200);
                Assert.False(game.Shows("复制成功"));
                game.Click("SRInvite/ImgTitle/BtnBack");
                Assert.Equal("white", StatusBar());

                // from the tasks page the status bar goes back to black
                game.Click("BtnTask");
                // BtnDaily0 on the tasks page opens the same invite page.
                game.Click("BtnDaily0");
                Assert.True(game.Active(Main + "SRInvite"));
                game.Click("SRInvite/ImgTitle/BtnBack");
                Assert.Equal("black", StatusBar());
            }
        }

        [Fact]
        public void TasksShowTheInviteTaskAndTheDailyLoginDialog()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = SignedUp(server))
            {
                string task = Main + "SRTask/Viewport/Content/Bg/BtnDaily0/";
                game.Click("BtnToMine");
                // BtnSpeedUp opens the tasks page. Row 0 is the invite task showing the invite
                // code, with ImgIcon1 shown and ImgIcon2 hidden.
                game.Click("BtnSpeedUp");
                Assert.True(game.Active(Main + "SRTask"));
                Assert.Equal("邀请3名好友", game.TextOf(task + "TxtTitle"));
                Assert.Equal("激活码" + UserCache.UserData.getInstance().InviteCode, game.TextOf(task + "TxtContent"));
                Assert.True(game.Active(task + "ImgIcon1"));
                Assert.False(game.Active(task + "ImgIcon2"));
                // Row 1 opens a dialog saying two energy are gained automatically.
                game.Click("BtnDaily1");
                Assert.True(game.Shows("自动获取2能量"));
                game.Click("BtnClose");
                game.Click("SRTask/ImgTitle/BtnBack");
                Assert.False(game.Active(Main + "SRTask"));
                Assert.Equal("white", StatusBar());
            }
        }

        [Fact]
        public void NicknameChangeFromMineShowsTheNewNameAndCancelClears()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = SignedUp(server))
            {
                game.Click("BtnToMine");
                game.Click("BtnSetNickName");
                game.Type("SRNickName/InputField", "月亮");
                // Cancel closes without saving: the old nickname stays, and reopening the page
                // shows an empty field.
                game.Click("SRNickName/BtnCancel");
                Assert.False(game.Active(Main + "SRNickName"));
                Assert.Equal("星星", game.TextOf(Mine + "TxtNickName"));

                game.Click("BtnSetNickName");
                Assert.Equal("", GameObject.Find("_UIRoot").transform.Find(Main + "SRNickName/InputField").GetComponent<InputField>().text);
                game.Type("SRNickName/InputField", "月亮");
                // OK sends the change, and the Mine text updates only after that, so the test
                // waits for it.
                game.Click("SRNickName/BtnOK");
                game.Until(() => game.TextOf(Mine + "TxtNickName") == "月亮", "the new nickname");
            }
        }
    }
}
