/*
 * Keeps a placement marker for the avatar and moves the avatar into and out of AR. Each frame the
 * pose is refreshed first, and then the indicator is either shown at that pose or hidden while the
 * pose is invalid. PlaceAvatar moves the avatar onto the indicator and puts it on the AR layer,
 * and destroying the component reparents it under the renderer on the 3D UI layer.
 */
using Framework.Utils;
using UnityEngine;



public class AvatarARPlacement : MonoBehaviour
{
    [SerializeField, Header("Main Components")]
    Camera arCamera;

    public GameObject placementIndicator;

    #region Variables
    Pose placementPose;
    bool placementPosIsValid = false;
    #endregion


    private void Update()
    {
        UpdatePlacementPose();
        UpdatePlacementIndicator();
    }

    private void OnDestroy()
    {
        AvatarRenderer.Instance.Avatar.CachedTransform.SetParent(AvatarRenderer.Instance.transform, false);
        AvatarRenderer.Instance.Avatar.CachedTransform.ResetTransformation();
        AvatarRenderer.Instance.Avatar.gameObject.SetRootLayer(LayerMask.NameToLayer("3D UI"));
        Debug.Log("Destroying AR and restoring avatar's rendering layers.");
    }

    public void PlaceAvatar()
    {
        DorreriaAvatar avatar = AvatarRenderer.Instance.Avatar;
        if (avatar)
        {
            avatar.CachedTransform.SetParent(null);
            avatar.CachedTransform.position = placementIndicator.transform.position;
            // The indicator faces along the camera bearing, so turning 180 degrees about Y makes
            // the avatar face back toward the viewer.
            avatar.CachedTransform.rotation = placementIndicator.transform.rotation * Quaternion.Euler(0, 180, 0);
            avatar.gameObject.SetRootLayer(LayerMask.NameToLayer("AR"));
        }
    }

    void UpdatePlacementIndicator()
    {
        if (placementPosIsValid)
        {
            placementIndicator.SetActive(true);
            placementIndicator.transform.SetPositionAndRotation(placementPose.position, placementPose.rotation);
        } else
        {
            placementIndicator.SetActive(false);
        }
    }

    void UpdatePlacementPose()
    {
        Vector3 screenCenter = arCamera.ViewportToScreenPoint(new Vector3(0.5f, 0.5f));

        if (placementPosIsValid)
        {
            Vector3 cameraForward = Camera.current.transform.forward;
            // Dropping the Y component keeps only yaw, so a forward of (0.6, -0.8, 0) becomes the
            // bearing (1, 0, 0) and the marker stays upright however the camera tilts.
            Vector3 cameraBearing = new Vector3(cameraForward.x, 0, cameraForward.z).normalized;
            placementPose.rotation = Quaternion.LookRotation(cameraBearing);
        }
    }

}
