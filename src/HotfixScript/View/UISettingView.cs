/*
 * Settings popup that uploads the local save to a server and downloads it back, with progress
 * shown on a slider. When a save date exists, upload first asks the checkTimeCanUpload endpoint
 * whether an upload is allowed. Upload and download both then open a confirm dialog and subscribe
 * a handler to ComfigCanelClickEvent, which that handler removes on its first call, whether the
 * player confirmed or cancelled. currServerDate carries the date from the check response to the
 * upload request. Clicking the mask closes the view.
 */
using HttpRequest;
using HotfixScript.PropertyData;
using System.Collections.Generic;
using System.IO;
using DataConfig;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

namespace HotfixScript.View
{
    class UISettingView : UIBaseView
    {
        UITextMeshProCus upOnceTimeText;
        Slider slider;
        UITextMeshProCus TextSlider;

        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("Button_saveData", Button_saveData);
            uiACom.SetButtonClickEvent("Button_downData", Button_downData);
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", Hide);
            slider = uiACom.GetComp<Slider>("Slider");
            TextSlider = uiACom.GetComp<UITextMeshProCus>("TextSlider");

            upOnceTimeText = uiACom.GetComp<UITextMeshProCus>("upOnceTimeText");
            // Idle layout: description shown and slider hidden; the transfer callbacks switch
            // these two back and forth.
            uiACom.GetGameObject("TextDesc").SetActive(true);
            uiACom.GetGameObject("Slider").SetActive(false);
        }

        protected override void OnShow()
        {
            // When saveDate equals the fixed string compared here, the label is shown without a
            // date.
            if (PlayerDatas.Instance.settingPro.saveDate != "2021-5-6 00:00:00")
            {
                upOnceTimeText.text = "上次存档：" + PlayerDatas.Instance.settingPro.saveDate;
            }
            else
            {
                upOnceTimeText.text = "上次存档：";
            }
        }

        void Hide(UnityEngine.EventSystems.PointerEventData eventData)
        {
            Close();
        }
        /// <summary>
        /// Set from a state 200 check response and copied into settingPro.saveDate just before the
        /// upload; it keeps its last value between clicks.
        /// </summary>
        string currServerDate = "";
        void Button_saveData()
        {
            // With no saveDate, the server check is skipped and the confirm dialog opens at once.
            if (!string.IsNullOrEmpty(PlayerDatas.Instance.settingPro.saveDate))
            {
                var url = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.userServerId, GameConfigType.checkTimeCanUpload);

                Http.Get(url, new Dictionary<string, string>()
                {
                    { "date", PlayerDatas.Instance.settingPro.saveDate}
                }, (result) =>
                {
                    // Only the callback with isDone set is acted on.
                    if (result.isDone)
                    {
                        if (string.IsNullOrEmpty(result.error))
                        {
                            var jsonData = LitJson.JsonMapper.ToObject<LitJson.JsonData>(result.text);
                            // A response without a state key produces no message.
                            if (jsonData.ContainsKey("state"))
                            {
                                int state = (int)jsonData["state"];
                                string date = (string)jsonData["date"];
                                // State 201 shows a wait message, 200 stores the date and asks for
                                // confirmation, and any other state shows nothing.
                                if (state == 201)
                                {
                                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "存档时间过快，请等待");
                                }
                                else if (state == 200)
                                {
                                    currServerDate = date;
                                    UIManager.OpenView(UIConfigDefine.UIComfigCanelView).CallEvent("上传将覆盖服务器存档\n是否继续？", 0);
                                    // Subscribed after the dialog opens; RequstSaveData
                                    // unsubscribes itself when the answer arrives.
                                    EventSystem.Instance.AddEvent<bool>(EventIdDefine.ComfigCanelClickEvent, RequstSaveData);
                                }
                            }
                        }
                        else
                        {
                            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "网络错误或其它");
                        }
                    }
                });
            }
            else
            {
                UIManager.OpenView(UIConfigDefine.UIComfigCanelView).CallEvent("上传将覆盖服务器存档\n是否继续？", 0);
                EventSystem.Instance.AddEvent<bool>(EventIdDefine.ComfigCanelClickEvent, RequstSaveData);
            }
        }

        /// <summary>
        /// Runs on the confirm dialog's answer. After unsubscribing, a cancel stops here; otherwise
        /// it builds the upload URL from the upload config plus dir=gameId and fileName=userId,
        /// stamps the server date into settingPro, and posts the save.
        /// </summary>
        void RequstSaveData(bool isOK)
        {
            EventSystem.Instance.RemoveEvent<bool>(EventIdDefine.ComfigCanelClickEvent, RequstSaveData);
            if (!isOK)
            {
                return;
            }

            uiACom.GetGameObject("TextDesc").SetActive(false);
            uiACom.GetGameObject("Slider").SetActive(true);

            string url = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.userServerId, GameConfigType.upload) + "?dir=" +
                ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.gameId) + "&fileName=" + PlatformDataComp.Instance.userId;
            if (!string.IsNullOrWhiteSpace(currServerDate))
            {
                PlayerDatas.Instance.settingPro.saveDate = currServerDate;
            }
            byte[] bytes = PlayerDatas.Instance.GetAllBytes();
            // 数据进行Base64编码
            var base64Str = System.Convert.ToBase64String(bytes);
            // The Base64 text is posted as UTF-8 bytes, so the body is about 4/3 of the raw size,
            // e.g. 300 raw bytes become 400.
            bytes = System.Text.Encoding.UTF8.GetBytes(base64Str);

            Http.Post(url, null, bytes, (result) =>
             {
                 // Called as the transfer progresses; progress is scaled by 100 and truncated,
                 // e.g. 0.456 shows 45%.
                 slider.value = result.progress;
                 TextSlider.text = ((int)(result.progress * 100)).ToString() + "%";
                 if (result.isDone)
                 {
                     uiACom.GetGameObject("TextDesc").SetActive(true);
                     uiACom.GetGameObject("Slider").SetActive(false);

                     if (string.IsNullOrEmpty(result.error))
                     {
                         var jsonData = LitJson.JsonMapper.ToObject<LitJson.JsonData>(result.text);
                         if (jsonData.ContainsKey("state"))
                         {
                             // On success the server's date replaces the local saveDate and the
                             // label text.
                             PlayerDatas.Instance.settingPro.saveDate = (string)jsonData["date"];
                             upOnceTimeText.text = "上次存档：" + PlayerDatas.Instance.settingPro.saveDate;
                             EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "上传成功");
                         }
                     }
                     else
                     {
                         EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "网络错误或其它");
                     }
                 }
             });
        }

        /// <summary>
        /// Download has no server check; it only asks for confirmation.
        /// </summary>
        void Button_downData()
        {
            UIManager.OpenView(UIConfigDefine.UIComfigCanelView).CallEvent("下载存档将覆盖本地存档并刷新游戏\n是否继续？", 0);
            EventSystem.Instance.AddEvent<bool>(EventIdDefine.ComfigCanelClickEvent, RequstDownData);
        }

        void RequstDownData(bool isOK)
        {
            EventSystem.Instance.RemoveEvent<bool>(EventIdDefine.ComfigCanelClickEvent, RequstDownData);
            if (!isOK)
            {
                return;
            }

            uiACom.GetGameObject("TextDesc").SetActive(false);
            uiACom.GetGameObject("Slider").SetActive(true);
            // The URL is downData/gameId/userId, using path segments rather than the query string
            // the upload uses.
            var url = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.downData) +
                "/" + ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.gameId) + "/" + PlatformDataComp.Instance.userId;

            Http.Get(url, (result) =>
            {
                slider.value = result.progress;
                TextSlider.text = ((int)(result.progress * 100)).ToString() + "%";
                if (result.isDone)
                {
                    uiACom.GetGameObject("TextDesc").SetActive(true);
                    uiACom.GetGameObject("Slider").SetActive(false);
                    // The received bytes overwrite the save file, PlayerDatas is rebuilt from
                    // disk, the device id is set from the platform, and the game refreshes and
                    // saves. This order ensures the new PlayerDatas.Instance is in place before
                    // ResetRefshAllGame and Save run.
                    if (result.bytes != null)
                    {
                        File.WriteAllBytes(PlayerDatas.Instance.savePath, result.bytes);
                        PlayerDatas.Instance = new PlayerDatas(Application.persistentDataPath, PlatformDataComp.Instance.fileName);
                        PlayerDatas.Instance.playerPro.deviceId = PlatformDataComp.Instance.deviceUniqueIdentifier;
                        GameView.Instance.ResetRefshAllGame();
                        PlayerDatas.Instance.Save();
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "读取成功");
                    }
                    else
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "未查询到存档信息");
                    }
                }
            });

        }

    }
}
