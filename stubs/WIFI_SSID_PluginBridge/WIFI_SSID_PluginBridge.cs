// Stand-in for the WIFI_SSID_PluginBridge native plugin: with no device to ask, the Wi-Fi network's name is always empty.
public static class WIFI_SSID_PluginBridge
{
    public static string GetWIFI_SSID_Name()
    {
        return "";
    }
}
