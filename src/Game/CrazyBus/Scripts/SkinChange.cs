/*
 * Applies one colour's materials to three car models and switches their body layers by height.
 * changeSkin loads one material per model from Resources and assigns it to that model's four lunzi
 * and its cheshen. Update checks only the height of s_cheshen, then sets the layer of all three
 * cheshen from it.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Game.CrazyBus.Scripts
{
	public class SkinChange : MonoBehaviour
	{
		public Transform s_lunzi1;
		public Transform s_lunzi2;
		public Transform s_lunzi3;
		public Transform s_lunzi4;
		public Transform s_cheshen;
		public Transform z_lunzi1;
		public Transform z_lunzi2;
		public Transform z_lunzi3;
		public Transform z_lunzi4;
		public Transform z_cheshen;
		public Transform b_lunzi1;
		public Transform b_lunzi2;
		public Transform b_lunzi3;
		public Transform b_lunzi4;
		public Transform b_cheshen;
		/// <summary>
		/// Each name is used twice in the resource path, once as the folder name and once as the
		/// file suffix.
		/// </summary>
		private List<string> matName=new List<string>() { "blue", "green", "orange","pink", "red", "yellow"};
		public void changeSkin(string skinName="")
		{
			string kp=skinName;
			// Calling with no argument, or with an empty string, takes kp from
			// DW.MathUtil.randomList over matName instead.
			if (skinName==string.Empty)
			{
				kp=DW.MathUtil.randomList<string>(matName);
			}
			// For example, kp "red" loads "Material/red/Scar01_red", then
			// "Material/red/Zcar01_red" and "Material/red/Bcar01_red" for the other two models.
			Material mat = Resources.Load<Material>("Material/" + kp+"/Scar01_"+ kp);
			s_lunzi1.gameObject.GetComponent<MeshRenderer>().material = mat;
			s_lunzi2.gameObject.GetComponent<MeshRenderer>().material = mat;
			s_lunzi3.gameObject.GetComponent<MeshRenderer>().material = mat;
			s_lunzi4.gameObject.GetComponent<MeshRenderer>().material = mat;
			s_cheshen.gameObject.GetComponent<MeshRenderer>().material = mat;
			mat = Resources.Load<Material>("Material/" + kp + "/Zcar01_" + kp);
			z_lunzi1.gameObject.GetComponent<MeshRenderer>().material = mat;
			z_lunzi2.gameObject.GetComponent<MeshRenderer>().material = mat;
			z_lunzi3.gameObject.GetComponent<MeshRenderer>().material = mat;
			z_lunzi4.gameObject.GetComponent<MeshRenderer>().material = mat;
			z_cheshen.gameObject.GetComponent<MeshRenderer>().material = mat;
			mat = Resources.Load<Material>("Material/" + kp + "/Bcar01_" + kp);
			b_lunzi1.gameObject.GetComponent<MeshRenderer>().material = mat;
			b_lunzi2.gameObject.GetComponent<MeshRenderer>().material = mat;
			b_lunzi3.gameObject.GetComponent<MeshRenderer>().material = mat;
			b_lunzi4.gameObject.GetComponent<MeshRenderer>().material = mat;
			b_cheshen.gameObject.GetComponent<MeshRenderer>().material = mat;
		}
		// Update is called once per frame
		void Update()
		{
			// This runs every frame, and only s_cheshen's world y is tested. At y -0.5 all three
			// bodies go to "Water"; at -0.4 or above they go to "ShadowCaster".
			if (s_cheshen.position.y < -0.4f)
			{
				s_cheshen.gameObject.layer = LayerMask.NameToLayer("Water"); 
				z_cheshen.gameObject.layer = LayerMask.NameToLayer("Water");
				b_cheshen.gameObject.layer = LayerMask.NameToLayer("Water");
			}
			else
			{
				s_cheshen.gameObject.layer = LayerMask.NameToLayer("ShadowCaster"); 
				z_cheshen.gameObject.layer = LayerMask.NameToLayer("ShadowCaster"); 
				b_cheshen.gameObject.layer = LayerMask.NameToLayer("ShadowCaster"); 
			}
		}
	}
}
