/*
 * Polls the device's Wi-Fi network name every refreshTime seconds while enabled. A non-empty name
 * is shown with the online colour and icon; an empty one hides the text and switches the optional
 * image to the offline look. OnEnable starts the polling coroutine and OnDisable stops it.
 */
namespace Dorreria.Networking
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;

    [RequireComponent(typeof(Text))]
    public class WIFILabel : MonoBehaviour
    {
        Text wifiLabel;

        [SerializeField] private Color onlineColor = Color.white;
        [SerializeField] private Color offlineColor = Color.white;

        [SerializeField] private Image wifiImage;
        [SerializeField] private Sprite onlineIcon;
        [SerializeField] private Sprite offlineIcon;

        /// <summary>
        /// Seconds between polls, limited in the Inspector to 0.01 to 10.
        /// </summary>
        [SerializeField, Range(0.01f, 10f)] private float refreshTime;

        void Awake()
        {
            wifiLabel = GetComponent<Text>();
        }

        private void OnEnable() {
            StartCoroutine(WifiUpdate());
        }

        private void OnDisable() {
            StopAllCoroutines();
        }

        IEnumerator WifiUpdate(){
            while (true)
            {
                var ssid = WIFI_SSID_PluginBridge.GetWIFI_SSID_Name();
                if(!string.IsNullOrEmpty(ssid)){
                    wifiLabel.enabled = true;
                    wifiLabel.text = ssid;
                    wifiLabel.color = onlineColor;
                    if(wifiImage){
                        wifiImage.color = onlineColor;
                        wifiImage.sprite = onlineIcon;
                    }
                    
                }else{
                    // The text is disabled, not cleared, so the last name stays hidden until a new
                    // one is found.
                    wifiLabel.enabled = false;
                    if(wifiImage){
                        wifiImage.color = offlineColor;
                        wifiImage.sprite = offlineIcon;
                    }
                }
                
                yield return new WaitForSeconds(refreshTime);
            }
        }
    }
}
