/*
 * Attached to the GameView entity, it keeps a typed reference to that entity. It also listens for
 * GameAssetReadyFinish, which UIBattleView raises, from init until destroy.
 */
namespace HotfixScript.View {
    class ViewEventHelperComp : EntityObject {
        GameView gameView;
        protected override void OnInit() {
            gameView = Entity as GameView;
            EventSystem.Instance.AddEvent(EventIdDefine.GameAssetReadyFinish, OnGameAssetReadyFinish);
        }

        protected override void OnDestroy() {
            EventSystem.Instance.RemoveEvent(EventIdDefine.GameAssetReadyFinish, OnGameAssetReadyFinish);
        }

        void OnGameAssetReadyFinish() {

        }
    }
}
