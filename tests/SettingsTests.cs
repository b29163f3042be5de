/*
 * Checks that settings buttons set their image alpha from the state they show, and that the title
 * rescales when the screen turns between portrait and landscape. Each test spawns its objects,
 * advances frames and then reads colours or scales.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : SceneTest
{
    /// <summary>
    /// gplay, vfx and sfx choose the setting the button shows; with all three false it acts as the
    /// music button here.
    /// </summary>
    static ButtonAlpha Button(bool gplay, bool vfx, bool sfx)
    {
        return Engine.Spawn<ButtonAlpha>("Button", b =>
        {
            b.gplay = gplay;
            b.vfx = vfx;
            b.sfx = sfx;
            b.myImage = b.gameObject.AddComponent<Image>();
        });
    }

    [Fact]
    public void ButtonsShowTheirSetting()
    {
        GPManager googlePlay = Engine.Spawn<GPManager>("GPManager");
        Engine.Spawn<SoundManager>("SoundManager", s => { s.sfxVolume = 0.5f; s.musicVolume = 0.9f; });
        ButtonAlpha signIn = Button(true, false, false);
        ButtonAlpha video = Button(false, true, false);
        ButtonAlpha effects = Button(false, false, true);
        ButtonAlpha music = Button(false, false, false);

        Engine.Frame(0.1f);
        // With no sign-in and VideoFX unset, the sign-in and video buttons are dimmed to 0.2.
        Assert.Equal(0.2f, signIn.myImage.color.a);
        Assert.Equal(0.2f, video.myImage.color.a);
        // Compared to 5 decimal places because the float alpha is not exactly 0.7.
        Assert.Equal(0.7, effects.myImage.color.a, 5);
        Assert.Equal(1f, music.myImage.color.a);
        Assert.Equal(1f, music.myImage.color.r);

        // Signing in and setting VideoFX to 1 should bring both buttons to full alpha after one
        // frame.
        googlePlay.authenticated = true;
        PlayerPrefs.SetInt("VideoFX", 1);
        Engine.Frame(0.1f);
        Assert.Equal(1f, signIn.myImage.color.a);
        Assert.Equal(1f, video.myImage.color.a);
    }

    [Fact]
    public void TitleScalesUpInLandscape()
    {
        BustedScale title = Engine.Spawn<BustedScale>("Title", t =>
        {
            t.myTransform = t.gameObject.AddComponent<RectTransform>();
            t.myTransform.localScale = Vector3.one * 0.5f;
        });
        Engine.Frame(0.1f);
        // Without a GeneralManager the title keeps its 0.5 scale.
        Assert.Equal(0.5f, title.myTransform.localScale.x);

        StartGeneralManager();
        Screen.SetResolution(1920, 1080, true);
        Engine.Frame(0.1f);
        Engine.Frame(0.1f);
        // 1.778 is about 1920/1080, so in landscape the base scale 0.5 is multiplied by the aspect
        // ratio.
        Assert.Equal(Vector3.one * (0.5f * 1.778f), title.myTransform.localScale);

        Screen.SetResolution(1080, 1920, true);
        Engine.Frame(0.1f);
        Engine.Frame(0.1f);
        // Back in portrait the scale returns to exactly 0.5, so the landscape factor is not
        // compounded.
        Assert.Equal(Vector3.one * 0.5f, title.myTransform.localScale);
    }
}
