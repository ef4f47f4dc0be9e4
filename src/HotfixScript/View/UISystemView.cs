/*
 * Lists animation configs in a recycling scroll list and previews them on a character model.
 * OnLoad builds the list, copies all ImageAnimaConfig entries, instantiates a hidden model and
 * wires five buttons, and OnShow sets the list count from that copy. Clicking a row loads that
 * config's animator controller onto the model and reveals it. After that, the buttons or the keys
 * 1 to 5 play named states on the model. OnDestroy releases the list, the model and both loaded
 * assets.
 */
using System.Collections.Generic;
using ABundle;
using DataConfig;
using UIEventType;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotfixScript.View
{
    internal class UISystemView : UIBaseView
    {
        private ScrollViewLoop scrollViewLoop;
        private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        /// <summary>
        /// A snapshot of the config table taken once in OnLoad. List positions serve as data
        /// indexes, in the order the table's values enumerate.
        /// </summary>
        private List<ImageAnimaConfig> imageAnimaConfigs;

        private Animator animator;
        private AssetObject assetObject;
        private AssetObject animaAssetObj;

        protected override void OnLoad()
        {
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"),
                uiACom.GetGameObject("Item"),
                CreateHandle, DataHandle);
            imageAnimaConfigs =
                new List<ImageAnimaConfig>(ImageAnimaConfigCategory.Instance.GetAll().Values);
            assetObject = AssetComp.Instance.LoadAsset("FilePack/Model/role_control",
                typeof(GameObject));
            // The model is placed at world height 2.5 and scaled by four. It stays inactive until
            // the first row click gives it a controller.
            GameObject go = GameObject.Instantiate(assetObject.asset) as GameObject;
            go.transform.position = new Vector3(0, 2.5f, 0);
            go.transform.localScale = Vector3.one * 4;
            animator = go.GetComponent<Animator>();
            animator.gameObject.SetActive(false);
            enabled = true;

            uiACom.SetButtonClickEvent("Button1", () => { PlayAnima("anima_2"); });
            uiACom.SetButtonClickEvent("Button2", () => { PlayAnima("anima_3"); });
            uiACom.SetButtonClickEvent("Button3", () => { PlayAnima("anima_4"); });
            uiACom.SetButtonClickEvent("Button4", () => { PlayAnima("anima_5"); });
            uiACom.SetButtonClickEvent("Button5", () => { PlayAnima("anima_6"); });
        }

        protected override void OnUpdate()
        {
            // Keys 1 to 5 mirror Button1 to Button5, each playing the same state as its button;
            // for example, key 3 plays anima_4.
            if (Input.GetKeyDown(KeyCode.Alpha1))
                PlayAnima("anima_2");
            if (Input.GetKeyDown(KeyCode.Alpha2))
                PlayAnima("anima_3");
            if (Input.GetKeyDown(KeyCode.Alpha3))
                PlayAnima("anima_4");
            if (Input.GetKeyDown(KeyCode.Alpha4))
                PlayAnima("anima_5");
            if (Input.GetKeyDown(KeyCode.Alpha5))
                PlayAnima("anima_6");
        }

        private void PlayAnima(string animaName)
        {
            // Plays the state on layer 0 of whatever controller the last row click assigned.
            animator.Play(animaName, 0);
        }

        protected override void OnShow()
        {
            scrollViewLoop.SetCount(imageAnimaConfigs.Count);
        }

        protected override void OnDestroy()
        {
            scrollViewLoop.Destroy();
            GameObject.Destroy(animator.gameObject);
            animator = null;
            assetObject.UnLoad();
            assetObject = null;
            // animaAssetObj is set only after a row click, hence the null check.
            if (animaAssetObj != null)
            {
                animaAssetObj.UnLoad();
                animaAssetObj = null;
            }
        }

        private void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = new ScrollLoopItemEx(dataIndex, go);
            scrollLoopItemEx.SetPointerExHandle<PointerClickHandler>("Button", ItemClick);
            scrollItemDic[go] = scrollLoopItemEx;
        }

        private void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = scrollItemDic[go];
            scrollLoopItemEx.dataIndex = dataIndex;
            ImageAnimaConfig imageAnimaConfig = imageAnimaConfigs[dataIndex];
            scrollLoopItemEx.GetComp<UITextMeshProCus>("TextDesc").text = imageAnimaConfig.name;
        }

        private void ItemClick(PointerEventData pointerEventData)
        {
            // The pressed object is the row's Button child, so its parent is the pooled row used
            // as the dictionary key. A press on anything else misses the key and is ignored.
            GameObject goItem = pointerEventData.pointerPress.transform.parent.gameObject;
            if (scrollItemDic.ContainsKey(goItem))
            {
                ScrollLoopItemEx scrollLoopItemEx =
                    scrollItemDic[goItem];
                // The previous controller asset is unloaded before the next one loads, so at most
                // one is held.
                if (animaAssetObj != null)
                {
                    animaAssetObj.UnLoad();
                    animaAssetObj = null;
                }

                animator.gameObject.SetActive(true);
                ImageAnimaConfig cfg = imageAnimaConfigs[scrollLoopItemEx.dataIndex];
                animaAssetObj = AssetComp.Instance.LoadAsset(cfg.animaAsset, typeof(RuntimeAnimatorController));
                animator.runtimeAnimatorController = animaAssetObj.asset as RuntimeAnimatorController;
                // Playback runs at half speed.
                animator.speed = 0.5f;
            }
        }
    }
}
