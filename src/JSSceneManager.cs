/*
 * Draws four full-width IMGUI buttons, each opening a native alert through EasyAlert with its own
 * tag and style, and logs what EasyAlert reports when an alert is dismissed. Start subscribes
 * AlertDismissed to EasyAlert.alertDismissedEvent and OnDestroy removes it, so the handler runs
 * only while this component exists.
 */
using UnityEngine;

[System.Serializable]
public class JSSceneManager : MonoBehaviour 
{
        
        // Use this for initialization
        public virtual void Start () {
                // This pairs with the removal in OnDestroy; otherwise the static event would keep
                // referencing a destroyed component.
                EasyAlert.alertDismissedEvent += AlertDismissed;
        }
        
        public virtual void OnDestroy () {
                EasyAlert.alertDismissedEvent -= AlertDismissed;
        }
        
        // Update is called once per frame
        public virtual void Update () {
        }
        
        public virtual void OnGUI () {
                // These are set on each OnGUI call, before any drawing, so long text wraps inside
                // the fixed-height buttons.
                GUI.skin.button.wordWrap = true;
                GUI.skin.label.wordWrap = true;

                ShowMainUI ();
        }
        
        /// <summary>
        /// GUI.Button returns true only for the click event, so each click opens one alert.
        /// </summary>
        private void ShowMainUI () {
                var h = 100;
                var p = 10;
                
                if (GUI.Button (new Rect (0, 0, Screen.width, h), "Show Default Alert")) {
                        // The first argument is the tag later passed back as alertTag; the last
                        // holds extra button titles, none here.
                        EasyAlert.ShowNativeAlert (0, AlertStyle.Default, "Default Alert", "This is a default alert with 1 button", "Dismiss", null);
                }
                
                // Buttons stack at multiples of h + p; the fourth row starts at y = 3 * 110 =
                // 330.
                if (GUI.Button (new Rect (0, h + p, Screen.width, h), "Show Secure Input Alert")) {
                        EasyAlert.ShowNativeAlert (1, AlertStyle.SecureInput, "Secure Alert", "Secure input alert with 2 buttons", "Dismiss", new string[]{"Button 1"});
                }
                
                if (GUI.Button (new Rect (0, 2 * (h + p), Screen.width, h), "Show Plain Input Alert")) {
                        EasyAlert.ShowNativeAlert (2, AlertStyle.PlainInput, "Plain Input Alert", "Alert with 3 buttons", "Dismiss", new string[]{"Button 1", "Button 2"});      
                }
                
                if (GUI.Button (new Rect (0, 3 * (h + p), Screen.width, h), "Show Login Password Alert")) {
                        EasyAlert.ShowNativeAlert (3, AlertStyle.LoginPassword, "Login Alert", "Login Alert with 2 buttons", "OK", new string[]{"Cancel"});
                }
        }
        
        /// <summary>
        /// Writes all four callback values to the Unity console.
        /// </summary>
        public virtual void AlertDismissed (int alertTag, int buttonIndex, string string0, string string1) {
                Debug.Log ("Tag " + alertTag + ", buttonIndex " + buttonIndex + ", string0 " + string0 + ", string1 " + string1);
        }
        
        public virtual void Main () {
        }
}
