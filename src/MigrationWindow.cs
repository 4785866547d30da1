/*
 * Runs a test print. Start looks up a PrintHandler in the scene. PrintSample marks the shared
 * retailer data for ticket printing, sends the shared Common_Request to the test-print status
 * service, and prints a ticket with fixed sample values; the service response is never read.
 */
using Assets.scripts.Print;
using Assets.scripts.Utility;
using Models;
using Newtonsoft.Json;
using Static;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MigrationWindow : MonoBehaviour
{
    [SerializeField]
    private ErrorMessageBox ErrorMsgBox;
    [SerializeField]
    private popupScript PopupDialog;
    [HideInInspector]
    private PrintHandler printController;

    // Start is called before the first frame update
    void Start()
    {
        printController = FindObjectOfType<PrintHandler>();
        

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void PrintSample()
    {
        // Without a PrintHandler in the scene nothing happens, not even the flag update.
        if(printController == null)
        {
            return;
        }
        // Retailer_Data must already be set, as a successful login in LoginScript does.
        // StartCoroutine runs the coroutine up to its first yield at once, so the status request
        // is sent before PrintTicket is called.
        Static_RuntimeVariable.Retailer_Data.IsPrintTicket = true;
        StartCoroutine(TestPrintFlagUpdate());
        printController.PrintTicket("TEST", 0, DateTime.Now, DateTime.Now, 0m, new List<TicketPost_Request.TicketDetails>(), "", false, false, Static_RuntimeVariable.SelectedGameType);
    }

    public void ExitApplication()
    {
        Application.Quit();
    }
    private IEnumerator TestPrintFlagUpdate()
    {       
        string jsonData = JsonConvert.SerializeObject(Static_RuntimeVariable.Common_Request);
        UTF8Encoding bodyRaw = new UTF8Encoding();
        byte[] body = bodyRaw.GetBytes(jsonData);
        string API = Static_ServiceVariable.ServiceURL_TestPrintStatusUpdate;
        using (UnityWebRequest www = UnityWebRequest.Get(API))
        {
            www.certificateHandler = new AcceptAllCertificatesSignedWithASpecificKeyPublicKey();                       
            www.timeout = Static_ServiceVariable.ServiceRequestTimeout;
            www.downloadHandler = new DownloadHandlerBuffer();
            www.uploadHandler = new UploadHandlerRaw(body);
            www.SetRequestHeader(Static_ServiceVariable.ServiceRequestContentHeader, Static_ServiceVariable.ServiceRequestContentType);
            yield return www.SendWebRequest();
        }
    }
}
