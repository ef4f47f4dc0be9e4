using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DataConfig;
using HotfixScript;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using UIFramework;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// The booted game is static state: test classes run one at a time, the game collections last and in name order.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Game.Tests.GameCollectionOrderer", "Game.Tests")]

namespace Game.Tests
{
    /// <summary>Collections that share the one booted game; they run after every other collection, in this order.</summary>
    [CollectionDefinition("Game 1 Boot")] public class GameBootCollection : ICollectionFixture<GameFixture> { }
    [CollectionDefinition("Game 2 Login")] public class GameLoginCollection : ICollectionFixture<GameFixture> { }
    [CollectionDefinition("Game 3 Battle")] public class GameBattleCollection : ICollectionFixture<GameFixture> { }
    [CollectionDefinition("Game 4 Menu")] public class GameMenuCollection : ICollectionFixture<GameFixture> { }

    public class GameCollectionOrderer : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
            => testCollections.OrderBy(c => c.DisplayName.StartsWith("Game ") ? 1 : 0)
                .ThenBy(c => c.DisplayName.StartsWith("Game ") ? c.DisplayName : "", StringComparer.Ordinal);
    }

    /// <summary>Runs a class's tests in source order.</summary>
    public class SourceOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
            => testCases.OrderBy(t => ((IReflectionMethodInfo)t.TestMethod.Method).MethodInfo.MetadataToken);
    }

    /// <summary>The launcher's boot object, as the host creates it.</summary>
    public class MainBoot : MonoBehaviour
    {
        public static int loadFinish;
        void LoadFinish() => loadFinish++;
    }

    /// <summary>
    /// Boots the game once per process the way the host does (persistentDataPath, "Main", GameClient.Init(), frames)
    /// with the sign-in stand-in on a free loopback port, and plays the finger and eye for the tests.
    /// </summary>
    public class GameFixture
    {
        static readonly object gate = new object();
        static bool booted;
        static int accountSeed;
        public static SignInServer.Server Server { get; private set; }
        public static string DataDir { get; private set; }
        /// <summary>Every popup hint raised since boot (EventIdDefine.PopupText).</summary>
        public static readonly List<string> Popups = new List<string>();
        /// <summary>Errors and exceptions the engine logged since boot.</summary>
        public static readonly List<string> Errors = new List<string>();

        public GameFixture()
        {
            lock (gate)
            {
                if (booted) return;
                booted = true;
                Boot();
            }
        }

        static void Boot()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Server = new SignInServer.Server();
            Server.Start(0, Path.Combine(DataDir, "server"));
            EngineLoop.Reset();
            Application.persistentDataPath = Path.Combine(DataDir, "player");
            Directory.CreateDirectory(Application.persistentDataPath);
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception) Errors.Add(message);
            };
            // Listens before the game does, so every hint is seen whatever the popup view does with it.
            EventSystem.Instance.AddEvent<string>(EventIdDefine.PopupText, Popups.Add);
            new GameObject("Main").AddComponent<MainBoot>();
            GameClient.Init();
            if (!PumpUntil(() => UIManager.GetView(UIConfigDefine.UILoginView) != null, 10))
                throw new InvalidOperationException("the login view did not open: " + string.Join("; ", Errors));
            // Configs are loaded now: point the sign-in and download URLs at the stand-in.
            GameConfigCategory.Instance.Get(1000).pamas = Server.BaseUrl;
            GameConfigCategory.Instance.Get(2001).pamas = Server.BaseUrl + "/download";
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void Frame() => EngineLoop.Tick(1 / 60f);

        public static void Pump(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames (pausing a little for HTTP answers) until the condition holds or the wall time runs out.</summary>
        public static bool PumpUntil(Func<bool> condition, float seconds = 20)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                Frame();
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Taps the named object in the open views, then runs a frame.</summary>
        public static void Click(string name)
        {
            Assert.True(UIManager.Click(name), "nothing to click named " + name);
            Frame();
        }

        /// <summary>Taps a login button and waits until the server's answer has set a new session.</summary>
        public static void ClickAndAwaitSession(string name)
        {
            string session = PlatformDataComp.Instance.session;
            Click(name);
            Assert.True(PumpUntil(() => PlatformDataComp.Instance.session != session), "no session from the server" + Seen());
        }

        public static void Type(string name, string text)
        {
            Assert.True(UIManager.TypeText(name, text), "no input field named " + name);
        }

        /// <summary>The last hints and engine errors, for failure messages.</summary>
        public static string Seen() => " | hints: " + string.Join(", ", Popups.Skip(Popups.Count - 3)) + " | errors: " + string.Join(" / ", Errors.Skip(Errors.Count - 3));

        public static bool IsOpen(int viewId) => UIManager.GetView(viewId) != null;

        /// <summary>The visible texts of the open view, or of all open views.</summary>
        public static List<string> Texts(int viewId = 0)
            => UIManager.GetOpenViews().Where(v => viewId == 0 || v.property.viewId == viewId)
                .SelectMany(v => UIManager.GetTexts(v)).Select(kv => kv.Value).ToList();

        /// <summary>Waits for the next popup hint after <paramref name="since"/> hints and returns it.</summary>
        public static string NextPopup(int since, float seconds = 20)
        {
            PumpUntil(() => Popups.Count > since, seconds);
            return Popups.Count > since ? Popups[since] : null;
        }

        /// <summary>A valid 18-digit ID number of someone born on the given date.</summary>
        public static string IdNumber(DateTime birth)
        {
            string body = "110101" + birth.ToString("yyyyMMdd") + "123";
            int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
            int sum = 0;
            for (int i = 0; i < 17; i++) sum += (body[i] - '0') * weights[i];
            return body + "10X98765432"[sum % 11];
        }

        public static string NewUser(string prefix = "u") => prefix + DateTime.Now.ToString("mmss") + Interlocked.Increment(ref accountSeed);

        /// <summary>
        /// Logs in through the login view if no game is running yet: registers a new account, passes the real-name
        /// check as an adult, closes the announcement, and waits for the battle screen (and its guide).
        /// </summary>
        public static void EnsureLoggedIn()
        {
            if (PlayerDatas.Instance != null && BattleRuntime.Instance != null) return;
            Assert.True(IsOpen(UIConfigDefine.UILoginView), "no game running and the login view is closed");
            string user = NewUser("fx");
            if (UIManager.FindActive("InputField_passw2") == null) Click("ButtonReg");
            Type("InputField_user", user);
            Type("InputField_passw", "secret12");
            Type("InputField_passw2", "secret12");
            ClickAndAwaitSession("ButtonReg");
            Assert.NotNull(UIManager.FindActive("authentication"));
            Type("InputField_authName", "张三");
            Type("InputField_authId", IdNumber(new DateTime(1990, 1, 1)));
            Click("ButtonAuth");
            Assert.True(PumpUntil(() => !IsOpen(UIConfigDefine.UILoginView)), "login did not finish" + Seen());
            if (IsOpen(UIConfigDefine.UIUpdateDescView)) Click("Button");
            Assert.True(PumpUntil(() => BattleRuntime.Instance != null && IsOpen(UIConfigDefine.UIBattleView)), "no battle screen" + Seen());
        }
    }
}
