/*
 * Shows the end-of-race result screen: it records the player's rank, adjusts the difficulty
 * counters in UserManager, fills a ranking list from each car's PeopleNum component and then
 * animates the player's score and experience. The constructor finds the player's rank and starts
 * loading the view. uiComplete fills the list, snapshots the experience and then awards myScore/10
 * points. Row transitions scheduled by RenderListItem reach showNum on the player's row, which
 * counts the score up and launches one flying effect per experience point. Each landing, in
 * hideEffect or hideEffect2, adds one point to the bar and levels up through tweenValue2, and the
 * last landing shows the record panel and then the home button.
 */
using UnityEngine;
using cn.sharesdk.unity3d;
using System.Collections.Generic;
using FairyGUI;
using DG.Tweening;

namespace Game.CrazyBus.Scripts.UI
{
    public class ResultUI : BaseSprite
    {
        /// <summary>
        /// Cars in finishing order; a car's index is its rank minus one, and the same index drives
        /// the list rows.
        /// </summary>
        private List<GameObject> rankList;
        private GameObject mycar;
        private int count;//自己的名次
		/// <summary>
		/// Level names, indexed by a level from 0 to 4 and shown after "Lv.".
		/// </summary>
		private string[] title= {"新手上路","操作娴熟","技术精湛","老司机","究极路霸"};

		/// <summary>
		/// Experience needed to leave levels 0 to 3, and 9999 for level 4, which the result's own
		/// level-ups can reach.
		/// </summary>
		private float[] exps= { 50,120,500,1200,9999 };

		/// <summary>
		/// currentExp and currentLevel are animated copies of experience and level. They are taken
		/// before the award in uiComplete and advanced one point per landed effect, so the screen
		/// replays the gain while UserManager already holds the final values.
		/// </summary>
		private float currentExp;
		private int currentLevel=1;
		private int playNum;
		/// <summary>
		/// Counts landed experience effects; reaching myScore/10 marks the last one.
		/// </summary>
		private int playNum2;
        public ResultUI(List<GameObject> rankList, GameObject mycar)
        {
			UserManager.GetInstance ().gameCount++;
            this.rankList = rankList;
            this.mycar = mycar;
            // Keeps the last matching index; if mycar is not in the list, count stays 0 and the
            // player is treated as first.
            for (int i = 0; i < rankList.Count; i++)
            {
                if (rankList[i] == mycar)
                {
                    count = i;
                }
            }

            // Rank index 2 or worse (third place and below) counts as a loss. The first loss only
            // sets isLost, and each further loss in a row lowers isHard, never below 0. First or
            // second place clears isLost and raises isHard, never above 2.
            if (count > 1)
            {
				if (!UserManager.GetInstance().isLost)
                {
					UserManager.GetInstance().isLost = true;
                }
                else
                {
					if (UserManager.GetInstance().isHard > 0)
					{
						UserManager.GetInstance().isHard--;
                    }
                }
            }
            else
            {
				UserManager.GetInstance().isLost = false;
				if (UserManager.GetInstance().isHard < 2)
				{
					UserManager.GetInstance().isHard++;
                }
            }

            // The rest of the setup waits for uiComplete, which is passed as the callback for
            // loading the ResultUI component.
            createUIAsync("UI_CrazyBus", "ResultUI", uiComplete, false, true);
        }
		/// <summary>
		/// Alternates the background page of rows other than the player's; because it starts false,
		/// the first such row gets page 2 and the next gets page 1.
		/// </summary>
		private bool flag;
        private void uiComplete(object _data)
        {
			UserManager.GetInstance().setTotalGame();
			UserManager.GetInstance().setMaxPeople((int)mycar.GetComponent<PeopleNum>().num);
            // Setting numItems renders the rows through RenderListItem, which also sets myItem and
            // myScore; the addExp call at the end of this method reads myScore.
            mainView.GetChild("rankList").asList.itemRenderer = RenderListItem;
            mainView.GetChild("rankList").asList.numItems = rankList.Count;
            if (count == 0)
            {
                UserManager.GetInstance().setTotalFirst();
            }

            // Ranks 1 to 3 each have their own page of the count badge; every lower rank shares
            // page 3.
            if (count < 3)
            {
                mainView.GetChild("count").asCom.GetController("c1").selectedIndex = count;
            }
            else
            {
                mainView.GetChild("count").asCom.GetController("c1").selectedIndex = 3;
            }

			// Analytics are sent for the first five games only, split into first or second place
			// versus any other rank.
			if(UserManager.GetInstance().totalGame<6){
				if(count<2){
					ADManager.Instance.TJCustomEvent("level"+UserManager.GetInstance().totalGame+"_rank1","第"+UserManager.GetInstance().totalGame+"关排名第一、二名");
				}else{
					ADManager.Instance.TJCustomEvent("level"+UserManager.GetInstance().totalGame+"_rank2","第"+UserManager.GetInstance().totalGame+"关排名其他名次");
				}
			}

			// Below level 4 the bar shows exp against that level's threshold, e.g. 30 exp at level
			// 1 gives 30/120*100 = 25. Level 4 and above shows an empty bar and the fixed 0/9999
			// text, and hides the next-level icon and the light.
			if (UserManager.GetInstance ().getLevel () < 4) {
				mainView.GetChild ("bar").asProgress.value = UserManager.GetInstance ().getExp () / exps [UserManager.GetInstance ().getLevel ()] * 100;
				mainView.GetChild ("exp").text=UserManager.GetInstance ().getExp ()+"/"+exps[UserManager.GetInstance().getLevel()];
				mainView.GetChild ("icon1").asCom.GetController ("c1").selectedIndex = UserManager.GetInstance().getLevel();
				if (UserManager.GetInstance ().getLevel () >= 4) {
					mainView.GetChild ("icon2").asCom.visible = false;
				} else {
					mainView.GetChild ("icon2").asCom.GetController ("c1").selectedIndex = UserManager.GetInstance ().getLevel () + 1;
				}
			} else {
				mainView.GetChild ("bar").asProgress.value = 0;
				mainView.GetChild ("exp").text="0/9999";
				mainView.GetChild ("icon1").asCom.GetController ("c1").selectedIndex = UserManager.GetInstance().getLevel();
				if (UserManager.GetInstance ().getLevel () >= 4) {
					mainView.GetChild ("icon2").asCom.visible = false;
					mainView.GetChild ("light").asCom.visible = false;
				} else {
					mainView.GetChild ("icon2").asCom.GetController ("c1").selectedIndex = UserManager.GetInstance ().getLevel () + 1;
				}
			}
			// The record panel and the home button stay hidden until the score animation ends.
			mainView.GetChild("history").visible = false;
            mainView.GetChild("count").asCom.GetChild("n30").text = (count + 1) + "";
			mainView.GetChild("level").text="Lv."+UserManager.GetInstance().getLevel()+title[UserManager.GetInstance().getLevel()];
			mainView.GetChild("backHome").visible = false;
            mainView.GetChild("replayBtn").onClick.Add(onReplay);
            mainView.GetChild("backHome").onClick.Add(onBackHome);
			// The snapshot is taken before addExp so the animation starts from the old values. The
			// award is one point per 10 passengers, rounded down by integer division, e.g. 257
			// passengers give 25.
			currentExp=UserManager.GetInstance().getExp();
			currentLevel=UserManager.GetInstance().getLevel();
			UserManager.GetInstance().addExp(myScore/10);
        }

        /// <summary>
        /// Stops the score count-up sequence if showEffect created one, closes this screen and
        /// dispatches onReplay.
        /// </summary>
        private void onReplay(EventContext context)
        {
            if (mScoreSequence != null)
            {
                mScoreSequence.Kill();
            }
            dispose();
            EventManager.GetInstance.DispatchEvent("onReplay", null);
        }

        /// <summary>
        /// The button is only shown once the animation ends; this sends an analytics event, closes
        /// the screen and dispatches onBackHome.
        /// </summary>
        private void onBackHome(EventContext context)
        {
			ADManager.Instance.TJCustomEvent("end_continue","结算界面-继续");
            dispose();
            EventManager.GetInstance.DispatchEvent("onBackHome", null);
        }


		/// <summary>
		/// Level-up step, scheduled by a landing that filled the bar. It subtracts the threshold,
		/// moves to the next level and refreshes the bar, text and icons, e.g. reaching 50 at level
		/// 0 leaves 0 of 120 at level 1.
		/// </summary>
		private void tweenValue2(object data){
			GameObject effect3 = GameObject.Instantiate(Resources.Load ("Prefab/guangtiao")) as GameObject;
			mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect3));
			currentExp-=exps[currentLevel];
			Debug.Log ("*****************************");
			currentLevel++;
			mainView.GetChild ("bar").asProgress.value = 0;
			mainView.GetChild ("bar").asProgress.TweenValue (currentExp / exps [currentLevel] * 100, 0.15f);
			mainView.GetChild("level").text="Lv."+currentLevel+title[currentLevel];
			mainView.GetChild ("exp").text=currentExp+"/"+exps[currentLevel];
			mainView.GetChild ("icon1").asCom.GetController ("c1").selectedIndex = currentLevel;
			if (currentLevel >= 4) {
				mainView.GetChild ("icon2").asCom.visible = false;
			}else {
				mainView.GetChild("icon2").asCom.GetController ("c1").selectedIndex = currentLevel + 1;
			}
		}


		/// <summary>
		/// Flies one experience point from the player's row to the level icon; it is fired by the
		/// repeating timer set in showEffect and returns if the screen has been disposed.
		/// </summary>
		private void playExpEffect(object data){
			if (hasDispose) {
				return;
			}
			playNum++;
			GameObject obj = ResLoadManager.getRes ("Prefab/tuowei");
			// Effect scale follows screen area relative to a 1334 by 750 layout, e.g. exactly 132
			// at that size and 528 when both sides double.
			float scale = 132 * (GRoot.inst.height / 750f * GRoot.inst.width / 1334);
			obj.transform.localScale = new Vector3 (scale,scale,scale);
			GComponent expItem = UIPackage.CreateObject("UI_CrazyBus","ExpEffect") as GComponent;
			mainView.AddChild(expItem);
            // Start and end points are converted to GRoot coordinates and shifted by (-10, -20).
            Vector2 point = myItem.GetChild("n10").LocalToGlobal(Vector2.zero);
			Vector2 point2 = GRoot.inst.GlobalToLocal(point);
			expItem.x = point2.x-10;
			expItem.y = point2.y-20;
			expItem.GetChild("effect").asGraph.SetNativeObject(new GoWrapper (obj));



			point= mainView.GetChild ("icon1").LocalToGlobal (Vector2.zero);
			point2 = GRoot.inst.GlobalToLocal (point);
			point2.x -= 10;
			point2.y -= 20;
			expItem.TweenMove (point2, 0.5f).OnComplete (hideEffect);

			AudioManager.instance.playCarry ();
		}
		/// <summary>
		/// Same flight as playExpEffect, but slower (0.75 s) and fired once, last. With 25 points
		/// the last playExpEffect lands at 2.4 + 0.5 = 2.9 s and this one at 2.5 + 0.75 = 3.25 s,
		/// so its hideEffect2 is the final landing.
		/// </summary>
		private void playExpEffect2(object data){
			if (hasDispose) {
				return;
			}
			playNum++;
			GameObject obj = ResLoadManager.getRes ("Prefab/tuowei");
			float scale = 132 * (GRoot.inst.height / 750f * GRoot.inst.width / 1334);
			obj.transform.localScale = new Vector3 (scale,scale,scale);
			GComponent expItem = UIPackage.CreateObject("UI_CrazyBus","ExpEffect") as GComponent;
			mainView.AddChild(expItem);
			Vector2 point = myItem.GetChild("n10").LocalToGlobal(Vector2.zero);
			Vector2 point2 = GRoot.inst.GlobalToLocal(point);
			expItem.x = point2.x-10;
			expItem.y = point2.y-20;
			expItem.GetChild("effect").asGraph.SetNativeObject(new GoWrapper (obj));



			point= mainView.GetChild ("icon1").LocalToGlobal (Vector2.zero);
			point2 = GRoot.inst.GlobalToLocal (point);
			point2.x -= 10;
			point2.y -= 20;
			expItem.TweenMove (point2, 0.75f).OnComplete (hideEffect2);
			AudioManager.instance.playCarry ();
		}
		/// <summary>
		/// Closing effect on the effect graph: one prefab for ranks 1 to 3, another for every lower
		/// rank.
		/// </summary>
		private void playLihua(object param){
			if (count < 3) {
				GameObject effect2 = ResLoadManager.getRes("Prefab/2jisuanhua");
				float scale = 132 * (GRoot.inst.height / 750f * GRoot.inst.width / 1334);
				effect2.transform.localScale = new Vector3(scale, scale, scale);
				mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(effect2));
			}else{
				GameObject effect2 = ResLoadManager.getRes("Prefab/1jisuanhua");
				float scale = 132 * (GRoot.inst.height / 750f * GRoot.inst.width / 1334);
				effect2.transform.localScale = new Vector3(scale, scale, scale);
				mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(effect2));
			}
		}
		/// <summary>
		/// Landing of one point: raises the shown exp by 1, then either tweens the bar or, when the
		/// threshold is reached, fills it and schedules tweenValue2 for the level-up.
		/// </summary>
		private void hideEffect(GTweener tweener){
			currentExp++;
			mainView.GetChild ("exp").text=currentExp+"/"+exps[currentLevel];
			if (currentExp / exps [currentLevel] < 1) {
				mainView.GetChild ("bar").asProgress.TweenValue (currentExp / exps [currentLevel] * 100, 0.5f);
			} else {
				mainView.GetChild ("bar").asProgress.TweenValue (100, 0.15f);
				doOnce (0.01f, tweenValue2);
			}
			(tweener.target as GComponent).GetChild ("effect").asGraph.SetNativeObject (null);
			(tweener.target as GComponent).Dispose ();
			// When the landing count equals myScore/10, this was the last point, so the closing
			// light plays and playLihua follows 0.6 s later; otherwise the per-point light plays.
			playNum2++;
				if (playNum2 == myScore / 10) {
					GameObject effect3 = GameObject.Instantiate(Resources.Load ("Prefab/guangtiao")) as GameObject;
					mainView.GetChild("effect3").asGraph.SetNativeObject(null);
					mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect3));

					doOnce(0.6f, playLihua);
				} else {
					GameObject effect3 = GameObject.Instantiate(Resources.Load ("Prefab/guangtiao1")) as GameObject;
					mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect3));
				}
		}
		/// <summary>
		/// Landing of the last point launched: same steps as hideEffect, then the record panel,
		/// which also stores a new best passenger count, and the home button after 1 s.
		/// </summary>
		private void hideEffect2(GTweener tweener){
			currentExp++;
			mainView.GetChild ("exp").text=currentExp+"/"+exps[currentLevel];
			if (currentExp / exps [currentLevel] < 1) {
				mainView.GetChild ("bar").asProgress.TweenValue (currentExp / exps [currentLevel] * 100, 0.5f);
			} else {
				mainView.GetChild ("bar").asProgress.TweenValue (100, 0.15f);
				doOnce (0.01f, tweenValue2);
			}
			(tweener.target as GComponent).GetChild ("effect").asGraph.SetNativeObject (null);
			(tweener.target as GComponent).Dispose ();
			playNum2++;
			if (playNum2 == myScore / 10) {
				GameObject effect3 = GameObject.Instantiate(Resources.Load ("Prefab/guangtiao")) as GameObject;
				mainView.GetChild("effect3").asGraph.SetNativeObject(null);
				mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect3));

				doOnce(0.6f, playLihua);
			} else {
				GameObject effect3 = GameObject.Instantiate(Resources.Load ("Prefab/guangtiao1")) as GameObject;
				mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect3));
			}
				// A passenger count above the stored best becomes the new best and gets the first
				// record effect; otherwise the second record effect plays.
				if (mycar.GetComponent<PeopleNum> ().num > UserManager.GetInstance ().getPoint ()) {
					UserManager.GetInstance ().setPoint ((int)mycar.GetComponent<PeopleNum> ().num);
					GameObject obj = ResLoadManager.getRes ("Prefab/lishizuigao1");
					mainView.GetChild ("effect2").asGraph.SetNativeObject (new GoWrapper (obj));
				} else {
					GameObject obj = ResLoadManager.getRes ("Prefab/lishizuigao2");
					mainView.GetChild ("effect2").asGraph.SetNativeObject (new GoWrapper (obj));
				}
				mainView.GetChild ("history").visible = true;
				mainView.GetChild ("num").text = UserManager.GetInstance ().getPoint ()+"";
				doOnce (1f, showBackBtn);
		}
		/// <summary>
		/// Ends the result flow by showing the home button and requesting the level_win ad.
		/// </summary>
		private void showBackBtn(object param){
			mainView.GetChild("backHome").visible = true;
			ADManager.Instance.OpenAd ("level_win");	
		}

        /// <summary>
        /// Fills one row. For the player's row it also sets myItem and myScore and shows "???"
        /// until showEffect counts the number up. Rows 0 to 5 each schedule their entry transition
        /// 0.1 s after the row above, e.g. row 3 at 0.3 s.
        /// </summary>
        public void RenderListItem(int index, GObject obj)
		{
            obj.asCom.GetChild("numTf").text = (index + 1) + "";
            obj.asCom.GetChild("nameTf").text = rankList[index].GetComponent<PeopleNum>().nameStr;
            obj.asCom.GetChild("num").text = (int)rankList[index].GetComponent<PeopleNum>().num + "";
            obj.asCom.GetChild("icon").asCom.GetController("c1").selectedIndex = rankList[index].GetComponent<PeopleNum>().levels;
			if (index == count)
			{
                myItem = obj.asCom;
                myScore = (int)rankList[index].GetComponent<PeopleNum>().num;
				obj.asCom.GetController("c1").selectedIndex = 0;
				obj.asCom.GetChild("num").text = "???";
                
			}
			else
			{
				if (flag)
				{
					obj.asCom.GetController("c1").selectedIndex = 1;
				}
				else
				{
					obj.asCom.GetController("c1").selectedIndex = 2;
				}
				flag=!flag;
			}
            switch (index)
            {
                case 0:
                    doOnce(0.1f * index, playT1, obj);
                    break;
                case 1:
                    doOnce(0.1f * index, playT2, obj);
                    break;
                case 2:
                    doOnce(0.1f * index, playT3, obj);
                    break;
                case 3:
                    doOnce(0.1f * index, playT4, obj);
                    break;
                case 4:
                    doOnce(0.1f * index, playT5, obj);
                    break;
                case 5:
                    doOnce(0.1f * index, playT6, obj);
                    break;
            }
        }



        /// <summary>
        /// Waits 0.25 s after the player's row transition before starting the score effect.
        /// </summary>
        private void showNum()
        {
            doOnce(0.25f, showEffect);
        }

        /// <summary>
        /// Set by RenderListItem for the player's row: the row component, the sequence that counts
        /// its number up, and its passenger count.
        /// </summary>
        private GComponent myItem;
        private Sequence mScoreSequence;
        private int myScore;
        /// <summary>
        /// With at least 10 passengers, counts the row number from 0 to myScore over myScore/100 s
        /// and launches myScore/10 flights 0.1 s apart. All but the last go through playExpEffect
        /// and the last through playExpEffect2, e.g. 25 points give 24 flights from 0.1 to 2.4 s
        /// and the last at 2.5 s. With fewer passengers there is nothing to award, so the number,
        /// record panel, ad and home button appear at once.
        /// </summary>
        private void showEffect(object param)
        {
			if (myScore / 10 > 0)
			{
				mScoreSequence = DOTween.Sequence();
				mScoreSequence.Append(DOTween.To(value => {
					double num = System.Math.Floor(value); 
					myItem.asCom.GetChild("num").text = num + "";
				}, 0, myScore, myScore/100f));
				if (myScore / 10>1)
				{
					Timers.inst.Add(0.1f, myScore / 10 - 1, playExpEffect);
				}
				Timers.inst.Add(0.1f*myScore/10, 1, playExpEffect2);
			}
			else
			{
				myItem.asCom.GetChild("num").text = myScore+"";
				mainView.GetChild ("history").visible = false;
				if (mycar.GetComponent<PeopleNum> ().num > UserManager.GetInstance ().getPoint ()) {
					UserManager.GetInstance ().setPoint ((int)mycar.GetComponent<PeopleNum> ().num);
					GameObject obj = ResLoadManager.getRes ("Prefab/lishizuigao1");
					mainView.GetChild ("effect2").asGraph.SetNativeObject (new GoWrapper (obj));
				} else {
					GameObject obj = ResLoadManager.getRes ("Prefab/lishizuigao2");
					mainView.GetChild ("effect2").asGraph.SetNativeObject (new GoWrapper (obj));
				}
				mainView.GetChild ("history").visible = true;
				mainView.GetChild ("num").text = UserManager.GetInstance ().getPoint ()+"";
				ADManager.Instance.OpenAd ("level_win");	
				mainView.GetChild("backHome").visible = true;
			}
        }

        /// <summary>
        /// Plays the row's t2 transition, and only the player's row passes showNum as the
        /// completion callback; playT2 to playT6 repeat this for their rows.
        /// </summary>
        private void playT1(object param)
        {
            if (param == myItem)
            {
                (param as GComponent).GetTransition("t2").Play(showNum);
            }
            else
            {
                (param as GComponent).GetTransition("t2").Play();
            }
        }

        private void playT2(object param)
        {
            if (param == myItem)
            {
                (param as GComponent).GetTransition("t2").Play(showNum);
            }
            else
            {
                (param as GComponent).GetTransition("t2").Play();
            }
        }

        private void playT3(object param)
        {
            if (param == myItem)
            {
                (param as GComponent).GetTransition("t2").Play(showNum);
            }
            else
            {
                (param as GComponent).GetTransition("t2").Play();
            }
        }

        private void playT4(object param)
        {
            if (param == myItem)
            {
                (param as GComponent).GetTransition("t2").Play(showNum);
            }
            else
            {
                (param as GComponent).GetTransition("t2").Play();
            }
        }

        private void playT5(object param)
        {
            if (param == myItem)
            {
                (param as GComponent).GetTransition("t2").Play(showNum);
            }
            else
            {
                (param as GComponent).GetTransition("t2").Play();
            }
        }

        private void playT6(object param)
        {
            if (param == myItem)
            {
                (param as GComponent).GetTransition("t2").Play(showNum);
            }
            else
            {
                (param as GComponent).GetTransition("t2").Play();
            }
        }
    }
}
