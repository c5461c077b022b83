// Stand-in for the game's ADManager, its bridge to ads, analytics and vibration on the phone
// (none here): no ad is ever ready or shown, so no rewarded ad is granted; analytics events and
// vibrations are written to the log.
using Game.CrazyBus.Scripts;
using UnityEngine;

public class ADManager
{
    private static ADManager _instance;

    public static ADManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ADManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Answers through EventManager, as the phone does: here always place + "_ready_fail".
    /// </summary>
    public void IsAdReady(string place)
    {
        EventManager.GetInstance.DispatchEvent(place + "_ready_fail");
    }

    /// <summary>
    /// Shows nothing and grants nothing: no place + "_video_success" follows.
    /// </summary>
    public void OpenAd(string place)
    {
    }

    public void TJCustomEvent(string id, string label)
    {
        Debug.Log("TJCustomEvent " + id + " " + label);
    }

    public void ShockPhoneTime(int milliseconds)
    {
        Debug.Log("ShockPhoneTime " + milliseconds);
    }
}
