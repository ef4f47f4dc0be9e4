/*
 * Offers a choice of up to three summons for the first pending three-choose-one drop. OnShow reads
 * the drop id from PlayerDatas and picks three summon ids from its config. It then fills each
 * select slot with a name, a description and an animator controller, and hides slots whose id has
 * no summon config. A drop with no config is removed and OnShow runs again on the next one; with
 * no drops left the view closes. Picking a card starts a move animation, clears the stored seed,
 * raises ThreeCardSelect with the drop and summon ids, and reruns OnShow.
 */
using System.Collections.Generic;
using ABundle;
using DataConfig;
using HotfixScript.PropertyData;
using UIEventType;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = System.Random;

namespace HotfixScript.View
{
    internal class UIThreeSelectView : UIBaseView
    {
        /// <summary>
        /// Created from battlePro.threeEndSeed the first time a draw is needed, then kept for later
        /// draws in this view.
        /// </summary>
        private Random random;
        /// <summary>
        /// Holds one controller asset per slot. Each is unloaded before its slot loads a new one,
        /// and again in OnDestroy.
        /// </summary>
        private AssetObject[] assetObjects;
        private int[] selectIds;
        private int threeId;

        protected override void OnLoad()
        {
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", pointer => { Close(); });
            uiACom.SetPointerExHandle<PointerClickHandler>("select1", OnSelect1);
            uiACom.SetPointerExHandle<PointerClickHandler>("select2", OnSelect2);
            uiACom.SetPointerExHandle<PointerClickHandler>("select3", OnSelect3);
            assetObjects = new AssetObject[3];
        }

        protected override void OnDestroy()
        {
            for (int i = 0; i < assetObjects.Length; i++)
            {
                if (assetObjects[i] != null) assetObjects[i].UnLoad();
            }

            assetObjects = null;
        }

        protected override void OnShow()
        {
            if (PlayerDatas.Instance.ThreeDrops != null && PlayerDatas.Instance.ThreeDrops.Length > 0)
            {
                threeId = PlayerDatas.Instance.ThreeDrops[0];
                if (ThreeSelectOneConfigCategory.Instance.Contain(threeId))
                {
                    selectIds = new int[3];
                    //抽选出召唤完后，最多三种召唤物;
                    //并且这三种召唤物不能一样，除非可选余量不足三个不足部分补空;
                    List<int> list = new List<int>(ThreeSelectOneConfigCategory.Instance.Get(threeId).summonerIds);
                    // Fewer than three candidates are padded with 0; a slot with id 0 is hidden and
                    // emptied below, so it shows no earlier card and takes no pick.
                    if (list.Count < 3)
                    {
                        //默认补0
                        for (int i = list.Count; i < 3; i++)
                        {
                            list.Add(0);
                        }
                    }

                    // After padding, the list holds exactly three only when the config gave three
                    // or fewer ids, and those ids keep config order; for example, {7} becomes
                    // {7,0,0}. Longer lists go to the random draw below.
                    if (list.Count == 3)
                    {
                        selectIds = list.ToArray();
                    }
                    else
                    {
                        //随机抽不重复的，直到三个
                        //玩家未选择前关闭界面重刚打开 使用缓存seed值随机保持结果不会重置
                        if (PlayerDatas.Instance.battlePro.threeEndSeed == 0)
                        {
                            // A zero seed means none is stored yet. The new seed falls in 10 to
                            // 99998, since Range's integer upper bound is exclusive.
                            PlayerDatas.Instance.battlePro.threeEndSeed = UnityEngine.Random.Range(10, 99999);
                        }

                        if (random == null)
                        {
                            random = new Random(PlayerDatas.Instance.battlePro.threeEndSeed);
                        }

                        for (int i = 0; i < 3; i++)
                        {
                            // Each pick is removed from the list, so the three picks come from
                            // distinct positions; with five candidates the draws span 0-4, 0-3 and
                            // 0-2.
                            int index = random.Next(0, list.Count);
                            selectIds[i] = list[index];
                            list.RemoveAt(index);
                        }
                    }

                    for (int i = 0; i < 3; i++)
                    {
                        int _selectId = selectIds[i];
                        uiACom.GetGameObject("select" + (i + 1)).SetActive(SummonedConfigCategory.Instance.Contain(_selectId));
                        if (SummonedConfigCategory.Instance.Contain(_selectId))
                        {
                            SummonedConfig summonedConfig = SummonedConfigCategory.Instance.Get(_selectId);
                            if (ImageAnimaConfigCategory.Instance.Contain(summonedConfig.animaAssetId))
                            {
                                ImageAnimaConfig imageAnimaConfig =
                                    ImageAnimaConfigCategory.Instance.Get(summonedConfig.animaAssetId);
                                Animator animator = uiACom.GetComp<Animator>("role_control" + (i + 1));

                                if (assetObjects[i] != null)
                                    assetObjects[i].UnLoad();
                                assetObjects[i] = AssetComp.Instance.LoadAsset(imageAnimaConfig.animaAsset,
                                    typeof(RuntimeAnimatorController));
                                // The controller is assigned only when loading returned an asset
                                // object.
                                if (assetObjects[i] != null)
                                {
                                    animator.runtimeAnimatorController = assetObjects[i].asset as RuntimeAnimatorController;
                                    animator.speed = 0.5f;
                                }
                            }

                            //名字变色
                            string desc = ExCommonStatic.GetQualityColorName(summonedConfig.name, summonedConfig.quality);
                            desc += "\n\n" + summonedConfig.fettersDesc;

                            uiACom.GetComp<UITextMeshProCus>("Text_desc" + (i + 1)).text = desc;
                        }
                        else
                        {
                            uiACom.GetComp<UITextMeshProCus>("Text_desc" + (i + 1)).text = "";
                            // Clearing the controller stops any earlier summon's animation in the
                            // now-hidden slot.
                            uiACom.GetComp<Animator>("role_control" + (i + 1)).runtimeAnimatorController = null;
                        }
                    }
                }
                else
                {
                    // Removing the unusable drop before recursing lets the next call move on to
                    // the following drop, or close once none remain.
                    PlayerDatas.Instance.RemoveThreeDrop(threeId);
                    OnShow();
                }
            }
            else
            {
                Close();
            }
        }

        private void OnSelect1(PointerEventData pointer)
        {
            SelectCard(0);
        }

        private void OnSelect2(PointerEventData pointer)
        {
            SelectCard(1);
        }

        private void OnSelect3(PointerEventData pointer)
        {
            SelectCard(2);
        }

        private void SelectCard(int index)
        {
            // The move animation starts from the chosen slot's local position.
            GameView.Instance.AddEntityObject<ThreeItemAnimaEntity>().Init(
                uiACom.GetComp<Animator>("role_controlMove"),
                selectIds[index],
                uiACom.GetGameObject("select" + (index + 1)).transform.localPosition
            );

            // The seed is cleared so the next drop's draw gets a fresh seed.
            PlayerDatas.Instance.battlePro.threeEndSeed = 0;
            EventSystem.Instance.CallEvent<int, int>(EventIdDefine.ThreeCardSelect, threeId,
                selectIds[index]);

            // Rerunning OnShow redraws from whatever ThreeDrops now holds, or closes the view when
            // it is empty.
            OnShow();
        }
    }
}
