/*
 * A lazily created singleton holding the player's profile. It is read from PlayerPrefs in the
 * constructor, and each setter writes its value back under its own key. Skin progress lives in two
 * string arrays of "number,value" entries joined with '|'. skins holds a counter per skin, and
 * isNewSkins holds a state of 0, 1 or 2. The counter methods update progress and, when a threshold
 * in tasks is reached, move that skin's state from 0 to 1 and show a NewSkinTip. The constructor
 * pushes the sound and shake settings to AudioManager.instance, so that instance must exist before
 * the first GetInstance call.
 */
using UnityEngine;
using System.Linq;
using System;

namespace Game.CrazyBus.Scripts.UI
{
	public class UserManager
	{
		private static UserManager _inst;
		private string name = string.Empty;
		public int isSet = 0;
		private int point = 0;
		private int exp = 0;
		private int levels = 0;
		public string[] skins;
		public string[] isNewSkins;
		public int currentSkin;
		private int isNewGuide = 1;
		public int isSound = 1;
		public int isShake = 1;
		public int totalGame;
		public int totalFirst;
		public int maxPeople;
		/// <summary>
		/// Thresholds indexed by skin. Index 1 is compared with totalGame, 4 with totalFirst, 2 and
		/// 3 with maxPeople, and 5 with totalLogin.
		/// </summary>
		private int[] tasks = { 0, 5, 300, 480, 3, 3 };
		/// <summary>
		/// Experience needed at each level. addExp reads the entry for the current level only while
		/// levels is below 3.
		/// </summary>
		private int[] exps = { 50, 120, 500, 1200 };
		public int totalLogin;
		public string lastLoginData = string.Empty;
		public int gameCount;
		public int isHard = 0;
		public bool isLost = false;

		public UserManager ()
		{
			name = PlayerPrefs.GetString ("name", "勤劳的司机");
			point = PlayerPrefs.GetInt ("point", 0);
			exp = PlayerPrefs.GetInt ("exp", 0);
			levels = PlayerPrefs.GetInt ("levels", 0);
			currentSkin = PlayerPrefs.GetInt ("currentSkin", 0);
			// The default holds six entries, each a skin number followed by a counter of 0.
			skins = PlayerPrefs.GetString ("skins", "1,0|2,0|3,0|4,0|5,0|6,0").Split ('|');
			isNewSkins = PlayerPrefs.GetString ("isNewSkin", "1,0|2,0|3,0|4,0|5,0|6,0").Split ('|');

			isNewGuide = PlayerPrefs.GetInt ("isNewGuide", 1);
			isSound = PlayerPrefs.GetInt ("isSound", 1);
			isShake = PlayerPrefs.GetInt ("isShake", 1);
			totalGame = PlayerPrefs.GetInt ("totalGame", 0);
			totalFirst = PlayerPrefs.GetInt ("totalFirst", 0);
			maxPeople = PlayerPrefs.GetInt ("maxPeople", 0);
			totalLogin = PlayerPrefs.GetInt ("totalLogin", 0);
			lastLoginData = PlayerPrefs.GetString ("lastLoginData", string.Empty);

			Debug.Log (totalGame);
			Debug.Log (isSound);
			Debug.Log (Convert.ToBoolean (isSound));

			// Convert.ToBoolean maps 0 to false and any other int to true.
			AudioManager.instance.setSound (Convert.ToBoolean (isSound));
			AudioManager.instance.isShake = Convert.ToBoolean (isShake);
		}

		public static UserManager GetInstance ()
		{
			if (_inst == null) {
				_inst = new UserManager ();
			}
			return _inst;
		}

		public void resetNewSkin ()
		{
			for (var i = 0; i < isNewSkins.Count (); i++) {
				// Entry i is expected to begin with i+1, so this matches only state 1 at its own
				// position. For example, index 2 matches "3,1", which becomes "3,2".
				if (isNewSkins[i] == (i + 1) + ",1") {
					isNewSkins[i] = (i + 1) + ",2";
				}
			}
			PlayerPrefs.SetString ("isNewSkin", string.Join ("|", isNewSkins));
		}

		public bool hasNewSkin ()
		{
			for (var i = 0; i < isNewSkins.Count (); i++) {
				if (isNewSkins[i] == (i + 1) + ",1") {
					Debug.Log (i);
					return true;
				}
			}
			return false;
		}

		public void unlockSkin (int value)
		{
			// Unlocking sets state 2 directly, so hasNewSkin never reports this skin.
			skins [value] = (value + 1) + ",999";
			isNewSkins [value] = (value + 1) + ",2";
			PlayerPrefs.SetString ("skins", string.Join ("|", skins));
			PlayerPrefs.SetString ("isNewSkin", string.Join ("|", isNewSkins));
		}

		public void setTotalGame ()
		{
			totalGame++;
			PlayerPrefs.SetInt ("totalGame", totalGame);
			// Skin 2's counter mirrors totalGame. After the fifth game it reads "2,5", and if its
			// state is still 0 it moves to 1. Because the state check requires 0, the tip appears
			// only once.
			skins [1] = 2 + "," + totalGame;
			if (totalGame >= tasks [1] && isNewSkins [1] == "2,0") {
				isNewSkins [1] = "2,1";
				PlayerPrefs.SetString ("isNewSkin", string.Join ("|", isNewSkins));
				new NewSkinTip (1);				
			}
			PlayerPrefs.SetString ("skins", string.Join ("|", skins));

		}

		public void setTotalFirst ()
		{
			totalFirst++;

			PlayerPrefs.SetInt ("totalFirst", totalFirst);
			skins [4] = 5 + "," + totalFirst;
			if (totalFirst >= tasks [4] && isNewSkins [4] == "5,0") {
				isNewSkins [4] = "5,1";
				PlayerPrefs.SetString ("isNewSkin", string.Join ("|", isNewSkins));
				new NewSkinTip (4);				
			}
			PlayerPrefs.SetString ("skins", string.Join ("|", skins));
		}

		public void setTotalLogin ()
		{
			DateTime aDateTime = DateTime.Now;
			// A yyyyMMdd local date string compares whole days, so a second call on the same day
			// leaves totalLogin unchanged.
			var time = aDateTime.ToString ("yyyyMMdd");
			Debug.Log (time);
			Debug.Log (skins [5]);
			if (lastLoginData != time) {
				Debug.Log (totalLogin);
				totalLogin++;
				Debug.Log (totalLogin);
				PlayerPrefs.SetInt ("totalLogin", totalLogin);
				lastLoginData = time;
				PlayerPrefs.SetString ("lastLoginData", lastLoginData);
				skins [5] = 6 + "," + totalLogin;
				Debug.Log (skins [5]);
				if (totalLogin >= tasks [5] && isNewSkins [5] == "6,0") {
					isNewSkins [5] = "6,1";
					PlayerPrefs.SetString ("isNewSkin", string.Join ("|", isNewSkins));
					new NewSkinTip (5);
				}
				PlayerPrefs.SetString ("skins", string.Join ("|", skins));
			}
		}

		public void setMaxPeople (int value)
		{
			// Only a new record updates progress. Skins 3 and 4 both track maxPeople, each against
			// its own threshold.
			if (value > maxPeople) {
				maxPeople = value;
				PlayerPrefs.SetInt ("maxPeople", maxPeople);
				skins [2] = 3 + "," + maxPeople;
				skins [3] = 4 + "," + maxPeople;
				if (maxPeople >= tasks [2] && isNewSkins [2] == "3,0") {
					isNewSkins [2] = "3,1";
					PlayerPrefs.SetString ("isNewSkin", string.Join ("|", isNewSkins));
					new NewSkinTip (2);
				}
				if (maxPeople >= tasks [3] && isNewSkins [3] == "4,0") {
					isNewSkins [3] = "4,1";
					PlayerPrefs.SetString ("isNewSkin", string.Join ("|", isNewSkins));
					new NewSkinTip (3);
				}
				PlayerPrefs.SetString ("skins", string.Join ("|", skins));
			}
		}

		public void setSound (int value)
		{
			isSound = value;
			PlayerPrefs.SetInt ("isSound", isSound);
		}

		public void setShake (int value)
		{
			isShake = value;
			PlayerPrefs.SetInt ("isShake", isShake);
		}

		public void setCurrentSkin (int value)
		{
			currentSkin = value;
			PlayerPrefs.SetInt ("currentSkin", currentSkin);
		}

		public void setNewGuide (int value)
		{
			isNewGuide = value;
			PlayerPrefs.SetInt ("isNewGuide", isNewGuide);
		}

		public int getNewGuide ()
		{
			return isNewGuide;
		}

		public string getName ()
		{
			return name;
		}

		public void setName (string value)
		{
			name = value;
			PlayerPrefs.SetString ("name", name);
		}

		public int getPoint ()
		{
			return point;
		}

		public void setPoint (int value)
		{
			point = value;
			PlayerPrefs.SetInt ("point", point);
		}

		public int getExp ()
		{
			return exp;
		}

		public int getLevel ()
		{
			return levels;
		}

		public void setExp (int value)
		{
			exp = value;
			PlayerPrefs.SetInt ("exp", exp);
		}

		public void addExp (int value)
		{
			exp += value;
			// At most one level-up happens per call. With levels 0 and exp 40, adding 200 gives
			// 240, minus 50 leaves 190, and levels becomes 1 even though 190 already exceeds the
			// next threshold of 120. At level 3, exp simply keeps growing.
			if (levels < 3 && exp >= exps [levels]) {
				exp -= exps [levels];
				addLevel ();
			}
			PlayerPrefs.SetInt ("exp", exp);
		}

		public void addLevel ()
		{
			// Level is capped at 3.
			if (levels < 3) {
				levels++;
				PlayerPrefs.SetInt ("levels", levels);
			}
		}
	}
}
