/*
 * Each time the page is enabled, moves the title to a fixed local position and adds the page count
 * to the tagged counter's text, if that counter exists.
 */
using UnityEngine;

public class MenuOptionsPage : MonoBehaviour
{
    public GameObject title;
    public MenuButton[] buttons;
    
    void OnEnable()
    {
        title.transform.localPosition = new Vector3(0.4625702f, 3.539944f, -2.0f);
        GameObject optionCounter = GameObject.FindGameObjectWithTag("OptionPageCounter");
        if (optionCounter != null)
        {
            optionCounter.GetComponent<TextMesh>().text += OptionMainMenuCtrl.OPTION_PAGE_COUNT;
        }    
        
    }
    
}
