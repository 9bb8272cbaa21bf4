/*
 * Drives the sign-up flow through the UI of a running game against a local server process, and
 * checks each screen's rules: when buttons appear, what wrong input does, and where Back and Pass
 * lead. SignUp is the shared path that StartTests and WorldTests reuse to reach the world with a
 * new account. It waits for each screen by its cloned object name before typing into it, and reads
 * the verification code from the server rather than from the UI. Each test creates its own
 * ServerProcess and GameRun in using blocks, so both are disposed when the test ends.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// JOBS 5 to 9: the sign-up screens, played through the stand-in's input against the game server.
    /// </summary>
    public class SignUpTests
    {
        /// <summary>
        /// Two identity numbers shared with the other test classes. IdA goes to the first account
        /// in most tests. In the sign-up test the server refuses IdA for a second player because A
        /// already holds it, and that player then uses IdB.
        /// </summary>
        public const string IdA = "11010519491231002X";
        public const string IdB = "440308199901010012";

        /// <summary>A new phone number through every screen to the world, skipping the invite code.</summary>
        public static void SignUp(GameRun game, ServerProcess server, string phone, string id, string nickName)
        {
            // The cover is not there at start, so the click waits until the login button shows.
            game.UntilShows("BtnLogin");
            game.Click("BtnLogin");
            game.Type("InputFieldPhone", phone);
            game.Click("BtnNext");
            // The condition also waits until the server has issued a code for this phone, so
            // CodeFor on the next line returns a value to type.
            game.Until(() => game.Active("UIVerifyCode(Clone)") && server.CodeFor(phone) != null, "the code screen");
            game.Type("InputFieldCode", server.CodeFor(phone));
            game.Until(() => game.Active("UIVerifyIdentity(Clone)"), "the identity screen");
            // The identity screen checks the name and the identity number together before it
            // offers BtnFinish, so both must pass.
            game.Type("InputFieldName", "张三");
            game.Type("InputFieldIdentity", id);
            game.Click("BtnFinish");
            // The invite code is optional, and BtnPass skips it without entering one.
            game.Until(() => game.Active("UIVerifyInviteCode(Clone)"), "the invite code screen");
            game.Click("BtnPass");
            game.Until(() => game.Active("UINickNameSet(Clone)"), "the nickname screen");
            game.Type("InputFieldNickName", nickName);
            game.Click("BtnConfirm");
            // The world counts as reached only when the main panel is active and the loading
            // overlay is gone, so callers can act on the world as soon as this returns.
            game.Until(() => game.Active("UIMainPanel(Clone)") && !game.Active("UICommonLoad(Clone)"), "the world");
        }

        [Fact]
        public void PhoneScreenShowsNextAtElevenCharactersGoesBackAndLocksAfterTooManyRequests()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = new GameRun(server.CdnUrl))
            {
                game.UntilShows("BtnLogin");
                game.Click("BtnLogin");
                // BtnNext stays hidden until the phone field holds eleven characters: with ten it
                // is still hidden, and with eleven it shows.
                Assert.False(game.Active("UIVerifyPhone(Clone)/BtnNext"));
                game.Type("InputFieldPhone", "1380000000");
                Assert.False(game.Active("UIVerifyPhone(Clone)/BtnNext"));
                game.Type("InputFieldPhone", "13800000001");
                Assert.True(game.Active("UIVerifyPhone(Clone)/BtnNext"));

                // Back on the phone screen closes it and returns to the cover.
                game.Click("BtnBack");
                Assert.True(game.Active("UICoverPanel(Clone)"));
                Assert.False(game.Active("UIVerifyPhone(Clone)"));

                // Five round trips each request a code for the same number, and the code screen
                // opens every time. The sixth request, after the loop, is refused with the
                // account-locked notice and the code screen does not open.
                for (int i = 1; i <= 5; i++)
                {
                    game.Click("BtnLogin");
                    game.Type("InputFieldPhone", "13800000001");
                    game.Click("BtnNext");
                    game.Until(() => game.Active("UIVerifyCode(Clone)"), "code screen " + i);
                    // The code screen repeats the phone number typed on the previous screen.
                    Assert.Equal("13800000001", game.TextOf("UIVerifyCode(Clone)/TxtCelNum"));
                    game.Click("BtnBack");
                    Assert.True(game.Active("UICoverPanel(Clone)"));
                }
                game.Click("BtnLogin");
                game.Type("InputFieldPhone", "13800000001");
                game.Click("BtnNext");
                game.UntilShows("您的账号已被锁定！");
                Assert.False(game.Active("UIVerifyCode(Clone)"));
            }
        }

        [Fact]
        public void NewPlayerSignsUpThroughCodeIdentityInviteCodeAndNickname()
        {
            using (ServerProcess server = new ServerProcess())
            {
                // Player A signs up in a first game run, so the second player has a real invite
                // code to enter and meets an identity number that is already taken.
                string inviteCodeOfA;
                using (GameRun game = new GameRun(server.CdnUrl))
                {
                    SignUp(game, server, "13800000001", IdA, "甲甲");
                    // Read from the client's user cache while A's run is still open.
                    inviteCodeOfA = UserCache.UserData.getInstance().InviteCode;
                }

                // A second GameRun against the same server plays the second player, and the server
                // keeps A's account between the two runs.
                using (GameRun game = new GameRun(server.CdnUrl))
                {
                    game.UntilShows("BtnLogin");
                    game.Click("BtnLogin");
                    game.Type("InputFieldPhone", "13900000002");
                    game.Click("BtnNext");
                    game.Until(() => game.Active("UIVerifyCode(Clone)") && server.CodeFor("13900000002") != null, "the code screen");

                    // a wrong code clears the field and floats a notice
                    string code = server.CodeFor("13900000002");
                    // Picks a code that surely differs from the real one: 1111 when the real code
                    // is 0000, otherwise 0000.
                    game.Type("InputFieldCode", code == "0000" ? "1111" : "0000");
                    game.UntilShows("验证码错误");
                    Assert.True(game.Active("UIVerifyCode(Clone)"));
                    // Reads the input field's own text to show the rejected code was cleared from
                    // it.
                    Assert.Equal("", GameObject.Find("_UIRoot").transform.Find("UIVerifyCode(Clone)/InputFieldCode").GetComponent<UnityEngine.UI.InputField>().text);

                    game.Type("InputFieldCode", code);
                    game.Until(() => game.Active("UIVerifyIdentity(Clone)"), "the identity screen");
                    // Passing the code step saves the phone under Cel and a non-empty user id
                    // under Uid in PlayerPrefs. StartTests relies on these keys for the saved
                    // login.
                    Assert.Equal("13900000002", PlayerPrefs.GetString("Cel"));
                    Assert.NotEqual("", PlayerPrefs.GetString("Uid"));

                    // Finish shows only when both pass at end of edit
                    game.Type("InputFieldName", "张三");
                    // The client does not accept this identity number, so Finish stays hidden even
                    // though the name passes.
                    game.Type("InputFieldIdentity", "440308199901010013");
                    Assert.False(game.Active("UIVerifyIdentity(Clone)/BtnFinish"));
                    // A Latin name with a valid identity number also keeps Finish hidden, so the
                    // name is checked as well.
                    game.Type("InputFieldName", "Zhang");
                    game.Type("InputFieldIdentity", IdA);
                    Assert.False(game.Active("UIVerifyIdentity(Clone)/BtnFinish"));
                    game.Type("InputFieldName", "张三");
                    Assert.True(game.Active("UIVerifyIdentity(Clone)/BtnFinish"));

                    // the server refuses an identity another player holds
                    game.Click("BtnFinish");
                    // IdA belongs to player A, so the server refuses it with the identity error
                    // dialog. BtnClose dismisses the dialog and leaves the identity screen open
                    // for another try.
                    game.UntilShows("请输入正确的身份信息");
                    game.Click("BtnClose");
                    game.Type("InputFieldIdentity", IdB);
                    game.Click("BtnFinish");
                    game.Until(() => game.Active("UIVerifyInviteCode(Clone)"), "the invite code screen");

                    // a bad invite code, then A's
                    game.Type("InputFieldCode", "NOSUCH");
                    // An unknown invite code shows the error and clears the field. A's real code
                    // then opens the nickname screen.
                    game.Click("BtnFinish");
                    game.UntilShows("验证码错误，请重新输入或跳过");
                    Assert.Equal("", GameObject.Find("_UIRoot").transform.Find("UIVerifyInviteCode(Clone)/InputFieldCode").GetComponent<UnityEngine.UI.InputField>().text);
                    game.Type("InputFieldCode", inviteCodeOfA);
                    game.Click("BtnFinish");
                    game.Until(() => game.Active("UINickNameSet(Clone)"), "the nickname screen");

                    // Confirm shows at two characters
                    Assert.False(game.Active("UINickNameSet(Clone)/BtnConfirm"));
                    // One character keeps Confirm hidden, and two show it.
                    game.Type("InputFieldNickName", "乙");
                    Assert.False(game.Active("UINickNameSet(Clone)/BtnConfirm"));
                    game.Type("InputFieldNickName", "乙乙");
                    game.Click("BtnConfirm");
                    game.Until(() => game.Active("UIMainPanel(Clone)") && !game.Active("UICommonLoad(Clone)"), "the world");
                    // The confirmed nickname ends up in the client's user cache.
                    Assert.Equal("乙乙", UserCache.UserData.getInstance().NickName);
                }
            }
        }

        [Fact]
        public void CodeScreenBackReturnsToTheCoverAndNicknamePassLeadsToTheWorld()
        {
            using (ServerProcess server = new ServerProcess())
            using (GameRun game = new GameRun(server.CdnUrl))
            {
                game.UntilShows("BtnLogin");
                game.Click("BtnLogin");
                game.Type("InputFieldPhone", "13800000003");
                game.Click("BtnNext");
                game.Until(() => game.Active("UIVerifyCode(Clone)"), "the code screen");
                // Back on the code screen returns straight to the cover, not to the phone screen.
                game.Click("BtnBack");
                Assert.True(game.Active("UICoverPanel(Clone)"));

                // A new request for the same number after Back still reaches the code screen.
                game.Click("BtnLogin");
                game.Type("InputFieldPhone", "13800000003");
                game.Click("BtnNext");
                game.Until(() => game.Active("UIVerifyCode(Clone)"), "the code screen");
                game.Type("InputFieldCode", server.CodeFor("13800000003"));
                game.Until(() => game.Active("UIVerifyIdentity(Clone)"), "the identity screen");
                // The identity screen accepts a name that contains a middle dot.
                game.Type("InputFieldName", "买买提·艾力");
                game.Type("InputFieldIdentity", IdA);
                game.Click("BtnFinish");
                game.Until(() => game.Active("UIVerifyInviteCode(Clone)"), "the invite code screen");
                game.Click("BtnPass");
                game.Until(() => game.Active("UINickNameSet(Clone)"), "the nickname screen");
                // BtnPass on the nickname screen skips it too, and the player still enters the
                // world.
                game.Click("BtnPass");
                game.Until(() => game.Active("UIMainPanel(Clone)"), "the world");
            }
        }
    }
}
