/*
 * Switches a RectTransform between its authored scale in portrait and a uniformly enlarged scale
 * in landscape, checking GeneralManager's orientation every frame.
 */
using UnityEngine;

public class BustedScale : MonoBehaviour
{
    public RectTransform myTransform;
    private Vector3 origScale = Vector3.one;
    private Vector3 altScale = Vector3.one;

    public float landscapeScale = 1.778f;

    void Awake()
    {
        origScale = myTransform.localScale;
        // Uses only the x axis, so an authored x of 1 gives 1.778 on every axis in landscape.
        this.altScale = Vector3.one * (origScale.x * this.landscapeScale);
        this.UpdateScale();
    }

    void Update()
    {
        UpdateScale();
    }

    private void UpdateScale()
    {
        if (GeneralManager.Instance == null)
        {
            return;
        }

        if (!GeneralManager.Instance.isPortrait())
        {
            myTransform.localScale = altScale;
        }
        else
        {
            myTransform.localScale = origScale;
        }
    }
}
