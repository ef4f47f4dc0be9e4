/*
 * Runs the battle HUD. OnLoad binds widgets and buttons and subscribes to game events, and
 * OnDestroy removes the same subscriptions. OnShow computes a world anchor point, then refreshes
 * every display once. After that, events keep the displays current. OnUpdate animates the trailing
 * HP bar, the skill cooldown overlays, the level countdown and the buff view. The skill list is a
 * recycling ScrollViewLoop: CreateHandle and DataHandle track each row object in scrollItemDic.
 * Cooldowns are kept in skillCDUnits, which point at the image and text of the visible row that
 * shows the cooling skill.
 */
using DataConfig;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

namespace HotfixScript.View {
    class UIBattleView : UIBaseView {
        /// <summary>
        /// One running cooldown overlay. CD is in seconds, from the skill config. CDTime is the
        /// game time in milliseconds when the cooldown ends.
        /// </summary>
        class SkillCDUnit {
            public ulong CD;
            public ulong CDTime;
            public ImageCus imageCD;
            public UITextMeshProCus TextCD;
        }
        ImageCus imageHp, ImageHp_effect;
        UITextMeshProCus textHp;
        UITextMeshProCus textMoney;
        UITextMeshProCus text_LevelDesc;
        UITextMeshProCus text_BattleLevel;
        UITextMeshProCus Text_bossLevel;
        UITextMeshProCus TextThree;
        UITextMeshProCus TextHelpDesc;
        
        /// <summary>
        /// -1 means no menu view has been opened yet.
        /// </summary>
        int currMenuIndex = -1;
        int[] menuViewIds;
        //UI技能列表
        ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Keyed by the row object, so the same object keeps one entry while its dataIndex changes.
        /// </summary>
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;


        List<SkillCDUnit> skillCDUnits;

        Battle_BuffView battle_BuffView; //buff界面

        UITextMeshProCus levelTextCD;//世界难度boss战剩余时间

        SummonerWinView summonerWinView;//查看召唤师技能展示

        MonsterInfoWin monsterInfoWin;//显示怪物信息
        protected override void OnLoad() {
            uiACom.SetPointerExHandle<PointerClickHandler>("attack", OnAttack);
            levelTextCD = uiACom.GetComp<UITextMeshProCus>("TextCD");
            uiACom.SetButtonClickEvent("Button1", OnClickMenu1);
            uiACom.SetButtonClickEvent("Button2", OnClickMenu2);
            uiACom.SetButtonClickEvent("Button3", OnClickMenu3);
            uiACom.SetButtonClickEvent("Button4", OnClickMenu4);
            uiACom.SetButtonClickEvent("Button5", OnClickMenu5);
            uiACom.SetButtonClickEvent("button_three", OnButtonThree);
            uiACom.SetButtonClickEvent("button_formation", OnButtonFormation);
            // The formation button is hidden, but its click handler stays bound.
            uiACom.GetGameObject("button_formation").gameObject.SetActive(false);
            imageHp = uiACom.GetComp<ImageCus>("ImageHp");
            ImageHp_effect = uiACom.GetComp<ImageCus>("ImageHp_effect");
            textHp = uiACom.GetComp<UITextMeshProCus>("TextHp");
            textMoney = uiACom.GetComp<UITextMeshProCus>("Text_Money");
            text_LevelDesc = uiACom.GetComp<UITextMeshProCus>("Text_LevelDesc");

            Text_bossLevel = uiACom.GetComp<UITextMeshProCus>("Text_Level");

            uiACom.SetButtonClickEvent("ButtonBOSS", OnImageBoss);
            TextThree = uiACom.GetComp<UITextMeshProCus>("TextThree");
            text_BattleLevel = uiACom.GetComp<UITextMeshProCus>("Text_PlayerLevel");
            battle_BuffView = new Battle_BuffView(uiACom.GetComp<AComponent>("ScrollViewBuff"));

            TextHelpDesc = uiACom.GetComp<UITextMeshProCus>("TextHelpDesc");
            uiACom.GetGameObject("Text_formation").SetActive(false);

            uiACom.SetButtonClickEvent("ButtonBuff", OnButtonBuff);
            
            summonerWinView = new SummonerWinView(uiACom.GetComp<AComponent>("SummonerWin"));
            summonerWinView.Close();

            monsterInfoWin = new MonsterInfoWin(uiACom.GetComp<AComponent>("MonsterWin"));
            monsterInfoWin.Close();

            // The order matches Button1 to Button5. The last entry is treated specially by
            // ChangeMenuType.
            menuViewIds = new int[] { UIConfigDefine.UIMainPlayerView, UIConfigDefine.UISummonerView, UIConfigDefine.UIWarehouseView, UIConfigDefine.UIShopView,UIConfigDefine.UISettingView};

            EventSystem.Instance.AddEvent(EventIdDefine.LevelHpChange, OnLevelHpChange);
            EventSystem.Instance.AddEvent(EventIdDefine.GoldUpdate, OnMoneyChange);
            EventSystem.Instance.AddEvent(EventIdDefine.BattleLevelChange, OnBattleLevelChange);
            EventSystem.Instance.AddEvent(EventIdDefine.ThreeCardChange, OnThreeCardChange);
            EventSystem.Instance.AddEvent(EventIdDefine.PlayerUpLevel, OnPlayerUpLevel);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.SkillUpLevelEvent, SkillCreate);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.SkillCDSetEvent, OnSkillCDSetEvent);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.ShowBattleHelpDesc, OnShowBattleHelpDesc);
            EventSystem.Instance.AddEvent(EventIdDefine.RedPointUpdate, OnRedPointUpdate);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.BattleSelectFormationBeastInfo, BattleSelectFormationBeastInfo);//出战天兽信息
            // Every AddEvent here must have a RemoveEvent with the same generic signature in
            // OnDestroy.
            EventSystem.Instance.AddEvent<NumberSuperValue,int>(EventIdDefine.BattleSelectMonsterInfo, BattleSelectMonsterInfo);//怪物信息


            skillCDUnits = new List<SkillCDUnit>();
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();

            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"), CreateHandle, DataHandle);
            uiACom.GetComp<UITextMeshProCus>("TextBtBuff").text = "BUFF";
            this.enabled = true;
            UIManager.OpenView(UIConfigDefine.UILineBaoxiangView);
        }
        protected override void OnDestroy() {
            EventSystem.Instance.RemoveEvent(EventIdDefine.LevelHpChange, OnLevelHpChange);
            EventSystem.Instance.RemoveEvent(EventIdDefine.GoldUpdate, OnMoneyChange);
            EventSystem.Instance.RemoveEvent(EventIdDefine.BattleLevelChange, OnBattleLevelChange);
            EventSystem.Instance.RemoveEvent(EventIdDefine.ThreeCardChange, OnThreeCardChange);
            EventSystem.Instance.RemoveEvent(EventIdDefine.PlayerUpLevel, OnPlayerUpLevel);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SkillUpLevelEvent, SkillCreate);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SkillCDSetEvent, OnSkillCDSetEvent);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.ShowBattleHelpDesc, OnShowBattleHelpDesc);
            EventSystem.Instance.RemoveEvent(EventIdDefine.RedPointUpdate, OnRedPointUpdate);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.BattleSelectFormationBeastInfo, BattleSelectFormationBeastInfo);
            EventSystem.Instance.RemoveEvent<NumberSuperValue, int>(EventIdDefine.BattleSelectMonsterInfo, BattleSelectMonsterInfo);
            battle_BuffView.Destroy();
        }

        protected override void OnUpdate() {
            // The effect bar trails the real HP bar at 0.6 fill per second. For example, a drop
            // from 1.0 to 0.4 takes one second to catch up.
            if (ImageHp_effect.fillAmount != imageHp.fillAmount) {
                ImageHp_effect.fillAmount = Mathf.MoveTowards(ImageHp_effect.fillAmount, imageHp.fillAmount, 0.6f * Time.deltaTime);
            }
            // The loop runs backwards, so RemoveAt does not skip the next unit.
            for (int i = skillCDUnits.Count - 1; i > -1; i--) {
                if (skillCDUnits[i].CDTime > PlayerDatas.Instance.playerPro.gameTime) {
                    // The remaining milliseconds become seconds and are divided by the full CD.
                    // For example, CD 10 with 4000 ms left gives 0.4, so the fill is 0.4 and the
                    // text is (int)(10 * 0.4) = "4s".
                    float per = (float)(skillCDUnits[i].CDTime - PlayerDatas.Instance.playerPro.gameTime) * 0.001f / skillCDUnits[i].CD;
                    skillCDUnits[i].imageCD.fillAmount = per;
                    skillCDUnits[i].TextCD.text = ((int)(skillCDUnits[i].CD * per)).ToString() + "s";
                } else {
                    skillCDUnits[i].imageCD.fillAmount = 0;
                    skillCDUnits[i].TextCD.text = "";
                    skillCDUnits.RemoveAt(i);
                }
            }
            if (PlayerDatas.Instance.battlePro.levelLifeTime > PlayerDatas.Instance.gameMilliTime) {
                // The remaining milliseconds are shown in seconds with one decimal place. For
                // example, 12345 ms gives "12.3s".
                levelTextCD.text = ((float)(PlayerDatas.Instance.battlePro.levelLifeTime - PlayerDatas.Instance.gameMilliTime) * 0.001f).ToString("f1") + "s";
            } else {
                levelTextCD.text = "";
            }
            if(battle_BuffView != null) {
                battle_BuffView.Update();
            }

        }

        protected override void OnShow() {
            // Converts the formation anchor from the UI to the game world. The UI camera maps it
            // to screen space, z is zeroed, and the scene manager maps it back to world space. The
            // result is stored in ExCommonStatic.zero before GameAssetReadyFinish is raised.
            Vector3 pos = uiACom.GetGameObject("AnchorsFormation").transform.position;
            pos = UIManager.Instance.viewCamera.WorldToScreenPoint(pos);
            pos.z = 0;
            pos = SceneManagerComp.Instance.ScreenToWorldPoint(pos);
            ExCommonStatic.zero = pos;
            EventSystem.Instance.CallEvent(EventIdDefine.GameAssetReadyFinish);
            // Opens the first menu view, then pulls every display up to date, because no change
            // events have arrived yet.
            OnClickMenu1();
            OnLevelHpChange();
            OnMoneyChange();
            OnBattleLevelChange();
            OnPlayerUpLevel();
            OnThreeCardChange();
            SkillCreate(0);
            OnRedPointUpdate();
        }

        void OnLevelHpChange() {
            textHp.text = PlayerDatas.Instance.LevelHp.ToNumberString();
            imageHp.fillAmount = PlayerDatas.Instance.LevelHp % PlayerDatas.Instance.LevelMaxHp;
            // The effect bar is only ever snapped upward here. When HP rises, both bars move at
            // once, and only losses leave a trailing effect.
            if (imageHp.fillAmount > ImageHp_effect.fillAmount) {
                ImageHp_effect.fillAmount = imageHp.fillAmount;
            }
            this.enabled = true;
        }
        void OnMoneyChange() {
            textMoney.text = PlayerDatas.Instance.Gold.ToNumberString();
        }

        void OnBattleLevelChange() {
            text_BattleLevel.text = PlayerDatas.Instance.battlePro.levelBossNum.ToString();
            Text_bossLevel.text = PlayerDatas.Instance.battlePro.bossClampIndex.ToString() + "/" + BattleRuntime.Instance.levelRuntime.GetBossMaxClamp().ToString();
            // On a boss level, the boss button replaces the boss image. Its label depends on
            // whether levelLifeTime has already passed: the challenge label if it has, the retreat
            // label if not.
            if (PlayerDatas.Instance.battlePro.isBossLevel) {
                uiACom.GetGameObject("ButtonBOSS").SetActive(true);
                uiACom.GetGameObject("ImageBoss").SetActive(false);
                if (PlayerDatas.Instance.battlePro.levelLifeTime < PlayerDatas.Instance.playerPro.gameTime) {
                    uiACom.GetComp<UITextMeshProCus>("TextBtBOSS").text = "挑战\nBOSS";
                } else {
                    uiACom.GetComp<UITextMeshProCus>("TextBtBOSS").text = "英雄\n撤退";
                }
            } else {
                uiACom.GetGameObject("ButtonBOSS").SetActive(false);
                uiACom.GetGameObject("ImageBoss").SetActive(true);
            }

        }

        void OnImageBoss() {
            if (PlayerDatas.Instance.battlePro.isBossLevel) {
                // If the timer has run out, pressing leaves the boss level, lowers bossClampIndex
                // and moves to the next level's monsters. Otherwise the timer is set to end one
                // unit ago, so the next press takes this branch.
                if (PlayerDatas.Instance.battlePro.levelLifeTime < PlayerDatas.Instance.playerPro.gameTime) {
                    PlayerDatas.Instance.battlePro.isBossLevel = false;
                    PlayerDatas.Instance.battlePro.bossClampIndex--;
                    BattleRuntime.Instance.levelRuntime.NextLevelMonster();
                } else {
                    PlayerDatas.Instance.battlePro.levelLifeTime = PlayerDatas.Instance.playerPro.gameTime - 1;
                }
            }
        }

        void OnThreeCardChange() {
            TextThree.text = "剩余召唤：";
            if (PlayerDatas.Instance.ThreeDrops != null) {
                // At or above the limit, the prefix is replaced with a yellow capped message.
                // Below it, the count is appended. A null array counts as 0.
                if (PlayerDatas.Instance.ThreeDrops.Length >= PlayerDatas.Instance.threeSelectMaxNum) {
                    TextThree.text = "<color=#FEFF00>已达上限：" + PlayerDatas.Instance.threeSelectMaxNum.ToString() + "</color>";
                } else {
                    TextThree.text += PlayerDatas.Instance.ThreeDrops.Length.ToString();
                }
            } else {
                TextThree.text += "0";
            }
        }
        void OnPlayerUpLevel() {

        }

        /// <summary>
        /// Searches only the rows currently in scrollItemDic for the skill with this Id, and stops
        /// at the first match. A skill on no row gets no overlay. It is also called from
        /// CreateHandle and DataHandle, so recycled rows pick up a running cooldown.
        /// </summary>
        void OnSkillCDSetEvent(int Id) {
            foreach (var item in scrollItemDic) {
                SkillPro skillPro = PlayerDatas.Instance.battleBag.skills[item.Value.dataIndex];
                if (skillPro.Id == Id) {
                    SkillConfig skillConfig = SkillConfigCategory.Instance.Get(skillPro.configId);
                    SkillCDUnit unit = new SkillCDUnit();
                    unit.CD = (ulong)skillConfig.cd;
                    unit.CDTime = skillPro.cdTime;
                    unit.imageCD = item.Value.GetComp<ImageCus>("ImageCD");
                    unit.TextCD = item.Value.GetComp<UITextMeshProCus>("TextCD");
                    skillCDUnits.Add(unit);
                    break;
                }
            }
        }
        void OnShowBattleHelpDesc(int helpId) {
            TextHelpDesc.text = "";
            // While any buff exists, the help text stays empty. An unknown helpId also leaves it
            // empty.
            if (PlayerDatas.Instance.buffBag.buffPros != null && PlayerDatas.Instance.buffBag.buffPros.Length > 0) {
                return;
            }
            if (HelpDescConfigCategory.Instance.Contain(helpId)) {
                TextHelpDesc.text = HelpDescConfigCategory.Instance.Get(helpId).text;
            }
        }
        void OnAttack(UnityEngine.EventSystems.PointerEventData eventData) {
            EventSystem.Instance.CallEvent(EventIdDefine.ClickAttack);
        }
        void OnClickMenu1() {
            ChangeMenuType(0);
            
        }

        void OnClickMenu2() {
            ChangeMenuType(1);
        }

        void OnClickMenu3() {
            ChangeMenuType(2);
        }

        void OnClickMenu4() {
            ChangeMenuType(3);
        }

        void OnClickMenu5() {
            ChangeMenuType(4);
        }

        void OnButtonThree() {
            if (PlayerDatas.Instance.ThreeDrops != null && PlayerDatas.Instance.ThreeDrops.Length > 0) {
                UIManager.OpenView(UIConfigDefine.UIThreeSelectView);
            }
        }

        void OnButtonFormation() {
            // The hint text is shown only while formation editing is open. The runtime flag
            // decides which way the toggle goes.
            if (BattleRuntime.Instance.isFormationEditState) {
                uiACom.GetGameObject("Text_formation").SetActive(false);
                EventSystem.Instance.CallEvent(EventIdDefine.CloseFormationEdit);//编辑布阵完成
            } else {
                uiACom.GetGameObject("Text_formation").SetActive(true);
                EventSystem.Instance.CallEvent(EventIdDefine.OpenFormationEdit);//编辑布阵开始
            }
        }


        void ChangeMenuType(int index) {
            // The last entry, settings, is opened on every click. The current menu view is not
            // closed and currMenuIndex is not changed. For example, when currMenuIndex is 0,
            // pressing Button4 closes the main player view, opens the shop and sets the index to
            // 3.
            if (index == menuViewIds.Length - 1) {
                UIManager.OpenView(UIConfigDefine.UISettingView);
                return;
            }
            // Clicking the menu that is already open does nothing.
            if (currMenuIndex == index) {
                return;
            }
            if (currMenuIndex > -1) {
                UIManager.CloseView(menuViewIds[currMenuIndex]);
            }
            UIManager.OpenView(menuViewIds[index]);
            currMenuIndex = index;
        }

        /// <summary>
        /// The id is ignored, and the list is resized to the current skill count. If skills is
        /// null, the list is left as it is.
        /// </summary>
        public void SkillCreate(int id) {
            if (PlayerDatas.Instance.battleBag.skills != null) {
                scrollViewLoop.SetCount(PlayerDatas.Instance.battleBag.skills.Length);
            }
        }
        void CreateHandle(int dataIndex, GameObject go) {
            ScrollLoopItemEx item = new ScrollLoopItemEx(dataIndex, go);
            // The click captures the row object, not an index. ItemClick reads the row's current
            // dataIndex at click time.
            item.SetButtonClickEvent("Button", () => { ItemClick(go); });
            scrollItemDic[go] = item;
            OnSkillCDSetEvent(PlayerDatas.Instance.battleBag.skills[dataIndex].Id);
        }

        /// <summary>
        /// Item objects are reused for different rows, so dataIndex is updated here. Clicks and
        /// cooldown lookups then refer to the current skill, and the item's cooldown display
        /// moves from its previous skill to this one.
        /// </summary>
        void DataHandle(int dataIndex, GameObject go) {
            ScrollLoopItemEx item = scrollItemDic[go];
            item.dataIndex = dataIndex;
            SkillPro skillPro = PlayerDatas.Instance.battleBag.skills[dataIndex];
            ImageCus imageCD = item.GetComp<ImageCus>("ImageCD");
            skillCDUnits.RemoveAll(unit => unit.imageCD == imageCD);
            OnSkillCDSetEvent(skillPro.Id);
            SkillConfig skillConfig = SkillConfigCategory.Instance.Get(skillPro.configId);
            item.GetComp<ImageCus>("Image_icon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", skillConfig.icon);
        }

        void ItemClick(GameObject go) {
            ScrollLoopItemEx item = scrollItemDic[go];
            // Sends the config id of the skill on the clicked row, not the skill's own Id.
            EventSystem.Instance.CallEvent(EventIdDefine.SkillUseEvent, PlayerDatas.Instance.battleBag.skills[item.dataIndex].configId);
        }
        public override void CallEvent(string key, object obj) {
            // Keys other than this one are ignored.
            if (key == "SetFormationEditActive") {
                EventSystem.Instance.CallEvent(EventIdDefine.CloseFormationEdit);
            }
        }

        void OnRedPointUpdate() {
            uiACom.GetGameObject("ImageRedPoint").SetActive(PlayerDatas.Instance.IsCheckRedPoint(RedPointType.barrackCanUpLv));
        }

        void BattleSelectFormationBeastInfo(int summonerId) {
            SummonedPro summonedPro = PlayerDatas.Instance.GetSummoned(summonerId);
            summonerWinView.Show();
            summonerWinView.SetSummoner(summonedPro);
        }
        void BattleSelectMonsterInfo(NumberSuperValue hp, int monsterId) {
            monsterInfoWin.Show();
            monsterInfoWin.SetMonster(hp,monsterId);
        }
        void OnButtonBuff() {
            GameObject skillRect = uiACom.GetGameObject("Scroll View");
            // Toggles between the skill list and the buff view. The label names the panel that the
            // next press will show.
            if (skillRect.activeInHierarchy) {
                skillRect.SetActive(false);
                battle_BuffView.Show();
                uiACom.GetComp<UITextMeshProCus>("TextBtBuff").text = "技能";

            } else {
                skillRect.SetActive(true);
                battle_BuffView.Close();
                uiACom.GetComp<UITextMeshProCus>("TextBtBuff").text = "BUFF";
            }
        }
    }
}
