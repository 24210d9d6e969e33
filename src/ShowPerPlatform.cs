using System.Collections.Generic;
using UnityEngine;

public class ShowPerPlatform : MonoBehaviour
{
	public enum Platform
	{
		none,
		iOS,
		Android,
		macOS,
		Windows
	}
	public List<Platform> disableFor;
    void Awake()
    {
		Platform platform = Platform.none;
#if UNITY_IOS
		platform = Platform.iOS;
#endif
#if UNITY_ANDROID
		platform = Platform.Android;
#endif
#if UNITY_STANDALONE_OSX
		platform = Platform.macOS;
#endif
#if UNITY_STANDALONE_WIN
		platform = Platform.Windows;
#endif
		if(disableFor.Contains(platform) && (platform != Platform.none))
		{
			gameObject.SetActive(false);
		}
    }
}
