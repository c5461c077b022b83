/*
 * Runs a scripted tutorial match. The constructor subscribes to game events and loads the guide
 * UI; uiComplete then shows the map, spawns the player's car and starts a per-frame Update through
 * Timers. Progress is kept in step and moves on through joystick input, delayed calls, clicks that
 * are accepted only after each hint transition finishes, camera pans, and GetPeople/removeShop,
 * which move passengers from the current shop into nearby cars and react when the shop empties.
 * Hints pause the game with Time.timeScale = 0 while the camera tweens run on unscaled time.
 */
using System.Collections.Generic;
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using FairyGUI;
using DG.Tweening;

/// <summary>
/// mainView, createUIAsync, doOnce and dispose are used here but not declared in this class, so
/// they come from BaseSprite.
/// </summary>
public class GuideLevel : BaseSprite {

	public GameObject map;
	public GameObject map2;
	public GameObject shadow;
	GameObject shop;
	public GameObject shouye;
	public GameObject cameraParent;
	GameObject car;
	GameObject cop;
	public GameObject myCar;

	public Vector3 ori,offset;
	public Vector3 result;

	/// <summary>
	/// Tutorial stage. Update, GetPeople and removeShop branch on it: steps 3–4 show proximity
	/// tips, step 4 spawns the rival on the first pickup, and steps 3 and 9 react to a shop
	/// emptying.
	/// </summary>
	int step = 1;
	/// <summary>
	/// Holds the player's car and the rival, and gameOver passes it to the result screen.
	/// </summary>
	List<GameObject> allCar = new List<GameObject>();

	/// <summary>
	/// True while the camera is panned away from the player's car and false once the pan returns.
	/// </summary>
	public bool showOther;
	/// <summary>
	/// Overwritten before each pan and used as the return target, so pans must not overlap.
	/// </summary>
	Vector3 oriCameraPos;
	ObjArrow copArrow;

	/// <summary>
	/// Edge flag, so t4 plays once on entering the 3-unit radius and t5 plays once on leaving it.
	/// </summary>
	bool isPlayTip;

	public GuideLevel (GameObject map,GameObject map2,GameObject shadow, GameObject shouye, GameObject cameraParent): base() {
		this.map = map;
		this.map2 = map2;
		this.shadow = shadow;
		this.shouye = shouye;
		this.cameraParent = cameraParent;

		// disposeAll removes every listener added here with the same name and handler; both
		// respawn events reset the player's car.
		EventManager.GetInstance.AddEventListener ("respawn", ResetCar);
		EventManager.GetInstance.AddEventListener ("RebornCar", ResetCar);
		EventManager.GetInstance.AddEventListener ("onReplay", disposeAll);
		EventManager.GetInstance.AddEventListener ("onBackHome", disposeAll);
		EventManager.GetInstance.AddEventListener ("GameOver",gameOver);
		// The UI loads asynchronously, so mainView is only usable from uiComplete onward.
		createUIAsync ("UI_CrazyBus", "NewGuide", uiComplete);
	}
	void gameOver(object _data = null){
		UIManager.GetInstance ().showGuideResult (allCar, myCar);
	}
	/// <summary>
	/// Destroys the spawned cars, unsubscribes the constructor's listeners, stops the Update and
	/// GetPeople timers and disposes the view before clearing the new-guide flag.
	/// </summary>
	void disposeAll(object _data = null){
		Object.Destroy (myCar);
		Object.Destroy (car);
		Object.Destroy (cop);
		EventManager.GetInstance.RemoveEventListener ("respawn", ResetCar);
		EventManager.GetInstance.RemoveEventListener ("RebornCar", ResetCar);
		EventManager.GetInstance.RemoveEventListener ("onReplay", disposeAll);
		EventManager.GetInstance.RemoveEventListener ("onBackHome", disposeAll);
		EventManager.GetInstance.RemoveEventListener ("GameOver",gameOver);
		Timers.inst.Remove (Update);
		Timers.inst.Remove (GetPeople);

		dispose ();

		UserManager.GetInstance ().setNewGuide (0);
	}
	/// <summary>
	/// Attaches the view and selects the first hint page, then builds the scene and the player's
	/// car before the per-frame Update starts reading myCar.
	/// </summary>
	void uiComplete(object _data){		
		EventManager.GetInstance.AddEventListener ("JoystickBegin", onNextGuide);
		LayerManager.getInst ().getLayer ("Guide").AddChild (mainView);
		mainView.GetController ("c1").selectedIndex = 1;

		showFightGameObject ();
		initMy ();

		UIManager.GetInstance ().showFight ();
		UIManager.GetInstance ().hideCopUI ();

		Timers.inst.AddUpdate (Update);
	}
		

	/// <summary>
	/// Fires on the first joystick input and removes itself, so the first shop is spawned only
	/// once.
	/// </summary>
	void onNextGuide(object data){		
		EventManager.GetInstance.RemoveEventListener ("JoystickBegin", onNextGuide);
		mainView.GetTransition ("t1").Play ();
		initShop ();
	}

	void initShop(){
		UIManager.GetInstance().showPeopleAni();

		shop = GameObject.Instantiate (Resources.Load ("Prefab/Shop")) as GameObject;
		shop.transform.position = new Vector3 (-0.66f, 0, -3.92f);
		shop.AddComponent<Shop> ();

		UIManager.GetInstance ().addShopValue (shop, 100);

		Timers.inst.Remove (GetPeople);
		// The earlier Remove prevents a double registration; the timer keeps ticking every 0.05 s
		// until removeShop at step 9 or disposeAll removes it.
		Timers.inst.Add (0.05f, -1, GetPeople);

		doOnce (2.0f,showGuide2,null);
	}
	void showGuide2(object data){
		step = 2;
		// The pause makes GetPeople skip its ticks; the DOMove calls use SetUpdate(true) so they
		// still animate.
		Time.timeScale = 0;
		mainView.GetController ("c1").selectedIndex = 2;
		// Update places this 160-unit highlight over the first shop's arrow while step is 2.
		mainView.GetChild ("ope").width = 160;
		mainView.GetChild ("ope").height = 160;
		mainView.GetChild ("msgTxt").text = "图标会显示载客点的位置与乘客数";
		mainView.GetTransition ("t2").Play (setClick2);
	}
	void setClick2(){
		// The handler is added only when t2 completes, so taps during the animation do not advance
		// the guide.
		mainView.onClick.Add (onNextGuide2);
	}

	void onNextGuide2(){		
		mainView.onClick.Remove (onNextGuide2);
		showOther = true;
		mainView.GetController ("c1").selectedIndex = 0;

		oriCameraPos = cameraParent.transform.position;
		// The camera aims at the shop with a fixed offset: a shop at (-0.66,0,-3.92) gives (-1.2,
		// same y, -0.8375). The rival and cop pans use the same offset.
		Vector3 tmp = new Vector3 (shop.transform.position.x - 0.54f, cameraParent.transform.position.y, shop.transform.position.z + 3.0825f);
		cameraParent.transform.DOMove (tmp, 1).SetUpdate (true).onComplete = onBackCamera;
	}
	void onBackCamera(){
		doOnce (1.5f, BackCamera, null);
	}
	void BackCamera(object param){
		cameraParent.transform.DOMove (oriCameraPos, 1.5f).SetUpdate (true).onComplete = onNextGuide3;		
	}

	/// <summary>
	/// Resumes play at step 3; when this shop empties, removeShop calls onNextGuide4.
	/// </summary>
	void onNextGuide3(){
		Time.timeScale = 1;
		showOther = false;
		step = 3;
	}


	void onPlaySay(){
	}

	/// <summary>
	/// Replaces the shop field with a second shop. The GetPeople timer still runs and reads shop on
	/// each tick, so it now serves this one.
	/// </summary>
	void onNextGuide4(){
		step = 4;
		isPlayTip = false;
		shop = GameObject.Instantiate (Resources.Load ("Prefab/Shop")) as GameObject;
		shop.transform.position = new Vector3 (1.66f, 0, 3.79f);
		shop.AddComponent<Shop> ();
		UIManager.GetInstance ().addShopValue (shop, 100);
	}
	/// <summary>
	/// Called from GetPeople on the first pickup at step 4. Setting step to 5 stops it from running
	/// again; Point-tagged objects become the rival's waypoints.
	/// </summary>
	void onNextGuide5(){
		List<GameObject> points = new List<GameObject> ();
		var point = GameObject.FindGameObjectsWithTag ("Point");
		for (int i = 0; i < point.Length; i++) {
			points.Add(point[i]);
		}
			

		step = 5;
		car = GameObject.Instantiate (Resources.Load ("Prefab/Car5")) as GameObject;
		car.tag = "Enemy";
		car.transform.position = new Vector3 (-1.19f, 0, 3.9f);
		car.GetComponent<CarAI> ().pointList = points;
		// The rival heads for the same shop as the player so that it competes for passengers.
		car.GetComponent<CarAI> ().ChangeTarget (shop);
		car.transform.Find("HeadCollider").GetComponent<HitScript>().skin= "Small";
		car.AddComponent<PeopleNum> ();
		car.GetComponent<PeopleNum> ().id = 2;
		car.GetComponent<SkinChange> ().changeSkin (string.Empty);
		car.GetComponent<CarAI> ().enabled = true;
		car.AddComponent<SkinController>();
		// onNextGuide6 reads carList[1] as this rival's arrow.
		UIManager.GetInstance ().getFight ().addEnemy (car, 2);

		allCar.Add (car);

		doOnce (0.1f, moveCamera, null);
	}

	/// <summary>
	/// Pauses the game and stores the camera position before panning to the rival; onNextGuide6
	/// runs when the pan ends.
	/// </summary>
	void moveCamera(object param){
		showOther = true;
		Time.timeScale = 0;

		oriCameraPos = cameraParent.transform.position;
		Vector3 tmp = new Vector3 (car.transform.position.x - 0.54f, cameraParent.transform.position.y, car.transform.position.z + 3.0825f);
		cameraParent.transform.DOMove (tmp, 1).SetUpdate (true).onComplete = onNextGuide6;
	}

	void onNextGuide6(){
		step = 6;

		mainView.GetController ("c1").selectedIndex = 2;
		mainView.GetChild ("ope").width = 350;
		mainView.GetChild ("ope").height = 350;
		mainView.GetChild ("msgTxt").text = "出现同行了,小心他抢走我们的乘客！";
		// Subtracting 175, half of the 350 size, centres the highlight on the rival's arrow.
		mainView.GetChild ("ope").x = UIManager.GetInstance ().getFight ().carList [1].arrow.x - 175;
		mainView.GetChild ("ope").y = UIManager.GetInstance ().getFight ().carList [1].arrow.y - 175;
		mainView.GetTransition ("t2").Play (setClick7);		
	}
	void setClick7(){
		mainView.onClick.Add (onNextGuide7);
	}
	/// <summary>
	/// Shows page 3 and then waits for another click after t2 finishes.
	/// </summary>
	void onNextGuide7(object data){
		step = 7;
		mainView.onClick.Remove (onNextGuide7);
		mainView.GetController ("c1").selectedIndex = 3;
		mainView.GetTransition ("t2").Play (setClick8);
	}
	void setClick8(){
		mainView.onClick.Add (onNextGuide8);
	}
	void onNextGuide8(object data){
		mainView.onClick.Remove (onNextGuide8);
		step = 8;
		mainView.GetController ("c1").selectedIndex = 0;

		// Returns the camera to the stored position; onNextGuide9 then resumes time at step 9.
		cameraParent.transform.DOMove (oriCameraPos, 1.5f).SetUpdate (true).onComplete = onNextGuide9;
	}
	/// <summary>
	/// At step 9 the next time the shop empties, removeShop stops GetPeople and calls
	/// onNextGuide10.
	/// </summary>
	void onNextGuide9(){
		step = 9;
		showOther = false;
		Time.timeScale = 1;
	}
	void onNextGuide10(){
		// Retargets the rival and goes straight on to step 11.
		car.GetComponent<CarAI> ().ChangeTarget3 ();
		step = 10;
		onNextGuide11 ();
	}

	void onNextGuide11(){
		step = 11;
		UIManager.GetInstance ().showFightWarning ();
		// The cop appears 2.5 s after the warning.
		doOnce (2.5f, onNextGuide12, null);
	}

	void onNextGuide12(object data){

		showOther = true;
			
		Time.timeScale = 0;
		step = 12;

		// The cop spawns at the CopPoint object as a kinematic body. Its arrow is added to carList
		// so the fight UI tracks it.
		cop = GameObject.Instantiate (Resources.Load ("Prefab/CopCar")) as GameObject;
		cop.transform.position = GameObject.FindWithTag ("CopPoint").transform.position;	
		cop.GetComponent<Rigidbody> ().isKinematic = true;
		cop.GetComponent<CarAI> ().isCop = true;
		copArrow = new ObjArrow (cop, UIManager.GetInstance().getFight().mainView, 1, "警车");
		UIManager.GetInstance ().getFight ().carList.Add (copArrow);

		oriCameraPos = cameraParent.transform.position;
		Vector3 tmp = new Vector3 (cop.transform.position.x - 0.54f, cameraParent.transform.position.y, cop.transform.position.z + 3.0825f);
		cameraParent.transform.DOMove (tmp, 1).SetUpdate (true).onComplete = showCop;
	}

	void showCop(){
		mainView.GetController ("c1").selectedIndex = 2;
		mainView.GetChild ("ope").width = 350;
		mainView.GetChild ("ope").height = 350;
		mainView.GetChild ("msgTxt").text = "当心啦！警车出动啦,被他们抓到会有惩罚的！";
		// Centres the 350-unit highlight on the cop's arrow, as in onNextGuide6.
		mainView.GetChild ("ope").x = copArrow.arrow.x - 175;
		mainView.GetChild ("ope").y = copArrow.arrow.y - 175;
		mainView.GetTransition ("t2").Play (setClickPage);		
	}
	void setClickPage(){
		mainView.onClick.Add (showCopPage);
	}
	/// <summary>
	/// Shows page 4, and the next click after t2 finishes returns the camera.
	/// </summary>
	void showCopPage(){
		mainView.onClick.Remove (showCopPage);
		mainView.GetController ("c1").selectedIndex = 4;
		mainView.GetTransition ("t2").Play (setClickCamera);		
	}
	void setClickCamera(){
		mainView.onClick.Add (onBackCamera3);		
	}
	void onBackCamera3(){		
		mainView.GetController ("c1").selectedIndex = 0;		
		mainView.onClick.Remove (onBackCamera3);
		BackCamera3 ();
	}

	/// <summary>
	/// Step 13 returns the camera from the cop, then showOver points at the timer.
	/// </summary>
	void BackCamera3(){
		mainView.onClick.Remove (onNextGuide8);
		step = 13;
		mainView.GetController ("c1").selectedIndex = 0;

		cameraParent.transform.DOMove (oriCameraPos, 1.5f).SetUpdate (true).onComplete = showOver;
	}


	/// <summary>
	/// Shows the guide timer and points the highlight and the finger animation at the n102 element
	/// of the fight view.
	/// </summary>
	void showOver(){
		UIManager.GetInstance ().getFight ().showGuideTime ();
		mainView.GetController ("c1").selectedIndex = 2;
		mainView.GetChild ("ope").width = 350;
		mainView.GetChild ("ope").height = 350;
		mainView.GetChild ("msgTxt").text = "倒计时结束之前,载客越多名次就越高！";
		mainView.GetChild ("ope").x = UIManager.GetInstance ().getFight ().mainView.GetChild ("n102").x - 25;
		mainView.GetChild ("ope").y = UIManager.GetInstance ().getFight ().mainView.GetChild ("n102").y - 140;
		mainView.GetTransition ("t2").Play (setClickOver);
		mainView.GetChild ("ope").asCom.GetChild ("finger").asCom.GetController ("c1").selectedIndex = 1;
		mainView.GetChild ("ope").asCom.GetChild ("finger").asCom.GetTransition ("t1").Play ();
	}

	void setClickOver(){
		mainView.onClick.Add (OverGuide);
	}

	/// <summary>
	/// Last stage: it starts the countdown and resumes time. The GameOver event later calls
	/// gameOver.
	/// </summary>
	void OverGuide(){
		UIManager.GetInstance ().getFight ().countGuideTime ();
		Time.timeScale = 1;
		showOther = false;
		mainView.onClick.Remove (OverGuide);
		mainView.GetController ("c1").selectedIndex = 0;
	}

	/// <summary>
	/// On each tick, every car collider inside the current shop takes one passenger, if its root
	/// has PeopleNum, and the shop loses one. When the shop reaches 0 the loop stops, so with one
	/// passenger left and two cars inside, only the first car gets it.
	/// </summary>
	void GetPeople(object param){		
		if (Time.timeScale == 0)
			return;
		List<GameObject> colliderList = shop.GetComponent<Shop> ().colliders;
		if (colliderList.Count > 0)
		{
			for(int i = 0;i<colliderList.Count;i++)
			{
				GameObject rootGameObject = colliderList [i].gameObject.GetComponent<HitAssist> ().rootGameObject;
				PeopleNum peopleNum = rootGameObject.GetComponent<PeopleNum> ();
				if (peopleNum != null)
				{
					peopleNum.AddPeople (1);
					if (rootGameObject == myCar) {
						// The player's car reacts with the number of colliders currently inside
						// the shop.
						myCar.GetComponent<PeopleNum> ().say (colliderList.Count);
					}

					// The first pickup at step 4 spawns the rival; onNextGuide5 changes step so
					// that this happens only once.
					if (step == 4) {
						onNextGuide5 ();
					}

					shop.GetComponent<PeopleNum> ().deletePeople ();
					if (shop.GetComponent<PeopleNum> ().num == 0) {
						// Removal is deferred to a timer instead of destroying the shop during the
						// loop over its collider list.
						Timers.inst.Add (0.001f, 1, removeShop, shop);
						return;
					}
				}
			}
		}
	}
	/// <summary>
	/// Removes the shop's arrow before destroying the shop, then advances the stage if step is 3 or
	/// 9.
	/// </summary>
	void removeShop(object param){
		(param as GameObject).GetComponent<PeopleNum> ().objArrow.RemoveSelf();
		GameObject.Destroy (param as GameObject);
		if (step == 3) {
			onNextGuide4 ();
		} else if (step == 9) {
			Timers.inst.Remove (GetPeople);
			onNextGuide10 ();
		}
	}

	/// <summary>
	/// The argument is ignored. The player's car goes back to (-4.5,0,1.423) facing 180° yaw, and
	/// the chebao child of its current skin is deactivated and reactivated, which runs its
	/// OnDisable/OnEnable.
	/// </summary>
	void ResetCar(object car)
	{
		myCar.transform.position = Vector3.zero;
		myCar.transform.position = new Vector3 (-4.5f, 0, 1.423f);
		myCar.transform.eulerAngles = new Vector3 (0, 180, 0);

		string skin = myCar.GetComponent<SkinController>().skin;
		myCar.transform.Find(skin+"/chebao").gameObject.SetActive(false);
		myCar.transform.Find(skin+"/chebao").gameObject.SetActive(true);
	}

	/// <summary>
	/// Spawns the player's car and places the camera relative to it: (-4.5,0,1.07) plus
	/// (-0.525,3.74,3.295) gives (-5.025,3.74,4.365). ori and offset record these starting
	/// positions.
	/// </summary>
	void initMy(){
		myCar = GameObject.Instantiate (Resources.Load ("Prefab/Car5")) as GameObject;
		myCar.name = "MyCar";
		myCar.transform.position = Vector3.zero;
		myCar.transform.position = new Vector3 (-4.5f, 0, 1.07f);
		cameraParent.transform.position = myCar.transform.position + new Vector3 (-0.525f, 3.74f, 3.295f);
		ori = cameraParent.transform.position;
		offset = myCar.transform.position;
		myCar.transform.Find("HeadCollider").GetComponent<HitScript>().mass= 1;
		myCar.AddComponent<PeopleNum> ();
		myCar.GetComponent<PeopleNum> ().levels = UserManager.GetInstance().getLevel();
		myCar.GetComponent<PeopleNum> ().nameStr = UserManager.GetInstance().getName();
		myCar.GetComponent<PeopleNum> ().id = 1;
		myCar.AddComponent<SkinController>();
		myCar.GetComponent<CarController> ().isMyCar = true;

		// Toggles the chebao child under the Small skin off and back on.
		myCar.transform.Find("Small/chebao").gameObject.SetActive(false);
		myCar.transform.Find("Small/chebao").gameObject.SetActive(true);

		allCar.Add (myCar);
	}

	/// <summary>
	/// Shows both maps, hides shouye and switches the shadow projector to its second camera.
	/// </summary>
	void showFightGameObject(){
		map.SetActive (true);
		map2.SetActive (true);
		shouye.SetActive (false);
		shadow.GetComponent<ShadowProjector> ().setCamera2 ();
	}

	/// <summary>
	/// Runs every frame via Timers. At step 2 it keeps the highlight on the first shop's arrow as
	/// it moves; at steps 3–4 it shows the shop's proximity tip.
	/// </summary>
	void Update(object o = null){
		if(step == 2){
			mainView.GetChild ("ope").x = UIManager.GetInstance ().getFight ().shopList [0].arrow.x - 80;
			mainView.GetChild ("ope").y = UIManager.GetInstance ().getFight ().shopList [0].arrow.y - 70;
		}else if(step == 3 || step == 4){
			if (Vector3.Distance (myCar.transform.position, shop.transform.position) <= 3.0f) {//碰不到也会提示
				if (!isPlayTip) {
					isPlayTip = true;
					shop.GetComponent<PeopleNum> ().objArrow.arrow.GetTransition ("t4").Play ();
					shop.GetComponent<PeopleNum> ().objArrow.arrow.GetChild ("emoji").asCom.GetController ("c1").selectedIndex = 5;
				}
			} else {
				if (isPlayTip) {
					isPlayTip = false;
					shop.GetComponent<PeopleNum> ().objArrow.arrow.GetTransition ("t5").Play ();
				}
			}
		}


	}
}
