using UnityEngine;

/// <summary>
/// Settings menu opened from the hub: music and sound switches, and switching account. The hub
/// closes while it is open and opens again on back.
/// </summary>
public class MenuWnd : Window<MenuWnd>
{
    public UICheckbox checkbox_music;
    public UICheckbox checkbox_sound;

    public void Open()
    {
        checkbox_music.isChecked = SoundManager.Singleton.musicOn;
        checkbox_sound.isChecked = SoundManager.Singleton.sourceOn;
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    /// <summary>
    /// SoundManager keeps each switch in PlayerPrefs, so it holds after a restart.
    /// </summary>
    void OnClickMusic()
    {
        SoundManager.Singleton.musicOn = !SoundManager.Singleton.musicOn;
        checkbox_music.isChecked = SoundManager.Singleton.musicOn;
    }

    void OnClickSound()
    {
        SoundManager.Singleton.sourceOn = !SoundManager.Singleton.sourceOn;
        checkbox_sound.isChecked = SoundManager.Singleton.sourceOn;
    }

    void OnClickSwitchAccount()
    {
        SDKPlugins.SwitchAccount();
    }

    void OnClickBack()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        Window<MainWnd>.instance.Open();
    }
}
