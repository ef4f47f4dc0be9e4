using System.Linq;
using DataConfig;
using HotfixScript;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using UIFramework;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle screen after login: BattleEntityView opens the HUD, the battle runs on its own, and the HUD's
    /// three-select and skill buttons reach BattleRuntime.
    /// </summary>
    [Collection("Game 3 Battle")]
    public class BattleViewTests
    {
        static PlayerDatas Pd => PlayerDatas.Instance;

        public BattleViewTests(GameFixture game)
        {
            GameFixture.EnsureLoggedIn();
        }

        static string Text(string path) => UIManager.FindActive(path)?.GetComponent<UITextMeshProCus>()?.text;

        [Fact]
        public void HudFollowsBattleThenThreeSelectAndSkill()
        {
            // Gold and the boss progress rise on the HUD as levels clear.
            int level = Pd.CurrLevelId;
            NumberSuperValue gold = Pd.Gold.Clone();
            Assert.True(GameFixture.PumpUntil(() => Pd.CurrLevelId >= System.Math.Max(3, level + 2), 60), "no level cleared" + GameFixture.Seen());
            Assert.True(Pd.Gold > gold, "no gold earned");
            Assert.Equal(Pd.Gold.ToNumberString(), Text("UIBattleView/Text_Money"));
            Assert.Equal(Pd.battlePro.bossClampIndex + "/" + BattleRuntime.Instance.levelRuntime.GetBossMaxClamp(), Text("UIBattleView/Text_Level"));
            Assert.Equal(Pd.LevelHp.ToNumberString(), Text("UIBattleView/TextHp"));
            Assert.NotEmpty(UIManager.GetOpenViews().Where(v => v.property.viewId == UIConfigDefine.UIPopupTextView).SelectMany(UIManager.GetTexts));

            // Three-select: a pending drop (as a level drop adds it) opens the cards; picking one adds that summoner.
            if (Pd.ThreeDrops == null || Pd.ThreeDrops.Length == 0) Pd.AddThreeDrop(1);
            int drops = Pd.ThreeDrops.Length;
            int summoneds = Pd.battlePro.summoneds.Length;
            GameFixture.Click("UIBattleView/button_three");
            Assert.True(GameFixture.IsOpen(UIConfigDefine.UIThreeSelectView));
            string card = Text("UIThreeSelectView/Text_desc1");
            GameFixture.Click("UIThreeSelectView/select1");
            Assert.Equal(drops - 1, Pd.ThreeDrops?.Length ?? 0);
            Assert.Equal(summoneds + 1, Pd.battlePro.summoneds.Length);
            Assert.Contains(SummonedConfigCategory.Instance.Get(Pd.battlePro.summoneds.Last().configId).name, card);

            // Skill: unlocked in the player menu for gold (granted here), a tap on its HUD row uses it and shows the cooldown.
            Pd.Gold += new NumberSuperValue(1000);
            Pd.SkillUpLevel(101);
            SkillPro skill = Pd.GetSkillProByConfig(101);
            Assert.NotNull(skill);
            string row = "UIBattleView/Scroll View/Content/Item(" + System.Array.IndexOf(Pd.battleBag.skills, skill) + ")/";
            GameFixture.Click(row + "Button");
            Assert.True(skill.cdTime > Pd.gameMilliTime, "the skill was not used" + GameFixture.Seen());
            GameFixture.Pump(2);
            Assert.EndsWith("s", Text(row + "TextCD"));
        }
    }
}
