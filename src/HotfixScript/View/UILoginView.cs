/*
 * Handles account login, registration and real-name verification against an HTTP user service,
 * then loads the player's save. One view switches between login mode (state 0) and register mode
 * (state 1): ButtonReg enters register mode or submits the registration, and ButtonStart logs in
 * or returns to login mode. Each request posts JsEncrypt-encoded fields to a URL taken from
 * GameConfigCategory and parses the JSON reply with LitJson. A reply with an error field shows a
 * popup; any other reply goes to LoginHandle, which acts on account_type. Adults get a save loaded
 * per user, game id and device and continue into the game; minors are refused; any other or
 * missing type opens the verification panel, whose submit uses the session from the last
 * successful reply.
 */
using HttpRequest;
using LitJson;
using System;
using System.Collections.Generic;
using DataConfig;
using UIFramework;
using UnityEngine;
using TMPro;
using HotfixScript.PropertyData;

namespace HotfixScript.View
{
    internal class UILoginView : UIBaseView
    {
       private TMP_InputField inputFieldUser;
       private TMP_InputField inputFieldPassw;
       private TMP_InputField inputFieldPassw2;

       private TMP_InputField InputField_authName;
       private TMP_InputField InputField_authId;
       /// <summary>
        /// 昵称
        /// </summary>
       private TMP_InputField InputField_nick;


       private string userId = "";
       /// <summary>
       /// userId and session come from the last successful reply. session is also copied to
       /// PlatformDataComp, where the verification request reads it.
       /// </summary>
       private string session = "";
       private int account_type = 0;//1未成年，2成年,3未认证
       /// <summary>
       /// Switched by ButtonReg and ButtonLogin, and also reset to 0 when verification reports any
       /// error other than 212.
       /// </summary>
       private int state = 0;//0登录状态，1注册状态

       /// <summary>
       /// 加载界面
       /// </summary>
       protected override void OnLoad()
       {
           //界面代码加载
           inputFieldUser = uiACom.GetComp<TMP_InputField>("InputField_user");
           inputFieldPassw = uiACom.GetComp<TMP_InputField>("InputField_passw");
           inputFieldPassw2 = uiACom.GetComp<TMP_InputField>("InputField_passw2");

           InputField_authName = uiACom.GetComp<TMP_InputField>("InputField_authName");
           InputField_authId = uiACom.GetComp<TMP_InputField>("InputField_authId");

           InputField_nick = uiACom.GetComp<TMP_InputField>("InputField_nick");

           // The view starts in login mode, so the confirm-password field is hidden.
           uiACom.GetGameObject("InputField_passw2").SetActive(false);
           uiACom.SetButtonClickEvent("ButtonStart", ButtonLogin);
           uiACom.SetButtonClickEvent("ButtonReg", ButtonReg);
           uiACom.SetButtonClickEvent("ButtonAuth", OnAuthenticationSumbit);

           // Resets the mode on each load, matching the hidden confirm field.
           state = 0;
       }

       /// <summary>
       /// 界面显示
       /// </summary>
       protected override void OnShow()
       {
           // Fills in the saved credentials. After a successful adult login only user stays saved,
           // so passw then falls back to an empty string.
           inputFieldUser.text = PlayerPrefs.GetString("user", "");
           inputFieldPassw.text = PlayerPrefs.GetString("passw", "");
       }

       /// <summary>
       /// 登录界面按钮
       /// </summary>
       private void ButtonLogin()
       {
           if (state == 0)
           {
               // Only empty fields are caught here; the length rules are checked in OnClickLogin.
               if (string.IsNullOrEmpty(inputFieldUser.text) || string.IsNullOrEmpty(inputFieldPassw.text))
               {
                  EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "请输入账号密码");
                   return;
               }

               OnClickLogin(inputFieldUser.text, inputFieldPassw.text);
           }
           else
           {
               // In register mode this button acts as Back: it hides the confirm field, restores
               // the button text and returns to state 0 without sending anything.
               uiACom.GetGameObject("InputField_passw2").SetActive(false);
               uiACom.GetComp<UITextMeshProCus>("TextLogin").text = "登录";
               state = 0;
           }
       }

       /// <summary>
       /// 注册按钮
       /// </summary>
       private void ButtonReg()
       {
           if (state == 0)
           {
               // The first press only switches to register mode; a later press with filled fields
               // and matching passwords sends the request.
               state = 1;
               uiACom.GetGameObject("InputField_passw2").SetActive(true);
               uiACom.GetComp<UITextMeshProCus>("TextLogin").text = "返回";
           }
           else
           {
               if (string.IsNullOrEmpty(inputFieldUser.text) || string.IsNullOrEmpty(inputFieldPassw.text))
               {
                   EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "请输入账号密码");
                   return;
               }

               // string.Equals(string) is an ordinal, case-sensitive comparison, so "Abc123" and
               // "abc123" count as different.
               if (!inputFieldPassw.text.Equals(inputFieldPassw2.text))
               {
                   EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "两次密码不一致");
                   return;
               }

               OnClickReg(inputFieldUser.text, inputFieldPassw.text);
           }
       }

       /// <summary>
       /// 登录游戏
       /// </summary>
       /// <param name="user"></param>
       /// <param name="passw"></param>
       private void OnClickLogin(string user, string passw)
       {
           // Length counts UTF-16 chars, and 6 to 12 inclusive passes; for example 5 or 13
           // characters are rejected before any request is sent.
           if (user.Length < 6 || user.Length > 12)
           {
               EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "账号请输入6至12位字符");
               return;
           }

           if (passw.Length < 6 || passw.Length > 12)
           {
               EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "密码请输入6至12位字符");
               return;
           }

           // The login URL is built from two config entries and the game id from a third; both are
           // read on every call.
           string url = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.userServerId, GameConfigType.userLoginServerId);
           string gameId = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.gameId);
           // Unlike the register body, this one is stored on PlatformDataComp, so the last login
           // form stays available after this call.
           PlatformDataComp.Instance.loginDic = new Dictionary<string, string>()
            {
                {"user", ExCommonStatic.JsEncrypt(user)},
                {"passw", ExCommonStatic.JsEncrypt(passw)},
                {"source", "app"},
                {"handle", "12345645"},
                {"gameId", gameId}
            };

           // Nothing is shown unless result.isDone. A transport error gives a generic network
           // popup, a JSON error field goes through PopupErrorCode, and any other reply is handled
           // as a login.
           Http.Post(url, PlatformDataComp.Instance.loginDic, (result) =>
           {
               if (result.isDone)
               {
                   if (string.IsNullOrEmpty(result.error))
                   {
                       JsonData jsonData = JsonMapper.ToObject<JsonData>(result.text);
                       if (jsonData.ContainsKey("error"))
                       {
                           // The cast needs the error field to be a JSON string; a number there
                           // makes LitJson throw an InvalidCastException.
                           string errorId = (string)jsonData["error"];
                           PopupErrorCode(errorId);
                       }
                       else
                       {
                           LoginHandle(jsonData);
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
       /// 注册
       /// </summary>
       /// <param name="user"></param>
       /// <param name="passw"></param>
       private void OnClickReg(string user, string passw)
       {
           if (user.Length < 6 || user.Length > 12)
           {
               EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "账号请输入6至12位字符");
               return;
           }

           if (passw.Length < 6 || passw.Length > 12)
           {
               EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "密码请输入6至12位字符");
               return;
           }

           string url = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.userServerId, GameConfigType.userRegServerId);
           string gameId = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.gameId);

           Dictionary<string, string> postDic = new Dictionary<string, string>()
            {
                {"nick", user},
                {"user", ExCommonStatic.JsEncrypt(user)},
                {"passw", ExCommonStatic.JsEncrypt(passw)},
                {"source", "app"},
                {"handle", "12345645"},
                {"gameId", gameId}
            };


           Http.Post(url, postDic, (result) =>
           {
               if (result.isDone)
               {
                   if (string.IsNullOrEmpty(result.error))
                   {
                       JsonData jsonData = JsonMapper.ToObject<JsonData>(result.text);
                       if (jsonData.ContainsKey("error"))
                       {
                           string errorId = (string)jsonData["error"];
                           PopupErrorCode(errorId);
                       }
                       else
                       {
                           // A successful registration reply is handled like a login, so the user
                           // enters the game without logging in separately.
                           LoginHandle(jsonData);
                       }
                   }
                   else
                   {
                      EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "网络错误或其它");
                   }
               }
           });
       }

       private void OnAuthenticationSumbit()
       {
           string userName = InputField_authName.text;
           // This local hides the userId field; here it holds the ID number typed into the form.
           string userId = InputField_authId.text;
           if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(userId))
           {
              EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "请输入完整信息");
               return;
           }

           Dictionary<string, string> postDic = new Dictionary<string, string>()
            {
                {"session", PlatformDataComp.Instance.session},
                {"name", ExCommonStatic.JsEncrypt(userName)},
                {"idcard", ExCommonStatic.JsEncrypt(userId)}
            };

           string url = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, 1000, 1003);
           Http.Post(url, postDic, (result) =>
           {
               if (result.isDone)
               {
                   if (string.IsNullOrEmpty(result.error))
                   {
                       JsonData jsonData = JsonMapper.ToObject<JsonData>(result.text);
                       if (jsonData.ContainsKey("error"))
                       {
                           string errorId = (string)jsonData["error"];
                           // Only 212 means the identity data was rejected. Every other error is
                           // treated as an expired session and returns the view to the login panel
                           // in state 0.
                           if (errorId == "212")
                           {
                              EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "实名信息填写非法");
                           }
                           else
                           {
                              EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "账号登录过期");
                               uiACom.GetGameObject("authentication").SetActive(false);
                               uiACom.GetGameObject("verlayout").SetActive(true);
                               uiACom.GetGameObject("InputField_passw2").SetActive(false);
                               uiACom.GetComp<UITextMeshProCus>("TextLogin").text = "登录";
                               state = 0;
                           }
                       }
                       else
                       {
                           // A success reply goes back through LoginHandle, which checks
                           // account_type again.
                           LoginHandle(jsonData);
                       }
                   }
                   else
                   {
                      EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "网络错误或其它");
                   }
               }
           });
       }

       public void LoginHandle(JsonData jsonData)
       {
           // The reply must contain id, session, nick and date as strings, and date must parse
           // with DateTime.Parse. If any of these fails, the method throws before the account type
           // is read.
           userId = (string)jsonData["id"];
           session = (string)jsonData["session"];
           string tempNick = (string)jsonData["nick"];
           PlatformDataComp.Instance.serverTime = DateTime.Parse((string)jsonData["date"]);

           PlatformDataComp.Instance.session = session;
           
           if (jsonData.ContainsKey("account_type"))
           {
               // The cast needs account_type to be a JSON integer.
               account_type = (int)jsonData["account_type"];
               if (account_type == 2)//2成年 ，1未成年，
               {
                   PlatformDataComp.Instance.userId = userId;
                   PlatformDataComp.Instance.account_type = account_type;
                   PlatformDataComp.Instance.deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
                   // Saves the name typed in the form, not the server's id.
                   PlayerPrefs.SetString("user", inputFieldUser.text);
                   // Only the account is remembered; a password an older version kept is dropped.
                   PlayerPrefs.DeleteKey("passw");
                   string gameId = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, 999);


                   // The save file name comes from the user id, the game id and this device's
                   // identifier, and the save is loaded from persistentDataPath.
                   PlatformDataComp.Instance.fileName = PlatformDataComp.Instance.GetSaveDataFileName(userId, gameId, SystemInfo.deviceUniqueIdentifier);
                   PlayerDatas.Instance = new PlayerDatas(Application.persistentDataPath, PlatformDataComp.Instance.fileName);
                   // If the loaded save records another device, start with fresh data but keep
                   // this user's save path, so later writes go to the same file.
                   if (PlayerDatas.Instance.playerPro.deviceId != PlatformDataComp.Instance.deviceUniqueIdentifier)
                   {
                       string tempSavePath = PlayerDatas.Instance.savePath;
                       PlayerDatas.Instance = new PlayerDatas();
                       PlayerDatas.Instance.savePath = tempSavePath;
                   }
                   // The server's nick is used only when the save has none, so a nick already in
                   // the save is kept.
                   if (string.IsNullOrEmpty(PlayerDatas.Instance.playerPro.nick))
                   {
                       PlayerDatas.Instance.playerPro.nick = tempNick;
                   }
                   this.Close();

                   // When the stored gonggaoId differs from 1, it is set to 1, UIUpdateDescView
                   // opens, and the method returns before LoginSuccess and GuideComp. For example,
                   // a first run reads the default 0 and takes this path; the next login skips it.
                   int gonggaoId = 1;
                   if (PlayerPrefs.GetInt("gonggaoId",0) != gonggaoId)
                   {
                       PlayerPrefs.SetInt("gonggaoId", gonggaoId);
                       UIManager.OpenView((int)UIConfigDefine.UIUpdateDescView);
                       return;
                   }
                   // LoginSuccess is raised before GuideComp is added.
                   EventSystem.Instance.CallEvent(EventIdDefine.LoginSuccess);
                   GameView.Instance.AddEntityObject<GuideComp>();
               } 
               else if(account_type == 1)
               {
                  EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "未成年人不能进行游戏，谢谢");
               }
               else
               {
                   //实名认证界面
                   uiACom.GetGameObject("authentication").SetActive(true);
                   uiACom.GetGameObject("verlayout").SetActive(false);
               }
           }
           else
           {
               //实名认证界面
                uiACom.GetGameObject("authentication").SetActive(true);
                uiACom.GetGameObject("verlayout").SetActive(false);
           }
       }

       private void PopupErrorCode(string errorCode)
       {
           // Maps known server codes to popups for not logged in, wrong user or password, and user
           // already exists. Any other code shows a generic data-error popup.
           switch (errorCode)
           {
               case "208":
                  EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "还没有登录");
                   break;
               case "210":
                  EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "用户不存在或密码错误");
                   break;
               case "211":
                   EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "用户已存在");
                   break;
               default:
                  EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "数据错误");
                   break;
           }
       }
    }
}
