/*
 * Flies a summoned unit's animator toward a fixed UI point while it shrinks, then hides it. Init
 * places the unit, scales it to 195 and picks the target point: one point while UISummonerView is
 * open, another otherwise. It then loads the unit's animator controller through its configs and
 * enables updates. OnUpdate moves and shrinks the unit each frame. Once the scale reaches zero it
 * calls Destroy, whose OnDestroy unloads the loaded asset and deactivates the GameObject.
 */
using UnityEngine;
using ABundle;
using DataConfig;
using UIFramework;

namespace HotfixScript.View
{
    class ThreeItemAnimaEntity : EntityObject
    {
        /// <summary>
        /// Movement is speed units per second, e.g. 1200. Scale shrinks at speed * 0.2, e.g. 240
        /// per second.
        /// </summary>
        float speed = 1200;

        Vector3 mainSummonerPos = new Vector3(-195, -850, 0);

        Vector3 mainBerrackPos = new Vector3(-490, -520, 0);

        Vector3 currTargetPos = Vector3.zero;

        AssetObject assetObject;

        Transform goTrans;

        public void Init(Animator animator, int summonConfigId, Vector3 pos)
        {
            goTrans = animator.transform;
            goTrans.localPosition = pos;
            // At 240 per second a scale of 195 reaches zero after about 0.81 s, so the flight
            // lasts that long whatever the distance.
            animator.transform.localScale = Vector3.one * 195;
            animator.gameObject.SetActive(true);
            if (UIManager.GetView(UIConfigDefine.UISummonerView) != null)
            {
                currTargetPos = mainBerrackPos;
            }
            else
            {
                currTargetPos = mainSummonerPos;
            }
            if (SummonedConfigCategory.Instance.Contain(summonConfigId))
            {
                var config = SummonedConfigCategory.Instance.Get(summonConfigId);
                if (ImageAnimaConfigCategory.Instance.Contain(config.animaAssetId))
                {
                    var animaConfig = ImageAnimaConfigCategory.Instance.Get(config.animaAssetId);
                    // Unloads the controller from an earlier Init before replacing it when the
                    // same entity is reused.
                    if (assetObject != null)
                    {
                        assetObject.UnLoad();
                    }
                    assetObject = AssetComp.Instance.LoadAsset(animaConfig.animaAsset, typeof(RuntimeAnimatorController));
                    animator.runtimeAnimatorController = assetObject.asset as RuntimeAnimatorController;
                    animator.speed = 0.5f;
                }
            }
            enabled = true;
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            if (goTrans != null)
            {
                goTrans.localScale = Vector3.MoveTowards(goTrans.localScale, Vector3.zero, deltaTime * speed * 0.2f);
                goTrans.localPosition = Vector3.MoveTowards(goTrans.localPosition, currTargetPos, speed * deltaTime);
                // MoveTowards lands exactly on zero, so this test ends the animation on the frame
                // the scale runs out.
                if (goTrans.localScale.x <= 0)
                {
                    Destroy();
                }
            }
        }

        protected override void OnDestroy()
        {
            if (assetObject != null)
            {
                assetObject.UnLoad();
                assetObject = null;
            }
            if (goTrans != null)
            {
                goTrans.gameObject.SetActive(false);
            }
        }
    }
}
