/*
 * On Escape, which Unity also reports for the Android back key, freezes game time and opens either
 * the platform's exit dialog or an ExitUI.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    
    }
    
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))    //判断用户是否点击了"Back键返回"，默认相应ECS键   
        {
            // A zero time scale means the game is already paused, so repeat presses do nothing.
            if (Time.timeScale == 0) {
                return;   
            }
            Time.timeScale = 0;
            if (AndroidManager.IsSupportExit())
            {
                AndroidManager.OpenExitGame();
            }
            else
            {
                new Game.CrazyBus.Scripts.UI.ExitUI();
            }
        }  
    }
}
