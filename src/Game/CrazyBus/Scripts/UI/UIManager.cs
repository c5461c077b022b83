/*
 * A lazily created singleton that owns at most one of each screen (login, fight, result, guide
 * result) and the 3D car shown on the login screen. Each show method calls DisposeAll before
 * building its screen, so only the new screen stays referenced. Fight calls are passed on to the
 * current FightUI. Some of them check for null. Others need showFight to have run first.
 */
using UnityEngine;
using FairyGUI;
using DG.Tweening;

namespace Game.CrazyBus.Scripts.UI
{
	public class UIManager
	{
		private static UIManager _instance;
		private LoginUI login;
		private FightUI fight;
		private ResultUI result;
		private GuideResultUI guideResult;
		private GameObject car;
		// Use this for initialization
		public UIManager ()
		{
			// Sets the FairyGUI design resolution for content scaling. Because this runs in the
			// constructor, it is applied once, on the first GetInstance call.
			GRoot.inst.SetContentScaleFactor (750, 1334);
		}

		public static UIManager GetInstance ()
		{
			if (_instance == null) {
				_instance = new UIManager ();
			}
			return _instance;
		}

		public void showLogin ()
		{
			// Any open screen is closed before login music starts and the LoginUI is built. The
			// car model is then loaded with the current skin.
			DisposeAll ();
			AudioManager.instance.playBgm1 ();
			login = new LoginUI ();
			changeLoginSkin ();
		}

		public void changeLoginSkin ()
		{
			// Destroying the previous instance first keeps a single login car in the scene when
			// the skin is changed repeatedly.
			if (car != null) {
				GameObject.Destroy (car);
			}
			car = GameObject.Instantiate (Resources.Load ("Prefab/Car5Login") as GameObject);
			// The material path uses the SkinUI.skins entry at the user's currentSkin index twice:
			// once as the folder name and once as the file-name suffix.
			car.transform.Find ("Dummy004/Dummy002/zcar002").GetComponent<SkinnedMeshRenderer> ().material = Resources.Load<Material> ("Material/" + UI.SkinUI.skins[UserManager.GetInstance ().currentSkin] + "/Zcar01_" + UI.SkinUI.skins[UserManager.GetInstance ().currentSkin]);
			car.transform.position = new Vector3 (-0.038f, -0.006f, -5f);
			car.transform.eulerAngles = Vector3.zero;
			// The car slides along z from -5 to -0.039 over one second. The animator trigger fires
			// only when this tween completes.
			car.transform.DOMove (new Vector3 (-0.038f, -0.006f, -0.039f), 1f).onComplete = PlayLoginAni;
		}

		private void PlayLoginAni ()
		{
			car.GetComponent<Animator> ().SetTrigger ("New Trigger");
		}

		public void showFight ()
		{
			// DestroyImmediate removes the login car within this call, before the fight screen is
			// created.
			GameObject.DestroyImmediate (car);
			DisposeAll ();
			// Picks one of the two fight tracks with equal odds.
			if (Random.Range (0f, 1f) >= 0.5f) {
				AudioManager.instance.playBgm2 ();
			} else {
				AudioManager.instance.playBgm3 ();
			}
			fight = new FightUI ();
		}

		public void showFightWarning ()
		{
			if (fight != null) {
				fight.showFightWarning ();
			}
		}

		public void hideFightWarning ()
		{
			if (fight != null) {
				fight.hideFightWarning ();
			}
		}

		public void showCatch (GameObject obj)
		{
			if (fight != null) {				
				fight.showCatch (obj);
			}
		}

		public void showCopUI (string value, GameObject obj, bool isMy = false)
		{
			if (fight != null) {
				fight.showCopUI (value, obj, isMy);
			}
		}

		public void hideCopUI ()
		{
			if (fight != null) {
				fight.hideCopUI ();
			}
		}

		public int getTime ()
		{
			if (fight != null) {
				// Callers get 0 instead of an error when no fight screen exists.
				return fight.count;
			} else {
				return 0;
			}
		}

		public FightUI getFight ()
		{
			if (fight != null) {
				return fight;
			} else {
				return null;
			}
		}

		public void addShopValue (GameObject obj, int value = -1)
		{
			// These forwarders have no null check, so they need a fight screen created by
			// showFight.
			fight.addShopValue (obj, value);
		}

		public void showFightShop ()
		{
			fight.addShops ();
		}

		public void addShop (GameObject obj)
		{
			fight.addShop (obj);
		}

		public void addShop50 (GameObject obj)
		{
			fight.addShop50 (obj);
		}

        public void showFightRank(System.Collections.Generic.List<GameObject> list, GameObject mycar)
		{
			fight.showFightRank (list, mycar);
		}

		public void showPeopleAni ()
		{
			fight.showPeopleAni ();
		}

		public void showResult (System.Collections.Generic.List<GameObject> allCar, GameObject mycar)
		{		
			DisposeAll ();
			result = new ResultUI (allCar, mycar);
		}

        public void showGuideResult(System.Collections.Generic.List<GameObject> allCar, GameObject mycar)
		{
			DisposeAll ();
			guideResult = new GuideResultUI (allCar, mycar);
		}

		public void DisposeAll ()
		{
			// Each screen is disposed and its field set to null. A second call then does nothing,
			// and the null checks in the fight forwarders treat the fight screen as closed.
			if (login != null) {
				login.dispose ();
				login = null;
			}
			if (fight != null) {
				fight.dispose ();
				fight = null;
			}
			if (result != null) {
				result.dispose ();
				result = null;
			}
			if (guideResult != null) {
				guideResult.dispose ();
				guideResult = null;
			}
		}
	}
}
