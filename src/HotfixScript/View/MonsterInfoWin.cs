/*
 * Fills a monster info popup from MonsterConfig: a head icon, found through the monster's
 * animation asset id, and the name. It also shows the HP value passed in, plus race and
 * description text. A click on the mask image closes the popup.
 */
using DataConfig;
using UIFramework;

namespace HotfixScript.View
{
    class MonsterInfoWin : UICompBase
    {
        public MonsterInfoWin(AComponent aComponent):base(aComponent)
        {
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", OnPointerClickHandler);
        }
        void OnPointerClickHandler(UnityEngine.EventSystems.PointerEventData pointerEventData)
        {
            Close();
        }
        public void SetMonster(NumberSuperValue hp, int monsterId)
        {
            MonsterConfig monsterConfig = MonsterConfigCategory.Instance.Get(monsterId);
            int animaAssetId = monsterConfig.animaAssetId;
            // Without a matching animation config the icon is left untouched and keeps whatever
            // sprite it showed before.
            if (ImageAnimaConfigCategory.Instance.Contain(animaAssetId))
            {
                var animaConfig = ImageAnimaConfigCategory.Instance.Get(animaAssetId);
                uiACom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", animaConfig.headIcon);
            }
            uiACom.GetComp<UITextMeshProCus>("TextName").text = monsterConfig.name;
            uiACom.GetComp<UITextMeshProCus>("TextHP").text = "血量：" + hp.ToNumberString();
            uiACom.GetComp<UITextMeshProCus>("TextDesc").text = "种族：" + monsterConfig.raceDesc + "\n\n特点：" + monsterConfig.desc;
        }
    }
}
