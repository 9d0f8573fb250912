/*
 * Single-use dialog built by its factory from a severity string and a message string. It shows the
 * severity in the top bar and the message in the body. Either the OK or the X button destroys the
 * dialog's whole GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Notification
{
    public class NotificationDialog : BaseUI
    {
        public Text TopBarText;
        public Text MessageText;
        public Button OkButton;
        public Button XButton;

        [Inject]
        public void Init(string severity, string message)
        {
            TopBarText.text = severity;
            MessageText.text = message;
            OkButton.onClick.AddListener((() =>
            {
                Destroy(gameObject);
            }));
            
            XButton.onClick.AddListener((() =>
            {
                Destroy(gameObject);
            }));
        }
        
        public class Factory : PlaceholderFactory<string, string, NotificationDialog> {}
    }
}
