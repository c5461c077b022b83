/*
 * Plays a click sound, flips the toggle and passes its new state to the AudioManager.
 */
using UnityEngine.UI;
using UnityEngine;
using Game.CrazyBus.Scripts;

public class ToggleSoundManager : MonoBehaviour
{
     public AudioSource clic;
    public AudioManager audioListener;
    public Toggle toggle;

    public void GamePadMuteUnMuteSound()
    {
        if(clic){
            clic.Play();
        }

        if (audioListener && toggle)
        {
            // Setting isOn also raises the toggle's onValueChanged event before setSound runs.
            if(toggle.isOn)
            {
                toggle.isOn = false;
            }else
            {
                toggle.isOn = true;
            }
            audioListener.setSound(toggle.isOn);
           
        }
    }
}
