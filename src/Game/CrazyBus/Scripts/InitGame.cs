/*
 * Runs one match of the car game from a single MonoBehaviour. Start shows the login scene and
 * subscribes handlers to named events. "BeginGame" then goes through guide mode, a gift screen or
 * an ad query before intoFightScene spawns the player car, five AI cars and two cop cars, with
 * shops following three seconds later. During a match a repeating 0.05 s timer (GetPeople) moves
 * passengers from shops to the cars touching them and re-sorts the ranking, while Update follows
 * the player with the camera, sends AI cars to shops and sets the cops on the leading car in the
 * 0–60 window of the fight count. disposeAll tears a match down before a replay or a return home,
 * and the public static flags let other code read or set match state.
 */
using UnityEngine;
using System.Collections.Generic;
using BELMEZA;
using DW;
using Game.CrazyBus.Scripts.UI;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Needs map, map2, shadow, shouye and cameraParent assigned on the component; Start
    /// dereferences shadow and shouye straight away.
    /// </summary>
    public class InitGame : MonoBehaviour
    {
        /// <summary>
        /// When this is true as the component starts, Start calls beginGame directly and then
        /// clears the flag, so the login screen is skipped exactly once.
        /// </summary>
        public static bool IsReplay = false;
        /// <summary>
        /// Number of shops initShop places at match start, each at a point drawn with
        /// MathUtil.randomRemove from a copy of the ShopPoint objects.
        /// </summary>
        int shopNum = 4;

        int copNum = 1;

        /// <summary>
        /// map and map2 are switched on together for the fight and off for the login scene by
        /// showFightGameObject and showLoginGameObject.
        /// </summary>
        public GameObject map;
        public GameObject map2;

        /// <summary>
        /// Must carry a ShadowProjector; its camera is set to shouye's "Camera" child on the login
        /// scene and through setCamera2 for the fight.
        /// </summary>
        public GameObject shadow;

        /// <summary>
        /// 首页地图
        /// </summary>
        public GameObject shouye;

        /// <summary>
        /// 照相机父物体
        /// </summary>
        public GameObject cameraParent;

        /// <summary>
        /// Set true by the "dj_mfzs_ready_success" handler and false by "dj_mfzs_ready_fail".
        /// </summary>
        bool djVideo;

        /// <summary>
        /// 小车gameobject
        /// </summary>
        GameObject myCar;

        /// <summary>
        /// 商店集合
        /// </summary>
        List<GameObject> shopList = new List<GameObject>();
        /// <summary>
        /// Appended and removed alongside shopList in initShop, RefreshPeople, GetPeople and
        /// refreshShop, so index i normally describes shopList[i]; initShop clears both at the
        /// start of a match.
        /// </summary>
        List<Vector3> shopPosList = new List<Vector3>();
        /// <summary>
        /// Holds the two cop cars from initPoliceCar; ResetCop, freshCopCd and Update index [0] and
        /// [1] directly, so both must exist.
        /// </summary>
        List<GameObject> copList = new List<GameObject>();

        /// <summary>
        /// 所有点信息
        /// </summary>
        List<GameObject> pointList = new List<GameObject>();
        /// <summary>
        /// True while a match or the guide level runs; Update moves the camera only while it is
        /// set, and gameOver and onBackHome clear it.
        /// </summary>
        public static bool isBeginGame;
        /// <summary>
        /// Reset to false by intoFightScene at the start of each match.
        /// </summary>
        public static bool hasCopCatch;
        /// <summary>
        /// AI车集合
        /// </summary>
        List<GameObject> AiCarList = new List<GameObject>();
        /// <summary>
        /// 所有车集合
        /// </summary>
        List<GameObject> allCar = new List<GameObject>();

        /// <summary>
        /// 第一次商点位置集合
        /// </summary>
        List<GameObject> hasPoint = new List<GameObject>();
        List<Vector3> paramList = new List<Vector3>();
        /// <summary>
        /// 新手关卡类
        /// </summary>
        GuideLevel guideLevel;

        /// <summary>
        /// Captured in initMy: ori is the camera parent's start position and offset is the player's
        /// spawn position, the pair Update uses to follow the car.
        /// </summary>
        Vector3 ori;
        Vector3 offset;
        /// <summary>
        /// Reset to 0 in disposeAll.
        /// </summary>
        int peopleCount;
        /// <summary>
        /// Set true by initShop once the first shops exist; from then on it enables the AI
        /// shop-targeting block in Update.
        /// </summary>
        bool isRefreshShop;
        /// <summary>
        /// Scratch vector rewritten every frame by Update for the camera follow.
        /// </summary>
        Vector3 result;

        /// <summary>
        /// 使用其他技能造成伤害 每次重新游戏重置为0
        /// </summary>
        public static int fightBuff = 0;

        /// <summary>
        /// Order matters: initUI shows the login scene first, and the IsReplay check comes after
        /// every AddEventListener call, so a replay started from here finds all handlers already
        /// registered.
        /// </summary>
        void Start()
        {
            // Caps the frame rate at 60 and turns multitouch off, so only one touch drives input.
            Application.targetFrameRate = 60;
            Input.multiTouchEnabled = false;
            UserManager.GetInstance();
            ResLoadManager.preLoad("Prefab/chengkelaixi");
            ResLoadManager.preLoad("Prefab/2jisuanhua");
            ResLoadManager.preLoad("Prefab/1jisuanhua");
            ResLoadManager.preLoad("Prefab/human1");
            ResLoadManager.preLoad("Prefab/human2");
            ResLoadManager.preLoad("Prefab/human3");
            ResLoadManager.preLoad("Prefab/human4");
            ResLoadManager.preLoad("Prefab/human5");
            initUI();
            // Event names are string keys into EventManager; "respawn" and "RebornCar" are not
            // added here but only once a match starts, in intoFightScene.
            EventManager.GetInstance.AddEventListener("BeginGame", beginGame);
            EventManager.GetInstance.AddEventListener("GameOver", gameOver);
            EventManager.GetInstance.AddEventListener("PropBegin", intoFightScene);
            EventManager.GetInstance.AddEventListener("onReplay", onReplay);
            EventManager.GetInstance.AddEventListener("onBackHome", onBackHome);
            EventManager.GetInstance.AddEventListener("RefreshPeople", RefreshPeople);
            EventManager.GetInstance.AddEventListener("ResetCop", ResetCop);
            EventManager.GetInstance.AddEventListener("skinChange", SkinChange);

            // Both names share the key "dj_mfzs" that beginGame passes to
            // ADManager.Instance.IsAdReady; either handler ends the pre-match flow.
            EventManager.GetInstance.AddEventListener("dj_mfzs_ready_fail", djFail);
            EventManager.GetInstance.AddEventListener("dj_mfzs_ready_success", djSuccess);
            shadow.SetActive(true);
            // Find returns null if shouye has no "Camera" child, and reading gameObject from it
            // would then throw.
            shadow.GetComponent<ShadowProjector>().setCamera(shouye.transform.Find("Camera").gameObject);
            // beginGame is called directly here rather than through the "BeginGame" event.
            if (IsReplay)
            {
                beginGame(null);
                IsReplay = false;
            }

            // Runs on every Start, after the replay branch.
            UserManager.GetInstance().setTotalLogin();
        }

        /// <summary>
        /// With no ad flag, the match starts at once.
        /// </summary>
        void djFail(object data)
        {
            djVideo = false;
            intoFightScene(null);
        }

        /// <summary>
        /// Sets the flag and then applies the every-third-game rule also used in beginGame's editor
        /// path.
        /// </summary>
        void djSuccess(object data)
        {
            djVideo = true;
            // gameCount divisible by 3, including 0, opens a FightGift screen instead of starting
            // the match; for example 6 shows the gift and 7 starts the fight.
            if (UserManager.GetInstance().gameCount % 3 == 0)
            {
                new UI.FightGift();

            }
            else
            {
                intoFightScene(null);
            }
        }

        /// <summary>
        /// 皮肤变化事件
        /// </summary>
        /// <param name="_data"></param>
        void SkinChange(object _data)
        {
            UIManager.GetInstance().changeLoginSkin();
        }
        /// <summary>
        /// Teleports both cops back to their CopPoint and CopPoint2 markers and sets isCd, so
        /// Update drives them home instead of chasing.
        /// </summary>
        void ResetCop(object data)
        {
            copList[0].transform.position = GameObject.FindWithTag("CopPoint").transform.position;
            copList[0].GetComponent<CarController>().isCd = true;
            copList[1].transform.position = GameObject.FindWithTag("CopPoint2").transform.position;
            copList[1].GetComponent<CarController>().isCd = true;
            // One-shot 5 s timer that ends the cooldown; disposeAll removes freshCopCd, so a
            // pending call is dropped when the match is torn down.
            FairyGUI.Timers.inst.Add(5.0f, 1, freshCopCd);
        }
        /// <summary>
        /// Timer callback; its data argument is ignored.
        /// </summary>
        void freshCopCd(object data)
        {
            copList[0].GetComponent<CarController>().isCd = false;
            copList[1].GetComponent<CarController>().isCd = false;
        }
        /// <summary>
        /// Spawns an extra shop at the position given in the event data, which must be a boxed
        /// Vector3 or the cast throws. Unlike initShop it takes the prefab from
        /// ResLoadManager.getRes, records no hasPoint entry and registers through addShop50.
        /// </summary>
        void RefreshPeople(object data)
        {
            GameObject people = ResLoadManager.getRes("Prefab/Shop");
            Vector3 pos = (Vector3)data;
            // Clamps x below -3.9 and y below 0, so (-5, -1, 2) becomes (-3.9, 0, 2).
            if (pos.x < -3.9)
            {
                pos.x = -3.9f;
            }
            if (pos.y < 0)
            {
                pos.y = 0;
            }
            people.transform.position = pos;
            people.AddComponent<Shop>();
            shopList.Add(people);
            shopPosList.Add(people.transform.position);
            UIManager.GetInstance().addShop50(people);

        }

        
        /// <summary>
        /// Clears isBeginGame first so Update stops following myCar before disposeAll destroys it.
        /// </summary>
        void onBackHome(object _data)
        {
            isBeginGame = false;
            disposeAll();
            UIManager.GetInstance().showLogin();
            showLoginGameObject();
        }

        /// <summary>
        /// Hides the fight maps, shows the home scene and points the shadow projector back at the
        /// home camera.
        /// </summary>
        void showLoginGameObject()
        {
            map.SetActive(false);
            map2.SetActive(false);
            shouye.SetActive(true);
            // Restarts the random animations on the "human" child of each of the five numbered
            // children of shouye.
            shouye.transform.Find("01/human").GetComponent<RandomPlayAniOnStart>().rePlay();
            shouye.transform.Find("02/human").GetComponent<RandomPlayAniOnStart>().rePlay();
            shouye.transform.Find("03/human").GetComponent<RandomPlayAniOnStart>().rePlay();
            shouye.transform.Find("04/human").GetComponent<RandomPlayAniOnStart>().rePlay();
            shouye.transform.Find("05/human").GetComponent<RandomPlayAniOnStart>().rePlay();
            shadow.GetComponent<ShadowProjector>().setCamera(shouye.transform.Find("Camera").gameObject);
        }
        /// <summary>
        /// Reverse of showLoginGameObject; it must run before initPointList, because
        /// FindGameObjectsWithTag returns only active objects.
        /// </summary>
        void showFightGameObject()
        {
            map.SetActive(true);
            map2.SetActive(true);
            shouye.SetActive(false);
            shadow.GetComponent<ShadowProjector>().setCamera2();
        }

        /// <summary>
        /// 重新开始游戏事件
        /// </summary>
        /// <param name="_data"></param>
        void onReplay(object _data)
        {
            // Tears the match down now and starts the next one after a delay.
            disposeAll();
 
            // The 0.1 s one-shot delay lets Unity's deferred Destroy remove the old cars before
            // intoFightScene collects cars by the "Enemy" tag.
            FairyGUI.Timers.inst.Add(0.1f, 1, beginGame);
        }

        /// <summary>
        /// 销毁所有gameobject 
        /// </summary>
        private void disposeAll()
        {
            // Destroys the AI cars, cops, shops and player car and empties their lists. Emptying
            // copList makes initPoliceCar build fresh cops next match, while pointList and allCar
            // are rebuilt in intoFightScene.
            for (int i = 0; i < AiCarList.Count; i++)
            {
                Destroy(AiCarList[i]);
            }
            AiCarList.Clear();
            for (int i = 0; i < copList.Count; i++)
            {
                Destroy(copList[i]);
            }
            copList.Clear();
            for (int i = 0; i < shopList.Count; i++)
            {
                Destroy(shopList[i]);
            }
            shopList.Clear();
            // Points are freed here; the loop below cancels the shop, passenger and cop-cooldown
            // timers and stops cop audio.
            hasPoint.Clear();
            FairyGUI.Timers.inst.Remove(GetPeople);
            FairyGUI.Timers.inst.Remove(initShop);
            FairyGUI.Timers.inst.Remove(freshCopCd);
            AudioManager.instance.stopCop();
            peopleCount = 0;
            Destroy(myCar);
            UIManager.GetInstance().DisposeAll();
        }

        /// <summary>
        /// "RebornCar" handler: the data must be the car GameObject. It makes the rigidbody dynamic
        /// again, moves the car to a random Point and zeroes its rotation.
        /// </summary>
        void RebornCar(object _data)
        {
            GameObject _go = _data as GameObject;
            _go.GetComponent<Rigidbody>().isKinematic = false;
            // Draws from a fresh copy so pointList itself is untouched; because each call starts
            // from the full list, two cars may land on the same point.
            List<GameObject> copy = new List<GameObject>(pointList.ToArray());
            _go.transform.position = MathUtil.randomRemove(copy).transform.position;
            _go.transform.eulerAngles = new Vector3(0, 0, 0);

            // Switching "chebao" under the current skin off and on makes Unity run its OnDisable
            // and OnEnable again.
            if (_go.GetComponent<SkinController>() != null)
            {
                string skin = _go.GetComponent<SkinController>().skin;
                _go.transform.Find(skin + "/chebao").gameObject.SetActive(false);
                _go.transform.Find(skin + "/chebao").gameObject.SetActive(true);
            }
            
        }

        /// <summary>
        /// 游戏结束事件
        /// </summary>
        /// <param name="_data"></param>
        void gameOver(object _data = null)
        {
            // Stops the passenger timer at once, so shop counts freeze before ranking.
            isBeginGame = false;
            FairyGUI.Timers.inst.Remove(GetPeople);
            // Guide mode (getNewGuide() == 1) shows no rank or result screen here.
            if (UserManager.GetInstance().getNewGuide() != 1)
            {
                // Orders cars by passenger count descending, breaking ties by higher id first. For
                // example, A (num 5, id 2) and B (num 5, id 3) sort as B, A, and a car with num 7
                // goes ahead of both; GetPeople uses the same order.
                allCar.Sort((left, right) =>
                {
                    if (left.GetComponent<PeopleNum>().num > right.GetComponent<PeopleNum>().num)
                    {
                        return -1;
                    }
                    else if (left.GetComponent<PeopleNum>().num == right.GetComponent<PeopleNum>().num)
                    {
                        if (left.GetComponent<PeopleNum>().id > right.GetComponent<PeopleNum>().id)
                        {
                            return -1;
                        }
                        else
                        {
                            return 1;
                        }

                    }
                    else
                    {
                        return 1;
                    }
                });
                // Both screens receive the sorted list plus myCar, so they can pick out the
                // player's place.
                UIManager.GetInstance().showFightRank(allCar, myCar);
                UIManager.GetInstance().showResult(allCar, myCar);
            }
        }
        /// <summary>
        /// 重设车位置
        /// </summary>
        /// <param name="car"></param>
        void ResetCar(object car)
        {
            // "respawn" handler: the data is the car. It picks a random Point as RebornCar does
            // but leaves physics and rotation unchanged.
            List<GameObject> copy = new List<GameObject>(pointList.ToArray());
            (car as GameObject).transform.position = MathUtil.randomRemove(copy).transform.position;
        }




        /// <summary>
        /// Called once from Start to show the login UI and home scene.
        /// </summary>
        void initUI()
        {
            // The result is discarded; only the call itself matters here.
            UserManager.GetInstance();
            UIManager.GetInstance().showLogin();
            showLoginGameObject();
        }

        /// <summary>
        /// 开始游戏事件
        /// </summary>
        /// <param name="data"></param>
        void beginGame(object data)
        {
            // fightBuff goes back to 0 for every new match, before any route below is chosen.
            fightBuff = 0;
            // The guide route builds a GuideLevel from the scene objects and marks the game as
            // begun; Update then follows guideLevel's car.
            if (UserManager.GetInstance().getNewGuide() == 1)//初始第一关进行引导  
            {
                isBeginGame = true;
                guideLevel = new GuideLevel(map, map2, shadow, shouye, cameraParent);
            }
            else
            {

                // The first two games always open a FightGift screen.
                if (UserManager.GetInstance().totalGame < 2)
                {
                    new UI.FightGift();
                }
                else
                {
                    // Later games wait for the ad reply: djFail or djSuccess then starts the
                    // match.
                    ADManager.Instance.IsAdReady("dj_mfzs");
                    // In the Windows editor the gameCount % 3 rule is applied at once instead of
                    // waiting for the ad reply.
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        if (UserManager.GetInstance().gameCount % 3 == 0)
                        {
                            new UI.FightGift();
                        }
                        else
                        {
                            intoFightScene(null);
                        }
                    }
                }



            }
        }

        /// <summary>
        /// 进入战斗界面
        /// </summary>
        /// <param name="_data"></param>
        void intoFightScene(object _data)
        {

            // Registered only when a match starts, so "respawn" and "RebornCar" have no handler on
            // the login scene.
            EventManager.GetInstance.AddEventListener("respawn", ResetCar);
            EventManager.GetInstance.AddEventListener("RebornCar", RebornCar);

            // Shows the fight maps first, because the Point, ShopPoint and CopPoint lookups below
            // depend on those objects being active.
            showFightGameObject();
            hasCopCatch = false;
            isBeginGame = true;
            // Rescans Point objects for each match.
            initPointList();
            // initMy and initAI both draw spawn points from this one copy through
            // MathUtil.randomRemove.
            List<GameObject> copy = new List<GameObject>(pointList.ToArray());

            initMy(copy);
            initAI(copy);
            initPoliceCar();
            UIManager.GetInstance().showFight();
            UIManager.GetInstance().hideCopUI();
            // Shops appear after a one-shot 3 s delay, and initShop then starts the GetPeople
            // timer.
            FairyGUI.Timers.inst.Add(3.0f, 1, initShop);
           

            // allCar is rebuilt from every object tagged "Enemy" (initAI tags its cars so) plus
            // myCar; this is the list sorted for the ranking.
            GameObject[] list = GameObject.FindGameObjectsWithTag("Enemy");
           
            allCar.Clear();
            for (int i = 0; i < list.Length; i++)
            {
                allCar.Add(list[i]);
            }
            allCar.Add(myCar);

            UIManager.GetInstance().showFightRank(allCar, myCar);
            
        }

        /// <summary>
        /// 获取点和AI初始化
        /// </summary>
        private void initPointList()
        {
            // Clearing first keeps points from an earlier match from piling up.
            pointList.Clear();
            GameObject[] points = GameObject.FindGameObjectsWithTag("Point");
            for (int i = 0; i < points.Length; i++)
            {
                pointList.Add(points[i]);
            }
        }

        /// <summary>
        /// 初始化警车
        /// </summary>
        private void initPoliceCar(object _data = null)
        {
            // Builds cops only when copList is empty, so a second call in the same match does
            // nothing.
            if (copList.Count == 0)
            {
                // Each cop starts kinematic at its marker and stays parked until Update clears
                // isKinematic and enables its CarAI.
                GameObject cop = GameObject.Instantiate((GameObject)Resources.Load("Prefab/CopCar"));
                cop.transform.position = GameObject.FindWithTag("CopPoint").transform.position;
                cop.GetComponent<Rigidbody>().isKinematic = true;
                cop.GetComponent<CarAI>().isCop = true;
                copList.Add(cop);

                GameObject cop2 = GameObject.Instantiate((GameObject)Resources.Load("Prefab/CopCar"));
                cop2.transform.position = GameObject.FindWithTag("CopPoint2").transform.position;
                cop2.GetComponent<Rigidbody>().isKinematic = true;
                cop2.GetComponent<CarAI>().isCop = true;
                copList.Add(cop2);
            }
        }



        /// <summary>
        /// 初始化AI
        /// </summary>
        /// <param name="p"></param>
        private void initAI(List<GameObject> p)
        {
            // Spawns five AI cars at spawn points drawn from the shared copy p.
            for (int i = 0; i < 5; i++)
            {
                GameObject ai = GameObject.Instantiate((GameObject)Resources.Load("Prefab/Car5"));
                // intoFightScene finds these cars again through this tag.
                ai.tag = "Enemy";
                ai.transform.position = MathUtil.randomRemove(p).transform.position;
                // Every AI shares the same pointList reference, not a copy.
                ai.GetComponent<CarAI>().pointList = pointList;
                ai.GetComponent<CarAI>().ChangeTarget(MathUtil.randomList(pointList));
                ai.transform.Find("HeadCollider").GetComponent<HitScript>().skin = "Small";
                ai.AddComponent<PeopleNum>();
                // AI ids run 2 to 6 and the player is 1; the id only breaks ranking ties.
                ai.GetComponent<PeopleNum>().id = i + 2;

                // AI cars get the empty skin string, while the player gets a named skin in initMy.
                ai.GetComponent<SkinChange>().changeSkin(string.Empty);
                ai.GetComponent<CarAI>().enabled = true;
                ai.AddComponent<SkinController>();
                AiCarList.Add(ai);
            }
        }

        /// <summary>
        /// 初始化我自己
        /// </summary>
        /// <param name="p"></param>
        private void initMy(List<GameObject> p)
        {
            // Builds the player car and records the camera pairing that Update uses to follow it.
            myCar = GameObject.Instantiate((GameObject)Resources.Load("Prefab/Car5"));
            myCar.name = "MyCar";
            myCar.transform.position = MathUtil.randomRemove(p).transform.position;
            // Places the camera parent at a fixed offset of (-0.525, 3.74, 3.295) from the spawn
            // point; ori and offset store that pairing.
            cameraParent.transform.position = myCar.transform.position + new Vector3(-0.525f, 3.7400002f, 3.295f);
            ori = cameraParent.transform.position;
            offset = myCar.transform.position;
            // Sets mass on the player's HeadCollider HitScript; AI cars set skin there instead.
            myCar.transform.Find("HeadCollider").GetComponent<HitScript>().mass = 1f;
            myCar.AddComponent<PeopleNum>();
            myCar.GetComponent<PeopleNum>().levels = UserManager.GetInstance().getLevel();
            myCar.GetComponent<PeopleNum>().nameStr = UserManager.GetInstance().getName();
            myCar.GetComponent<PeopleNum>().id = 1;
            myCar.AddComponent<SkinController>();
            myCar.GetComponent<CarController>().isMyCar = true;
            // The skin name is looked up in SkinUI.skins by the player's currentSkin index.
            myCar.GetComponent<SkinChange>().changeSkin(UI.SkinUI.skins[UserManager.GetInstance().currentSkin]);
            // Toggling "Small/chebao" off and on restarts that object, as RebornCar does for the
            // current skin.
            myCar.transform.Find("Small/chebao").gameObject.SetActive(false);
            myCar.transform.Find("Small/chebao").gameObject.SetActive(true);
        }

        /// <summary>
        /// Timer callback started 3 s into a match; it destroys any existing shops and then places
        /// shopNum new ones at random ShopPoint markers.
        /// </summary>
        void initShop(object param)
        {
            //清除之前的商店
            for (int i = shopList.Count - 1; i >= 0; i--)
            {
                Destroy(shopList[i]);
            }
            shopList.Clear();
            shopPosList.Clear();

            //初始化商店
            GameObject[] points = GameObject.FindGameObjectsWithTag("ShopPoint");
            // The copy is consumed by randomRemove so shopNum draws come from one list; each
            // chosen point is also recorded in hasPoint, which refreshShop uses to avoid occupied
            // points.
            List<GameObject> copy = new List<GameObject>();
            for (int i = 0; i < points.Length; i++)
            {
                copy.Add(points[i]);
            }

            // Each shop gets a Shop component; GetPeople reads its colliders list.
            for (int i = 0; i < shopNum; i++)
            {
                GameObject people = GameObject.Instantiate((GameObject)Resources.Load("Prefab/Shop"));
                GameObject point = MathUtil.randomRemove(copy);
                people.transform.position = point.transform.position;
                hasPoint.Add(point);
                people.AddComponent<Shop>();
                shopList.Add(people);
                shopPosList.Add(people.transform.position);
            }
            // Turns on the AI targeting block in Update from this point on.
            isRefreshShop = true;
            UIManager.GetInstance().showFightShop();
            // Removing before adding keeps a single GetPeople timer running; a repeat count of -1
            // keeps it firing every 0.05 s until it is removed.
            FairyGUI.Timers.inst.Remove(GetPeople);
            FairyGUI.Timers.inst.Add(0.05f, -1, GetPeople);
        }

        /// <summary>
        /// 吃商店的逻辑
        /// </summary>
        /// <param name="data"></param>
        void GetPeople(object data)
        {

            // Each tick, every collider touching a shop moves one passenger: the car's PeopleNum
            // gains and the shop's PeopleNum loses one. Once a shop reaches 0 the method returns
            // at once, skipping the remaining shops and the sort that tick. For example, a shop
            // holding 1 and touched by two cars gives its last passenger to the first car only.
            for (int i = 0; i < shopList.Count; i++)
            {
                List<GameObject> colliders = shopList[i].GetComponent<Shop>().colliders;
                if (colliders.Count > 0)
                {
                    for (int j = 0; j < colliders.Count; j++)
                    {

                        // Each collider must carry a HitAssist pointing at its car root; roots
                        // without PeopleNum are skipped and take nothing from the shop.
                        PeopleNum you = colliders[j].gameObject.GetComponent<HitAssist>().rootGameObject.GetComponent<PeopleNum>();
                        if (you != null)
                        {


                            // Cars tagged "Car" get 1 + per/100 for fightBuff 1 to 3, so fightBuff
                            // 2 gives 1.15. Other tags, such as the AI cars' "Enemy", add 1.
                            if (colliders[j].gameObject.GetComponent<HitAssist>().rootGameObject.tag == "Car")
                            {
                                if (fightBuff == 1)
                                {
                                    you.AddPeople(1 + per1 / 100f, false);
                                }
                                else if (fightBuff == 2)
                                {
                                    you.AddPeople(1 + per2 / 100f, false);
                                }
                                else if (fightBuff == 3)
                                {
                                    you.AddPeople(1 + per3 / 100f, false);
                                }
                                else
                                {
                                    you.AddPeople(1);
                                }

                            }
                            else
                            {
                                you.AddPeople(1);
                            }

                            // Only the player's car speaks, and it is passed the number of
                            // touching colliders.
                            if (colliders[j].gameObject.GetComponent<HitAssist>().rootGameObject == myCar)
                            {
                                you.say(colliders.Count);//说话
                            }
                            // One passenger leaves the shop per collider, whatever amount the car
                            // received.
                            shopList[i].GetComponent<PeopleNum>().deletePeople();
                            if (shopList[i].GetComponent<PeopleNum>().num == 0)
                            {
                                // The list entries are dropped now so later loops no longer see
                                // this shop, while destruction waits for a 0.001 s one-shot timer
                                // that calls removeShop.
                                FairyGUI.Timers.inst.Add(0.001f, 1, removeShop, shopList[i]);
                                shopList.RemoveAt(i);
                                shopPosList.RemoveAt(i);
                                return;

                            }
                        }
                    }
                }
            }
            // Re-sorts with the same order as gameOver and pushes the ranking to the UI every tick
            // that no shop emptied.
            allCar.Sort((left, right) =>
            {
                if (left.GetComponent<PeopleNum>().num > right.GetComponent<PeopleNum>().num)
                {
                    return -1;
                }
                else if (left.GetComponent<PeopleNum>().num == right.GetComponent<PeopleNum>().num)
                {
                    if (left.GetComponent<PeopleNum>().id > right.GetComponent<PeopleNum>().id)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }

                }
                else
                {
                    return 1;
                }
            });
            UIManager.GetInstance().showFightRank(allCar, myCar);
        }
        /// <summary>
        /// Removes the shop's UI arrow, destroys the shop and asks refreshShop for a replacement.
        /// Reading the position after Destroy still works because Unity destroys objects at the end
        /// of the frame.
        /// </summary>
        private void removeShop(object param)
        {
            ((GameObject)param).GetComponent<PeopleNum>().objArrow.RemoveSelf();
            Destroy((GameObject)param);
            // The emptied shop's position is what refreshShop uses to free its point in hasPoint.
            refreshShop(((GameObject)param).transform.position);
        }

        /// <summary>
        /// 重新刷新商店位置
        /// </summary>
        /// <param name="param"></param>
        void refreshShop(Vector3 param)
        {
            // No replacement is made while the fight count is between 0 and 60, the same window in
            // which the cops chase.
            if (UI.UIManager.GetInstance().getFight() != null)
            {

                if (UI.UIManager.GetInstance().getFight().count >= 0 && UI.UIManager.GetInstance().getFight().count <= 60)
                {
                    return;
                }
            }

            // Candidates exclude every point still listed in hasPoint.
            GameObject[] points = GameObject.FindGameObjectsWithTag("ShopPoint");
            List<GameObject> copy = new List<GameObject>();
            for (int i = 0; i < points.Length; i++)
            {
                if (hasPoint.Contains(points[i])) continue;
                copy.Add(points[i]);
            }
            // The new point is drawn before the old one is freed below, so the point that just
            // emptied cannot be chosen straight away.
            GameObject point = MathUtil.randomRemove(copy);

            // Matches by exact float equality, which holds because shop positions were copied from
            // the point transforms.
            for (int i = 0; i < hasPoint.Count; i++)
            {
                if (hasPoint[i].transform.position.x == param.x)
                {
                    if (hasPoint[i].transform.position.y == param.y)
                    {
                        if (hasPoint[i].transform.position.z == param.z)
                        {
                            hasPoint.RemoveAt(i);
                        }
                    }
                }
            }

            // On isHard == 2 with getTime between 50 and 90 exclusive, no shop is added while more
            // than two points stay occupied. For example, at time 70 with three occupied none is
            // added, and with two one is added.
            if (UI.UIManager.GetInstance().getTime() < 90 && UI.UIManager.GetInstance().getTime() > 50 && UI.UserManager.GetInstance().isHard == 2 && hasPoint.Count>2)
            {
                return;
            }
            hasPoint.Add(point);
            
            // Replacements come from ResLoadManager.getRes, like RefreshPeople's shops, and are
            // registered with the UI through addShop.
            GameObject people = ResLoadManager.getRes("Prefab/Shop");
            people.transform.position = point.transform.position;
            people.AddComponent<Shop>();
            shopList.Add(people);
            shopPosList.Add(people.transform.position);
            // The UI is told about the new shop here; initShop uses showFightShop instead.
            UIManager.GetInstance().addShop(people);

        }


        void Update()
        {
            // Guide mode follows guideLevel's car with guideLevel's own ori and offset, unless
            // showOther is set.
            if (UserManager.GetInstance().getNewGuide() == 1)//初始第一关进行引导
            {
                if (isBeginGame && !guideLevel.showOther)
                {
                    result = guideLevel.offset - guideLevel.myCar.transform.position;
                    result.y = 0;
                    cameraParent.transform.position = guideLevel.ori - result;
                }
            }
            else
            {
                if (isBeginGame)
                {
                    // Horizontal follow: with spawn (2,0,5) and the car at (4,1,8), result is
                    // (-2,-1,-3), or (-2,0,-3) after zeroing y, so the camera sits at ori +
                    // (2,0,3).
                    result = offset - myCar.transform.position;
                    result.y = 0;
                    cameraParent.transform.position = ori - result;


                }
                // Runs every frame once initShop has placed shops.
                if (isRefreshShop)
                {
                    if (UI.UIManager.GetInstance().getFight() != null)
                    {
                        // When the fight count is exactly 117, the people animation is shown.
                        if (UI.UIManager.GetInstance().getFight().count == 117)
                        {
                            UI.UIManager.GetInstance().showPeopleAni();
                        }
                    }
                    // For each AI car the shop target is chosen again every frame.
                    for (int i = 0; i < AiCarList.Count; i++)
                    {

                        GameObject near = null;
                        float dis = 9999;//最近距离
                        if (shopList.Count > 0)
                        {
                            // A random shop is targeted first as a fallback, used when no shop
                            // below qualifies.
                            near = shopList[UnityEngine.Random.Range(0, shopList.Count)];
                            AiCarList[i].GetComponent<CarAI>().ChangeTarget(near);
                            for (int j = 0; j < shopList.Count; j++)
                            {
                                // A shop qualifies if at most two cars target it or it already
                                // lists this car. The nearest qualifying shop wins, and because
                                // dis starts at 9999 the first one found always replaces the
                                // fallback. For example, with shops at 10 (three other cars) and
                                // 20 (one car), the car heads for the one at 20.
                                if (shopList[j].GetComponent<Shop>().TargetCar.Count <= 2 || shopList[j].GetComponent<Shop>().TargetCar.Contains(AiCarList[i]))
                                {
                                    float currdis = Vector3.Distance(AiCarList[i].transform.position, shopList[j].transform.position);
                                    if (currdis < dis)
                                    {
                                        dis = currdis;
                                        near = shopList[j];
                                        // A car is listed once on each stop it has headed for.
                                        if (!shopList[j].GetComponent<Shop>().TargetCar.Contains(AiCarList[i]))
                                        {
                                            shopList[j].GetComponent<Shop>().TargetCar.Add(AiCarList[i]);
                                        }
                                        AiCarList[i].GetComponent<CarAI>().ChangeTarget(near);
                                    }
                                }

                            }
                        }
                        else
                        {
                            // With no shops left, the AI gets ChangeTarget3 instead.
                            AiCarList[i].GetComponent<CarAI>().ChangeTarget3();
                        }
                    }

                }
                if (UI.UIManager.GetInstance().getFight() != null)
                {

                    // The warning shows while the fight count is between 59 and 60 and is hidden
                    // at any other count.
                    if (UI.UIManager.GetInstance().getFight().count <= 60 && UI.UIManager.GetInstance().getFight().count >= 59)
                    {

                        UI.UIManager.GetInstance().showFightWarning();
                    }
                    else
                    {
                        if (UI.UIManager.GetInstance().getFight() != null)
                        {
                            UI.UIManager.GetInstance().hideFightWarning();
                        }
                    }
                }
                #region 警车排名
                // Within the 0–60 count window, finds the car carrying the most passengers and
                // sets both cops on it.
                if (UI.UIManager.GetInstance().getFight() != null)
                {
                    if (UI.UIManager.GetInstance().getFight().count >= 0 && UI.UIManager.GetInstance().getFight().count <= 60)
                    {
                        if (myCar != null)// 出现空
                        {
                            // Starts from the player and lets AI cars win ties with >=, so a later
                            // AI in the list beats earlier ones. For example, if the player, AI 1
                            // and AI 3 all have 8, AI 3 is the leader.
                            float maxPeople = 0;
                            GameObject maxPeopleObj = null;

                            maxPeople = myCar.GetComponent<PeopleNum>().num;
                            maxPeopleObj = myCar;
                            for (int i = 0; i < AiCarList.Count; i++)
                            {

                                // The leader gets setCopTarget(true) below and every other car
                                // gets false.
                                if (AiCarList[i].GetComponent<PeopleNum>().num >= maxPeople)
                                {
                                    maxPeople = AiCarList[i].GetComponent<PeopleNum>().num;
                                    maxPeopleObj = AiCarList[i];
                                }
                            }
                            // The player hears sayWudi when leading and sayFollow otherwise.
                            if (maxPeopleObj == myCar)
                            {
                                myCar.GetComponent<PeopleNum>().sayWudi();
                                myCar.GetComponent<CarController>().setCopTarget(true);
                                for (int i = 0; i < AiCarList.Count; i++)
                                {
                                    AiCarList[i].GetComponent<CarController>().setCopTarget(false);
                                }

                            }
                            else
                            {
                                myCar.GetComponent<PeopleNum>().sayFollow();
                                myCar.GetComponent<CarController>().setCopTarget(false);
                                for (int i = 0; i < AiCarList.Count; i++)
                                {
                                    if (maxPeopleObj == AiCarList[i])
                                    {
                                        AiCarList[i].GetComponent<CarController>().setCopTarget(true);
                                    }
                                    else
                                    {
                                        AiCarList[i].GetComponent<CarController>().setCopTarget(false);
                                    }
                                }
                            }
                            // A cop that is off cooldown becomes dynamic, enables its AI, chases
                            // the leader and shows the cop UI, flagged true when the leader is the
                            // player.
                            if (maxPeopleObj != null)
                            {
                                if (!copList[0].GetComponent<CarController>().isCd)
                                {
                                    copList[0].GetComponent<Rigidbody>().isKinematic = false;
                                    copList[0].GetComponent<CarAI>().enabled = true;
                                    copList[0].GetComponent<CarAI>().ChangeTarget(maxPeopleObj);
                                    if (maxPeopleObj == myCar)
                                    {
                                        UI.UIManager.GetInstance().showCopUI(maxPeopleObj.GetComponent<PeopleNum>().nameStr, copList[0], true);
                                    }
                                    else
                                    {
                                        UI.UIManager.GetInstance().showCopUI(maxPeopleObj.GetComponent<PeopleNum>().nameStr, copList[0], false);
                                    }
                                }
                                else
                                {

                                    // A cop on cooldown heads back to its marker and the cop UI is
                                    // hidden.
                                    copList[0].GetComponent<CarAI>().ChangeTarget(GameObject.FindWithTag("CopPoint"));
                                    UI.UIManager.GetInstance().hideCopUI();
                                }
                            }
                            if (maxPeopleObj != null)
                            {
                                if (!copList[1].GetComponent<CarController>().isCd)
                                {
                                    copList[1].GetComponent<Rigidbody>().isKinematic = false;
                                    copList[1].GetComponent<CarAI>().enabled = true;
                                    copList[1].GetComponent<CarAI>().ChangeTarget(maxPeopleObj);
                                    if (maxPeopleObj == myCar)
                                    {
                                        UI.UIManager.GetInstance().showCopUI(maxPeopleObj.GetComponent<PeopleNum>().nameStr, copList[1], true);
                                    }
                                    else
                                    {
                                        UI.UIManager.GetInstance().showCopUI(maxPeopleObj.GetComponent<PeopleNum>().nameStr, copList[1], false);
                                    }
                                }
                                else
                                {
                                    copList[1].GetComponent<CarAI>().ChangeTarget(GameObject.FindWithTag("CopPoint2"));
                                    UI.UIManager.GetInstance().hideCopUI();
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Percentage bonuses per fightBuff level 1, 2 and 3, applied as 1 + per/100 in GetPeople:
        /// 1.10, 1.15 and 1.20.
        /// </summary>
        public static float per1 = 10.0f;
        public static float per2 = 15.0f;
        public static float per3 = 20.0f;
    }
}
