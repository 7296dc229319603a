/*
 * At Awake, sizes its RectTransform to a fixed width and a base height scaled by
 * CameraParams.ScreenRate, so a rate of 1.2 gives 720 x 864.
 */
using UnityEngine;

public class PanelSizer : MonoBehaviour
{
    [SerializeField]
    private int panelWidthBase = 720;

    [SerializeField]
    private int panelHeightBase = 720;

    void Awake()
    {
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2( panelWidthBase, panelHeightBase * CameraParams.ScreenRate );
    }
}
