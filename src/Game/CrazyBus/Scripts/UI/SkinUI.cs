/*
 * Shows a looping carousel of bus skins in which the centered car can be equipped or unlocked by
 * video. Each item renders a car model through changeSkin: bright and rotating if its progress
 * meets the counts threshold, dark otherwise. Scrolling rescales items by their distance from the
 * center and, through rotateModel, updates currentIndex, the title and the button page that
 * btnClick acts on. A video reward arrives as skin_video_success, which unlocks the centered skin
 * and re-renders the list; dispose removes both listeners.
 */
using UnityEngine;
using FairyGUI;


namespace Game.CrazyBus.Scripts.UI
{
	public class SkinUI:BaseSprite
	{
		public SkinUI()
		{
			// skinSuccess records that a video is available, which lets locked skins offer the
			// video button; unlockSkin handles a watched video.
			EventManager.GetInstance.AddEventListener ("skin_ready_success",skinSuccess);
			EventManager.GetInstance.AddEventListener ("skin_video_success",unlockSkin);
			ADManager.Instance.IsAdReady("skin");
            createUIAsync("UI_CrazyBus", "SkinUI",uiComplete,false,true);
		}

		/// <summary>
		/// Color folder and material suffix for each skin, in the same order as the UserManager
		/// skins and the counts, has and names arrays.
		/// </summary>
		public static string[] skins = { "pink","blue","green","yellow","orange","red" };
		/// <summary>
		/// Unlocks the skin centered when the video was requested, reassigns numItems to re-render
		/// every car, and calls DoSpecialEffect to refresh scale, title and button.
		/// </summary>
		private void unlockSkin(object _data)
		{
			UserManager.GetInstance ().unlockSkin (currentIndex);
			_list.numItems = UserManager.GetInstance().skins.Length;
			DoSpecialEffect ();
		}

		private bool isSkin=false;
		private void skinSuccess(object _data){
			isSkin = true;
		}

		private GList _list;
		/// <summary>
		/// Progress needed per skin; a skin is unlocked when the second comma-separated field of
		/// its UserManager entry is at least this value, e.g. a field of 120 against 300 stays
		/// locked and shows 120/300.
		/// </summary>
		private int[] counts={0,5,300,480,3,3};
		private string[] has={"默认皮肤","玩5局游戏","一局内载客数达到300","一局内载客数达到480","获得第一名3次","登录3天"};
		private string[] names={ "公交车","小巴士","一道绿光", "小黄车", "金橙风暴", "红白绝配" };

        private void uiComplete(object _data)
		{

			mainView.GetChild ("closeBtn").onClick.Add (dispose);
			_list = mainView.GetChild("List").asList;
            // The list is virtual and looping, so rows are recycled; this is why RenderListItem
            // disposes the old model first.
            _list.SetVirtualAndLoop();
            _list.itemRenderer = RenderListItem;
            _list.numItems = UserManager.GetInstance().skins.Length;
			_list.scrollPane.onScroll.Add(DoSpecialEffect);
			_list.scrollPane.onScrollEnd.Add (resetModel);
            // The centered item is the second visible one, so scrolling to the skin before the
            // current one centers the current skin; skin 0 wraps to the last index, e.g. 5 with
            // six skins.
            int targetIndex = UserManager.GetInstance().currentSkin - 1;
            if (UserManager.GetInstance().currentSkin - 1 < 0)
            {
				targetIndex = UserManager.GetInstance().currentSkin - 1+UserManager.GetInstance ().skins.Length;
            }
			mainView.GetChild ("btn").onClick.Add (btnClick);
            _list.ScrollToView(targetIndex);
			resetModel ();
			// Four decorative effects; the negative scale components mirror the same prefab for
			// the paired graph.
			GameObject g1 = GameObject.Instantiate(Resources.Load("Prefab/UIfangkuai"))as GameObject;
			g1.transform.localScale = new Vector3 (115, -115, 1);
			g1.transform.localPosition = new Vector3 (47, 107, 0);
			g1.transform.localEulerAngles = new Vector3 (0, 0, -22.779f);
			mainView.GetChild ("effect").asGraph.SetNativeObject (new GoWrapper (g1));


			g1 = GameObject.Instantiate(Resources.Load("Prefab/UIfangkuai"))as GameObject;
			g1.transform.localScale = new Vector3 (-115, 115, 1);
			g1.transform.localPosition = new Vector3 (-1, -141, 0);
			g1.transform.localEulerAngles = new Vector3 (0, 0, -22.291f);
			mainView.GetChild ("effect2").asGraph.SetNativeObject (new GoWrapper (g1));


			g1 = GameObject.Instantiate(Resources.Load("Prefab/shangshenglizi"))as GameObject;
			g1.transform.localScale = new Vector3 (115, 115, 115);
			mainView.GetChild ("effect3").asGraph.SetNativeObject (new GoWrapper (g1));


			g1 = GameObject.Instantiate(Resources.Load("Prefab/shangshenglizi"))as GameObject;
			g1.transform.localScale = new Vector3 (-115, 115, 115);
			mainView.GetChild ("effect4").asGraph.SetNativeObject (new GoWrapper (g1));
		}

		/// <summary>
		/// Among the rendered children, child 1 is treated as the centered car and set rotating,
		/// and the others are reset; locked cars have no AutoRotate and are skipped.
		/// </summary>
		private void resetModel(){
			int childCount = _list.numChildren;
			for (int i = 0; i < childCount; i++)
			{
				GObject obj = _list.GetChildAt(i);
				if (i != 1) {
					if((obj.asCom.GetChild("graph").displayObject as GoWrapper).wrapTarget.GetComponent<AutoRotate>()!=null)
					(obj.asCom.GetChild("graph").displayObject as GoWrapper).wrapTarget.GetComponent<AutoRotate>().resetCar();
				} else {
					if((obj.asCom.GetChild("graph").displayObject as GoWrapper).wrapTarget.GetComponent<AutoRotate>()!=null)
					(obj.asCom.GetChild("graph").displayObject as GoWrapper).wrapTarget.GetComponent<AutoRotate>().rotate = true;

				}
			}
		}

		/// <summary>
		/// Index of the centered skin, written by rotateModel.
		/// </summary>
		private int currentIndex;
		private void btnClick(EventContext context){
			// Re-centers currentIndex before acting on the button, using the same minus one and
			// wrap as uiComplete.
			int targetIndex = currentIndex - 1;
			if (targetIndex < 0)
			{
				targetIndex = targetIndex + UserManager.GetInstance().skins.Length;
			}
			_list.ScrollToView(targetIndex);
			Debug.Log (mainView.GetChild ("btn").asCom.GetController ("c1").selectedIndex);
			// Button page 0 is the video unlock; page 1 means unlocked, so it equips the skin and
			// closes; page 2, locked with no video, does nothing.
			if (mainView.GetChild ("btn").asCom.GetController ("c1").selectedIndex == 0) {
				ADManager.Instance.TJCustomEvent ("skin"+(currentIndex+1)+"_video","皮肤界面-视频解锁");
				ADManager.Instance.OpenAd ("skin");
			} else if (mainView.GetChild ("btn").asCom.GetController ("c1").selectedIndex == 1) {
				UserManager.GetInstance ().setCurrentSkin (currentIndex);

				EventManager.GetInstance.DispatchEvent ("skinChange",null);
				dispose ();
			}

		}

		/// <summary>
		/// Removes both listeners before the base dispose, so later ad events no longer call into
		/// this closed screen.
		/// </summary>
		public override void dispose ()
		{
			EventManager.GetInstance.RemoveEventListener ("skin_ready_success",skinSuccess);
			EventManager.GetInstance.RemoveEventListener ("skin_video_success",unlockSkin);
			base.dispose ();
		}

        private void rotateModel()
        {
            // The centered item is the one after the first in view, wrapping with %, e.g. first 5
            // of 6 gives 0; the title and button page follow its lock state.
            currentIndex = (_list.GetFirstChildInView() + 1) % _list.numItems;
            int childIndex = _list.ItemIndexToChildIndex(currentIndex);
			if (int.Parse (UserManager.GetInstance ().skins [currentIndex].Split (',') [1]) >= counts [currentIndex]) {
				mainView.GetChild ("title").text = names [currentIndex];
				mainView.GetChild ("btn").asCom.GetController ("c1").selectedIndex = 1;
			} else {
				mainView.GetChild ("title").text =has[currentIndex]+"\n"+UserManager.GetInstance().skins[currentIndex].Split(',')[1]+"/"+counts[currentIndex];
				// A locked skin offers the video button only after skinSuccess has run; otherwise
				// the button shows page 2.
				if (isSkin) {
					mainView.GetChild ("btn").asCom.GetController ("c1").selectedIndex = 0;
				} else {
					mainView.GetChild ("btn").asCom.GetController ("c1").selectedIndex = 2;
				}
			}
        }

        private void DoSpecialEffect()
        {
			// minX is the viewport center in list coordinates. Scale rises linearly from 1 at one
			// item width away to 1.24 when centered, e.g. half a width away gives 1 + 0.5 * 0.24 =
			// 1.12.
			float minX = _list.scrollPane.posX + _list.viewWidth / 2;
			int cnt = _list.numChildren;
			for (int i = 0; i < cnt; ++i)
			{
				GObject obj = _list.GetChildAt(i);
				float dist = Mathf.Abs(minX - obj.x - obj.width / 2);
				if (dist > obj.width)
				{
					obj.SetScale(1, 1);
					continue;
				}
				float ss = 1 + (1 - dist / obj.width) * 0.24f;
				obj.SetScale(ss, ss);
			}

            rotateModel();
        }

        void RenderListItem(int index, GObject item)
        {
            // Disposes the recycled item's previous model before a new car is created.
            item.asCom.GetChild("graph").asGraph.displayObject.Dispose();


            GameObject go = ResLoadManager.getRes("Prefab/Car5Skin");
            go.transform.localPosition = new Vector3(0, 0, 1000);
			go.transform.localScale = new Vector3(28, 28, 28);
			go.transform.localEulerAngles = new Vector3 (17.492f, -509.982f, 9.852f);

			// Applies the skin first, then reapplies it darkened if the skin is locked; only
			// unlocked cars get AutoRotate, which resetModel checks for.
			changeSkin (go, index);
            item.asCom.GetChild("graph").asGraph.SetNativeObject(new GoWrapper(go));
			if (int.Parse (UserManager.GetInstance ().skins [index].Split (',') [1]) >= counts [index]) {
				go.AddComponent<AutoRotate> ();
			} else {
				changeSkin (go, index, false);
			}
        }

        /// <summary>
        /// Loads the three part materials from the skin's folder. When unlocked, a 168 grey _Color
        /// is set on the loaded scar material only. When locked, all three parts are tinted 41 grey
        /// through each renderer's material property, which gives that renderer its own copy.
        /// </summary>
        private void changeSkin(GameObject obj,int index,bool Unlock=true)
        {
			if (Unlock) {
				Material mat = Resources.Load<Material> ("Material/" + skins[index] + "/Scar01_" + skins[index]);
				mat.SetColor("_Color",new Color (168 / 255f, 168 / 255f, 168 / 255f));
				obj.transform.Find ("scar/scar").GetComponent<MeshRenderer> ().material = mat;

				mat = Resources.Load<Material> ("Material/" + skins[index] + "/Zcar01_" + skins[index]);
				obj.transform.Find ("zcar/zcar").GetComponent<MeshRenderer> ().material = mat;

				mat = Resources.Load<Material> ("Material/" + skins[index] + "/Bcar01_" + skins[index]);
				obj.transform.Find ("bcar/bcar").GetComponent<MeshRenderer> ().material = mat;
			} else {
				Material mat = Resources.Load<Material> ("Material/" + skins[index] + "/Scar01_" + skins[index]);
				obj.transform.Find ("scar/scar").GetComponent<MeshRenderer> ().material = mat;
				obj.transform.Find ("scar/scar").GetComponent<MeshRenderer> ().material.SetColor("_Color",new Color (41 / 255f, 41 / 255f, 41 / 255f));

				mat = Resources.Load<Material> ("Material/" + skins[index] + "/Zcar01_" + skins[index]);
				obj.transform.Find ("zcar/zcar").GetComponent<MeshRenderer> ().material = mat;
				obj.transform.Find ("zcar/zcar").GetComponent<MeshRenderer> ().material.SetColor ("_Color", new Color (41 / 255f, 41 / 255f, 41 / 255f));

				mat = Resources.Load<Material> ("Material/" + skins[index] + "/Bcar01_" + skins[index]);
				obj.transform.Find ("bcar/bcar").GetComponent<MeshRenderer> ().material = mat;
				obj.transform.Find ("bcar/bcar").GetComponent<MeshRenderer> ().material.SetColor ("_Color", new Color (41 / 255f, 41 / 255f, 41 / 255f));
			}
        }
	}
}
