/*
 * Runs a guide sequence step by step on top of the other UI views. OnShow takes the current config
 * from GuideComp and continues from the current index. Each NextStep shows the next GuideStepInfo,
 * or closes the view once the steps run out. ShowConfig first undoes the previous step through
 * OnDestroy, then sets the mask, arrow and dialog. When a step names a view class and a target
 * component, it finds that component, gives it its own sorting Canvas, can move it to the top
 * canvas, and can attach a click handler that advances the guide. OnUpdate hides the guide while
 * that target is missing or inactive and shows it again when the target returns.
 */
using HAppRuntime;
using DataConfig;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UIFramework;

namespace HotfixScript.View
{
    internal class UIGuideView : UIBaseView
    {
        private RectTransform Arrow;
        private ImageCus ImageMask;
        private RectTransform ImageDlalog;
        GuideConfigSerial guideConfigSerial;
        GuideStepInfo currStepInfo;
        /// <summary>
        /// Position of the next step in guideStepInfos. It is incremented as each step is shown and
        /// not reset in OnShow.
        /// </summary>
        int index = 0;

        /// <summary>
        /// Added to the target only when a step waits for a click on it; removed again when that
        /// step is undone.
        /// </summary>
        PointerClickHandler clickHandler;

        Canvas currCanvas;
        GraphicRaycaster graphicRaycaster;
        // The step added the target's Canvas and GraphicRaycaster, so it removes them again.
        bool isAddCanvas;

        GameObject currGo;
        /// <summary>
        /// The target's original parent, local position and sibling index are saved only when the
        /// target is moved to the top canvas, so OnDestroy can put it back.
        /// </summary>
        Transform goParent;
        Vector3 initDlalogPos = Vector3.zero;
        int goSiblingIndex;
        Vector3 goPos = Vector3.zero;
        /// <summary>
        /// True only while the current step has a found target; OnUpdate acts only in that case.
        /// </summary>
        bool isNeedGoComp;

        protected override void OnLoad()
        {
            //界面代码加载
            ImageDlalog = uiACom.GetComp<RectTransform>("ImageDlalog");
            Arrow = uiACom.GetComp<RectTransform>("Arrow");
            ImageMask = uiACom.GetComp<ImageCus>("ImageMask");
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", OnMaskClick);
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageDlalog", OnMaskClick);
            // Remembered so that a step with a zero popupOffset returns the dialog to its layout
            // position.
            initDlalogPos = ImageDlalog.anchoredPosition3D;
            Canvas canvas = uiACom.GetComp<Canvas>("Top");
            canvas.overrideSorting = true;
            canvas.sortingLayerName = UILayerDefine.GetLayerName(property.layer);
            // Keeps the guide's Top canvas above lower sorting orders in the same layer.
            canvas.sortingOrder = 9999;
        }
        protected override void OnDestroy()
        {
            // Undoes the current step's changes to its target; ShowConfig also calls this before
            // every new step.
            if (currGo != null)
            {
                // goParent is set only when the target was moved, so a target left in place is not
                // touched.
                if(goParent != null)
                {
                    currGo.transform.SetParent(goParent);
                    currGo.transform.localPosition = goPos;
                    currGo.transform.SetSiblingIndex(goSiblingIndex);
                }

                goParent = null;
                currGo = null;
            }

            if(clickHandler != null)
            {
                // Removes the handler so an old target can no longer advance the guide.
                GameObject.Destroy(clickHandler);
                clickHandler = null;
            }

            // Removed at once, so a next step on the same target adds them anew.
            if(graphicRaycaster != null)
            {
                // The components are destroyed only when this view added the Canvas; otherwise
                // only the references are cleared.
                if (isAddCanvas)
                    GameObject.DestroyImmediate(graphicRaycaster);
                graphicRaycaster = null;
            }

            if (currCanvas != null)
            {
                if (isAddCanvas)
                    GameObject.DestroyImmediate(currCanvas);
                currCanvas = null;
            }
        }

        protected override void OnShow()
        {
            guideConfigSerial = GuideComp.Instance.currConfig;
            enabled = true;
            NextStep();
        }

        void OnMaskClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // When a step points an arrow at a target and waits for a click on it, mask and dialog
            // clicks are ignored, so only the target advances the guide.
            if (currStepInfo.isArrow && currStepInfo.isClickEvent)
                return;
            NextStep();
        }

        void OnBindClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            NextStep();
        }

        void NextStep()
        {
            if (index < guideConfigSerial.guideStepInfos.Count)
            {
                // Post-increment: shows the step at index, then advances. For example, with 3
                // steps the fourth call finds index 3 and closes the view.
                ShowConfig(guideConfigSerial.guideStepInfos[index++]);
            }
            else
            {
                this.Close();
            }
        }

        void ShowConfig(GuideStepInfo guideStepInfo)
        {
            OnDestroy();
            // Reset so OnUpdate stops tracking the old target; it is set again only if this step
            // finds a new one.
            isNeedGoComp = false;
            currStepInfo = guideStepInfo;
            ImageMask.gameObject.SetActive(guideStepInfo.isUseMask);
            Arrow.gameObject.SetActive(guideStepInfo.isArrow);
            ImageDlalog.gameObject.SetActive(guideStepInfo.popupDialog);
            // When false, the mask does not take raycasts, so clicks reach the views underneath.
            ImageMask.raycastTarget = guideStepInfo.isLockOtherClick;
            Arrow.localEulerAngles = Vector3.forward * guideStepInfo.arrowAngle;
            // The arrow text background is shown only when arrowDesc is not empty.
            uiACom.GetGameObject("ImageArrowTextBg").SetActive(!string.IsNullOrEmpty(guideStepInfo.arrowDesc));
            uiACom.GetComp<UITextMeshProCus>("TextArrow").text = guideStepInfo.arrowDesc;
            uiACom.GetGameObject("ImageArrowTextBg").transform.localPosition = new Vector3(guideStepInfo.arrowTextOffset.x, guideStepInfo.arrowTextOffset.y, 0);

            // A zero offset means the original position. Any other offset replaces the anchored
            // position directly; for example (0, 200) puts the dialog 200 units above its anchor.
            if (guideStepInfo.popupOffset == Vector2.zero)
            {
                ImageDlalog.anchoredPosition3D = initDlalogPos;
            }
            else
            {
                ImageDlalog.anchoredPosition = guideStepInfo.popupOffset;
            }
            uiACom.GetComp<UITextMeshProCus>("TextDesc").text = guideStepInfo.dialogDesc;

            if (!string.IsNullOrEmpty(guideStepInfo.acomResAsset))
            {
                // Finds the UI config entry whose className equals acomResAsset, then asks
                // UIManager for the open view under that key.
                foreach (var v in UIConfigCategory.Instance.GetAll())
                {
                    if (v.Value.className == guideStepInfo.acomResAsset)
                    {
                        UIBaseView uiBaseView = UIManager.GetView(v.Key);
                        // If the view is not open or the component is not found, the step shows
                        // without a target and isNeedGoComp stays false.
                        if (uiBaseView != null && uiBaseView.uiACom != null)
                        {
                            GameObject goBind = uiBaseView.uiACom.GetGameObject(guideStepInfo.targetComName);
                            if (goBind != null)
                            {
                                currGo = goBind;
                                isNeedGoComp = true;
                                //对顶层的组件进行锁定点击范围时候，需要调整当前控件层级，让顶层Mask不觉覆盖
                                if (guideStepInfo.isUseMask && uiACom.trans.parent == UIManager.Instance.topCanvas.transform && uiBaseView.uiACom.trans.parent != UIManager.Instance.topCanvas.transform)
                                {
                                    // Saved before the move so OnDestroy can restore the target
                                    // exactly.
                                    goSiblingIndex = goBind.transform.GetSiblingIndex();
                                    goParent = goBind.transform.parent;
                                    goPos = goBind.transform.localPosition;
                                    // The screen point is taken through viewCamera before
                                    // reparenting and turned back into a world point through
                                    // topCamera, so the target stays at the same place on screen.
                                    // Local z is then set to 0.
                                    Vector3 windowPos = UIManager.Instance.viewCamera.WorldToScreenPoint(goBind.transform.position);
                                    goBind.transform.SetParent(UIManager.Instance.topCanvas.transform);
                                    goBind.transform.position = UIManager.Instance.topCamera.ScreenToWorldPoint(windowPos);
                                    goBind.transform.localPosition = new Vector3(goBind.transform.localPosition.x, goBind.transform.localPosition.y, 0);
                                }

                                // Checked before GetMissOrAddComponent so OnDestroy removes a
                                // Canvas only when this step added it.
                                isAddCanvas = goBind.GetComponent<Canvas>() == null;
                                currCanvas = goBind.GetMissOrAddComponent<Canvas>();
                                // A nested Canvas that overrides sorting needs its own
                                // GraphicRaycaster to keep receiving clicks.
                                graphicRaycaster = goBind.GetMissOrAddComponent<GraphicRaycaster>();
                                currCanvas.overrideSorting = true;
                                currCanvas.sortingLayerName = UILayerDefine.GetLayerName(property.layer);
                                // Gives the target a sorting order of currLayer plus 50 in the
                                // guide's layer; for example 150 when currLayer is 100.
                                currCanvas.sortingOrder = currLayer + 50;
                                if (guideStepInfo.isClickEvent)
                                {
                                    clickHandler = goBind.AddComponent<PointerClickHandler>();
                                    clickHandler.SetEvent(OnBindClick);
                                }

                                Arrow.position = goBind.transform.position;
                                // The arrow is placed on the target's world position, then
                                // arrowOffset is added in local units with z set to 0.
                                Arrow.localPosition = new Vector3(Arrow.localPosition.x + guideStepInfo.arrowOffset.x, Arrow.localPosition.y + guideStepInfo.arrowOffset.y, 0);
                                return;
                            }
                        }
                        // Only the first config entry with a matching className is tried, whether
                        // or not its target was found.
                        break;
                    }
                }
            }
        }

        protected override void OnUpdate()
        {
            if (isNeedGoComp)
            {
                // Unity's == also treats a destroyed object as null, so a target whose view was
                // closed hides the guide too.
                if (currGo == null || !currGo.activeInHierarchy)
                {
                    // activeInHierarchy is checked first, so SetActive is called only when the
                    // state actually changes.
                    if (uiACom.gameObject.activeInHierarchy)
                    {
                        uiACom.gameObject.SetActive(false);
                    }
                }
                else if (!uiACom.gameObject.activeInHierarchy)
                {
                    uiACom.gameObject.SetActive(true);
                }
            }
        }
    }
}
