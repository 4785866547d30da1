/*
 * Runs the login screen. On start it restores a saved password, and on Windows a registry code,
 * into the input fields, then starts two service calls at once: one fetches the server version ID
 * and one loads common settings. Input stays locked until the version call succeeds. A login posts
 * the entered code and password with a device ID. On success the response and a new shared
 * Common_Request carrying the auth token are stored in Static_RuntimeVariable, and a version-ID
 * update call is sent with them. Only when that update call succeeds does the game-selection scene
 * load.
 */
using Assets.scripts.Utility;
using Models;
using Newtonsoft.Json;
using Static;
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginScript : MonoBehaviour
{
    /// <summary>
    /// On Windows, Start fills this from the registry and makes it read-only; its text is sent as
    /// the login Code.
    /// </summary>
    [SerializeField]
    public InputField TextEmail;
    [SerializeField]
    public InputField TextPassword;
    [SerializeField]
    public ErrorMessageBox ErrorMsgBox;
    [SerializeField]
    public popupScript PopupDialog;
    [SerializeField]
    public Text lblVersionInfo;
    [SerializeField]
    public Text lblDateLabel;
    /// <summary>
    /// Remember-password toggle; Start restores its state and CredToggleChanged saves or clears the
    /// stored credentials from it.
    /// </summary>
    [SerializeField]
    public Toggle toggle;
   

    private void Start()
    {
        if (lblDateLabel != null)
        {
            lblDateLabel.text = DateTime.Now.ToString("MMM dd yyyy");
        }
        // Locks keyboard actions and login until ClientVersionIDCheck succeeds; while set, only
        // the close key works and LoginValidate shows a please-wait popup instead.
        Static_RuntimeVariable.LockUserInput = true;
        // Restoring runs only when both stored strings are non-null; the password itself is read
        // only if its key exists.
        if (ZPlayerPrefs.GetString(Static_FixedVariable.Key_UserName) != null && ZPlayerPrefs.GetString(Static_FixedVariable.Key_Password) != null)
        {
            if (Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                // On Windows the code field comes from the registry rather than from the stored
                // user name, and read-only keeps it from being edited.
                string retailerCode = Static_Function.ReadFromRegistry(Static_Function.RegistryKeyList.UserCode);
                TextEmail.text = retailerCode;
                TextEmail.readOnly = true;

            }

            if (ZPlayerPrefs.HasKey(Static_FixedVariable.Key_Password))
            {
                TextPassword.text = ZPlayerPrefs.GetString(Static_FixedVariable.Key_Password);
            }
            if (!string.IsNullOrEmpty(TextPassword.text))
            {
                // SetIsOnWithoutNotify turns the toggle on without invoking its value-changed
                // listeners, so restoring state does not re-save the password or show a popup; it
                // happens only when a non-empty password was loaded.
                toggle.SetIsOnWithoutNotify(true);
            }
        }
        // Both coroutines start in the same frame and each replaces
        // Static_RuntimeVariable.Common_Request with an access-code-only request; neither waits
        // for the other, and CallLoginApi later reads AccessCode from that shared object.
        StartCoroutine(ClientVersionIDCheck());
        StartCoroutine(CommonSettingsLoad());
    }

    private IEnumerator ClientVersionIDCheck()
    {
        Static_RuntimeVariable.Common_Request = new Common_Request()
        {
            AccessCode = Static_ServiceVariable.AccessCode
        };
        string jsonData = JsonConvert.SerializeObject(Static_RuntimeVariable.Common_Request);
        UTF8Encoding bodyRaw = new UTF8Encoding();
        byte[] body = bodyRaw.GetBytes(jsonData);

        string API = string.Format(Static_ServiceVariable.ServiceURL_UpdateCheck, Static_FixedVariable.AppVersionID);

        using (UnityWebRequest www = UnityWebRequest.Get(API))
        {
            www.certificateHandler = new AcceptAllCertificatesSignedWithASpecificKeyPublicKey();
            www.timeout = Static_ServiceVariable.ServiceRequestTimeout;
            // The request is built with Get but carries the JSON body through the raw upload
            // handler and the configured content-type header; the other calls in this class use
            // the same setup.
            www.uploadHandler = new UploadHandlerRaw(body);
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader(Static_ServiceVariable.ServiceRequestContentHeader, Static_ServiceVariable.ServiceRequestContentType);
            yield return www.SendWebRequest();

            if (www.error == null)
            {
                var responseBase = JsonConvert.DeserializeObject<ResponseBase>(www.downloadHandler.text);
                // The server ID and Status go into static fields; this method only displays them
                // and does not compare them with AppVersionID.
                Static_FixedVariable.AppVersionIDServer = responseBase.ID;
                Static_FixedVariable.AppVersionForceRequired = responseBase.Status;
                // This is the only place the lock is cleared, so if this call fails input stays
                // locked and the error box is the way out.
                Static_RuntimeVariable.LockUserInput = false;
                lblVersionInfo.text = "Server Version: " + Static_FixedVariable.AppVersionIDServer.ToString() + Environment.NewLine +
                     "Running Version: " + Static_FixedVariable.AppVersionID.ToString();
            }
            else
            {
                // The error text goes through TruncateLongString with a limit of 100; with the
                // Ethernet category, OnSystemError_Handler quits the application.
                ErrorMsgBox.ShowError(Static_FixedVariable.Error_Code_NetworkIssue, Static_Function.TruncateLongString(www.error, 100), ErrorSeverity.Danger, "Quit", ErrorCategory.Ethernet);
            }
        }
    }

    private void Update()
    {
        if (Input.anyKeyDown)
        {
            KeyboardFunction();
        }

    }

    private void KeyboardFunction()
    {
        // The close key is checked before the lock so the application can be quit even while input
        // is locked.
        if (Input.GetKeyDown(Static_Keyboard.Key_Close))
        {
            ExitApplication();
        }
        if (Static_RuntimeVariable.LockUserInput)
        {
            return;
        }
        // From the email field Tab moves to the password field; from the password field, or when
        // neither has focus, it moves to the email field.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (TextEmail.isFocused)
            {
                TextPassword.Select();
            }
            else
            {
                TextEmail.Select();
            }
        }

        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            LoginValidate();
        }
    }


    /// <summary>
    /// Guards a login attempt. While locked it shows a please-wait popup, and an empty code or
    /// password shows the required-input popup; otherwise it starts CallLoginApi. Only exact empty
    /// strings are rejected, so whitespace-only input passes.
    /// </summary>
    public void LoginValidate()
    {
        if (Static_RuntimeVariable.LockUserInput == true)
        {
            PopupDialog.ShowPopup(Static_FixedVariable.Message_PleaseWait, ErrorSeverity.Warning);
            return;
        }

        string email = TextEmail.text;
        string password = TextPassword.text;
        
        if (email == "" || password == "")
        {
            PopupDialog.ShowPopup(Static_FixedVariable.Error_Code_RequiredInput, ErrorSeverity.Warning);
            return;
        }
        StartCoroutine(CallLoginApi(email, password));
    }

    /// <summary>
    /// Returns the identifier sent as both DeviceID and SystemID. On the Windows player or editor,
    /// a GUID is generated on the first call with no stored value and saved under Key_SystemID, so
    /// later calls reuse it. Other platforms use Unity's deviceUniqueIdentifier.
    /// </summary>
    public string GetDeviceID()
    {
        string deviceID = string.Empty;
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (ZPlayerPrefs.HasKey(Static_FixedVariable.Key_SystemID))
            {
                deviceID = ZPlayerPrefs.GetString(Static_FixedVariable.Key_SystemID);
            }
            if (string.IsNullOrEmpty(deviceID))
            {
                deviceID = Guid.NewGuid().ToString();
                ZPlayerPrefs.SetString(Static_FixedVariable.Key_SystemID, deviceID);
            }
        }
        else
        {
            deviceID = SystemInfo.deviceUniqueIdentifier;
        }

        return deviceID;
    }

    private IEnumerator CallLoginApi(string paraEmail, string paraPassword)
    {
        int platform = 1;
        string sysID = GetDeviceID();
        // Platform codes are Windows player 2, Android 3 and iPhone 4; anything else, including
        // the Windows editor, is 5. The initial 1 is always overwritten because the default case
        // covers every other value.
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
                platform = 2;
                break;
            case RuntimePlatform.IPhonePlayer:
                platform = 4;
                break;
            case RuntimePlatform.Android:
                platform = 3;
                break;
            default:
                platform = 5;
                break;
        }
        string API = Static_ServiceVariable.ServiceURL_RetailerLogin;

        // Only code, password, platform and device ID carry values; the location and token fields
        // are sent as empty strings. AccessCode comes from the shared Common_Request set up in
        // Start.
        RetailerLogin_Request request = new RetailerLogin_Request()
        {
            AccessCode = Static_RuntimeVariable.Common_Request.AccessCode,
            AuthToken = "",
            City = "",
            Code = paraEmail,
            Country = "",
            DeviceID = sysID,
            IPAddr = "",
            ISP = "",
            Password = paraPassword,
            PlatformID = Convert.ToByte(platform),
            Region = "",
            SystemID = sysID,
        };
        string jsonData = JsonConvert.SerializeObject(request);
        UTF8Encoding bodyRaw = new UTF8Encoding();
        byte[] body = bodyRaw.GetBytes(jsonData);

        // The string passed to Post becomes the initial body, but assigning uploadHandler below
        // replaces it with the JSON bytes.
        using (UnityWebRequest www = UnityWebRequest.Post(API, "POST"))
        {
            www.certificateHandler = new AcceptAllCertificatesSignedWithASpecificKeyPublicKey();
            www.timeout = Static_ServiceVariable.ServiceRequestTimeout;
            www.uploadHandler = new UploadHandlerRaw(body);
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader(Static_ServiceVariable.ServiceRequestContentHeader, Static_ServiceVariable.ServiceRequestContentType);
            yield return www.SendWebRequest();

            if (www.error == null)
            {
                var deserializedResultObj = JsonConvert.DeserializeObject<RetailerLogin_Response>(www.downloadHandler.text);

                // A false Status clears any stored retailer data and shows the server's Message in
                // a popup.
                if (deserializedResultObj.Status)
                {
                    // The response becomes shared retailer data, read elsewhere, for example by
                    // OldResultCard and MigrationWindow. Common_Request is rebuilt with the auth
                    // token, retailer ID and ShowAllDraw; UpdateVersionID serializes this object,
                    // so it must be assigned before that coroutine starts.
                    Static_RuntimeVariable.Retailer_Data = deserializedResultObj;
                    Static_RuntimeVariable.Common_Request = new Common_Request()
                    {
                        AccessCode = Static_ServiceVariable.AccessCode,
                        AuthToken = deserializedResultObj.AuthToken,
                        RetailerID = deserializedResultObj.ID,
                        ShowAllDraw = deserializedResultObj.ShowAllDraw
                    };
                    StartCoroutine(UpdateVersionID());
                }
                else
                {
                    Static_RuntimeVariable.Retailer_Data_clear();
                    PopupDialog.ShowPopup(deserializedResultObj.Message, ErrorSeverity.Warning);
                }
            }
            else
            {
                ErrorMsgBox.ShowError(Static_FixedVariable.Error_Code_NetworkIssue, Static_Function.TruncateLongString(www.error, 100), ErrorSeverity.Danger, "Reload", ErrorCategory.Ethernet);
            }
        }
    }

    /// <summary>
    /// Reports the running version ID using the authenticated Common_Request. The scene changes
    /// only when the server returns Status true; otherwise the retailer data is cleared and the
    /// user stays on this screen.
    /// </summary>
    private IEnumerator UpdateVersionID()
    {
        string jsonData = JsonConvert.SerializeObject(Static_RuntimeVariable.Common_Request);
        UTF8Encoding bodyRaw = new UTF8Encoding();
        byte[] body = bodyRaw.GetBytes(jsonData);
        string API = string.Format(Static_ServiceVariable.ServiceURL_RetailerVersionIDUpdate, Static_FixedVariable.AppVersionID.ToString());

        using (UnityWebRequest www = UnityWebRequest.Get(API))
        {
            www.certificateHandler = new AcceptAllCertificatesSignedWithASpecificKeyPublicKey();
            www.timeout = Static_ServiceVariable.ServiceRequestTimeout;

            www.downloadHandler = new DownloadHandlerBuffer();
            www.uploadHandler = new UploadHandlerRaw(body);
            www.SetRequestHeader(Static_ServiceVariable.ServiceRequestContentHeader, Static_ServiceVariable.ServiceRequestContentType);
            yield return www.SendWebRequest();

            if (www.error == null)
            {
                var deserializedResultObj = JsonConvert.DeserializeObject<ResponseBase>(www.downloadHandler.text);

                if (deserializedResultObj.Status)
                {
                    LoadNextScene();
                }
                else
                {
                    Static_RuntimeVariable.Retailer_Data_clear();
                    PopupDialog.ShowPopup(deserializedResultObj.Message, ErrorSeverity.Warning);
                }
            }
            else
            {
                ErrorMsgBox.ShowError(Static_FixedVariable.Error_Code_NetworkIssue, Static_Function.TruncateLongString(www.error, 100), ErrorSeverity.Danger, "Reload", ErrorCategory.Ethernet);
            }

        }
    }

    /// <summary>
    /// Stores only the password; the user-name key is written here nowhere, only cleared by
    /// RemoveCredential. An empty password shows the required-input popup and nothing is stored.
    /// </summary>
    private void SaveCredential()
    {
        string password = TextPassword.text;

        if ( password == "")
        {
            PopupDialog.ShowPopup(Static_FixedVariable.Error_Code_RequiredInput, ErrorSeverity.Warning);
            return;
        }
        ZPlayerPrefs.SetString(Static_FixedVariable.Key_Password, password);
        PopupDialog.ShowPopup(Static_FixedVariable.Message_Saved, ErrorSeverity.Success);
    }

    /// <summary>
    /// Follows the toggle's current state: on saves the password, off writes empty strings to both
    /// stored keys, and each path shows its own popup.
    /// </summary>
    public void CredToggleChanged()
    {
        if (toggle.isOn)
        {
            SaveCredential();
        }
        else
        {
            RemoveCredential();
        }
    }

    private void RemoveCredential()
    {
        ZPlayerPrefs.SetString(Static_FixedVariable.Key_UserName, "");
        ZPlayerPrefs.SetString(Static_FixedVariable.Key_Password, "");
        PopupDialog.ShowPopup(Static_FixedVariable.Message_Removed, ErrorSeverity.Success);
    }

    public void ExitApplication()
    {
        Application.Quit();
    }

    public void UpdateApplication()
    {
        SceneManager.LoadScene(Static_FixedVariable.SceneName_Updater);
    }
    /// <summary>
    /// SceneManager.LoadScene completes on the next frame, so CloseError still acts on this scene's
    /// error box.
    /// </summary>
    public void LoadNextScene()
    {
        SceneManager.LoadScene(Static_FixedVariable.SceneName_GameSelection);
        ErrorMsgBox.CloseError();
    }

    /// <summary>
    /// Ethernet, Server, Danger and Bug each quit the application. Update closes the box and
    /// switches to the updater scene, and any other category only closes the box. In the editor
    /// Application.Quit does nothing, so there the box just closes.
    /// </summary>
    public void OnSystemError_Handler(ErrorCategory errorCategory)
    {

        switch (errorCategory)
        {
            case ErrorCategory.Ethernet:
                ExitApplication();
                ErrorMsgBox.CloseError();
                break;
            case ErrorCategory.Server:
                ExitApplication();
                ErrorMsgBox.CloseError();
                break;
            case ErrorCategory.Danger:
                ExitApplication();
                ErrorMsgBox.CloseError();
                break;
            case ErrorCategory.Bug:
                ExitApplication();
                ErrorMsgBox.CloseError();
                break;
            case ErrorCategory.Update:
                ErrorMsgBox.CloseError();
                UpdateApplication();
                break;
            default:
                ErrorMsgBox.CloseError();
                break;
        }
    }
    public void CloseErrorDialog()
    {
        ErrorMsgBox.CloseError();
    }

    /// <summary>
    /// Loads the key/value settings list into Static_RuntimeVariable.CommonSettings. Success here
    /// does not unlock input; failure shows the same quit error as the version check.
    /// </summary>
    private IEnumerator CommonSettingsLoad()
    {
        Static_RuntimeVariable.Common_Request = new Common_Request()
        {
            AccessCode = Static_ServiceVariable.AccessCode
        };
        string jsonData = JsonConvert.SerializeObject(Static_RuntimeVariable.Common_Request);
        UTF8Encoding bodyRaw = new UTF8Encoding();
        byte[] body = bodyRaw.GetBytes(jsonData);
        string API = Static_ServiceVariable.ServiceURL_SettKeyValList;

        using (UnityWebRequest www = UnityWebRequest.Get(API))
        {
            www.certificateHandler = new AcceptAllCertificatesSignedWithASpecificKeyPublicKey();
            www.timeout = Static_ServiceVariable.ServiceRequestTimeout;
            www.uploadHandler = new UploadHandlerRaw(body);
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader(Static_ServiceVariable.ServiceRequestContentHeader, Static_ServiceVariable.ServiceRequestContentType);
            yield return www.SendWebRequest();

            if (www.error == null)
            {
                var _commonSettings = JsonConvert.DeserializeObject<Sett_CommonKeyVal_Response>(www.downloadHandler.text);
                Static_RuntimeVariable.CommonSettings = _commonSettings.datalist;
            }
            else
            {
                ErrorMsgBox.ShowError(Static_FixedVariable.Error_Code_NetworkIssue, Static_Function.TruncateLongString(www.error, 100), ErrorSeverity.Danger, "Quit", ErrorCategory.Ethernet);
            }
        }
    }
}
