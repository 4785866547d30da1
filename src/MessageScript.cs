/*
 * Provides a single handler that sends the user back to the game-selection scene by loading it
 * with SceneManager.
 */
using Assets.scripts.Utility;
using Models;
using Newtonsoft.Json;
using Static;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class MessageScript : MonoBehaviour
{
    [SerializeField]
    private popupScript _PopupMessageBox;
    [SerializeField]
    private ErrorMessageBox _ErrorDialog;

    [SerializeField]
    public void CloseButtonClick_BackToGameSelection()
    {
        SceneManager.LoadScene(Static_FixedVariable.SceneName_GameSelection);
    }
}
