using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Avatar
{
    /// <summary>
    /// An avatar's features. Serialized, each feature is four bytes (red, green, blue, variation), the
    /// whole in base64.
    /// </summary>
    [Serializable]
    public class AvatarSkin
    {
        public List<AvatarSkinFeature> features = new List<AvatarSkinFeature>();

        /// <summary>
        /// Sets the features from a serialized skin; text that is not a skin leaves them as they are.
        /// </summary>
        public void SetSerializedFeatures(string serialized)
        {
            byte[] bytes;
            try
            {
                bytes = Convert.FromBase64String(serialized ?? "");
            }
            catch (FormatException)
            {
                return;
            }
            for (int i = 0; i + 3 < bytes.Length; i += 4)
            {
                if (features.Count <= i / 4)
                    features.Add(new AvatarSkinFeature());
                AvatarSkinFeature feature = features[i / 4];
                feature.Color = new Color(bytes[i] / 255f, bytes[i + 1] / 255f, bytes[i + 2] / 255f);
                feature.variation = bytes[i + 3];
            }
        }

        public string GetSerializedFeatures()
        {
            byte[] bytes = new byte[features.Count * 4];
            for (int i = 0; i < features.Count; i++)
            {
                Color c = features[i].Color;
                bytes[i * 4] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255);
                bytes[i * 4 + 1] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255);
                bytes[i * 4 + 2] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255);
                bytes[i * 4 + 3] = (byte)features[i].variation;
            }
            return Convert.ToBase64String(bytes);
        }
    }
}
