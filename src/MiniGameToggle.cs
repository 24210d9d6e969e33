/*
 * Collapses or expands a UI group. ToggleGroup sets the colour, the icon's rotation and a target
 * height, and Update then animates the group's height toward that target over half a second.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGameToggle : MonoBehaviour
{

    public Toggle toggle;

    public RectTransform batchGroup;

    public RectTransform icon;

    private float lerpTime = 0.5f;

    public Color activeColor, inactiveColor;

    public Image backgroundImage;

    private float originalYSize, finalYSize;

    private float currentLerpTime;

    void Awake() {

        // Read before ToggleGroup, which may set the target to zero, so expanding always returns
        // to this height.
        originalYSize = batchGroup.sizeDelta.y;
        ToggleGroup(toggle.isOn);

    }

    void Update() {

        if (batchGroup.sizeDelta.y != finalYSize) {

            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerpTime) {
                currentLerpTime = lerpTime;
            }

            float t = currentLerpTime / lerpTime;
            // Lerps from the current height, so the motion eases out; once t reaches 1 the height
            // equals the target exactly and Update stops changing it.
            batchGroup.sizeDelta = new Vector2(batchGroup.sizeDelta.x, Mathf.Lerp(batchGroup.sizeDelta.y, finalYSize, t));

        }

    }

    public void ToggleGroup(bool activate) {

        if (activate) {
            backgroundImage.color = activeColor;
            finalYSize = originalYSize;
            icon.rotation = Quaternion.Euler(0, 0, 0);
        } else {
            backgroundImage.color = inactiveColor;
            finalYSize = 0;
            icon.rotation = Quaternion.Euler(0, 0, 180);
        }

        currentLerpTime = 0;

    }

}
