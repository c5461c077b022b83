/*
 * Runs the pre-match gift panel, which hands the player a random buff from 1 to 5. New players
 * (fewer than 2 games) get it for free; everyone else gets it through a rewarded video, whose
 * success arrives as the "dj_mfzs_video_success" event. getGift draws the buff, and then a chain
 * of doOnce callbacks moves a highlight round five icons. The highlight speeds up, runs at a fixed
 * rate, slows down, and finally flips the chosen card with a tween. The fields buffIndex,
 * isPlayCount, delay and iconCount are shared across that chain. beginGame passes the buff to
 * InitGame.fightBuff, dispatches "PropBegin", removes the event listener and disposes the panel.
 */
using DW;
using FairyGUI;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
	public class FightGift : BaseSprite
	{
		/// <summary>
		/// Stays 0 until getGift draws a value from 1 to 5; beginGame treats 0 as a skip.
		/// </summary>
		private int buffIndex = 0;

		/// <summary>
		/// Step counter reused by both phases: fixed-rate steps in cardShow, then slowdown steps in
		/// cardShow2.
		/// </summary>
		private int isPlayCount = 0;

		private GObject _front;

		private GObject _back;

		/// <summary>
		/// Seconds between highlight steps; cardShow lowers it by 0.05 each step and cardShow2
		/// raises it again.
		/// </summary>
		private float delay = 0.3f;

        /// <summary>
        /// Number of the icon to highlight next, cycling 1 to 5 and carried over between steps.
        /// </summary>
        private int iconCount = 1;

        public FightGift()
		{
			createUIAsync("UI_CrazyBus", "FightGiftUI", new BaseSprite.CallBack(uiComplete), false, true);
		}

        private void uiComplete(object _data)
        {
            // beginGame removes this listener again before disposing.
            EventManager.GetInstance.AddEventListener("dj_mfzs_video_success", new Event_CallBack(djUseSuccess));

            //特效
            GameObject freeEffect = ResLoadManager.getRes("Prefab/mianfei");
            freeEffect.transform.localScale = new Vector3(100, 100, 100);
            mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(freeEffect));

            GameObject titleEffect = ResLoadManager.getRes("Prefab/languang");
            titleEffect.transform.localScale = new Vector3(140, 140, 140);
            mainView.GetChild("title").asCom.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(titleEffect));
            
            GameObject bonus10Effect = ResLoadManager.getRes("Prefab/10bei");
            mainView.GetChild("icon").asCom.GetChild("effect1").asGraph.SetNativeObject(new GoWrapper(bonus10Effect));

            GameObject bonus15Effect = ResLoadManager.getRes("Prefab/15bei");
            mainView.GetChild("icon").asCom.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(bonus15Effect));

            GameObject bonus20Effect = ResLoadManager.getRes("Prefab/20bei");
            mainView.GetChild("icon").asCom.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(bonus20Effect));
            

            GameObject giftBox = ResLoadManager.getRes("Prefab/lihe");
            giftBox.transform.localScale = new Vector3(250, 250, 250);
            giftBox.transform.localPosition = new Vector3(0, 0, 1000);
            giftBox.transform.localEulerAngles = new Vector3(18.14f, -145.95f, 11.8f);
            
            mainView.GetChild("btn").asGraph.SetNativeObject(new GoWrapper(giftBox));

            // Handlers are removed before they are added, so neither button ends up with both
            // getGift and openAd or with a duplicate.
            mainView.GetChild("btn2").onClick.Remove(getGift);
            mainView.GetChild("btn2").onClick.Remove(openAd);

            mainView.GetChild("btn3").onClick.Remove(getGift);
            mainView.GetChild("btn3").onClick.Remove(openAd);
            //新用户第一次免费
            if(UserManager.GetInstance().totalGame < 2)
            {
                mainView.GetChild("btn2").onClick.Add(getGift);
                mainView.GetChild("btn3").onClick.Add(getGift);
                mainView.GetChild("btn3").visible = false;
            }
            else
            {
                mainView.GetChild("btn2").onClick.Add(openAd);
                mainView.GetChild("btn3").onClick.Add(openAd);
                mainView.GetChild("btn3").visible = true;
            }
            mainView.GetChild("jumpBtn").onClick.Add(beginGame);
		}

        void openAd(EventContext context)
        {
            // In the Windows editor the ad is skipped and the gift granted at once.
            if (Application.platform == RuntimePlatform.WindowsEditor) // test
            {
                getGift();
            }
            else
            {
                ADManager.Instance.TJCustomEvent("gift-video", "赛前道具-视频获取");
                ADManager.Instance.OpenAd("dj_mfzs");
            }
        }

        void djUseSuccess(object _data)
        {
            getGift();
        }

        void getGift()
        {
            var inList = new List<int> { 1, 2, 3, 4, 5 };
            // Weights line up with inList by position (buff 1 weight 25, buff 3 weight 5) and sum
            // to 100.
            var weight = new List<int> { 25, 10, 5, 30, 30 };
            buffIndex = MathUtil.randomArrayByValue(inList, weight);
            Debug.Log(buffIndex);

            mainView.GetController("c1").selectedIndex = 1;

            playCardAni();
        }

		private void playCardAni()
        {
            // Both phases count from zero again, and the first highlight step runs immediately.
            isPlayCount = 0;

            cardShow(null);
            doOnce(delay, cardShow);
		}

        /// <summary>
        /// Speed-up phase: from 0.3, delay falls 0.25, 0.2, 0.15, 0.1 and then reaches about 0.05.
        /// From then on, steps run every 0.05 s while isPlayCount counts them. When it equals 15 +
        /// buffIndex (18 for buff 3), control hands over to cardShow2.
        /// </summary>
        private void cardShow(object param)
        {
            for (int i = 1; i < 6; i++)
            {
                mainView.GetChild("icon" + i).asCom.GetController("c1").selectedIndex = 0;
            }
            mainView.GetChild("icon" + iconCount).asCom.GetController("c1").selectedIndex = 1;
            iconCount++;
            if(iconCount>5)
            {
                iconCount = 1;
            }

            delay -= 0.05f;

            if (delay > 0.05f)
            {
                doOnce(delay, cardShow);
            }
            else
            {
                if (isPlayCount == 15 + buffIndex)
                {
                    isPlayCount = 0;
                    delay = 0.05f;
                    doOnce(delay, cardShow2);
                }
                else
                {
                    doOnce(0.05f, cardShow);
                }
                // On the handover step this makes isPlayCount 1, which is the value cardShow2
                // starts from.
                isPlayCount++;
            }
        }

        /// <summary>
        /// Slowdown phase: starting at count 1 with delay 0.05, the steps come after 0.1, 0.15 and
        /// 0.2 s. The fourth call, at count 4, schedules turnCard 0.1 s later.
        /// </summary>
        private void cardShow2(object data)
        {
            for (int i = 1; i < 6; i++)
            {
                mainView.GetChild("icon" + i).asCom.GetController("c1").selectedIndex = 0;
            }
            mainView.GetChild("icon" + iconCount).asCom.GetController("c1").selectedIndex = 1;
            iconCount++;
            if (iconCount > 5)
            {
                iconCount = 1;
            }

            if (isPlayCount == 4)
            {
                //更新获取到的卡
                doOnce(0.1f, turnCard);
                return;
            }
            else
            {
                isPlayCount++;
            }

            delay += 0.05f;
            doOnce(delay, cardShow2);
        }

        private void turnCard(object param)
        {
            // n8 and n10 are the two faces of the drawn icon, and Turn rotates them.
            _front = mainView.GetChild("icon" + buffIndex).asCom.GetChild("n8");
            _back = mainView.GetChild("icon" + buffIndex).asCom.GetChild("n10");

            // Controller pages are zero-based, so buff 1 shows page 0.
            _back.asCom.GetController("c1").selectedIndex = buffIndex - 1;

            SetPerspective();

            // The highlight on the drawn icon is cleared before the flip.
            mainView.GetChild("icon" + buffIndex).asCom.GetController("c1").selectedIndex = 0;

            Turn();
        }

        public void SetPerspective()
        {
            _front.displayObject.perspective = true;
            _back.displayObject.perspective = true;
        }

        public void Turn()
        {
            // isFront is true when the front face is hidden, meaning the flip should reveal it.
            bool isFront = !_front.visible;
            GTween.To(0, 180, 0.8f).SetTarget(this)
                .SetEase(EaseType.QuadOut)
                .OnUpdate(TurnInTween)
                .SetUserData(isFront)
                .OnComplete(useBuff);
        }

        private void useBuff()
        {
            // Page 2 shows the result, and the icon and title controllers use the same zero-based
            // buff page.
            mainView.GetController("c1").selectedIndex = 2;

            mainView.GetChild("icon").asCom.GetController("c1").selectedIndex = buffIndex - 1;
            mainView.GetChild("title").asCom.GetController("c1").selectedIndex = buffIndex - 1;

            mainView.GetChild("useBtn").onClick.Add(beginGame);
        }

        private void beginGame()
        {
            // Still 0 when jumpBtn is pressed before any draw.
            InitGame.fightBuff = buffIndex;
            //玩家跳过
            if(buffIndex == 0)
            {
                ADManager.Instance.TJCustomEvent("gift-skip", "赛前道具-跳过");
            }
            EventManager.GetInstance.DispatchEvent("PropBegin", null);
            EventManager.GetInstance.RemoveEventListener("dj_mfzs_video_success", new Event_CallBack(djUseSuccess));
            dispose();
        }

        /// <summary>
        /// rot runs from 0 to 180. The face that starts hidden begins at -180 and ends at 0. Past
        /// 90°, where both faces are edge-on, their visibility swaps so the face turned toward the
        /// viewer is the one drawn.
        /// </summary>
        private void TurnInTween(GTweener tweener)
        {
            bool isFront = (bool)tweener.userData;
            float rot = tweener.value.x;
            if (isFront)
            {
                _back.rotationY = rot;
                _front.rotationY = -180 + rot;

                if (rot > 90)
                {
                    _front.visible = true;
                    _back.visible = false;
                    
                }
            }
            else
            {
                _back.rotationY = -180 + rot;
                _front.rotationY = rot;

                if (rot > 90)
                {
                    _front.visible = false;
                    _back.visible = true;
                    
                }
            }
        }
    }
}
