/*
 * Polls the screen every CheckDelay seconds and pushes the current layout orientation to a set of
 * FlexGrid objects, then swaps a background texture to match. Resolution and device orientation
 * live in static fields, so every instance reads and writes the same values. Each pass records any
 * resolution change, derives EditOrientation from the aspect ratio and ends with a full
 * UpdateContainersAndBackground call, so the grids are refreshed on every tick whether or not
 * anything changed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Flexgrid
{
    [ExecuteInEditMode]
    public class FlexManager : MonoBehaviour
    {

        /// <summary>
        /// The last screen size seen by the polling loop, shared by all instances.
        /// </summary>
        public static Vector2 resolution;
        public bool DynamicOrientation;
        /// <summary>
        /// With DynamicOrientation on, this changes only to a landscape or portrait value. With it
        /// off, it copies the raw device reading, which can also be a value such as FaceUp.
        /// </summary>
        public static DeviceOrientation orientation;

        public RawImage Background;
        public Texture LandscapeRawTexture;
        public Texture PortraitRawTexture;
        public FlexGrid[] FlexGrids;
        
        [System.Serializable]
        public enum editOrientation
        {
            LandScape,
            Portrait
        }

        /// <summary>
        /// Derived from resolution in the loop: wider than tall gives LandScape, so 1920x1080 gives
        /// LandScape, while a square 1080x1080 gives Portrait because the test is strictly
        /// greater-than.
        /// </summary>
        editOrientation EditOrientation = editOrientation.Portrait;

        public bool dynamicDiscovery = false;

        /// <summary>
        /// 0.05 seconds between checks is about twenty passes per second.
        /// </summary>
        public static float CheckDelay = 0.05f;
        static bool isAlive = true;

        private float ContainerWidth;
        private float ContainerHeight;

        void Start()
        {
            UpdateContainersAndBackground();
        }

        void OnEnable()
        {

            StartCoroutine(CheckForChange());
        }

        IEnumerator CheckForChange()
        {
            // Seeding the baseline here means the first pass only reacts to a change made after
            // the coroutine started.
            resolution = new Vector2(Screen.width, Screen.height);
            orientation = Input.deviceOrientation;
            while (isAlive)
            {

                if (resolution.x != Screen.width || resolution.y != Screen.height)
                {
                    resolution = new Vector2(Screen.width, Screen.height);
                    UpdateContainersAndBackground();
                }

                if (DynamicOrientation)
                {
                    // Unknown, FaceUp and FaceDown match no case, so the previously accepted
                    // orientation is kept.
                    switch (Input.deviceOrientation)
                    {
                        case DeviceOrientation.LandscapeLeft:
                        case DeviceOrientation.LandscapeRight:
                        case DeviceOrientation.Portrait:
                        case DeviceOrientation.PortraitUpsideDown:
                            if (orientation != Input.deviceOrientation)
                            {
                                orientation = Input.deviceOrientation;
                                UpdateContainersAndBackground();
                            }
                            break;
                    }
                }
                else
                {
                    orientation = Input.deviceOrientation;
                }

                switch (EditOrientation)
                {
                    case editOrientation.Portrait:
                    case editOrientation.LandScape:
                        UpdateContainersAndBackground();
                        break;
                }

                if (resolution.x > resolution.y)
                {
                    EditOrientation = editOrientation.LandScape;
                }
                else
                {
                    EditOrientation = editOrientation.Portrait;
                }

                UpdateContainersAndBackground();

                yield return new WaitForSeconds(CheckDelay);
            }
        }


        /// <summary>
        /// Only PortraitRawTexture is null-checked here. Background is checked by the caller before
        /// this runs.
        /// </summary>
        private void setRawTextures()
        {
            if (PortraitRawTexture != null)
            {
                switch (EditOrientation)
                {
                    case editOrientation.LandScape:
                        Background.texture = LandscapeRawTexture;
                        break;
                    case editOrientation.Portrait:
                        Background.texture = PortraitRawTexture;
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing unless Background is set. Otherwise it caches the Background rect size,
        /// copies the manager's orientation state into each grid, calls UpdateWidths on each grid,
        /// and then picks the background texture.
        /// </summary>
        public void UpdateContainersAndBackground()
        {
            if(dynamicDiscovery)
            {
                // With discovery on, this scene-wide search repeats on every polling pass, because
                // each pass calls this method.
                FlexGrids = GameObject.FindObjectsOfType<FlexGrid>();
            }

            if (Background != null)
            {
                ContainerWidth = Background.GetComponent<RectTransform>().rect.width;
                ContainerHeight = Background.GetComponent<RectTransform>().rect.height;

                foreach (FlexGrid fci in FlexGrids)
                {
                    switch (EditOrientation)
                    {

                        case editOrientation.LandScape:
                            fci.EditOrientation = FlexGrid.editOrientation.LandScape;
                            break;
                        case editOrientation.Portrait:
                            fci.EditOrientation = FlexGrid.editOrientation.Portrait;
                            break;
                    }
                    
                    fci.orientation = orientation;
                   fci.UpdateWidths();
                }
                setRawTextures();
            }
        }



    }
}
