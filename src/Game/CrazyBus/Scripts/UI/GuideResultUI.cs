/*
 * Shows the end-of-race result screen: the ranked cars, the player's place, and an animated
 * experience gain that ends with best-score and fireworks effects. The constructor finds the
 * player's index in rankList. uiComplete fills the list, whose RenderListItem captures the
 * player's row and score, then passes the gain to addExp while currentLevel and currentExp keep
 * the old values for the animation. The player's row transition leads to showNum and showEffect,
 * which count the score up and launch one particle per 10 points. Each landing adds 1 to
 * currentExp, calls tweenValue2 on a level-up, and the final particle settles the best score.
 */
using FairyGUI;
using System.Collections.Generic;
using System;

using DG.Tweening;
using Game.CrazyBus.Scripts.UI.Popup;
using LitJson;

namespace Game.CrazyBus.Scripts.UI
{
    public class GuideResultUI : BaseSprite
    {
        /// <summary>
        /// Rows are rendered in this order, so list index i always shows rankList[i].
        /// </summary>
        private List<UnityEngine.GameObject> rankList;//玩家集合
        private UnityEngine.GameObject mycar;//玩家的car
        /// <summary>
        /// Zero-based index of mycar in rankList, so 0 is first place. The loop never stops early,
        /// so if mycar appears twice the later index is kept; if it is absent, count stays 0.
        /// </summary>
        private int count;
        /// <summary>
        /// title and exps are both indexed by level 0 to 4; exps[level] is the experience needed to
        /// leave that level, e.g. 120 at level 1.
        /// </summary>
        string[] title = { "新手上路", "操作娴熟", "技术精湛", "老司机", "究极路霸" };
        float[] exps = { 50, 120, 500, 1200, 9999 };
        /// <summary>
        /// currentExp and currentLevel replay the gain starting from the values held before addExp;
        /// only landings and tweenValue2 change them.
        /// </summary>
        float currentExp;
        int currentLevel = 1;
        /// <summary>
        /// playNum counts launched particles and playNum2 counts landed ones.
        /// </summary>
        int playNum;
        int playNum2;
        public GuideResultUI(List<UnityEngine.GameObject> rankList, UnityEngine.GameObject mycar)
        {
            this.rankList = rankList;
            this.mycar = mycar;
            for (int i = 0; i < rankList.Count; i++)
            {
                if (rankList[i] == mycar)
                {
                    count = i;
                }
            }
            // mainView is only used from uiComplete onward, once the ResultUI view has been
            // created.
            createUIAsync("UI_CrazyBus", "ResultUI", uiComplete);
        }
        private void uiComplete(object _data)
        {
            // The renderer is set before numItems so the rows for that count are filled by
            // RenderListItem, which also sets myItem and myScore; the addExp call at the end of
            // this method reads myScore.
            mainView.GetChild("rankList").asList.itemRenderer = RenderListItem;
            mainView.GetChild("rankList").asList.numItems = rankList.Count;
            // The count badge has pages 0 to 2 for first to third place and page 3 for any lower
            // place, e.g. count 5 shows page 3 with "6" in n30.
            if (count < 3)
            {
                mainView.GetChild("count").asCom.GetController("c1").selectedIndex = count;
            }
            else
            {
                mainView.GetChild("count").asCom.GetController("c1").selectedIndex = 3;
            }
            // exps holds thresholds for levels 0-3, and 9999 for level 4, which the result's own
            // level-ups can reach. A saved level 4 shows a fixed 0/9999 bar instead of reading it.
            if (UserManager.GetInstance().getLevel() < 4)
            {
                // Bar percentage from the saved exp, e.g. level 1 with 60 exp gives 60 / 120 * 100
                // = 50.
                mainView.GetChild("bar").asProgress.value = (UserManager.GetInstance().getExp() / exps[UserManager.GetInstance().getLevel()]) * 100;
                mainView.GetChild("exp").text = UserManager.GetInstance().getExp() + "/" + exps[UserManager.GetInstance().getLevel()];
                mainView.GetChild("icon1").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel();
                if (UserManager.GetInstance().getLevel() >= 4)
                {
                    mainView.GetChild("icon2").asCom.visible = false;
                }
                else
                {
                    // icon2 previews the next level.
                    mainView.GetChild("icon2").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel() + 1;
                }
            }
            else
            {
                mainView.GetChild("bar").asProgress.value = 0;
                mainView.GetChild("exp").text = "0" + "/" + "9999";
                mainView.GetChild("icon1").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel();
                if (UserManager.GetInstance().getLevel() >= 4)
                {
                    mainView.GetChild("icon2").asCom.visible = false;
                    mainView.GetChild("light").asCom.visible = false;
                }
                else
                {
                    mainView.GetChild("icon2").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel() + 1;
                }
            }
            // history stays hidden until the best score is settled in showEffect or hideEffect2.
            mainView.GetChild("history").visible = false;
            mainView.GetChild("count").asCom.GetChild("n30").text = (count + 1) + "";
            // e.g. level 2 gives "Lv.2" followed by title[2].
            mainView.GetChild("level").text = "Lv." + UserManager.GetInstance().getLevel() + title[UserManager.GetInstance().getLevel()];
            mainView.GetChild("replayBtn").onClick.Add(onReplay);


            mainView.GetChild("backHome").onClick.Add(onBackHome);

            // The saved data takes the whole gain at once, while these copies let the particles
            // replay it step by step. (int)myScore / 10 truncates the score and then divides as
            // integers, so 57 points give 5 exp.
            currentExp = UserManager.GetInstance().getExp();
            currentLevel = UserManager.GetInstance().getLevel();
            UserManager.GetInstance().addExp((int)myScore / 10);
        }
        private void onReplay(EventContext context)
        {

            // mScoreSequence exists only if showEffect ran with a score of 10 or more. Killing it
            // before dispose stops the count-up setter from writing to myItem afterwards. The
            // particle timers are not removed here; playExpEffect and playExpEffect2 return early
            // once hasDispose is set.
            if (mScoreSequence != null)
            {
                mScoreSequence.Kill();
            }
            dispose();
            EventManager.GetInstance.DispatchEvent("onReplay");
        }
        private void onBackHome(EventContext context)
        {
            // Same teardown as onReplay, but dispatches onBackHome instead.
            if (mScoreSequence != null)
            {
                mScoreSequence.Kill();
            }
            dispose();
            EventManager.GetInstance.DispatchEvent("onBackHome");
        }
        /// <summary>
        /// Runs 0.01 s after a landing fills the bar and carries the overflow into the next level:
        /// at level 0, currentExp 50 becomes 50 - 50 = 0 at level 1, and the labels and icons move
        /// to level 1. The bar is reset to 0 first so the tween toward 0 / 120 starts from empty
        /// rather than from full.
        /// </summary>
        private void tweenValue2(object data)
        {
            UnityEngine.GameObject effect2 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/guangtiao"));
            mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect2));
            currentExp = currentExp - exps[currentLevel];
            UnityEngine.Debug.Log("*****************************");
            currentLevel++;
            mainView.GetChild("bar").asProgress.value = 0;
            mainView.GetChild("bar").asProgress.TweenValue((currentExp / exps[currentLevel]) * 100, 0.15f);
            mainView.GetChild("level").text = "Lv." + currentLevel + title[currentLevel];
            mainView.GetChild("exp").text = currentExp + "/" + exps[currentLevel];
            mainView.GetChild("icon1").asCom.GetController("c1").selectedIndex = currentLevel;
            if (currentLevel >= 4)
            {
                mainView.GetChild("icon2").asCom.visible = false;
            }
            else
            {
                mainView.GetChild("icon2").asCom.GetController("c1").selectedIndex = currentLevel + 1;
            }

        }
        /// <summary>
        /// Launches one experience particle from the player's row to the level icon; the repeating
        /// timer in showEffect calls it n - 1 times. It needs myItem from RenderListItem.
        /// </summary>
        private void playExpEffect(object data)
        {
            if (hasDispose)
                return;
            playNum++;
            UnityEngine.GameObject effect = ResLoadManager.getRes("Prefab/tuowei");
            // scale is 132 on a 1334 x 750 root and grows with the area ratio: 1920 x 1080 gives
            // 132 * 1.44 * 1.439, about 274.
            float scale = 132f * (GRoot.inst.height / 750f * GRoot.inst.width / 1334f);
            effect.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
            GComponent item = UIPackage.CreateObject("UI_CrazyBus", "ExpEffect") as GComponent;
            mainView.AddChild(item);
            UnityEngine.Vector2 pos1 = myItem.GetChild("n10").LocalToGlobal(UnityEngine.Vector2.zero);
            UnityEngine.Vector2 pos2 = GRoot.inst.GlobalToLocal(pos1);
            // Start and end points both go from global coordinates into GRoot space, and both are
            // shifted by (-10, -20).
            item.x = pos2.x - 10;
            item.y = pos2.y - 20;
            item.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(effect));

            pos1 = mainView.GetChild("icon1").LocalToGlobal(UnityEngine.Vector2.zero);
            pos2 = GRoot.inst.GlobalToLocal(pos1);
            pos2.x -= 10;
            pos2.y -= 20;
            // hideEffect runs when this 0.5 s flight ends.
            item.TweenMove(pos2, 0.5f).OnComplete(hideEffect);

            AudioManager.instance.playCarry();
        }
        /// <summary>
        /// The final particle: the same flight, but it takes 0.75 s and ends in hideEffect2, which
        /// also settles the best score.
        /// </summary>
        private void playExpEffect2(object data)
        {
            if (hasDispose)
                return;
            playNum++;
            UnityEngine.GameObject effect = ResLoadManager.getRes("Prefab/tuowei");
            float scale = 132f * (GRoot.inst.height / 750f * GRoot.inst.width / 1334f);
            effect.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
            GComponent item = UIPackage.CreateObject("UI_CrazyBus", "ExpEffect") as GComponent;
            mainView.AddChild(item);
            UnityEngine.Vector2 pos1 = myItem.GetChild("n10").LocalToGlobal(UnityEngine.Vector2.zero);
            UnityEngine.Vector2 pos2 = GRoot.inst.GlobalToLocal(pos1);
            item.x = pos2.x - 10;
            item.y = pos2.y - 20;
            item.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(effect));

            pos1 = mainView.GetChild("icon1").LocalToGlobal(UnityEngine.Vector2.zero);
            pos2 = GRoot.inst.GlobalToLocal(pos1);
            pos2.x -= 10;
            pos2.y -= 20;
            item.TweenMove(pos2, 0.75f).OnComplete(hideEffect2);

            AudioManager.instance.playCarry();
        }
        /// <summary>
        /// Runs 0.6 s after the landing that matches the particle count. count below 3, first to
        /// third place, picks 2jisuanhua; any lower place picks 1jisuanhua.
        /// </summary>
        private void playLihua(object param)
        {
            if (count < 3)
            {
                UnityEngine.GameObject effect2 = ResLoadManager.getRes("Prefab/2jisuanhua");
                float scale = 132f * (GRoot.inst.height / 750f * GRoot.inst.width / 1334f);
                effect2.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
                mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(effect2));
            }
            else
            {
                UnityEngine.GameObject effect2 = ResLoadManager.getRes("Prefab/1jisuanhua");
                float scale = 132f * (GRoot.inst.height / 750f * GRoot.inst.width / 1334f);
                effect2.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
                mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(effect2));
            }
        }

        /// <summary>
        /// Each landing is worth 1 exp, the same unit addExp received, so after n landings
        /// currentExp has absorbed the whole gain.
        /// </summary>
        private void hideEffect(GTweener tweener)
        {
            currentExp++;
            mainView.GetChild("exp").text = currentExp + "/" + exps[currentLevel];
            // Below the threshold the bar tweens to the new fraction. At or above it, e.g. 50 / 50
            // with "50/50" already shown, the bar fills in 0.15 s and tweenValue2 carries the rest
            // into the next level.
            if ((currentExp / exps[currentLevel]) < 1)
            {
                mainView.GetChild("bar").asProgress.TweenValue((currentExp / exps[currentLevel]) * 100, 0.5f);
            }
            else
            {
                mainView.GetChild("bar").asProgress.TweenValue(100, 0.15f);
                doOnce(0.01f, tweenValue2);
            }

            (tweener.target as GComponent).GetChild("effect").asGraph.SetNativeObject(null);

            (tweener.target as GComponent).Dispose();
            playNum2++;
            // playNum2 counts landed particles and is compared with the whole part of myScore / 10.
            // A match plays guangtiao plus the fireworks, anything else plays guangtiao1.
            if (playNum2 == (int)(myScore / 10))
            {

                UnityEngine.GameObject effect2 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/guangtiao"));
                mainView.GetChild("effect3").asGraph.SetNativeObject(null);
                mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect2));
                doOnce(0.6f, playLihua);

            }
            else
            {
                UnityEngine.GameObject effect2 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/guangtiao1"));
                mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect2));
            }


        }
        /// <summary>
        /// Same landing step as hideEffect, followed by the best-score check. For scores of 10 or
        /// more, this is the only place the point is saved.
        /// </summary>
        private void hideEffect2(GTweener tweener)
        {
            currentExp++;
            mainView.GetChild("exp").text = currentExp + "/" + exps[currentLevel];
            if ((currentExp / exps[currentLevel]) < 1)
            {
                mainView.GetChild("bar").asProgress.TweenValue((currentExp / exps[currentLevel]) * 100, 0.5f);
            }
            else
            {
                mainView.GetChild("bar").asProgress.TweenValue(100, 0.15f);
                doOnce(0.01f, tweenValue2);
            }

            (tweener.target as GComponent).GetChild("effect").asGraph.SetNativeObject(null);

            (tweener.target as GComponent).Dispose();
            playNum2++;
            // With 57 points, the timer's four particles land between 0.6 and 0.9 s and this one
            // lands at 1.32 s. It is the fifth landing and matches 5.
            if (playNum2 == (int)(myScore / 10))
            {

                UnityEngine.GameObject effect2 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/guangtiao"));
                mainView.GetChild("effect3").asGraph.SetNativeObject(null);
                mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect2));
                doOnce(0.6f, playLihua);

            }
            else
            {
                UnityEngine.GameObject effect2 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/guangtiao1"));
                mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect2));
            }
            // A score above the saved point becomes the new point and shows lishizuigao1. An equal
            // or lower score keeps the point and shows lishizuigao2. Either way, history then
            // shows the saved point.
            if (mycar.GetComponent<PeopleNum>().num > UserManager.GetInstance().getPoint())
            {
                UserManager.GetInstance().setPoint((int)mycar.GetComponent<PeopleNum>().num);
                UnityEngine.GameObject effect3 = ResLoadManager.getRes("Prefab/lishizuigao1");
                mainView.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(effect3));
            }
            else
            {
                UnityEngine.GameObject effect4 = ResLoadManager.getRes("Prefab/lishizuigao2");
                mainView.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(effect4));
            }
            mainView.GetChild("history").visible = true;
            mainView.GetChild("num").text = UserManager.GetInstance().getPoint() + "";
        }

        /// <summary>
        /// flag alternates the other rows between pages 2 and 1, starting at 2. The player's row
        /// does not flip it, so the pattern continues past that row.
        /// </summary>
        bool flag = false;
        GComponent myItem;
        float myScore;

        /// <summary>
        /// Fills one row from the car at the same index. The player's row is kept in myItem with
        /// its score in myScore, and shows "???" until showEffect counts the score up.
        /// </summary>
        public void RenderListItem(int index, GObject obj)
        {
            obj.asCom.GetChild("numTf").text = (index + 1) + "";
            obj.asCom.GetChild("nameTf").text = rankList[index].GetComponent<PeopleNum>().nameStr;
            obj.asCom.GetChild("num").text = rankList[index].GetComponent<PeopleNum>().num + "";
            obj.asCom.GetChild("icon").asCom.GetController("c1").selectedIndex = rankList[index].GetComponent<PeopleNum>().levels;
            if (index == count)
            {
                myItem = obj.asCom;
                myScore = rankList[index].GetComponent<PeopleNum>().num;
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
                flag = !flag;
            }
            // Only indexes 0 to 5 get a transition, each delayed by 0.1 s per index, e.g. index 3
            // after 0.3 s. Rows past the sixth play none.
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
        /// Held so onReplay and onBackHome can kill the count-up; it stays null when the score is
        /// under 10.
        /// </summary>
        Sequence mScoreSequence;
        /// <summary>
        /// Completion callback of the player's row transition. Only the first six rows play one, so
        /// the count-up starts only when count is 0 to 5. It then waits 0.25 s before showEffect.
        /// </summary>
        private void showNum()
        {
            doOnce(0.25f, showEffect);
        }
        /// <summary>
        /// Under 10 points no particles fly, so this method shows the score at once and settles the
        /// best score itself, as hideEffect2 does otherwise.
        /// </summary>
        private void showEffect(object param)
        {
            // For a score of 10 or more, the number counts up over myScore / 100 seconds, so 500
            // takes 5 s. Particles fire every 0.1 s: n - 1 from the repeating timer and the last one
            // at 0.1 * n.
            if ((int)(myScore / 10) > 0)
            {
                mScoreSequence = DOTween.Sequence();
                mScoreSequence.Append(DOTween.To((value) =>
                {
                    // Floor keeps the shown count whole while the tweened value passes through
                    // fractions.
                    var num = Math.Floor(value);
                    myItem.asCom.GetChild("num").text = num + "";
                }, 0, myScore, myScore / 100));
                if ((int)(myScore / 10) > 1)
                {
                    Timers.inst.Add(0.1f, (int)(myScore / 10) - 1, playExpEffect);
                }
                // The delay is not truncated: 57 points give n = 5 but a delay of 0.57 s.
                Timers.inst.Add(0.1f * (myScore / 10), 1, playExpEffect2);
            }
            else
            {
                myItem.asCom.GetChild("num").text = myScore + "";
                mainView.GetChild("history").visible = false;
                if (mycar.GetComponent<PeopleNum>().num > UserManager.GetInstance().getPoint())
                {
                    UserManager.GetInstance().setPoint((int)mycar.GetComponent<PeopleNum>().num);
                    UnityEngine.GameObject effect3 = ResLoadManager.getRes("Prefab/lishizuigao1");
                    mainView.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(effect3));
                }
                else
                {
                    UnityEngine.GameObject effect4 = ResLoadManager.getRes("Prefab/lishizuigao2");
                    mainView.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(effect4));
                }
                mainView.GetChild("history").visible = true;
                mainView.GetChild("num").text = UserManager.GetInstance().getPoint() + "";
            }
        }
        /// <summary>
        /// playT1 to playT6 are identical. Each plays the row's t2 transition, and only the
        /// player's row chains showNum on completion.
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
