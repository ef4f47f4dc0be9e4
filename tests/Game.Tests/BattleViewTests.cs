using System.Linq;
using DataConfig;
using HotfixScript;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using UIFramework;
using UnityEngine;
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

            // Three-select: a pending drop (as a level drop adds it) opens the cards, closing and reopening before a pick
            // shows the same three; picking one adds that summoner.
            if (Pd.ThreeDrops == null || Pd.ThreeDrops.Length == 0) Pd.AddThreeDrop(1);
            int drops = Pd.ThreeDrops.Length;
            int summoneds = Pd.battlePro.summoneds.Length;
            string Cards() => Text("UIThreeSelectView/Text_desc1") + Text("UIThreeSelectView/Text_desc2") + Text("UIThreeSelectView/Text_desc3");
            GameFixture.Click("UIBattleView/button_three");
            Assert.True(GameFixture.IsOpen(UIConfigDefine.UIThreeSelectView));
            string cards = Cards(), card = Text("UIThreeSelectView/Text_desc1");
            GameFixture.Click("UIThreeSelectView/ImageMask");
            Assert.False(GameFixture.IsOpen(UIConfigDefine.UIThreeSelectView));
            GameFixture.Click("UIBattleView/button_three");
            Assert.Equal(cards, Cards());
            GameFixture.Click("UIThreeSelectView/select1");
            Assert.Equal(drops - 1, Pd.ThreeDrops?.Length ?? 0);
            Assert.Equal(summoneds + 1, Pd.battlePro.summoneds.Length);
            Assert.Contains(SummonedConfigCategory.Instance.Get(Pd.battlePro.summoneds.Last().configId).name, card);

            // A drop with two candidates after a full one: the third card is left empty, with nothing to pick.
            while (Pd.ThreeDrops?.Length > 0) Pd.RemoveThreeDrop(Pd.ThreeDrops[0]);
            ThreeSelectOneConfig pair = ThreeSelectOneConfigCategory.Instance.Get(3);
            int[] candidates = pair.summonerIds;
            pair.summonerIds = candidates.Take(2).ToArray();
            Pd.AddThreeDrop(1);
            Pd.AddThreeDrop(3);
            GameFixture.Click("UIBattleView/button_three");
            GameFixture.Click("UIThreeSelectView/select3");
            Assert.Equal("", Text("UIThreeSelectView/Text_desc3"));
            Assert.False(UIManager.Click("UIThreeSelectView/select3"));
            GameFixture.Click("UIThreeSelectView/select1");
            pair.summonerIds = candidates;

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

        [Fact]
        public void WalkingChestCrossesTheScreenAndPaysGold()
        {
            // The chest comes GameConfig 11's minutes after the HUD opens, then walks between the turn lines at
            // ±(half the screen - 100).
            GameObject chest = null;
            for (int i = 0; i < 2000 && (chest == null || !chest.activeInHierarchy); i++)
            {
                EngineLoop.Tick(0.25f);
                chest = UIManager.FindActive("UILineBaoxiangView/baoxiang(Clone)");
            }
            Assert.NotNull(chest);
            float turn = Screen.width / 2f - 100, min = 0, max = 0;
            for (int i = 0; i < 800; i++)
            {
                EngineLoop.Tick(0.25f);
                min = System.Math.Min(min, chest.transform.localPosition.x);
                max = System.Math.Max(max, chest.transform.localPosition.x);
            }
            Assert.InRange(min, -turn - 10, -turn + 10);
            Assert.InRange(max, turn - 10, turn + 10);

            // A tap shows the choice; the plain catch pays 20% of a level's gold and takes the chest away.
            GameFixture.Click("UILineBaoxiangView/baoxiang(Clone)");
            Assert.StartsWith("抓住它？", Text("SelectBaoxiangWin/TextDesc1"));
            NumberSuperValue gold = Pd.Gold.Clone();
            Assert.True(UIManager.Click("SelectBaoxiangWin/Button1"));
            Assert.True(gold + BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(20 * 0.01f) == Pd.Gold);
            Assert.False(chest.activeInHierarchy);
        }
    }
}
