/*
 * Drives the in-race HUD of the bus game: it builds the FairyGUI view asynchronously, then
 * attaches an ObjArrow marker to the player car, every enemy car, every passenger pickup point and
 * any police car. A countdown decremented by a repeating timer updates the clock text, switches to
 * a red warning with ticking audio under ten seconds, and at zero hides the police view and
 * dispatches "GameOver". Other scripts call in during play to refresh the top-three ranking, show
 * passenger, police and capture effects, and spawn pickup points whose passenger value is drawn
 * from weighted tiers that depend on the time left. Every member that touches mainView needs
 * uiComplete to have run first. dispose releases every arrow still held in carList and shopList
 * before the base view.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using FairyGUI;

using System;
using BELMEZA;
using DW;
using Game.CrazyBus.Scripts.BaseObjs;
using Game.CrazyBus.Scripts.UI;
using LitJson;
 
namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// HUD for one race; it extends BaseSprite, whose createUIAsync, mainView, doLoop and doOnce it
    /// relies on for view loading and timers.
    /// </summary>
    public class FightUI:BaseSprite
    {
        /// <summary>
        /// Markers for the player car, the enemy cars and any active police cars, in insertion
        /// order; dispose releases everything still listed here.
        /// </summary>
        public List<ObjArrow> carList = new List<ObjArrow>();
        /// <summary>
        /// Markers for passenger pickup points; addShops rebuilds it from scratch, while the
        /// single-point add methods only append.
        /// </summary>
        public List<ObjArrow> shopList = new List<ObjArrow>();
        /// <summary>
        /// Remaining race time, shown as minutes:seconds and reduced by one on each loopTime call;
        /// addShop also reads it to choose its value tier.
        /// </summary>
        public int count = 120;
        public JoystickModule joystick;
        public ObjArrow myArrow;

        /// <summary>
        /// Shared by the passenger effect and the police warning, so whichever starts first blocks
        /// the other until removePeople clears it.
        /// </summary>
        private  bool isPeopleEffect;

        /// <summary>
        /// Set the first time the clock drops below ten, so the red text and the clock effect are
        /// applied only once per race.
        /// </summary>
        private bool isEffect;

        /// <summary>
        /// 暂时只有一个警察车
        /// </summary>
        private ObjArrow copArrow;

        /// <summary>
        /// 警察车的图标
        /// </summary>
        private Dictionary<GameObject,ObjArrow> copDic=new Dictionary<GameObject, ObjArrow>();

        /// <summary>
        /// 是否正在播放警察抓拍的声音
        /// </summary>
        private bool isPlayCopAudio;

        /// <summary>
        /// Remembers the isMy argument of the latest showCopUI call, so hideCopUI stops the police
        /// audio only when that call concerned the player.
        /// </summary>
        private bool isMy;

        /// <summary>
        /// 随机的名字list
        /// </summary>
        private List<string> nameList = new List<string>()    
        {        
            "玩家001",        
            "玩家002",        
            "玩家003",        
            "玩家004",        
            "玩家005",        
            "玩家006",        
            "玩家007",        
            "玩家008",        
            "玩家009",        
            "玩家010",        
            "玩家011",        
            "玩家012",        
            "玩家013",        
            "玩家014",        
            "玩家015",        
            "玩家016",        
            "玩家017",        
            "玩家018",        
            "玩家019",        
            "玩家020",        
            "玩家021",        
            "玩家022",        
            "玩家023",        
            "玩家024",        
            "玩家025",        
            "玩家026",        
            "玩家027",        
            "玩家028",        
            "玩家029",        
            "玩家030",        
            "玩家031",        
            "玩家032",        
            "玩家033",        
            "玩家034",        
            "玩家035",        
            "玩家036",        
            "玩家037",        
            "玩家038",        
            "玩家039",        
            "玩家040",        
            "玩家041",        
            "玩家042",        
            "玩家043",        
            "玩家044",        
            "玩家045",        
            "玩家046",        
            "玩家047",        
            "玩家048",        
            "玩家049",        
            "玩家050",        
            "玩家051",        
            "玩家052",        
            "玩家053",        
            "玩家054",        
            "玩家055",        
            "玩家056",        
            "玩家057",        
            "玩家058",        
            "玩家059",        
            "玩家060",        
            "玩家061",        
            "玩家062",        
            "玩家063",        
            "玩家064",        
            "玩家065",        
            "玩家066",        
            "玩家067",        
            "玩家068",        
            "玩家069",        
            "玩家070",        
            "玩家071",        
            "玩家072",        
            "玩家073",        
            "玩家074",        
            "玩家075",        
            "玩家076",        
            "玩家077",        
            "玩家078",        
            "玩家079",        
            "玩家080",        
            "玩家081",        
            "玩家082",        
            "玩家083",        
            "玩家084",        
            "玩家085",        
            "玩家086",        
            "玩家087",        
            "玩家088",        
            "玩家089",        
            "玩家090",        
            "玩家091",        
            "玩家092",        
            "玩家093",        
            "玩家094",        
            "玩家095",        
            "玩家096",        
            "玩家097",        
            "玩家098",        
            "玩家099",        
            "玩家100",        
            "玩家101",        
            "玩家102",        
            "玩家103",        
            "玩家104",        
            "玩家105",        
            "玩家106",        
            "玩家107",        
            "玩家108",        
            "玩家109",        
            "玩家110",        
            "玩家111",        
            "玩家112",        
            "玩家113",        
            "玩家114",        
            "玩家115",        
            "玩家116",        
            "玩家117",        
            "玩家118",        
            "玩家119",        
            "玩家120",        
            "玩家121",        
            "玩家122",        
            "玩家123",        
            "玩家124",        
            "玩家125",        
            "玩家126",        
            "玩家127",        
            "玩家128",        
            "玩家129",        
            "玩家130",        
            "玩家131",        
            "玩家132",        
            "玩家133",        
            "玩家134",        
            "玩家135",        
            "玩家136",        
            "玩家137",        
            "玩家138",        
            "玩家139",        
            "玩家140",        
            "玩家141",        
            "玩家142",        
            "玩家143",        
            "玩家144",        
            "玩家145",        
            "玩家146",        
            "玩家147",        
            "玩家148",        
        };

        


        /// <summary>
        /// Requests the view asynchronously; mainView cannot be used until uiComplete runs.
        /// </summary>
        public FightUI()
        {
            createUIAsync("UI_CrazyBus", "FightUI", uiComplete, false, true);

        }

        /// <summary>
        /// Callback of createUIAsync, so it is the first point at which mainView exists. In guide
        /// mode it builds only the player marker and starts no timer, leaving the countdown to
        /// showGuideTime and countGuideTime; otherwise it sets up enemies, the clock, the alarm
        /// effect and the settings panel.
        /// </summary>
        void uiComplete(object _data)
        {

            /// 如果是新手引导阶段
            if(UserManager.GetInstance().getNewGuide()==1)
            {
                /// 隐藏的一些显示（比如名次排行，召集信号，警察过来信息以及最上方的路则信息）
                mainView.GetChild("n99").visible=false;
                // Guide mode hides the ranking rows, the warning and other overlays, because no
                // ranking or police phase is shown during the guide.
                mainView.GetChild("item1").visible=false;
                mainView.GetChild("item2").visible=false;
                mainView.GetChild("item3").visible=false;
                mainView.GetChild("item4").visible=false;
                mainView.GetChild("n102").visible=false;
                mainView.GetChild("warming").visible=false;
                // The player car is found by the "Car" tag, so exactly one such object must be in
                // the scene, each with a PeopleNum component.
                GameObject mycar=GameObject.FindGameObjectWithTag("Car");
                ObjArrow _myCarArrow = new ObjArrow(mycar,mainView,0,UserManager.GetInstance().getName(),0);
                carList.Add(_myCarArrow); 
                mycar.GetComponent<PeopleNum>().objArrow = _myCarArrow;
                // The joystick is built on the player's marker in both branches.
                joystick = new JoystickModule(mainView,_myCarArrow);
            }
            /// 非新手引导的显示
            else
            { 
                // Enemies are found by the "Enemy" tag; each gets a marker whose index is i+1, so
                // the player alone keeps index 0.
                GameObject[] list = GameObject.FindGameObjectsWithTag("Enemy");
                GameObject mycar=GameObject.FindGameObjectWithTag("Car");
                ObjArrow _myCarArrow = new ObjArrow(mycar,mainView,0,UserManager.GetInstance().getName(),0);
                carList.Add(_myCarArrow); 
                // Linking the marker into PeopleNum lets showFightRank reach a car's marker from
                // its GameObject.
                mycar.GetComponent<PeopleNum>().objArrow = _myCarArrow;
                for (int i = 0; i < list.Length; i++)
                {
                    // Each enemy takes a name through MathUtil.randomRemove on nameList.
                    ObjArrow _obj = new ObjArrow(list[i],mainView,i+1,MathUtil.randomRemove(nameList),0); 
                    carList.Add(_obj);
                    list[i].GetComponent<PeopleNum>().objArrow = _obj;
                } 

                
                // Clears the clock effect; loopTime puts one in it once fewer than ten units are
                // left.
                mainView.GetChild("clock").asCom.GetChild("effect").asGraph.SetNativeObject(null);
                joystick = new JoystickModule(mainView,_myCarArrow); 

                /// 设置倒计时的时间
                if (count % 60 > 9)
                {
                    // Formats count as minutes:seconds with a fixed leading "0". For count 120:
                    // Math.Floor(120/60.0f) gives 2 and 120%60 is 0, which is not above 9, so the
                    // other branch gives "02:00"; for 75 this branch gives "01:15".
                    mainView.GetChild("TimeTf").text = "0" + Math.Floor((count / 60.0f)) + ":" + count % 60;
                } else
                {
                    // Pads seconds below ten with a zero, so 65 shows as "01:05".
                    mainView.GetChild("TimeTf").text = "0" + Math.Floor((count / 60.0f)) + ":0" + count % 60;
                } 

                /// 每秒执行一次倒计时
                doLoop(1,loopTime,null); 
                // Resets the text to white; loopTime turns it red under ten.
                mainView.GetChild("TimeTf").asTextField.color = new Color(1,1,1); 
                // Alarm-light prefab shown inside copUI; it is scaled by 70 before being wrapped
                // in a GoWrapper.
                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/UIjingbaodeng"));

                float scale = 70.0f;
                obj.transform.localScale = new Vector3(scale,scale,scale); 
                mainView.GetChild("copUI").asCom.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(obj));
                mainView.GetChild("pauseBtn").onClick.Add(showHideSet);
                mainView.GetChild("setView").asCom.GetChild("homeBtn").onClick.Add(BackHome); 
                
                 // isSound 1 means sound on, shown as an unselected button; a selected button
                 // means muted, which is the same mapping changeSound reads.
                 if(UserManager.GetInstance().isSound==1)
                {
                    mainView.GetChild("setView").asCom.GetChild("soundBtn").asButton.selected=false;
                   AudioManager.instance.setSound(true);          
                }else
                {
                    mainView.GetChild("setView").asCom.GetChild("soundBtn").asButton.selected=true;
                    AudioManager.instance.setSound(false);                    
                } 

                /// 摇晃
                 if(UserManager.GetInstance().isShake==1)
                {
                    mainView.GetChild("setView").asCom.GetChild("ShakeBtn").asButton.selected=false;

                     
                }else
                {
                    mainView.GetChild("setView").asCom.GetChild("ShakeBtn").asButton.selected=true;
                              
                } 
               

                // Handlers are added after the initial selected states, so setting those states
                // does not trigger them.
                mainView.GetChild("setView").asCom.GetChild("soundBtn").onClick.Add(changeSound);  
                mainView.GetChild("setView").asCom.GetChild("ShakeBtn").onClick.Add(changeShake);  
                 
            }

            // A non-zero fightBuff picks the icon controller page fightBuff-1, e.g. buff 1 shows
            // page 0, then plays transition t0; this runs in guide and normal mode alike.
            if(InitGame.fightBuff!=0)
            {
                Debug.Log(mainView.GetChild("icon"));
                mainView.GetChild("icon").asCom.GetController("c1").selectedIndex=InitGame.fightBuff-1;
                mainView.GetTransition("t0").Play();
            }

            // Enables FairyGUI batching on the finished view.
            mainView.fairyBatching=true;


        }

        /// <summary>
        /// 切换摇晃设置
        /// </summary>
        void changeShake()
        {
            // A selected ShakeBtn means shaking is off; the choice goes both to AudioManager and
            // to the saved user setting as 0 or 1.
            if( mainView.GetChild("setView").asCom.GetChild("ShakeBtn").asButton.selected)
            {
                 AudioManager.instance.isShake=false;
                 UserManager.GetInstance().setShake(0);

                 

            }else
            {
                 AudioManager.instance.isShake=true;
                 UserManager.GetInstance().setShake(1);
                           
            }

        }

        /// <summary>
        /// 切换声音设置
        /// </summary>
        void changeSound()
        {
            // Same mapping as the shake button: selected means muted, saved as 0, otherwise sound
            // on and saved as 1.
            if( mainView.GetChild("setView").asCom.GetChild("soundBtn").asButton.selected)
            {
                AudioManager.instance.setSound(false);
                 UserManager.GetInstance().setSound(0);

            }else
            {
                AudioManager.instance.setSound(true);
                 UserManager.GetInstance().setSound(1);
            }


        }

        /// <summary>
        /// 增加敌方车辆图标
        /// </summary>
        public void addEnemy(UnityEngine.GameObject enemy,int id)
        {
            // Unlike the enemies found in uiComplete, the marker index comes from the caller and
            // the name is a fixed string rather than one drawn from nameList.
            ObjArrow _obj = new ObjArrow(enemy,mainView,id,"IP,IQ,IC卡,通通告诉我密码",0);
            carList.Add(_obj);
            enemy.GetComponent<PeopleNum>().objArrow = _obj;
        }


        /// <summary>
        /// 新手引导时从4秒开始倒数
        /// </summary>
        public void showGuideTime()
        {
            // Guide countdown: count is set to 4 and loopTime is called once at once, so the clock
            // shows "00:03" right away; since 3 is under ten, the tick sound and red effect start
            // too.
            count = 4;
            mainView.GetChild("n102").visible=true;
            loopTime(null);
        }

        /// <summary>
        /// 从当前时间继续倒数
        /// </summary>
        public void countGuideTime()
        {
            // Starts the repeating one-unit timer from whatever count currently holds; the guide
            // flow calls this after showGuideTime.
            doLoop(1,loopTime,null); 
        }

        /// <summary>
        /// 触发游戏结束事件
        /// </summary>
        void BackHome()
        {
            // The game counter is raised before "onBackHome" is dispatched, so listeners already
            // see the new count.
            UserManager.GetInstance().gameCount++;
            EventManager.GetInstance.DispatchEvent("onBackHome",null);
        }

        /// <summary>
        /// 点击设置
        /// </summary>
        void showHideSet()
        {
            // Toggles the settings panel's controller between page 0 and page 1.
            if(mainView.GetChild("setView").asCom.GetController("c1").selectedIndex==0)
            {
                 mainView.GetChild("setView").asCom.GetController("c1").selectedIndex=1;
            }else
            {
                 mainView.GetChild("setView").asCom.GetController("c1").selectedIndex=0;
               
            }
        }

        /// <summary>
        /// 展示乘客来喜的特效
        /// </summary>
        public void showPeopleAni()
        {
            // Ignored while the passenger or police effect is still showing, because both use the
            // same "effect" graph and flag.
            if(isPeopleEffect==false)
            {
                isPeopleEffect=true;
                GameObject obj=ResLoadManager.getRes("Prefab/chengkelaixi");

                  // Scales with the product of the height and width ratios to a 1334x750 layout:
                  // at 1334x750 the scale is 132, at 2668x1500 it is 132*2*2 = 528.
                  float scale=132*((GRoot.inst.height/750.0f)*(GRoot.inst.width/1334.0f));
                  obj.transform.localScale=new Vector3(scale,scale,scale);


                mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(obj));
                // removePeople runs once after the doOnce delay of 2, clearing both the graph and
                // the flag.
                doOnce(2,removePeople,null);

            }
                
        }


        /// <summary>
        /// 删除乘客来喜的动画
        /// </summary>
        void removePeople(object param)
        {
            // Clearing the flag lets showPeopleAni or showFightWarning play again.
            isPeopleEffect=false;
            mainView.GetChild("effect").asGraph.SetNativeObject(null);
        }

        /// <summary>
        /// 倒计时的图标播放动画
        /// </summary>
        void loopTime(object param)
        {
            // Decrements before drawing, so the tick that takes count from 1 to 0 still shows
            // "00:00"; only a later call with count already 0 takes the end branch.
            if (count > 0)
            {
                count--;
                if (count % 60 > 9)
                {
                    mainView.GetChild("TimeTf").text = "0" + Math.Floor((count / 60.0f)) + ":" + count % 60;
                } else
                {
                    mainView.GetChild("TimeTf").text = "0" + Math.Floor((count / 60.0f)) + ":0" + count % 60;
                }

                /// 如果小于10秒，播放计时器滴滴滴声音
                if(count<10)
                {
                    // Plays the tick sound on every call once count is below ten, unlike the
                    // visual change below, which happens once.
                    AudioManager.instance.playTimeTick();
                }

                if (count < 10 && isEffect == false)
                {
                    isEffect = true;
                    mainView.GetChild("TimeTf").asTextField.color = new Color(1, 0, 0);
                    // The clock effect prefab is created only on this first pass under ten,
                    // guarded by isEffect.
                    GameObject eff= (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/zhong"));

                    mainView.GetChild("clock").asCom.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(eff));
                }
            } else
            {

                // At zero the police view and its markers are removed first, then "GameOver" is
                // dispatched, then ObjArrowManager removes all markers.
                hideCopUI();
                EventManager.GetInstance.DispatchEvent("GameOver",null);
                ObjArrowManager.GetInstance().RemoveAll();

            }
        }

        /// <summary>
        /// 展示游戏的排名情况
        /// </summary>
        public void showFightRank(List<GameObject> rankList ,GameObject mycar)
        {

            // Stays 0 when mycar is not in rankList, so the player is then shown as first.
            int myRank=0;
            for (int i = 0; i < rankList.Count; i++)
            {
                /// 如果是第一名
                if (i == 0)
                {
                    // rankList is in rank order, index 0 being the leader. Each entry needs a
                    // child "huangguan02", a PeopleNum with a marker and a CarController.
                    rankList[i].transform.Find("huangguan02").gameObject.SetActive(true);
                    // The leader's marker switches to page 1 of c2 only while its isScreen is
                    // false; otherwise, like every other car, it uses page 0.
                    if(rankList[ i].GetComponent<PeopleNum>().objArrow.isScreen==false)
                    {
                        rankList[i].GetComponent<PeopleNum>().objArrow.arrow.GetController("c2").selectedIndex=1;

                    }else
                    {
                        rankList[i].GetComponent<PeopleNum>().objArrow.arrow.GetController("c2").selectedIndex=0;

                    }
                    
                }
                /// 其他的排名图标清除
                else
                {
                    // Every car other than the leader loses the crown and uses page 0, so a car
                    // that falls from first place is reset on this call.
                    rankList[i].transform.Find("huangguan02").gameObject.SetActive(false);
                    rankList[i].GetComponent<PeopleNum>().objArrow.arrow.GetController("c2").selectedIndex=0;

                }

                /// 找到自己的车的index
                if(rankList[i]==mycar)
                {
                    // Records the player's position so the fixed rows below can highlight it.
                    myRank=i;
                }

                /// 设置排名
                rankList[i].GetComponent<CarController>().rank=i;



            }




            /// 如果当前名次小于3
            if (myRank < 3)
            {
                // The fourth row repeats the player's own line only when they are outside the top
                // three (myRank 3 or above).
                mainView.GetChild("item4").visible=false;
            }
            /// 如果当前名次大于2，也就是说明自己不是前三名
            else
            {
                mainView.GetChild("item4").visible=true;
                
            }






            /// 第一名
            mainView.GetChild("item1").asCom.GetController("c1").selectedIndex=0;
            // Rows 1 to 3 read rankList[0] to rankList[2] directly, so the list must hold at least
            // three cars.
            mainView.GetChild("item1").asCom.GetChild("nameTf").text=rankList[0].GetComponent<PeopleNum>().nameStr;
            mainView.GetChild("item1").asCom.GetChild("scoreTf").text=rankList[0].GetComponent<PeopleNum>().num+"";
            if (myRank == 0)
            {
                // Page 1 of c2 highlights the row that belongs to the player.
                mainView.GetChild("item1").asCom.GetController("c2").selectedIndex=1;
            } else
            {
                mainView.GetChild("item1").asCom.GetController("c2").selectedIndex=0;
            }



            /// 第二名
            mainView.GetChild("item2").asCom.GetController("c1").selectedIndex=1;
            mainView.GetChild("item2").asCom.GetChild("nameTf").text=rankList[1].GetComponent<PeopleNum>().nameStr;
            mainView.GetChild("item2").asCom.GetChild("scoreTf").text=rankList[1].GetComponent<PeopleNum>().num+"";
            if (myRank == 1)
            {
                mainView.GetChild("item2").asCom.GetController("c2").selectedIndex=1;
            } else
            {
                mainView.GetChild("item2").asCom.GetController("c2").selectedIndex=0;
            }


            /// 第三名
            mainView.GetChild("item3").asCom.GetController("c1").selectedIndex=2;
            mainView.GetChild("item3").asCom.GetChild("nameTf").text=rankList[2].GetComponent<PeopleNum>().nameStr;
            mainView.GetChild("item3").asCom.GetChild("scoreTf").text=rankList[2].GetComponent<PeopleNum>().num+"";
            if (myRank == 2)
            {
                mainView.GetChild("item3").asCom.GetController("c2").selectedIndex=1;
            } else
            {
                mainView.GetChild("item3").asCom.GetController("c2").selectedIndex=0;
            }



            /// 我的排名
            mainView.GetChild("item4").asCom.GetController("c1").selectedIndex=3;
            // The fourth row is filled even when hidden; countTf shows myRank+1, so index 4 shows
            // "5".
            mainView.GetChild("item4").asCom.GetChild("nameTf").text=rankList[myRank].GetComponent<PeopleNum>().nameStr;
            mainView.GetChild("item4").asCom.GetChild("scoreTf").text=rankList[myRank].GetComponent<PeopleNum>().num+"";
            mainView.GetChild("item4").asCom.GetChild("countTf").text=myRank+1+"";
            if (myRank >= 3)
            {
                // Highlighted under the same condition, myRank 3 or above, that makes the row
                // visible.
                mainView.GetChild("item4").asCom.GetController("c2").selectedIndex=1;
            } else
            {
                mainView.GetChild("item4").asCom.GetController("c2").selectedIndex=0;
            }

        }


        /// <summary>
        /// 展示警力来袭
        /// </summary>
        public void showFightWarning()
        {
            // Shares isPeopleEffect with showPeopleAni, so a warning is skipped while a passenger
            // effect is playing, and the reverse.
            if(isPeopleEffect==false)
            {
                isPeopleEffect=true;

                // The police sound plays only when the warning is actually shown, not when the
                // call is skipped.
                AudioManager.instance.playCopTick();

                GameObject obj=ResLoadManager.getRes("Prefab/jingchalaile2");

                  // Same scale formula as showPeopleAni, 132 at a 1334x750 screen.
                  float scale=132*((GRoot.inst.height/750.0f)*(GRoot.inst.width/1334.0f));
                  obj.transform.localScale=new Vector3(scale,scale,scale);
                mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(obj));
                // Cleared by removePeople, the same callback the passenger effect uses.
                doOnce(2,removePeople,null);
            }
        }

        /// <summary>
        /// 警力来袭隐藏，暂时没有功能
        /// </summary>
        public void hideFightWarning()
        {
            

            
        }

        /// <summary>
        /// 车子被抓住后显示ui
        /// </summary>
        public void showCatch(GameObject obj)
        {
            // Page 1 of the root c1 controller shows the capture view; InitGame.hasCopCatch stays
            // true until hideCatch runs.
            mainView.GetController("c1").selectedIndex=1;
            InitGame.hasCopCatch=true;
            // The caught car is passed through doOnce so hideCatch receives it as data.
            doOnce(1.5f,hideCatch,obj);

        
        }


        /// <summary>
        /// 车子被抓住后隐藏掉ui，恢复本来的效果
        /// </summary>
        public void hideCatch(object data)
        {
            // data must be the GameObject given to showCatch, because it is cast and its position
            // read.
            mainView.GetController("c1").selectedIndex=0;

            // Dispatches "RefreshPeople" with the car's position, then "ResetCop", then
            // "RebornCar", and only then clears hasCopCatch, so handlers of those events still see
            // the flag set.
            EventManager.GetInstance.DispatchEvent("RefreshPeople",((GameObject)data).transform.position);
            EventManager.GetInstance.DispatchEvent("ResetCop",null);
            EventManager.GetInstance.DispatchEvent("RebornCar",data);
            InitGame.hasCopCatch=false;
        }


        /// <summary>
        /// 展示警察抓捕的视图
        /// </summary>
        public void showCopUI(string value,GameObject obj,bool isMy=false)
        {
            // Stored so hideCopUI knows whether the police sound was started for the player.
            this.isMy=isMy;

            if(isMy)
            {
                // Repeated calls while a chase is active do not restart the sound; hideCopUI
                // resets this flag.
                if(!isPlayCopAudio)
                {
                    // 播放警察声音
                    isPlayCopAudio=true;
                   
                    AudioManager.instance.playCop();

                }

                mainView.GetChild("copUI").visible=true;
                mainView.GetChild("copUI").asCom.GetChild("copName").text=value+"抓捕中";
                // Centers copUI horizontally on the root width each time it is shown.
                mainView.GetChild("copUI").x=(GRoot.inst.width-mainView.GetChild("copUI").width)/2;   
            }else
            {
                // A chase of another car stops the police sound; isPlayCopAudio is left as it was.
                AudioManager.instance.stopCop();
            }
            


            // Filled by TryGetValue; only the miss matters here.
            ObjArrow copObjArrow;

            // Keyed by the police GameObject, so repeated calls for the same car add no second
            // marker; copArrow holds the most recently added one.
            if(!copDic.TryGetValue(obj,out copObjArrow))
            {

                // The police marker is also put in carList, so dispose releases it even if
                // hideCopUI never runs.
                copArrow=new ObjArrow(obj,mainView,1,"警车",-1);
                carList.Add(copArrow);
                copDic.Add(obj,copArrow);

            }

            
            

        }


        /// <summary>
        /// 隐藏警察抓捕视图
        /// </summary>
        public void hideCopUI()
        {

            // Each police marker is hidden and taken out of carList, so carList again holds only
            // cars.
            mainView.GetChild("copUI").visible=false;
            foreach(KeyValuePair<GameObject,ObjArrow> kv  in copDic)
            {
                kv.Value.hide(); 
                carList.Remove(kv.Value);
            }
            

            // Reset so the next showCopUI for the player plays the police sound again.
            isPlayCopAudio=false;
            if(isMy)
            {
                  // Uses the isMy value from the latest showCopUI call.
                  AudioManager.instance.stopCop();
            }
          
            // Cleared after the loop, since the dictionary cannot change while it is being
            // iterated.
            copDic.Clear();

        }

        /// <summary>
        /// 增加载客点
        /// </summary>
        public void addShops()
        {
            // Existing pickup markers are removed first, so calling addShops again replaces all
            // points instead of adding to them.
            for (int i = 0; i < shopList.Count; i++)
            {

               shopList[i].RemoveSelf();

            }
            shopList.Clear();
            // Every object tagged "Shop" becomes a pickup point.
            GameObject[] list = GameObject.FindGameObjectsWithTag("Shop");

            // Values and weights are passed side by side to randomArrayByValue; the weights sum to
            // 100, and 30 fills two of the four slots.
            List<int> originalArr=new List<int>(){100,80,30,30};
            List<int> rateArr=new List<int>(){10,20,35,35};
            



            for (int i = 0; i < list.Length; i++)
            {


                // The drawn value is both the marker's number and the PeopleNum passenger count.
                int num=MathUtil.randomArrayByValue(originalArr,rateArr);

                ObjArrow _obj = new ObjArrow(list[i],mainView,0,"载客点",num);

                shopList.Add(_obj);
                // AddComponent runs on every object on each call; GetComponent then returns the
                // first PeopleNum on it.
                list[i].AddComponent<PeopleNum>();
                list[i].GetComponent<PeopleNum>().objArrow = _obj;
                list[i].GetComponent<PeopleNum>().num = num;
                list[i].GetComponent<PeopleNum>().setPeople();

                // Smaller values shrink the object: 80 to 0.7 of its size and 30 to 0.5, while 100
                // stays unchanged. Scaling multiplies the current scale.
                if(num==80)
                {
                    list[i].transform.localScale*=0.7f;
                 }
                 else if(num==30)
                  {
                      list[i].transform.localScale*=0.5f;
                   }
            }



        }

        /// <summary>
        ///  抓捕后增加载客点
        /// </summary>
        public void addShopValue(UnityEngine.GameObject obj,int value)
        {
            ObjArrow _obj = new ObjArrow(obj,mainView,0,"载客点",value);
            shopList.Add(_obj);
            obj.AddComponent<PeopleNum>();
            obj.GetComponent<PeopleNum>().objArrow = _obj;
            obj.GetComponent<PeopleNum>().num = value;
            obj.GetComponent<PeopleNum>().setPeople();

        }

        /// <summary>
        /// 随机增加载客passager图标
        /// </summary>
        /// <param name="obj"></param>
        public void addShop(UnityEngine.GameObject obj)
        {
            ///0-30秒内增加载客点
            List<int> num=new List<int>(){80,30};
            // These defaults are also the lists used when count is 90 or more, since no branch
            // below matches then.
            List<int> rate=new List<int>(){40,60};

            // Tiers by remaining time; every weight list sums to 100. Under 30: 80 or 30; 30 to
            // 59: one 80 and two 30 slots; 60 to 89: 100, 80 and two 30 slots.
            if(count<30)
            {
                 num=new List<int>(){80,30};
                 rate=new List<int>(){40,60};

            }
            /// 30-60秒
            else if(count<60)
            {
                 num=new List<int>(){80,30,30};
                 rate=new List<int>(){30,35,35};

            }
            /// 60-90秒
            else if(count<90)
            {
                 num=new List<int>(){100,80,30,30};
                 rate=new List<int>(){20,30,25,25};

            }


            
           int value=  MathUtil.randomArrayByValue(num,rate);


           // When the fight view from UIManager has a count from 0 to 60 inclusive, the drawn
           // value is replaced by 10, which matches neither 80 nor 30, so no scaling follows.
           if(UIManager.GetInstance().getFight()!=null&&UIManager.GetInstance().getFight().count>=0&&UIManager.GetInstance().getFight().count<=60)
           {
               value=10;
           }

            // Scaling happens before the marker is created here, with the same factors as in
            // addShops.
            if(value==80)
            {
              obj.transform.localScale*=0.7f;
            }else if(value==30)
            {
                obj.transform.localScale*=0.5f;
            }


            // Same linking order as addShops: marker, component, count, then setPeople.
            ObjArrow _obj = new ObjArrow(obj,mainView,0,"载客点",value);
            shopList.Add(_obj);
            obj.AddComponent<PeopleNum>();
            obj.GetComponent<PeopleNum>().objArrow = _obj;
            obj.GetComponent<PeopleNum>().num = value;
            obj.GetComponent<PeopleNum>().setPeople();

        }

        /// <summary>
        /// 增加固定50人的警察载客点图标
        /// </summary>
        /// <param name="obj"></param>
        public void addShop50(UnityEngine.GameObject obj)
        {
            // Fixed value of 50 and marked isCop; the object's scale is left unchanged.
            ObjArrow _obj = new ObjArrow(obj,mainView,0,"载客点",50);
            _obj.isCop=true;

            shopList.Add(_obj);
            obj.AddComponent<PeopleNum>();
            obj.GetComponent<PeopleNum>().objArrow = _obj;
            obj.GetComponent<PeopleNum>().num = 50;
            obj.GetComponent<PeopleNum>().setPeople();

        }


        /// <summary>
        /// Disposes every car marker, including police markers not yet removed by hideCopUI, and
        /// every pickup marker, before the base view is released.
        /// </summary>
        public override void dispose()
        {
            for (int i = 0; i < carList.Count; i++)
            {
                carList[i].dispose();
            }
            carList.Clear();
            for (int i = 0; i < shopList.Count; i++)
            {
                shopList[i].dispose();
            }
            shopList.Clear();
            base.dispose();
        }

        void addObj(GameObject obj)
        {
              



        }



    }
}
