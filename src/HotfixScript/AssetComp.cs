/*
 * Loads game assets through an ABundleAsset and keeps sprite atlases alive while this component
 * exists. OnInit publishes Instance, hooks Unity's atlas request event and starts bundle
 * initialization, whose callback sends "assetFinish" on success. Atlases loaded through
 * atlasRequested or LoadSprite are cached under the string they were asked for and are all
 * unloaded together in OnDestroy. LoadText and LoadBytes unload their asset as soon as its
 * contents are read.
 */
using UnityEngine;
using UnityEngine.U2D;
using System;
using System.Collections.Generic;
using HUnityFrame;
using ABundle;

namespace HotfixScript
{
    /// <summary>
    /// 资源路径定义
    /// </summary>
    public class  AssetPathDefine
    {
        /// <summary>
        /// Prefix that atlasRequested puts before the atlas name Unity asks for; the atlas
        /// constants below repeat the same prefix.
        /// </summary>
        public const string atlasPath = "FilePack/Atlas/";
        public const string atlasEquipPath = "FilePack/Atlas/" + "Atlas_Equip";

        public const string atlasCommonPath = "FilePack/Atlas/" + "Atlas_Common";
        public const string atlasHeadIconPath = "FilePack/Atlas/" + "Atlas_HeadIcon";
        public const string configPath = "DirPack/Config/";
        public const string atlasBattlePath= "FilePack/Atlas/" + "Atlas_BattleView";
        public const string atlasSkillPath= "FilePack/Atlas/" + "Atlas_Equip";
        public const string baoxiangPath = "FilePack/Atlas/" + "Atlas_Baoxiang";
    }
    public class AssetComp : EntityObject
    {
        public static AssetComp Instance;
        //文件资源请求
        private Dictionary<string, AssetObject> assetRequestDic;
        private ABundleAsset bundleAsset;
        /// <summary>
        /// Uses the same keys as assetRequestDic and holds the loaded atlases already cast to
        /// SpriteAtlas for GetSprite; 20 is only the starting capacity.
        /// </summary>
        private Dictionary<string, SpriteAtlas> spriteAtlaDic;
        protected override void OnInit()
        {
            assetRequestDic = new Dictionary<string, AssetObject>();
            spriteAtlaDic = new Dictionary<string, SpriteAtlas>(20);
            enabled = false;
            Instance = this;
            SpriteAtlasManager.atlasRequested += atlasRequested;
            bundleAsset = new ABundleAsset();
            bundleAsset.Initialize(false, BundleAssetInitFinish);
        }

        void BundleAssetInitFinish(ABundleStateEnum aBundleState, string msg, float process)
        {
            // Only the Succeed state sends "assetFinish"; every other state reported here has no
            // effect.
            if (aBundleState == ABundleStateEnum.Succeed)
            {
                SendMessageEvent( "assetFinish", Entity);
            }
        }

        void atlasRequested(string resAsset, System.Action<SpriteAtlas> spriteAtlas)
        {
            // The first request for a name loads atlasPath + name and caches it in both
            // dictionaries; later requests hand Unity the cached atlas, so each name is loaded
            // once.
            if (!assetRequestDic.ContainsKey(resAsset))
            {
                assetRequestDic.Add(resAsset, LoadAsset(AssetPathDefine.atlasPath + resAsset, typeof(SpriteAtlas)));
                spriteAtlaDic.Add(resAsset, assetRequestDic[resAsset].asset as SpriteAtlas);
            }
            spriteAtlas(assetRequestDic[resAsset].asset as SpriteAtlas);
        }

        public Sprite LoadSprite(string resAsset, string sprteName)
        {
            // Unlike atlasRequested, this keys by the full path passed in, so an atlas reached
            // through both routes is cached under two keys and requested from the bundle twice.
            if (!assetRequestDic.ContainsKey(resAsset))
            {
                assetRequestDic.Add(resAsset, LoadAsset(resAsset, typeof(SpriteAtlas)));
                spriteAtlaDic.Add(resAsset, assetRequestDic[resAsset].asset as SpriteAtlas);
            }
            return spriteAtlaDic[resAsset].GetSprite(sprteName);
        }

        public AssetObject LoadAsset(string fullePath, Type type)
        {
            return bundleAsset.LoadAsset(fullePath,type);
        }

        public AssetObject LoadAsset(string packPath,string assetName, Type type)
        {
            return bundleAsset.LoadAsset(packPath,assetName, type);
        }

        public string LoadText(string path)
        {
            // Returns an empty string when either the load or its asset is null; otherwise the
            // text is read before UnLoad releases the asset.
            AssetObject asset= bundleAsset.LoadAsset(path, typeof(TextAsset));
            if (asset == null)
            {
                return "";
            }
            if (asset.asset == null)
            {
                return "";
            }
            string text = (asset.asset as TextAsset).text;
            asset.UnLoad();
            return text;
        }

        public byte[] LoadBytes(string path)
        {
            AssetObject asset = bundleAsset.LoadAsset(path, typeof(TextAsset));
            byte[] bytes = (asset.asset as TextAsset).bytes;
            asset.UnLoad();
            return bytes;
        }

        protected override void OnDestroy()
        {
            // Unhooks the atlas callback before the caches are cleared, so later atlas requests
            // from Unity no longer reach this component.
            SpriteAtlasManager.atlasRequested -= atlasRequested;
            if (assetRequestDic != null)
            {
                // Every cached asset from either route is unloaded here, including atlases already
                // handed to Unity through atlasRequested.
                foreach (var asset in assetRequestDic)
                {
                    asset.Value.UnLoad();
                }
                assetRequestDic.Clear();
                assetRequestDic = null;
            }
            spriteAtlaDic.Clear();
            spriteAtlaDic = null;
            Instance = null;

        }
    }
}
