/*
 * Drives one option row in a menu. Start loads the row's index into optionDesc's values from the
 * current save. OnInputLeft and OnInputRight step that index with wrap-around and start the
 * UpdateValue coroutine, which writes the index back to the save and then applies the effect
 * chosen by special. For the PC cases, Start replaces the saved index with the live screen or
 * quality state, and for resolution it builds the value list from the display's near-16:9 modes.
 * The label is blanked for 0.1 seconds before showing the new value.
 */
using Rewired;
using System;
using System.Collections;
using UnityEngine;

public class MenuButtonOptions : MenuButton
{
    public enum Special
    {
        NoOp,
        UpdateVolume,
        UpdateVoiceVolume,
        UpdateVoicePack,
        Rumble,
        LanguageSwitch,
        PC_Resolution,
        PC_VSync,
        PC_FullScreen
    }

    public TextMesh valueLabel;
    public Special special;
    [HideInInspector]
    public MenuDetailDesc optionDesc;
    /// <summary>
    /// Index into optionDesc's values; the input methods keep it in 0..NumValues-1.
    /// </summary>
    int selectedValue = 0;

    /// <summary>
    /// Size and mode last requested by the fullscreen case, kept in fields so PostUpdateResolution
    /// can apply the same values 0.05 seconds later.
    /// </summary>
    int currentWidht;
    int currentHeight;
    bool currentFullscreen;
	
	void Start ()
    {
        base.Start();
        selectedValue = optionDesc.LoadValue(SaveDataManager.Instance.CurrentSave);
        switch(special)
        {
            case Special.PC_Resolution:
                int valueSelected = 0;
                foreach (Resolution res in Screen.resolutions)
                {
                    float ratio = ((float)res.width/ (float)res.height);
                    // Keeps only modes within 0.1 of 16:9; for example 1920x1080 (1.778) is added
                    // and 1280x1024 (1.25) is skipped.
                    if(Math.Abs(ratio - 1.7777f) < 0.1f)
                    {
                        optionDesc.values.Add(String.Format("{0}x{1}", res.width, res.height));
                        if(Screen.width == res.width && Screen.height == res.height)
                        {
                            // Count - 2 is the index this entry will have once RemoveAt(0) below
                            // drops the first list entry; for example, an entry appended at index
                            // 2 ends up at 1.
                            valueSelected = optionDesc.values.Count - 2;
                        }
                    }
                }

                if(optionDesc.values.Count > 1)
                {
                    optionDesc.values.RemoveAt(0);
                    // On a match the index is replaced and UpdateValue is started, which also
                    // saves it and calls Screen.SetResolution; otherwise the saved index stays.
                    if(valueSelected > 0)
                    {
                        selectedValue = valueSelected;
                        StartCoroutine(UpdateValue(ISWBPlayer.P01));
                    }
                }
                break;
            case Special.PC_VSync:                
                // VSync and fullscreen show the engine's actual state rather than the saved index.
                selectedValue = QualitySettings.vSyncCount > 0 ? 1 : 0;
                break;
            case Special.PC_FullScreen:
                selectedValue = Screen.fullScreen ? 1 : 0;
                break;
        }
        
        if (valueLabel != null)
        {
            valueLabel.text = optionDesc.Value(selectedValue);
            if (valueLabel.GetComponent<LanguageSwitch>() != null)
            {
                valueLabel.GetComponent<LanguageSwitch>().localizationID = optionDesc.GetLocKey(selectedValue);
            }
        }
	}
    
    public void OnInputLeft(ISWBPlayer player)
    {
        // Adding NumValues before the modulo keeps the operand non-negative, so with 3 values
        // index 0 becomes (0+3-1)%3 = 2; NumValues must be above zero.
        selectedValue = (selectedValue + optionDesc.NumValues - 1) % optionDesc.NumValues;
        StartCoroutine(UpdateValue(player));
    }

    public void OnInputRight(ISWBPlayer player)
    {
        selectedValue = (selectedValue + 1) % optionDesc.NumValues;
        StartCoroutine(UpdateValue(player));
    }

    public IEnumerator UpdateValue(ISWBPlayer player)
    {
        SaveData sd = SaveDataManager.Instance.CurrentSave;
        // Saving first matters, because the language, VSync and fullscreen cases read their
        // setting back from the save rather than from selectedValue.
        optionDesc.SaveValue(sd, selectedValue);
        switch (special)
        {
			case Special.UpdateVolume:
				SoundUtils.LoadVolumes (sd);
				break;
			case Special.UpdateVoiceVolume:
				SoundUtils.LoadVolumes (sd);
				SoundUtils.PlayVoice ("Go_2");
				break;
            case Special.UpdateVoicePack:
                Registry.InitVoicePack();
                SoundUtils.PlayVoice ("Go_2");
                break;
            case Special.Rumble:
                if(selectedValue > 0)
                {
                    // Only when the option moves to a non-zero index does it pulse Rewired players
                    // 0 to 3, and only those with at least one joystick.
                    for(int playerIndex = 0; playerIndex < 4; ++playerIndex)
                    {
                        Player rePlayer = ReInput.players.GetPlayer(playerIndex);
                        if(rePlayer.controllers.joystickCount > 0)
                        {
                            Registry.controllerCtrl.RumbleController(playerIndex, ControllerCtrl.RumbleIntensity.Low, 
                                0.2f, false);
                        }
                    }
                }
                break;
            case Special.LanguageSwitch:
                int value = sd.GetInt("Options.Language", 0 );
                Registry.language = (SupportedLanguage)value;
                GetComponentInParent<MenuDirector>().UpdateLanguage();
                break;
            case Special.PC_Resolution:
                string current = optionDesc.values[selectedValue];
                string[] splitRes = current.Split(new char[] {'x'} );
                // Applies only a "WxH" entry that splits into exactly two parts, keeping the
                // current fullscreen flag.
                if(splitRes.Length == 2)
                {
                    Screen.SetResolution(int.Parse(splitRes[0]), int.Parse(splitRes[1]), Screen.fullScreen);
                }
                break;
            case Special.PC_VSync:
                QualitySettings.vSyncCount = sd.GetBool("Options.PC_VSync", false) ? 1 : 0;
                break;
            case Special.PC_FullScreen:
                currentWidht = Screen.width;
                currentHeight = Screen.height;
                currentFullscreen = sd.GetBool("Options.PC_Fullscreen", false);
                float ratio = ((float) currentWidht / (float)currentHeight);
                // Snaps the current size to 16:9 when it is off by more than 0.1. A 1280x1024
                // screen (1.25) keeps its width and gets height RoundToInt(1280/1.7777) = 720. A
                // 2560x1080 screen keeps its height and gets width RoundToInt(1080*1.7777) = 1920.
                if(Mathf.Abs(ratio - 1.7777f) > 0.1f)
                {
                    if(ratio < 1.7777f)
                    {
                        currentHeight = Mathf.RoundToInt(currentWidht / 1.7777f);
                    }
                    else
                    {
                        currentWidht = Mathf.RoundToInt(currentHeight * 1.7777f);
                    }
                }
                Screen.SetResolution(currentWidht, currentHeight, currentFullscreen);
                // PostUpdateResolution applies the same size and mode again after 0.05 seconds,
                // reading the fields set above.
                Invoke("PostUpdateResolution", 0.05f);
                break;
        }

        // Without a label the coroutine ends here, after the setting has already been applied.
        if (valueLabel == null)
            yield break;
        valueLabel.text = String.Empty;
        yield return new WaitForSeconds(0.1f);
        valueLabel.text = optionDesc.Value(selectedValue);
        if (valueLabel.GetComponent<LanguageSwitch>() != null)
            valueLabel.GetComponent<LanguageSwitch>().localizationID = optionDesc.GetLocKey(selectedValue);
    }
    
    void PostUpdateResolution()
    {
        Screen.SetResolution(currentWidht, currentHeight, currentFullscreen);
    }

    public string Tips
    {
        get
        {
            // The tip key depends on the selected index, so the tip changes as the value is
            // cycled.
            return LocalizationDataLoader.GetLocalizatedKey(optionDesc.Tips(selectedValue));
        }
    }
}
