/*
 * The root title menu. Each button maps to a submenu or a scene, and back opens the quit window.
 * On each activation the title voice line plays, but only the first time or after the voice pack
 * has changed.
 */
using UnityEngine;
using System.Collections;

public class NewMainMenuCtrl : MenuBase
{
    Structures.VoicePack? lastVoice;

    void Awake()
    {
        // The base setup runs before the voice pack is initialised.
        base.Awake();
        Registry.InitVoicePack();
        lastVoice = null;
    }

    public override IEnumerator DidActivate()
    {
        // A null value marks the first activation, so the voice always plays then.
        if (lastVoice == null || lastVoice.Value != Registry.voicePack)
        {
            lastVoice = Registry.voicePack;
            SoundUtils.PlayVoice("InSpaceWeBrawl");
        }
        yield return null;
    }

    public override void OnButtonActivated(int button)
    {
        switch (button)
        {
            case 0:
                director.ActivateMenu(1);
                break;
            case 1:
                director.LoadScene("SelectChallenge");
                break;
            case 2:
                director.ActivateMenu(2);
                break;
            case 3:
                director.LoadScene("Credits");
                break;
            case 4:
                // The last button reuses the back path, acting as player one.
                OnInputBack(ISWBPlayer.P01);
                break;
        }
    }

    public override object OnInputBack(ISWBPlayer player)
    {
        // Input is turned off before the quit window takes over.
        director.DisableInput();
        GameObject.Find("QuitWin_PC").GetComponent<QuitWinCtrl>().OnInputStart(player);
        return MenuInput.Sound.Click;
    }
}
