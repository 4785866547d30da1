/*
 * Dialog components and their enums. popupScript and ErrorMessageBox write a message and its
 * severity colour into their Text fields, then activate their own object to show it.
 * ErrorMessageBox also keeps the category it was shown with and hands it to OnButtonClick
 * listeners when ButtonClick runs, so one button can lead to different handling.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Assets.scripts.Utility
{
    public enum ErrorSeverity
    {
        Success,
        Warning,
        Danger
    }

    public enum ErrorCategory
    {
        None,
        Ethernet,
        Server,
        Danger,
        Bug,
        Update
    }

    public class popupScript : MonoBehaviour
    {
        [SerializeField]
        public Text lblMessage;

        public void ShowPopup(string message, ErrorSeverity severity)
        {
            lblMessage.text = message;
            lblMessage.color = SeverityColor(severity);
            // Nothing here hides the popup again once shown.
            gameObject.SetActive(true);
        }

        internal static Color SeverityColor(ErrorSeverity severity)
        {
            // Danger, and any value other than Success or Warning, is red.
            return severity == ErrorSeverity.Success ? Color.green : severity == ErrorSeverity.Warning ? Color.yellow : Color.red;
        }
    }

    public class ErrorMessageBox : MonoBehaviour
    {
        [SerializeField]
        public Text lblCode;
        [SerializeField]
        public Text lblMessage;
        [SerializeField]
        public Text lblButton;
        // The scene wires the box's button to the handler of the shown category.
        public UnityEvent<ErrorCategory> OnButtonClick = new UnityEvent<ErrorCategory>();
        /// <summary>
        /// Holds the category from the latest ShowError, or None if ShowError has not run yet.
        /// </summary>
        private ErrorCategory category;

        public void ShowError(string code, string message, ErrorSeverity severity, string buttonText, ErrorCategory errorCategory)
        {
            lblCode.text = code;
            lblMessage.text = message;
            lblMessage.color = popupScript.SeverityColor(severity);
            lblButton.text = buttonText;
            category = errorCategory;
            gameObject.SetActive(true);
        }

        public void CloseError()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The box is not closed here; that is left to the listeners or to CloseError.
        /// </summary>
        public void ButtonClick()
        {
            OnButtonClick.Invoke(category);
        }
    }

    // No key is pinned here, so every certificate is accepted.
    public class AcceptAllCertificatesSignedWithASpecificKeyPublicKey : CertificateHandler
    {
        protected override bool ValidateCertificate(byte[] certificateData)
        {
            return true;
        }
    }
}
