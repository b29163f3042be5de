/*
 * Fades a settings button's image every frame to show one setting: sign-in status when gplay is
 * set, else the VideoFX preference when vfx is set, else sound or music volume. Bright means on,
 * 0.2 means off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAlpha : MonoBehaviour
{
    public bool sfx;
    public bool vfx;
    public bool gplay;
    public Image myImage;

    private float tmpAlpha;
    private Color myColor = Color.black;

    // Use this for initialization
    void Start()
    {
        myColor = myImage.color;
    }

    // Update is called once per frame
    void Update()
    {
        if (gplay)
        {
            // With no GPManager present, tmpAlpha keeps its previous value, which starts at 0.
            if (GPManager.Instance != null)
            {
                if (GPManager.Instance.IsUserAuthenticated())
                {
                    tmpAlpha = 1f;
                }
                else
                {
                    tmpAlpha = 0.2f;
                }
            }
        }
        else
        {
            if (vfx)
            {
                if (PlayerPrefsX.GetBool("VideoFX") == true)
                {
                    tmpAlpha = 1f;
                }
                else
                {
                    tmpAlpha = 0.2f;
                }
            }
            else
            {
                if (sfx)
                {
                    // Offset by 0.2 so a muted channel stays visible; a returned 0.5 gives 0.7,
                    // and anything that reaches past 1 is clamped below.
                    tmpAlpha = SoundManager.Instance.getSfxVolPercent() + 0.2f;
                }
                else
                {
                    tmpAlpha = SoundManager.Instance.getMusVolPercent() + 0.2f;
                }

                // Catches returns of -0.2 or less, e.g. -0.5 gives -0.3, which fall back to the
                // 0.2 floor.
                if (tmpAlpha <= 0f)
                {
                    tmpAlpha = 0.2f;
                }
                else if (tmpAlpha > 1f)
                {
                    tmpAlpha = 1;
                }
            }
        }

        myColor.a = tmpAlpha;
        myImage.color = myColor;
    }
}
