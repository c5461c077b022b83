/*
 * A MonoBehaviour that holds the passenger count of a car or character, plus the marker ObjArrow
 * used for floating labels and emoji bubbles. ObjArrow.update reads num each frame to show the
 * count. AddPeople raises num. The hit methods lower it by fixed multiples of value (5, 10, 20 or
 * 50) and clamp at zero. deletePeople subtracts one, and every fifth call removes a spawned
 * figure. The say methods roll a coin and, if no bubble is pending, schedule an emoji one second
 * later. isSay stays set until resetSay runs five seconds after the bubble. setPeople spawns one
 * figure per five passengers around the target.
 */
using DG.Tweening;
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;
using DW;
using System;

namespace Game.CrazyBus.Scripts.UI
{
    public class PeopleNum : MonoBehaviour
    {
        public float num;
        public int levels;
        /// <summary>
        /// Every label and bubble method dereferences this reference, so it must be assigned before
        /// they are called.
        /// </summary>
        public ObjArrow objArrow;
        private List<GameObject> peopleList = new List<GameObject>();
        public bool isShop;
        public int id;
        public string nameStr = "";
        public string skin = "Small";
        private int peopleNum = 1;
        private int deleteCount;
        private bool isSay;

        public void AddPeople(float value = 1f, bool isShow = true)
        {
            // Only objects tagged Car play the carry sound.
            if (this.gameObject.tag == "Car")
            {
                AudioManager.instance.playCarry();
            }
            this.num += value;
            // The floating "+" label appears only for gains above 1 when isShow is set, so single
            // pickups change the count silently.
            if (value > 1 && isShow)
            {
                this.objArrow.arrow.GetChild("add").asCom.GetChild("n15").text = "+" + value;
                this.objArrow.arrow.GetChild("add").asCom.GetTransition("t1").Play();
            }
        }

        public void HitPeople(float value = 1f)
        {
            // At zero, HitPeople does nothing and shows no label. The other hit methods still show
            // their label at zero.
            if (this.num == 0f)
            {
                return;
            }
            this.num -= (5f * value);
            if (this.num < 0f)
            {
                this.num = 0f;
            }
            // The label shows the requested loss, not the actual one. For example, num 3 with
            // value 1 ends at 0 but displays "-5".
            this.objArrow.arrow.GetChild("del").asCom.GetChild("n12").text = "-" + (5f * value);
            this.objArrow.arrow.GetChild("del").asCom.GetTransition("t1").Play();
        }

        public void HitPeople2(float value = 1f)
        {
            this.num -= (20f * value);
            if (this.num < 0f)
            {
                this.num = 0f;
            }
            this.objArrow.arrow.GetChild("del").asCom.GetChild("n12").text = "-" + (20f * value);
            this.objArrow.arrow.GetChild("del").asCom.GetTransition("t1").Play();
        }

        public void HitPeople3(float value = 1f)
        {
            this.num -= (10f * value);
            if (this.num < 0f)
            {
                this.num = 0f;
            }
            this.objArrow.arrow.GetChild("del").asCom.GetChild("n12").text = "-" + (10f * value);
            this.objArrow.arrow.GetChild("del").asCom.GetTransition("t1").Play();
        }

        public void deletePeople()
        {
            this.num -= 1f;
            deleteCount++;
            // This matches setPeople's one figure per five passengers. Every fifth call picks a
            // figure through MathUtil.randomRemove, shrinks it to zero over 0.25 seconds, then
            // destroys it in the completion callback.
            if (deleteCount == 5)
            {
                GameObject go = MathUtil.randomRemove(peopleList);
                go.transform.DOScale(0, 0.25f).SetEase(Ease.InBack).OnComplete(delegate ()
                {
                    MyCallback(go);
                });
                deleteCount = 0;
            }

        }

        private void MyCallback(GameObject obj)
        {
            Destroy(obj);
        }

        public void CopHitPeople(float value = 1f)
        {
            this.num -= (50f * value);
            if (this.num < 0f)
            {
                this.num = 0f;
            }
            this.objArrow.arrow.GetChild("del").asCom.GetChild("n12").text = "-" + (50f * value);
            this.objArrow.arrow.GetChild("del").asCom.GetTransition("t1").Play();
        }

        public void say(int num)
        {
            // The stored count decides the sayPlay emoji: 1 gives state 2, and anything else picks
            // state 0 or 1 at random.
            peopleNum = num;
            float random = UnityEngine.Random.Range(0, 1f);
            // There is a 50% chance of speaking. isSay blocks a second bubble from being scheduled
            // while one is pending or showing.
            if (random > 0.5f && !isSay)
            {
                isSay = true;
                Timers.inst.Add(1f, 1, sayPlay);
            }
        }

        public void sayWudi()
        {
            float random = UnityEngine.Random.Range(0, 1f);
            if (random > 0.5f && !isSay)
            {
                isSay = true;
                Timers.inst.Add(1f, 1, sayPlay2);
            }
        }

        public void sayFollow()
        {
            peopleNum = (int)num;
            float random = UnityEngine.Random.Range(0, 1f);
            if (random > 0.5f && !isSay)
            {
                isSay = true;
                Timers.inst.Add(1f, 1, sayPlay3);
            }
        }

        private void sayPlay3(object data)
        {
            this.objArrow.arrow.GetChild("emoji").asCom.GetController("c1").selectedIndex = 4;
            this.objArrow.arrow.GetTransition("t3").Play();
            Timers.inst.Add(5f, 1, resetSay);
        }

        private void sayPlay2(object data)
        {
            this.objArrow.arrow.GetChild("emoji").asCom.GetController("c1").selectedIndex = 3;
            this.objArrow.arrow.GetTransition("t3").Play();
            Timers.inst.Add(5f, 1, resetSay);
        }

        private void sayPlay(object data)
        {
            // The bubble is skipped while getNewGuide returns 1.
            if (UserManager.GetInstance().getNewGuide() == 1)
                return;
            if (peopleNum == 1)
            {
                this.objArrow.arrow.GetChild("emoji").asCom.GetController("c1").selectedIndex = 2;
            }
            else
            {
                float random = UnityEngine.Random.Range(0, 1f);
                if (random > 0.5f)
                {
                    this.objArrow.arrow.GetChild("emoji").asCom.GetController("c1").selectedIndex = 1;
                }
                else
                {
                    this.objArrow.arrow.GetChild("emoji").asCom.GetController("c1").selectedIndex = 0;
                }
            }
            this.objArrow.arrow.GetTransition("t3").Play();
            // isSay clears five seconds after the bubble plays, which spaces bubbles at least six
            // seconds apart counting the one-second delay.
            Timers.inst.Add(5f, 1, resetSay);
        }

        private void resetSay(object param)
        {
            isSay = false;
        }

        public void UnderWater()
        {
            if (this.num == 0f)
            {
                return;
            }
            this.num -= 10;
            if (this.num < 0f)
            {
                this.num = 0f;
            }
            this.objArrow.arrow.GetChild("del").asCom.GetChild("n12").text = "-10";
            this.objArrow.arrow.GetChild("del").asCom.GetTransition("t1").Play();
        }

        public void setPeople()
        {
            // The integer division truncates: num 30 gives 6 figures within radius 0.3, and num 34
            // also gives 6.
            int count = (int)num / 5;
            for (int i = 0; i < count; i++)
            {
                // The integer Range excludes 6, so prefabs human1 to human5 are chosen.
                int value = UnityEngine.Random.Range(1, 6);
                Vector2 unitModel = new Vector2();
                // Only these exact counts set a spread radius. Any other num leaves the offset at
                // zero, so those figures stack at x 0, z -0.25 around the target.
                if (num == 30)
                {
                    unitModel = UnityEngine.Random.insideUnitCircle * 0.3f;
                }
                else if (num == 80 || num == 50)
                {
                    unitModel = UnityEngine.Random.insideUnitCircle * 0.5f;
                }
                else if (num == 100)
                {
                    unitModel = UnityEngine.Random.insideUnitCircle * 0.8f;
                }
                else if (num == 150)
                {
                    unitModel = UnityEngine.Random.insideUnitCircle * 0.8f;
                }
                var model = new Vector3(unitModel.x, 0.03f, unitModel.y - 0.25f);
                GameObject peoplePrefab = ResLoadManager.getRes("Prefab/human" + value);
                // The figures are parented to the target so they move with it, and deletePeople
                // later removes them from peopleList.
                peoplePrefab.transform.parent = this.objArrow.target.transform;
                peoplePrefab.transform.position = this.objArrow.target.transform.position + model;
                peoplePrefab.transform.Find("human").gameObject.AddComponent<RandomPlayAni>().playAni();
                peopleList.Add(peoplePrefab);
            }
        }

    }
}
