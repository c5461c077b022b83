/*
 * Builds an exit-confirmation popup asynchronously. Once the view loads, uiComplete puts it on the
 * Top layer, wires the three buttons, and logs and opens the "exit_game" ad. Confirm quits the
 * application; cancel and close restore a time scale of 1 and dispose the popup.
 */
using DW;
using FairyGUI;
using SimpleJSON;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    public class ExitUI:BaseSprite
	{
		public ExitUI()
		{
			createUIAsync("UI_CrazyBus", "ExitUI", new BaseSprite.CallBack(uiComplete), false, true);
		}

        private void uiComplete(object _data)
        {
            LayerManager.getInst().getLayer("Top").AddChild(this.mainView);

            mainView.GetChild("sureBtn").onClick.Add(exitGame);
            mainView.GetChild("cancelBtn").onClick.Add(removeSelf);
            mainView.GetChild("closeBtn").onClick.Add(removeSelf);

            ADManager.Instance.TJCustomEvent("exit_game", "广告-退出游戏");
            ADManager.Instance.OpenAd("exit_game");
            
            
        }

        private void removeSelf()
		{
			// Time is set back to normal speed before the view goes away.
			Time.timeScale = 1;
			this.dispose();
		}

		private void exitGame(EventContext context)
		{
			AndroidManager.ApplicationExit();
		}
	}
}
