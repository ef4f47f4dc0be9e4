using System;
using System.Collections.Generic;
using System.Linq;
using HAppRuntime;
using HotfixScript;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using HotfixScript.View;
using HttpRequest;
using UIFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Login, register, real-name check and the cloud save through UILoginView, UISettingView and WebHttpRequest,
    /// against the sign-in stand-in the fixture started on a free loopback port.
    /// </summary>
    [Collection("Game 2 Login")]
    [TestCaseOrderer("Game.Tests.SourceOrderer", "Game.Tests")]
    public class LoginTests
    {
        static string adultUser;

        public LoginTests(GameFixture game) { }

        static string Hint(string button)
        {
            int since = GameFixture.Popups.Count;
            GameFixture.Click(button);
            return GameFixture.NextPopup(since);
        }

        static void RegisterMode(bool on)
        {
            if ((UIManager.FindActive("InputField_passw2") != null) != on) GameFixture.Click(on ? "ButtonReg" : "ButtonStart");
        }

        static void Fill(string user, string passw, string passw2 = null)
        {
            GameFixture.Type("InputField_user", user);
            GameFixture.Type("InputField_passw", passw);
            if (passw2 != null) GameFixture.Type("InputField_passw2", passw2);
        }

        static bool AuthShown() => UIManager.FindActive("authentication") != null && UIManager.FindActive("verlayout") == null;

        [Fact]
        public void FieldChecksGiveHints()
        {
            Assert.True(GameFixture.IsOpen(UIConfigDefine.UILoginView));
            RegisterMode(false);
            Fill("", "secret12");
            Assert.Equal("请输入账号密码", Hint("ButtonStart"));
            Fill("abc", "secret12");
            Assert.Equal("账号请输入6至12位字符", Hint("ButtonStart"));
            Fill("abcdefghijklm", "secret12");
            Assert.Equal("账号请输入6至12位字符", Hint("ButtonStart"));
            Fill("abcdefg", "12345");
            Assert.Equal("密码请输入6至12位字符", Hint("ButtonStart"));
            RegisterMode(true);
            Assert.Equal("返回", GameFixture.Texts(UIConfigDefine.UILoginView).Last(t => t == "返回" || t == "登录"));
            Fill("abcdefg", "secret12", "secret13");
            Assert.Equal("两次密码不一致", Hint("ButtonReg"));
            Fill("abcdefg", "secret12345678", "secret12345678");
            Assert.Equal("密码请输入6至12位字符", Hint("ButtonReg"));
        }

        [Fact]
        public void RegisterRealNameAndErrorAnswers()
        {
            // Register: the new account must pass the real-name check first.
            string minor = GameFixture.NewUser("mi");
            RegisterMode(true);
            Fill(minor, "secret12", "secret12");
            GameFixture.ClickAndAwaitSession("ButtonReg");
            Assert.True(AuthShown(), "no real-name form after register");

            // 212: an ID number that is not valid.
            GameFixture.Type("InputField_authName", "李四");
            GameFixture.Type("InputField_authId", "123456");
            Assert.Equal("实名信息填写非法", Hint("ButtonAuth"));
            // A minor is refused and stays on the login screen.
            GameFixture.Type("InputField_authId", GameFixture.IdNumber(DateTime.Today.AddYears(-12)));
            Assert.Equal("未成年人不能进行游戏，谢谢", Hint("ButtonAuth"));
            Assert.True(GameFixture.IsOpen(UIConfigDefine.UILoginView));
            Assert.Null(PlayerDatas.Instance);

            // 211: the user exists.
            RegisterMode(true);
            Fill(minor, "secret12", "secret12");
            Assert.Equal("用户已存在", Hint("ButtonReg"));
            // 210: wrong password, unknown user.
            RegisterMode(false);
            Fill(minor, "wrong123");
            Assert.Equal("用户不存在或密码错误", Hint("ButtonStart"));
            Fill(GameFixture.NewUser("no"), "secret12");
            Assert.Equal("用户不存在或密码错误", Hint("ButtonStart"));
            // The minor logging in again is refused again.
            Fill(minor, "secret12");
            Assert.Equal("未成年人不能进行游戏，谢谢", Hint("ButtonStart"));

            // A registered account logging in for the first time is asked for the real-name check.
            string adult = GameFixture.NewUser("ad");
            RegisterMode(true);
            Fill(adult, "secret12", "secret12");
            GameFixture.ClickAndAwaitSession("ButtonReg");
            RegisterMode(false);
            Fill(adult, "secret12");
            GameFixture.ClickAndAwaitSession("ButtonStart");
            Assert.True(AuthShown(), "first login does not ask for the real-name check");

            // An adult goes in: the announcement, then the game load, the battle screen and the guide.
            GameFixture.Type("InputField_authName", "张三");
            GameFixture.Type("InputField_authId", GameFixture.IdNumber(new DateTime(1990, 5, 17)));
            GameFixture.Click("ButtonAuth");
            Assert.True(GameFixture.PumpUntil(() => GameFixture.IsOpen(UIConfigDefine.UIUpdateDescView)), "no announcement" + GameFixture.Seen());
            Assert.False(GameFixture.IsOpen(UIConfigDefine.UILoginView));
            Assert.NotNull(PlayerDatas.Instance);
            Assert.Equal(adult, PlayerPrefs.GetString("user"));
            Assert.Equal("", PlayerPrefs.GetString("passw")); // the password is not kept on the device
            GameFixture.Click("Button");
            Assert.True(GameFixture.PumpUntil(() => BattleRuntime.Instance != null && GameFixture.IsOpen(UIConfigDefine.UIBattleView)), "no battle" + GameFixture.Seen());
            Assert.True(GameFixture.PumpUntil(() => GameFixture.IsOpen(UIConfigDefine.UIGuideView)), "no guide" + GameFixture.Seen());
            adultUser = adult;
        }

        [Fact]
        public void GuideStepsAdvanceAndClose()
        {
            GameFixture.EnsureLoggedIn();
            Assert.True(GameFixture.IsOpen(UIConfigDefine.UIGuideView));
            // Step 1: a dialog, tapped away.
            Assert.Contains(GameFixture.Texts(UIConfigDefine.UIGuideView), t => t.StartsWith("欢迎"));
            GameFixture.Click("ImageDlalog");
            // Step 2: the arrow on the attack button, lifted onto the top canvas above the mask; a tap on the mask does
            // not advance it, a tap on the button does.
            Assert.Contains("点击攻击按钮攻击怪物", GameFixture.Texts(UIConfigDefine.UIGuideView));
            GameFixture.Click("ImageMask");
            Assert.Contains("点击攻击按钮攻击怪物", GameFixture.Texts(UIConfigDefine.UIGuideView));
            GameFixture.Click("TopCanvas/attack");
            Assert.Contains("点击设置，可以上传和下载云存档", GameFixture.Texts(UIConfigDefine.UIGuideView));
            GameFixture.Click("TopCanvas/Button5");
            Assert.True(GameFixture.IsOpen(UIConfigDefine.UISettingView));
            // Last step: a dialog; the next tap closes the guide, which stays done.
            Assert.Contains(GameFixture.Texts(UIConfigDefine.UIGuideView), t => t.StartsWith("击败怪物"));
            GameFixture.Click("ImageMask");
            Assert.False(GameFixture.IsOpen(UIConfigDefine.UIGuideView));
            Assert.Contains(1, PlayerDatas.Instance.playerPro.guideLogValues);
            UIManager.CloseView(UIConfigDefine.UISettingView);

            // Two steps in a row on the same control: it keeps the canvas that lifts it above the mask through both.
            var onAttack = new GuideStepInfo { isArrow = true, isClickEvent = true, isUseMask = true, isLockOtherClick = true, acomResAsset = "UIBattleView", targetComName = "attack" };
            GuideComp.Instance.currConfig = new GuideConfigSerial { guideStepInfos = { onAttack, onAttack } };
            UIManager.OpenView(UIConfigDefine.UIGuideView);
            GameFixture.Click("TopCanvas/attack");
            Assert.True(Assert.Single(UIManager.FindActive("TopCanvas/attack").GetComponents<Canvas>()).overrideSorting);
            GameFixture.Click("TopCanvas/attack");
            Assert.False(GameFixture.IsOpen(UIConfigDefine.UIGuideView));
        }

        [Fact]
        public void QueryValuesReachTheServerWhole()
        {
            // An account registered by GET with a space, "&" and "=" in its values logs in with them as a form.
            var values = new Dictionary<string, string> { { "user", "q a&b=" + GameFixture.NewUser() }, { "passw", "p w&x=1" } };
            HttpResult answer = null;
            Http.Get(GameFixture.Server.BaseUrl + "/register", values, r => { if (r.isDone) answer = r; });
            Assert.True(GameFixture.PumpUntil(() => answer != null), "no answer to the register");
            answer = null;
            Http.Post(GameFixture.Server.BaseUrl + "/login", values, r => { if (r.isDone) answer = r; });
            Assert.True(GameFixture.PumpUntil(() => answer != null), "no answer to the login");
            Assert.Contains("session", answer.text);
        }

        [Fact]
        public void UploadAndDownloadTheSave()
        {
            GameFixture.EnsureLoggedIn();
            UIManager.OpenView(UIConfigDefine.UISettingView);
            GameFixture.Frame();
            Assert.Contains("上次存档：", GameFixture.Texts(UIConfigDefine.UISettingView));

            // Upload: the server is asked first, view 9 confirms, the save goes up with its progress.
            GameFixture.Click("Button_saveData");
            Assert.True(GameFixture.PumpUntil(() => GameFixture.IsOpen(UIConfigDefine.UIComfigCanelView)), "no confirm box");
            Assert.Contains("上传将覆盖服务器存档\n是否继续？", GameFixture.Texts(UIConfigDefine.UIComfigCanelView));
            int money = PlayerDatas.Instance.playerPro.money;
            PlayerDatas.Instance.Save();
            int since = GameFixture.Popups.Count;
            GameFixture.Click("ButtonOK");
            Assert.Equal("上传成功", GameFixture.NextPopup(since));
            string date = PlayerDatas.Instance.settingPro.saveDate;
            Assert.Contains("上次存档：" + date, GameFixture.Texts(UIConfigDefine.UISettingView));

            // A second upload inside the server's interval is refused.
            Assert.Equal("存档时间过快，请等待", Hint("Button_saveData"));

            // Download: confirm, the local save is replaced and the game reset.
            PlayerDatas.Instance.playerPro.money = money + 12345;
            PlayerDatas.Instance.Save();
            GameFixture.Click("Button_downData");
            Assert.Contains("下载存档将覆盖本地存档并刷新游戏\n是否继续？", GameFixture.Texts(UIConfigDefine.UIComfigCanelView));
            since = GameFixture.Popups.Count;
            GameFixture.Click("ButtonOK");
            Assert.Equal("读取成功", GameFixture.NextPopup(since));
            Assert.Equal(money, PlayerDatas.Instance.playerPro.money);
            Assert.True(GameFixture.PumpUntil(() => BattleRuntime.Instance != null && GameFixture.IsOpen(UIConfigDefine.UIBattleView)), "no battle after the reset" + GameFixture.Seen());
        }
    }
}
