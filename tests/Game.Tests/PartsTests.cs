/*
 * Tests single game parts outside a full game: device calls recorded by AndroidJavaObject.Calls,
 * device callbacks, AudioMgr, DatasManager tables, Debuger's file output, string and time helpers,
 * and MessageBuilder packets. Each test starts from cleared singletons and engine, a new unique
 * save folder, no recorded device calls, and Debuger logging and console output on. Log messages
 * are collected in log through Application.logMessageReceived, and Dispose unsubscribes and clears
 * everything again. The tests share static state, which is why parallel test runs are turned off
 * for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AppAudio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// JOBS 22 to 26: the device calls, audio, data tables, logging and the helpers, each on its own.
    /// </summary>
    public class PartsTests : IDisposable
    {
        private readonly List<string> log = new List<string>();

        public PartsTests()
        {
            GameRun.ResetAll();
            // A GUID gives each test its own folder; the stub creates it the first time the path
            // is read.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            AndroidJavaObject.Calls.Clear();
            Debuger.EnableLog = true;
            Debuger.EnableConsoleShow = true;
            Application.logMessageReceived += OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            // No lock here, unlike GameRun, which also collects messages from other threads.
            log.Add(condition);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            GameRun.ResetAll();
        }

        [Fact]
        public void SdkManagerReachesTheDevice()
        {
            AppSDK.SDKManager sdk = AppSDK.SDKManager.getInstance();
            sdk.SetStatusBar(Color.black);
            // Calls is keyed by the Android method name and holds the arguments, so index 0 is the
            // first one.
            Assert.Equal("black", AndroidJavaObject.Calls["u3d_call_android_setstatusbar"][0]);
            sdk.SetStatusBar(Color.white);
            Assert.Equal("white", AndroidJavaObject.Calls["u3d_call_android_setstatusbar"][0]);
            sdk.SetStatusBar(new Color(1, 0, 0));
            // A colour that is neither black nor white is expected to be sent as white.
            Assert.Equal("white", AndroidJavaObject.Calls["u3d_call_android_setstatusbar"][0]);
            sdk.SetClipBoard("邀请码 AB12");
            Assert.Equal("邀请码 AB12", AndroidJavaObject.Calls["u3d_call_android_setclipboard"][0]);
            sdk.OpenUrl("http://127.0.0.1/app.apk");
            Assert.Equal("http://127.0.0.1/app.apk", AndroidJavaObject.Calls["u3d_call_android_openurl"][0]);
            sdk.initUmeng("key-1");
            Assert.Equal("key-1", AndroidJavaObject.Calls["u3d_call_android_initumeng"][0]);
        }

        [Fact]
        public void DeviceCallbacksParseWhatTheyAreSent()
        {
            DeviceInfoPluginManager device = new GameObject("Device").AddComponent<DeviceInfoPluginManager>();
            // Each callback is expected to log what it parsed in the formats checked below.
            device.devicesCallBackUnityCrack("True");
            device.devicesCallBackUnityDeviceInfo("phone,android 14");
            device.devicesCallBackUnityBattery("0.5");
            device.devicesCallBackUnityTotalDiskSpace("1073741824");
            Assert.Contains("devicesCallBackUnityCrack: True", log);
            Assert.Contains("strDeviceInfoArray[1]: android 14", log);
            // The expected text uses the same float-to-string conversion, so it matches the
            // current culture's decimal separator.
            Assert.Contains("devicesBattery: " + 0.5f, log);
            Assert.Contains("total_disksapce: 1073741824", log);
            // Non-boolean text is expected to throw FormatException, and a negative disk size
            // OverflowException.
            Assert.Throws<FormatException>(() => device.devicesCallBackUnityCrack("yes"));
            Assert.Throws<OverflowException>(() => device.devicesCallBackUnityFreeDiskSpace("-1"));
            // 5242879 bytes is one byte short of 5 MB (5 × 1048576 = 5242880), so the expected 4
            // shows the result is rounded down; a negative count gives 0.
            Assert.Equal(4UL, DeviceInfoPluginManager.calcBytesToMb(5242879));
            Assert.Equal(0UL, DeviceInfoPluginManager.calcBytesToMb(-1));
        }

        [Fact]
        public void AudioPlaysByPathAndIdClampsVolumesStopsAndRemovesFinishedSounds()
        {
            // Sounds become objects named AudioEffect and AudioMusic, found by name through
            // GameObject.Find.
            AudioMgr audio = new GameObject("_Global").AddComponent<AudioMgr>();
            audio.playEffect("Audio/click");
            // One frame lets the effect start; after 100 more the click is expected to be over and
            // its object removed.
            EngineLoop.Step();
            AudioSource effect = GameObject.Find("AudioEffect").GetComponent<AudioSource>();
            Assert.True(effect.isPlaying);
            EngineLoop.Step(100);
            Assert.Null(GameObject.Find("AudioEffect"));

            // Media ids 0 and 99 are expected to play nothing.
            audio.playEffect(0);
            audio.playEffect(99);
            EngineLoop.Step(2);
            Assert.Null(GameObject.Find("AudioEffect"));

            // Volumes are expected to be clamped to 0 to 1: −0.2 becomes 0 and 1.5 becomes 1.
            audio.setEffectVolume(-0.2f);
            audio.setMusicVolume(1.5f);
            Assert.Equal(0f, audio.getEffectVolume());
            Assert.Equal(1f, audio.getMusicVolume());
            audio.playMusic(1);
            audio.playEffect(1);
            EngineLoop.Step(100);
            // The music is still present after 100 frames, unlike the effect earlier, and it plays
            // at the music volume of 1.
            Assert.NotNull(GameObject.Find("AudioMusic"));
            Assert.Equal(1f, GameObject.Find("AudioMusic").GetComponent<AudioSource>().volume);

            audio.playEffect(1);
            EngineLoop.Step();
            // A new effect takes the effect volume of 0 set earlier.
            Assert.Equal(0f, GameObject.Find("AudioEffect").GetComponent<AudioSource>().volume);
            // Stopping by id is expected to remove both the music and the effect playing media 1.
            audio.stopAudioById(1);
            EngineLoop.Step(3);
            Assert.Null(GameObject.Find("AudioMusic"));
            Assert.Null(GameObject.Find("AudioEffect"));

            audio.playMusic("Audio/click");
            audio.playEffect("Audio/click");
            audio.stopAllAudio();
            EngineLoop.Step(3);
            Assert.Null(GameObject.Find("AudioMusic"));
            Assert.Null(GameObject.Find("AudioEffect"));
        }

        [Fact]
        public void DataTablesLoadLookUpClearAndLoadAgain()
        {
            // Each check reads the same singleton, so any reload must land in it.
            DatasManager data = DatasManager.getDataInstance();
            data.CreatAllGameDataTable();
            Assert.Single(data.GetWeaponsList());
            DataDefine.Weapon weapon = data.GetWeaponsList()[0];
            // Lookup by id returns the same object as the list entry; an unknown id gives null.
            Assert.Same(weapon, data.GetWeaponData(weapon.id));
            Assert.Null(data.GetWeaponData(weapon.id + 1000));
            Assert.Equal("click.wav", data.GetMediaData(1).res_fullpath);
            Assert.StartsWith("UICommon/UICommonDialog,", data.GetSceneResData(2).UIPrefabs);
            Assert.Null(data.GetSceneResData(99));

            // Clearing sets every table list to null, and each getter is expected to reload its
            // table on demand.
            data.ClearAllGameDataTable();
            Assert.Null(data.list_Weapon);
            Assert.Null(data.list_Media);
            Assert.Null(data.list_SceneRes);
            Assert.Equal(weapon.name, data.GetWeaponsList()[0].name);
            Assert.NotNull(data.GetMediaList());
            // Comparing the getter's count with the field shows the reload was stored in the
            // singleton.
            Assert.Equal(data.GetSceneResList().Count, DatasManager.getDataInstance().list_SceneRes.Count);
        }

        [Fact]
        public void LoggerWritesCachedLinesToItsFileOnlyWhenIoIsOn()
        {
            string file = Path.Combine(Application.persistentDataPath, "log.txt");
            try
            {
                // IO is off when openLoggerIO runs, so "not cached" is not kept and turning IO on
                // before writeCache still creates no file.
                Debuger.EnableConsoleShow = false;
                Debuger.EnableIO = false;
                Debuger.openLoggerIO();
                Debuger.Log("not cached");
                Debuger.EnableIO = true;
                Debuger.writeCache();
                Assert.False(File.Exists(file));

                Debuger.EnableIO = true;
                Debuger.EnableLog = true;
                Debuger.openLoggerIO();
                Debuger.Log("first");
                Debuger.LogWarning("second");
                Debuger.LogError("third");
                // With console output off, Debuger lines are not raised through
                // Application.logMessageReceived.
                Assert.Empty(log);
                Debuger.writeCache();
                // The file holds the cached lines joined by "\n", warnings and errors prefixed,
                // plus one trailing newline, and writing the cache is expected to turn logging
                // off.
                Assert.Equal("first\nLOGWARNING second\nLOGERROR third\n" + Environment.NewLine, File.ReadAllText(file));
                Assert.False(Debuger.EnableLog);
            }
            finally
            {
                // Debuger's flags and cache are static, so they are reset even when an assertion
                // fails.
                Debuger.EnableIO = false;
                Debuger.clearCache();
            }
        }

        [Fact]
        public void StringUtilsConvertHexUtf8AndMd5()
        {
            // Hex output is uppercase, input may be either case, and an odd trailing digit is
            // dropped: "3c5" gives 0x3C.
            Assert.Equal("3C", StringUtils.Bytes2HexString((byte)0x3C));
            Assert.Equal("00ABFF", StringUtils.Bytes2HexString(new byte[] { 0x00, 0xAB, 0xFF }));
            Assert.Equal(new byte[] { 0x00, 0xAB, 0xFF }, StringUtils.HexString2Bytes("00abFF"));
            Assert.Equal(new byte[] { 0x3C }, StringUtils.HexString2Bytes("3c5"));
            // The string is cut at the first NUL character; null gives an empty string.
            Assert.Equal("ab", StringUtils.EraseZeroTail("ab\0cd"));
            Assert.Equal("", StringUtils.EraseZeroTail(null));

            byte[] text = Encoding.UTF8.GetBytes("币子");
            byte[] withBom = new byte[text.Length + 3];
            // Each of the two characters is 3 UTF-8 bytes, so withBom is the 3-byte BOM plus 6
            // bytes.
            new byte[] { 0xEF, 0xBB, 0xBF }.CopyTo(withBom, 0);
            text.CopyTo(withBom, 3);
            Assert.Equal("币子", StringUtils.GetStringUtf8(withBom));
            Assert.Equal("币子", StringUtils.GetStringUtf8(text));
            Assert.Equal("", StringUtils.GetStringUtf8(new byte[] { 0xEF, 0xBB, 0xBF }));
            // Offset 6 skips the BOM and the first character, leaving "子"; offset 3 with length 3
            // gives only "币".
            Assert.Equal("子", StringUtils.GetStringUtf8NoBom(withBom, 6));
            Assert.Equal("币", StringUtils.GetStringUtf8NoBom(withBom, 3, 3));

            // The lowercase hex MD5 of "abc" is a standard test vector.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", StringUtils.StrToMD5("abc"));
            // A non-ASCII character is expected to hash like "?", as when an ASCII encoding
            // replaces it before hashing.
            Assert.Equal(StringUtils.StrToMD5("?"), StringUtils.StrToMD5("币"));
        }

        [Fact]
        public void TimeUtilPrintsSecondsAsLocalTime()
        {
            // The expected value is made with the machine's own time zone, so the test holds in
            // any zone.
            Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(1521439962).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss"), TimeUtil.NormalizeTimpstamp(1521439962));
        }

        [Fact]
        public void MessageBuilderPackets()
        {
            // The JSON text is compared exactly, so field order and spacing matter.
            Assert.Equal("{\"Cel\":\"13800000001\",\"Uid\":\"u1\",\"MsgId\":1005}", MessageBuilder.buildLoginPacket("13800000001", "u1"));
            // The coin and world-info packets read the phone number and uid from the UserData
            // singleton, which is filled first.
            UserCache.UserData.getInstance().CellNum = "13800000001";
            UserCache.UserData.getInstance().Uid = "u2";
            // Type is sent as a number and Count as a string.
            Assert.Equal("{\"MsgId\":1019,\"Cel\":\"13800000001\",\"Type\":2,\"Count\":\"15\"}", MessageBuilder.buildAddNewCoin(2, 15));
            Assert.Equal("{\"MsgId\":1007,\"Uid\":\"u2\"}", MessageBuilder.buildMyWorldInfoPacket());
            Assert.Equal("{\"MsgId\":1009,\"ListMax\":20}", MessageBuilder.buildRankListPacket());
            Assert.Equal("{\"MsgId\":1025}", MessageBuilder.buildHeartBeat());

            // The test packets are fixed fake data, checked by their entry counts and their last
            // entries.
            LitJson.JsonData world = LitJson.JsonMapper.ToObject(MessageBuilder.buildTestMyWorldInfoPacket());
            Assert.Equal(22, world["NewCoin"].Count);
            Assert.Equal("31", (string)world["NewCoin"][21]["Count"]);
            Assert.Equal("22", (string)world["NewCoin"][21]["DID"]);
            LitJson.JsonData rank = LitJson.JsonMapper.ToObject(MessageBuilder.buildTestRankListPacket());
            Assert.Equal(20, rank["WorldList"].Count);
            Assert.Equal("999980", (string)rank["WorldList"][19]["Coin1"]);
            Assert.Equal("777758", (string)rank["FriendList"][19]["Coin1"]);
            LitJson.JsonData records = LitJson.JsonMapper.ToObject(MessageBuilder.buildTestTransactionRecord());
            Assert.Equal(25, records["RecordList"].Count);
            Assert.Equal("1521439938", (string)records["RecordList"][24]["TimeStamp"]);
            Assert.Equal(3030, (int)LitJson.JsonMapper.ToObject(MessageBuilder.buildTestReqVerifyCodePacket())["VerifyCode"]);
            Assert.Equal("1123", (string)LitJson.JsonMapper.ToObject(MessageBuilder.buildTestCheckVerifyCode())["VerifyCode"]);
        }
    }
}
