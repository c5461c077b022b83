/*
 * Sets up the home screen from saved user data and handles its controls. uiComplete fills the
 * new-skin and name badges, the effects, the name field, the level and exp display and the
 * settings toggles, then wires the handlers. The sound and shake buttons store their state
 * inverted: selected means off, which is saved as 0. Starting a game copies the per1 to per3
 * fields into InitGame, marks isSet so later visits refill those fields, dispatches BeginGame and
 * disposes the view.
 */
using FairyGUI;
using System;
using Game.CrazyBus.Scripts.UI.Popup;
using LitJson;


namespace Game.CrazyBus.Scripts.UI
{
    public class LoginUI : BaseSprite
    {
        /// <summary>
        /// Thresholds indexed directly by the saved level, e.g. level 1 needs 120.
        /// </summary>
        float[] exps = { 50, 120, 500, 1200 };
        public LoginUI()
        {
            createUIAsync("UI_CrazyBus", "LoginUI", uiComplete);
        }
        private void uiComplete(object _data)
        {
            if (UserManager.GetInstance().hasNewSkin())
            {
                mainView.GetChild("red2").visible = true;
            }
            else
            {
                mainView.GetChild("red2").visible = false;
            }

            UnityEngine.GameObject effect = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/kaishiheidi"));
            mainView.GetChild("playBtn").asCom.GetChild("effectBtn").asGraph.SetNativeObject(new GoWrapper(effect));

            UnityEngine.GameObject title = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/Title"));
            // Same screen-area scale as the result effects: 132 on a 1334 x 750 root.
            float scale = 132f * (GRoot.inst.height / 750f * GRoot.inst.width / 1334f);
            title.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
            mainView.GetChild("n47").asCom.GetChild("title").asGraph.SetNativeObject(new GoWrapper(title));


            // The red dot marks a name that was never saved under the "name" key, since an unset
            // key returns the empty default.
            if (UnityEngine.PlayerPrefs.GetString("name", string.Empty) == string.Empty)
            {
                mainView.GetChild("red").visible = true;
            }
            else
            {
                mainView.GetChild("red").visible = false;
            }
            mainView.GetChild("nameTf").text = UserManager.GetInstance().getName();
            // onChanged saves each edit through changeName. Leaving the field calls openAd with
            // "name".
            mainView.GetChild("nameTf").asTextInput.onChanged.Add(changeName);

            mainView.GetChild("nameTf").asTextInput.onFocusOut.Add(openAd);


            mainView.GetChild("setBtn").onClick.Add(showHideSet);
            mainView.GetChild("playBtn").onClick.Add(beginGame);
            // The saved level selects the page of all three level controllers.
            mainView.GetChild("icon").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel();
            mainView.GetChild("icon2").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel();
            mainView.GetChild("title").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel();
            UnityEngine.Debug.Log(UserManager.GetInstance().getLevel());
            // e.g. level 1 with 60 exp shows "60/120" and a bar of 50.
            mainView.GetChild("expTxt").text = UserManager.GetInstance().getExp() + "/" + exps[UserManager.GetInstance().getLevel()];
            mainView.GetChild("expBar").asProgress.value = (UserManager.GetInstance().getExp() / exps[UserManager.GetInstance().getLevel()]) * 100;
            mainView.GetChild("skinUI").onClick.Add(openSkin);

            UnityEngine.GameObject effect1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/UIfangkuai"));
            mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(effect1));


            UnityEngine.GameObject effect2 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/UIfangkuai"));
            // The negative x scale mirrors this second copy, which is then offset and rotated
            // -22.291 degrees around z.
            effect2.transform.localScale = new UnityEngine.Vector3(-115, 115, 1);
            effect2.transform.localPosition = new UnityEngine.Vector3(-1, -141, 0);
            effect2.transform.localEulerAngles = new UnityEngine.Vector3(0, 0, -22.291f);
            mainView.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(effect2));


            // isSound 1 means on and leaves the button unselected. The saved state is also applied
            // to AudioManager here.
            if (UserManager.GetInstance().isSound == 1)
            {
                mainView.GetChild("setView").asCom.GetChild("soundBtn").asButton.selected = false;
                AudioManager.instance.setSound(true);
            }
            else
            {
                mainView.GetChild("setView").asCom.GetChild("soundBtn").asButton.selected = true;
                AudioManager.instance.setSound(false);
            }
            if (UserManager.GetInstance().isShake == 1)
            {
                mainView.GetChild("setView").asCom.GetChild("ShakeBtn").asButton.selected = false;
            }
            else
            {
                mainView.GetChild("setView").asCom.GetChild("ShakeBtn").asButton.selected = true;
            }





            mainView.GetChild("setView").asCom.GetChild("soundBtn").onClick.Add(changeSound);
            mainView.GetChild("setView").asCom.GetChild("ShakeBtn").onClick.Add(changeShake);

            // isSet is set by beginGame, so the per fields show the last values used only after a
            // game has been started.
            if (UserManager.GetInstance().isSet == 1)
            {
                mainView.GetChild("per1").text = InitGame.per1 + "";
                mainView.GetChild("per2").text = InitGame.per2 + "";
                mainView.GetChild("per3").text = InitGame.per3 + "";
            }
        }
        private void openAd(EventContext context)
        {
            ADManager.Instance.OpenAd("name");
        }
        /// <summary>
        /// Clears the new-skin dot and flag before creating SkinUI.
        /// </summary>
        private void openSkin()
        {
            ADManager.Instance.TJCustomEvent("home_skin","主页-皮肤");
            mainView.GetChild("red2").visible = false;
            UserManager.GetInstance().resetNewSkin();
            new SkinUI();
        }
        /// <summary>
        /// Selected turns shake off and saves 0. Unselected turns it on, saves 1 and calls
        /// ShockPhoneTime with 300.
        /// </summary>
        private void changeShake()
        {
            if(mainView.GetChild("setView").asCom.GetChild("ShakeBtn").asButton.selected)
            {
                UnityEngine.Debug.Log("aaaaaaaaaaaaaaaaaaaaaaaaaaa");
                AudioManager.instance.isShake = false;
                UserManager.GetInstance().setShake(0);
            }
            else
            {
                UnityEngine.Debug.Log("bbbbbbbbbbbbbbbbbbbbbbbbbb");
                AudioManager.instance.isShake = true;
                UserManager.GetInstance().setShake(1);
                ADManager.Instance.ShockPhoneTime(300);
            }
        }
        /// <summary>
        /// Same inverted mapping for sound: selected mutes and saves 0.
        /// </summary>
        private void changeSound()
        {
            if (mainView.GetChild("setView").asCom.GetChild("soundBtn").asButton.selected)
            {
                AudioManager.instance.setSound(false);
                UserManager.GetInstance().setSound(0);
            }
            else
            {
                AudioManager.instance.setSound(true);
                UserManager.GetInstance().setSound(1);
            }
        }
        private void beginGame(EventContext context)
        {
            UnityEngine.Debug.Log(mainView.GetChild("per1").text);
            UnityEngine.Debug.Log(mainView.GetChild("per2").text);
            UnityEngine.Debug.Log(mainView.GetChild("per3").text);
            ADManager.Instance.TJCustomEvent("home_start", "主页-开始游戏");
            // Empty fields, and text that is not a whole number, leave the current InitGame values
            // in place.
            int per;
            if (int.TryParse(mainView.GetChild("per1").text, out per))
            {
                InitGame.per1 = per;
            }
            if (int.TryParse(mainView.GetChild("per2").text, out per))
            {
                InitGame.per2 = per;
            }
            if (int.TryParse(mainView.GetChild("per3").text, out per))
            {
                InitGame.per3 = per;
            }
            // isSet = 1 makes the next LoginUI refill the per fields from InitGame.
            UserManager.GetInstance().isSet = 1;
            EventManager.GetInstance.DispatchEvent("BeginGame");
            dispose();
        }
        /// <summary>
        /// Switches the settings panel between pages 0 and 1; any other page goes to 0.
        /// </summary>
        private void showHideSet()
        {
            if (mainView.GetChild("setView").asCom.GetController("c1").selectedIndex == 0)
            {
                mainView.GetChild("setView").asCom.GetController("c1").selectedIndex = 1;
            }
            else
            {
                mainView.GetChild("setView").asCom.GetController("c1").selectedIndex = 0;
            }
        }
        /// <summary>
        /// An empty field is refilled with the default name, and that name is saved, so this
        /// handler never stores an empty name. The red dot is hidden only for typed text.
        /// </summary>
        private void changeName()
        {
            if (mainView.GetChild("nameTf").text != string.Empty)
            {
                mainView.GetChild("red").visible = false;
                UserManager.GetInstance().setName(mainView.GetChild("nameTf").text);
            }
            else
            {
                mainView.GetChild("nameTf").text = "勤劳的司机";
                UserManager.GetInstance().setName(mainView.GetChild("nameTf").text);
            }
        }
    }
}
