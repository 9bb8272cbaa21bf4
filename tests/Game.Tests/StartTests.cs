/*
 * Starts the game against a local server process and checks what start-up does: loading scene
 * data, reading the CDN config, connecting to the game server, and either showing the cover or
 * logging in from a saved user id. The tests observe the client through its singletons,
 * PlayerPrefs, counts of log lines, and AndroidJavaObject.Calls, which is keyed by Android method
 * name and read at index 0. Failures are set up by pointing the game at an unused port, serving a
 * broken or newer config, or stopping and signalling the server process. Each failure dialog's
 * button is then checked to retry or to open the download page.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// JOBS 1 to 4, 10, 20 and 21: start-up, the CDN config, the game server's connection and the saved login.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void StartUpLoadsTheScreenAndShowsTheCoverToANewPlayer()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = new GameRun(server.CdnUrl))
            {
                // Scene data for screen type 2 is loaded once the game run exists, and 2 is also
                // the screen type expected when the cover shows.
                Assert.NotNull(DatasManager.getDataInstance().GetSceneResData(2));
                game.UntilShows("BtnLogin");

                GameObject global = GameObject.Find("_Global");
                Assert.NotNull(global.GetComponent<AppMain>());
                // After start-up, _Global still carries AppMain, but LoadingScreen has been
                // removed.
                Assert.Null(global.GetComponent<LoadingScreen>());
                Assert.Equal(2, SceneMgr.getInstance().curScreenType);
                // Exactly one successful connection is logged, so start-up connects only once.
                Assert.Equal(1, game.LogCount("服务器连接成功"));
                // The client's configured address is wss on localhost, at the server process's TLS
                // port.
                Assert.Equal("wss://127.0.0.1", AppConfig.Config.Url);
                Assert.Equal(server.TlsPort, AppConfig.Config.Port);
                Assert.Equal("white", AndroidJavaObject.Calls["u3d_call_android_setstatusbar"][0]);
                // The initumeng call receives the AppUmengKey held in the user cache, and the next
                // check proves that key is not empty.
                Assert.Equal(UserCache.UserData.getInstance().AppUmengKey, AndroidJavaObject.Calls["u3d_call_android_initumeng"][0]);
                Assert.NotEqual("", UserCache.UserData.getInstance().AppUmengKey);

                // Steps the engine for Application.targetFrameRate frames while the wait animation
                // shows, then hides it with true. The callback passed to ShowWaitAnim must have
                // run by then.
                bool waitCallBack = false;
                UIManager.instance.ShowWaitAnim(() => waitCallBack = true);
                EngineLoop.Step(Application.targetFrameRate);
                UIManager.instance.HideWaitAnim(true);
                Assert.True(waitCallBack);
            }
        }

        /// <summary>
        /// Keeps each raw packet string the network manager hands to its listeners, so a test can
        /// search for a message id.
        /// </summary>
        private class Listener : AppNet.Interface.INetListener
        {
            public readonly List<string> Packets = new List<string>();

            public void receiveCallBack(string packet)
            {
                Packets.Add(packet);
            }
        }

        [Fact]
        public void ANewSocketOutlivesTheOldOnesCloseAndEachHttpReplyReachesItsOwnCallback()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = new GameRun(server.CdnUrl))
            {
                AppNet.Manager.NetWorkManager net = new AppNet.Manager.NetWorkManager();
                Listener listener = new Listener();
                net.addNetListener(listener);
                int connected = 0;
                int ended = 0;
                // Each connect is queued with EngineLoop.Post. The last two callbacks both count
                // into ended, so a close or error on either socket would break the final check.
                EngineLoop.Post(() => net.connectWS("wss://127.0.0.1", server.TlsPort, () => connected++, () => ended++, () => ended++));
                game.Until(() => connected == 1, "the first socket");
                // A second connect on the same manager, made while the first socket is still open.
                EngineLoop.Post(() => net.connectWS("wss://127.0.0.1", server.TlsPort, () => connected++, () => ended++, () => ended++));
                System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
                // Waits at least a second after queuing the second connect, so any close event
                // from the first socket has time to arrive before ended is checked.
                game.Until(() => connected == 2 && watch.Elapsed.TotalSeconds > 1, "the second socket, and time for the first one's close");
                EngineLoop.Post(() => net.sendPacket(MessageBuilder.buildHeartBeat()));
                // The heartbeat's answer is recognised by the text 1026 in a received packet.
                // Since ended stays 0, closing the first socket did not end the second.
                game.Until(() => listener.Packets.Exists(p => p.Contains("1026")), "the heartbeat's answer on the new socket");
                Assert.Equal(0, ended);
                net.close();

                // Each reply's callback adds its state to its own slot. A sum of 2 alone could
                // also be {2,0}, so the result must be {1,1} to show that no reply reached the
                // other callback.
                int[] answers = new int[2];
                EngineLoop.Post(() =>
                {
                    net.sendHttpRequest(server.CdnUrl, (state, content) => answers[0] += state);
                    net.sendHttpRequest(server.CdnUrl, (state, content) => answers[1] += state);
                });
                game.Until(() => answers[0] + answers[1] == 2, "both replies");
                Assert.Equal(new[] { 1, 1 }, answers);
            }
        }

        [Fact]
        public void NoCdnShowsTheNetworkDialogWhoseButtonAsksAgain()
        {
            // Nothing listens on a free port, so the config request fails.
            using (GameRun game = new GameRun("http://127.0.0.1:" + ServerProcess.FreePort() + "/bwc"))
            {
                game.UntilShows("检测不到您的网络");
                Assert.True(game.Shows("重新连接"));
                // Counts the logged HTTP requests before clicking, so the check proves the
                // dialog's button sends exactly one new request.
                int asked = game.LogCount("Http请求");
                game.Click("BtnClose");
                Assert.Equal(asked + 1, game.LogCount("Http请求"));
                game.UntilShows("检测不到您的网络");
            }
        }

        [Fact]
        public void UnreadableConfigShowsTheUnknownErrorDialogWhoseButtonAsksAgain()
        {
            // The served config stops after its first key, so it cannot be parsed.
            using (ServerProcess server = new ServerProcess(ServerProcess.Config(text: "{ \"Version\": ")))
            using (GameRun game = new GameRun(server.CdnUrl))
            {
                game.UntilShows("检测到未知错误，请重新下载");
                int asked = game.LogCount("Http请求");
                game.Click("BtnClose");
                Assert.Equal(asked + 1, game.LogCount("Http请求"));
                game.UntilShows("检测到未知错误，请重新下载");
            }
        }

        [Fact]
        public void NewerVersionClearsTheSaveAndItsButtonOpensTheDownloadUrl()
        {
            using (ServerProcess server = new ServerProcess(ServerProcess.Config(version: "0.0.1.0")))
            using (GameRun game = new GameRun(server.CdnUrl))
            {
                // A Uid is saved first to prove that the version check wipes it. No connection to
                // the game server is logged afterwards.
                PlayerPrefs.SetString("Uid", "old");
                game.UntilShows("您APP当前版本过低，请安装最新版本");
                Assert.Equal("", PlayerPrefs.GetString("Uid"));
                Assert.Equal(0, game.LogCount("连接服务器"));
                Assert.True(game.Shows("去下载"));
                game.Click("BtnClose");
                // The download button passes the AppDownLoadUrl from the user cache to the Android
                // openurl call.
                Assert.Equal(UserCache.UserData.getInstance().AppDownLoadUrl, AndroidJavaObject.Calls["u3d_call_android_openurl"][0]);
                Assert.NotEqual("", UserCache.UserData.getInstance().AppDownLoadUrl);
            }
        }

        [Fact]
        public void LosingTheGameServerShowsTheNetworkDialogWhichReconnectsOnceItIsBack()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = new GameRun(server.CdnUrl))
            {
                game.UntilShows("BtnLogin");
                // Stopping the server while the cover shows brings up the network dialog. Pressing
                // its button while the server is still down only shows the dialog again.
                server.Stop();
                game.UntilShows("检测不到您的网络");
                game.Click("BtnClose");
                game.UntilShows("检测不到您的网络");
                // A new server on the same two ports lets the next retry succeed: a second
                // successful-connection log appears, the dialog is gone, and the cover stays.
                using (ServerProcess back = new ServerProcess(port: server.Port, tlsPort: server.TlsPort))
                {
                    game.Click("BtnClose");
                    game.Until(() => game.LogCount("服务器连接成功") == 2, "the reconnection");
                    Assert.False(game.Shows("检测不到您的网络"));
                    Assert.True(game.Active("UICoverPanel(Clone)"));
                }
            }
        }

        [Fact]
        public void SecondStartWithASaveLogsInByItselfAndAnUnknownSaveShowsTheCover()
        {
            string saveDir;
            using (ServerProcess server = new ServerProcess())
            {
                using (GameRun game = new GameRun(server.CdnUrl))
                {
                    // The first run signs up and keeps its save directory. The second run reuses
                    // that directory and goes straight to the world without creating the cover.
                    SignUpTests.SignUp(game, server, "13800000001", SignUpTests.IdA, "星星");
                    saveDir = game.SaveDir;
                }
                using (GameRun game = new GameRun(server.CdnUrl, saveDir))
                {
                    game.Until(() => game.Active("UIMainPanel(Clone)"), "the world");
                    Assert.Equal(0, game.LogCount("创建封面界面"));
                    Assert.Equal("星星", UserCache.UserData.getInstance().NickName);
                }
            }
            // A new server does not know the saved user, so the login is refused once, the cover
            // shows, and the saved Uid is cleared.
            using (ServerProcess other = new ServerProcess())
            using (GameRun game = new GameRun(other.CdnUrl, saveDir))
            {
                game.Until(() => game.LogCount("用户不存在") == 1, "the refused login");
                game.Until(() => game.Active("UICoverPanel(Clone)"), "the cover");
                Assert.Equal("", PlayerPrefs.GetString("Uid"));
            }
        }

        [Fact]
        public void SavedLoginOfAPlayerWithoutIdentityOpensTheIdentityScreen()
        {
            using (ServerProcess server = new ServerProcess())
            {
                string saveDir;
                using (GameRun game = new GameRun(server.CdnUrl))
                {
                    game.UntilShows("BtnLogin");
                    game.Click("BtnLogin");
                    game.Type("InputFieldPhone", "13800000001");
                    game.Click("BtnNext");
                    game.Until(() => server.CodeFor("13800000001") != null && game.Active("UIVerifyCode(Clone)"), "the code screen");
                    game.Type("InputFieldCode", server.CodeFor("13800000001"));
                    game.Until(() => game.Active("UIVerifyIdentity(Clone)"), "the identity screen");
                    // The save is taken while the identity screen is open, so the account has a
                    // verified phone but no identity yet.
                    saveDir = game.SaveDir;
                }
                using (GameRun game = new GameRun(server.CdnUrl, saveDir))
                {
                    game.Until(() => game.Active("UIVerifyIdentity(Clone)"), "the identity screen");
                    // On restart, the saved login resumes at the identity screen and shows the
                    // saved phone.
                    Assert.Equal("13800000001", game.TextOf("UIVerifyIdentity(Clone)/TxtCell"));
                }
            }
        }

        [Fact]
        public void LogOutClearsTheSaveShowsTheCoverAndConnectsAgain()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = new GameRun(server.CdnUrl))
            {
                SignUpTests.SignUp(game, server, "13800000001", SignUpTests.IdA, "星星");
                // Log out sits in the settings page, which is opened from the Mine tab.
                game.Click("BtnToMine");
                game.Click("BtnOpition");
                game.Click("BtnLogOut");
                // After logging out the client connects again, so the success log count reaches
                // two.
                game.Until(() => game.Active("UICoverPanel(Clone)") && game.LogCount("服务器连接成功") == 2, "the cover, connected again");
                Assert.False(game.Active("UIMainPanel(Clone)"));
                Assert.Equal("", PlayerPrefs.GetString("Uid"));
            }
        }

        [Fact]
        public void HeartbeatIsAnsweredAndAnUnansweredOneReconnectsAndLogsInAgain()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = new GameRun(server.CdnUrl))
            {
                SignUpTests.SignUp(game, server, "13800000001", SignUpTests.IdA, "星星");
                int answered = game.LogCount("接收心跳");
                Assert.True(answered >= 1);
                // Steps 30 times AppConfig.Config.Fps frames so that another heartbeat falls due
                // and is answered.
                EngineLoop.Step(30 * AppConfig.Config.Fps);
                game.Until(() => game.LogCount("接收心跳") > answered, "the next heartbeat");

                int logins = game.LogCount("请求登录");
                answered = game.LogCount("接收心跳");
                // STOP pauses the server process so heartbeats go unanswered. The finally block
                // sends CONT so the server resumes even if the wait below fails.
                server.Signal("STOP");
                try
                {
                    // Passes 60 as the wait's limit, because the missed heartbeat is only logged
                    // after it has gone unanswered.
                    game.Until(() => game.LogCount("心跳没有收到") == 1, "the missed heartbeat", 60);
                }
                finally
                {
                    server.Signal("CONT");
                }
                // Once resumed, the client logs in exactly once more over a second connection, and
                // heartbeats are answered again while the player stays in the world.
                game.Until(() => game.LogCount("请求登录") == logins + 1 && game.LogCount("服务器连接成功") == 2, "the new login", 30);
                game.Until(() => game.LogCount("接收心跳") > answered, "the heartbeat on the new connection");
                Assert.True(game.Active("UIMainPanel(Clone)"));
            }
        }
    }
}
