using ABundle;
using DataConfig;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View {
    /// <summary>
    /// Battle scene view, added by GameView once the Battle scene has loaded. It opens the battle
    /// HUD and keeps one scene object per runtime unit (player, summoners, monsters), keyed by
    /// objectId and reused through GameObjectPool. Tapping a unit shows its info; in formation edit
    /// mode a tap picks a summoner up and a tap on a slot marker drops it there.
    /// </summary>
    class BattleEntityView : EntityObject {
        class UnitView {
            public GameObject go;
            public Animator animator;
            public AssetObject animaAsset;
        }
        class BulletView {
            public GameObject go;
            public Vector3 from;
            public Vector3 to;
            public float time;
            public float hurtTime;
        }
        const string unitAsset = "FilePack/Model/role_control";
        const string bulletAsset = "FilePack/Model/bullet";
        const string slotAsset = "FilePack/Model/formation_slot";

        Dictionary<uint, UnitView> unitDic = new Dictionary<uint, UnitView>();
        List<BulletView> bulletList = new List<BulletView>();
        //阵型编辑时的阵位标记, 按阵型配置id
        Dictionary<int, GameObject> slotDic = new Dictionary<int, GameObject>();
        bool isHudOpen;
        bool isEdit;
        //编辑中拿起的召唤师id, 0表示没有
        int dragSummonerId;
        TimerEvent bigShowTimer;

        protected override void OnInit() {
            EventSystem.Instance.AddEvent<uint, int, Vector3, float, int>(EventIdDefine.CreateUnitView, OnCreateUnitView);
            EventSystem.Instance.AddEvent<uint>(EventIdDefine.RemoveUnitView, OnRemoveUnitView);
            EventSystem.Instance.AddEvent<uint, string>(EventIdDefine.PlayUnitAnima, OnPlayUnitAnima);
            EventSystem.Instance.AddEvent<int, float, Vector2, Vector2>(EventIdDefine.CreateBullet, OnCreateBullet);
            EventSystem.Instance.AddEvent<uint, bool>(EventIdDefine.SetUnitActive, OnSetUnitActive);
            EventSystem.Instance.AddEvent<uint, Vector2>(EventIdDefine.UnitChangeFormation, OnUnitChangeFormation);
            EventSystem.Instance.AddEvent(EventIdDefine.OpenFormationEdit, OnOpenFormationEdit);
            EventSystem.Instance.AddEvent(EventIdDefine.CloseFormationEdit, OnCloseFormationEdit);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.SummonerFormationFocus, OnSummonerFormationFocus);
            enabled = true;
        }

        protected override void OnDestroy() {
            EventSystem.Instance.RemoveEvent<uint, int, Vector3, float, int>(EventIdDefine.CreateUnitView, OnCreateUnitView);
            EventSystem.Instance.RemoveEvent<uint>(EventIdDefine.RemoveUnitView, OnRemoveUnitView);
            EventSystem.Instance.RemoveEvent<uint, string>(EventIdDefine.PlayUnitAnima, OnPlayUnitAnima);
            EventSystem.Instance.RemoveEvent<int, float, Vector2, Vector2>(EventIdDefine.CreateBullet, OnCreateBullet);
            EventSystem.Instance.RemoveEvent<uint, bool>(EventIdDefine.SetUnitActive, OnSetUnitActive);
            EventSystem.Instance.RemoveEvent<uint, Vector2>(EventIdDefine.UnitChangeFormation, OnUnitChangeFormation);
            EventSystem.Instance.RemoveEvent(EventIdDefine.OpenFormationEdit, OnOpenFormationEdit);
            EventSystem.Instance.RemoveEvent(EventIdDefine.CloseFormationEdit, OnCloseFormationEdit);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SummonerFormationFocus, OnSummonerFormationFocus);
            if (bigShowTimer != null) {
                bigShowTimer.isClose = true;
            }
            // Everything goes back to the pool, so GameObjectPool.Destroy can remove it.
            foreach (var item in new List<uint>(unitDic.Keys)) {
                OnRemoveUnitView(item);
            }
            for (int i = 0; i < bulletList.Count; i++) {
                GameObjectPool.Instance.Release(bulletList[i].go);
            }
            bulletList.Clear();
            ClearSlots();
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime) {
            // The HUD opens on the first update, not in OnInit: the scene-load callback that adds
            // this view runs before SceneManagerComp finds the new camera, and UIBattleView.OnShow
            // converts its formation anchor through that camera.
            if (!isHudOpen) {
                isHudOpen = true;
                UIManager.OpenView(UIConfigDefine.UIBattleView);
            }
            for (int i = bulletList.Count - 1; i > -1; i--) {
                BulletView bullet = bulletList[i];
                bullet.time += deltaTime;
                if (bullet.time >= bullet.hurtTime) {
                    GameObjectPool.Instance.Release(bullet.go);
                    bulletList.RemoveAt(i);
                } else {
                    bullet.go.transform.position = Vector3.Lerp(bullet.from, bullet.to, bullet.time / bullet.hurtTime);
                }
            }
        }

        /// <summary>
        /// dir 1 faces right (player, summoners), -1 faces left (monsters). The object is named after
        /// its ImageAnimaConfig, so the host can tap it by that name.
        /// </summary>
        void OnCreateUnitView(uint objectId, int animaAssetId, Vector3 pos, float scale, int dir) {
            if (unitDic.ContainsKey(objectId)) {
                OnRemoveUnitView(objectId);
            }
            UnitView unit = new UnitView();
            unit.go = GameObjectPool.Instance.Get(unitAsset);
            unit.go.name = "unit_" + objectId;
            unit.go.transform.position = pos;
            unit.go.transform.localScale = new Vector3(scale * dir, scale, 1);
            unit.animator = unit.go.GetMissOrAddComponent<Animator>();
            if (ImageAnimaConfigCategory.Instance.Contain(animaAssetId)) {
                ImageAnimaConfig animaConfig = ImageAnimaConfigCategory.Instance.Get(animaAssetId);
                unit.go.name = animaConfig.name;
                unit.animaAsset = AssetComp.Instance.LoadAsset(animaConfig.animaAsset, typeof(RuntimeAnimatorController));
                unit.animator.runtimeAnimatorController = unit.animaAsset.asset as RuntimeAnimatorController;
            }
            unit.go.GetMissOrAddComponent<PointerClickHandler>().SetEvent(pointer => OnClickUnit(objectId));
            unitDic[objectId] = unit;
        }

        void OnRemoveUnitView(uint objectId) {
            UnitView unit;
            if (unitDic.TryGetValue(objectId, out unit)) {
                if (unit.animaAsset != null) {
                    unit.animaAsset.UnLoad();
                }
                unit.animator.runtimeAnimatorController = null;
                GameObjectPool.Instance.Release(unit.go);
                unitDic.Remove(objectId);
            }
        }

        void OnPlayUnitAnima(uint objectId, string animaName) {
            UnitView unit;
            if (unitDic.TryGetValue(objectId, out unit)) {
                unit.animator.Play(animaName, 0);
            }
        }

        /// <summary>
        /// The bullet flies from pos to target in hurtTime seconds, when the hit is applied.
        /// </summary>
        void OnCreateBullet(int bulletId, float hurtTime, Vector2 pos, Vector2 target) {
            BulletView bullet = new BulletView();
            bullet.go = GameObjectPool.Instance.Get(bulletAsset);
            bullet.go.name = "bullet_" + bulletId;
            bullet.from = new Vector3(pos.x, pos.y, 0);
            bullet.to = new Vector3(target.x, target.y, 0);
            bullet.hurtTime = hurtTime;
            bullet.go.transform.position = bullet.from;
            bulletList.Add(bullet);
        }

        void OnSetUnitActive(uint objectId, bool isActive) {
            UnitView unit;
            if (unitDic.TryGetValue(objectId, out unit)) {
                unit.go.SetActive(isActive);
            }
        }

        /// <summary>
        /// A unit moved to another slot keeps its object and z.
        /// </summary>
        void OnUnitChangeFormation(uint objectId, Vector2 pos) {
            UnitView unit;
            if (unitDic.TryGetValue(objectId, out unit)) {
                unit.go.transform.position = new Vector3(pos.x, pos.y, unit.go.transform.position.z);
            }
        }

        /// <summary>
        /// Returns the summoner id standing on the unit: playerTempSummonerId for the player, the
        /// summoner's Id for a summoner, and -1 for anything else (monsters).
        /// </summary>
        int GetFormationUnit(uint objectId, out int formationId) {
            BattleRuntime battle = BattleRuntime.Instance;
            formationId = 0;
            if (battle.mainRole.objectId == objectId) {
                formationId = PlayerDatas.Instance.PlayerFormationId;
                return PlayerDatas.Instance.playerPro.playerTempSummonerId;
            }
            FormationDataPro[] formations = PlayerDatas.Instance.battlePro.formations;
            for (int i = 0; i < formations.Length; i++) {
                SummonerCombat summoner = battle.GetSummonerCombat(formations[i].configId);
                if (summoner != null && summoner.objectId == objectId) {
                    formationId = formations[i].configId;
                    return summoner.summonedPro.Id;
                }
            }
            return -1;
        }

        void OnClickUnit(uint objectId) {
            int formationId;
            int summonerId = GetFormationUnit(objectId, out formationId);
            if (isEdit) {
                if (dragSummonerId != 0) {
                    if (formationId > 0) {
                        OnClickSlot(formationId);
                    }
                } else if (summonerId >= 0) {
                    dragSummonerId = summonerId;
                }
                return;
            }
            if (summonerId >= 0) {
                EventSystem.Instance.CallEvent<int>(EventIdDefine.BattleSelectFormationBeastInfo, summonerId);
            } else {
                Vector3 pos = unitDic[objectId].go.transform.position;
                BattleRuntime.Instance.levelRuntime.IsCalcClickToMonsterPopupInfo(pos.x, pos.y);
            }
        }

        /// <summary>
        /// Drops the held summoner on the slot: the runtime writes the formation and rebuilds the
        /// summoners, then the drag end lets the barracks list refresh.
        /// </summary>
        void OnClickSlot(int formationId) {
            if (dragSummonerId == 0) {
                return;
            }
            int summonerId = dragSummonerId;
            dragSummonerId = 0;
            EventSystem.Instance.CallEvent<int, int, bool>(EventIdDefine.SetUnitCambatFormation, summonerId, formationId, true);
            EventSystem.Instance.CallEvent(EventIdDefine.DragUnitChangeFormationEnd);
            if (isEdit) {
                RefshSlots();
            }
        }

        void OnOpenFormationEdit() {
            isEdit = true;
            RefshSlots();
        }

        void OnCloseFormationEdit() {
            isEdit = false;
            dragSummonerId = 0;
            ClearSlots();
        }

        /// <summary>
        /// Raised by the barracks when a summoner from its list is dragged into the battle scene.
        /// </summary>
        void OnSummonerFormationFocus(int summonerId) {
            dragSummonerId = summonerId;
        }

        /// <summary>
        /// One marker per unlocked formation, named "formation_" + config id, on the slot position.
        /// </summary>
        void RefshSlots() {
            ClearSlots();
            FormationDataPro[] formations = PlayerDatas.Instance.battlePro.formations;
            for (int i = 0; i < formations.Length; i++) {
                ShowSlot(formations[i].configId);
            }
        }

        void ShowSlot(int formationId) {
            GameObject go = GameObjectPool.Instance.Get(slotAsset);
            go.name = "formation_" + formationId;
            Vector2 pos = UnitCombat.GetFormationPos(formationId);
            go.transform.position = new Vector3(pos.x, pos.y, 0);
            go.transform.localScale = Vector3.one;
            go.GetMissOrAddComponent<PointerClickHandler>().SetEvent(pointer => OnClickSlot(formationId));
            slotDic[formationId] = go;
        }

        void ClearSlots() {
            foreach (var item in slotDic) {
                GameObjectPool.Instance.Release(item.Value);
            }
            slotDic.Clear();
        }

        /// <summary>
        /// Shows the slot of a formation enlarged for two seconds, so the player sees where that
        /// formation stands in battle.
        /// </summary>
        public void BigShowwFormation(int formationCfgId) {
            if (bigShowTimer != null) {
                bigShowTimer.isClose = true;
            }
            if (!isEdit) {
                ClearSlots();
            }
            if (!slotDic.ContainsKey(formationCfgId)) {
                ShowSlot(formationCfgId);
            }
            slotDic[formationCfgId].transform.localScale = Vector3.one * 2;
            bigShowTimer = GameView.Instance.AddTimerEvent(2, () => {
                bigShowTimer = null;
                if (isEdit) {
                    RefshSlots();
                } else {
                    ClearSlots();
                }
            });
        }
    }
}
