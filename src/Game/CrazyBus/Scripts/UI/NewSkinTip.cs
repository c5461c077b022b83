/*
 * Shows a popup that previews a car model in one of six colour skins, chosen by an index into
 * skins. The constructor stores the index and starts async UI creation; uiComplete then loads the
 * car prefab, recolours it through changeSkin, places it in the popup's graph slot and plays
 * transition t0 with dispose as its end callback, so the popup removes itself once the animation
 * finishes.
 */
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    public class NewSkinTip : BaseSprite
    {
        private int index;

        /// <summary>
        /// The position in this array is the skin index, and the name sets both the material folder
        /// and the file suffix.
        /// </summary>
        public static string[] skins = new string[6] { "pink", "blue", "green", "yellow", "orange", "red" };
        public NewSkinTip(int value) {
            index = value;
            createUIAsync("UI_CrazyBus", "NewSkinTip", uiComplete, false, true);
        }

        private void uiComplete(object _data)
        {
            GameObject go = ResLoadManager.getRes("Prefab/Car5Skin");
            go.transform.localScale = new Vector3(20, 20, 20);
            go.transform.localEulerAngles = new Vector3(17.492f, -509.982f, 9.852f);
            // The materials must be swapped before the object is wrapped and shown, so the preview
            // never appears in its default colours.
            this.changeSkin(go, index);            
            this.mainView.GetChild("n1").asCom.GetChild("graph").asGraph.SetNativeObject(new FairyGUI.GoWrapper(go));
            go.AddComponent<AutoRotate>();
            this.mainView.GetChild("n1").asCom.GetTransition("t0").Play(dispose);
        }

        private void changeSkin(GameObject obj, int index,bool Unlock = true)
        {
            // The index must be in the range 0 to 5. For example, index 1 loads
            // Material/blue/Scar01_blue, then Zcar01_blue and Bcar01_blue for the other two
            // meshes.
            var mat =  Resources.Load<Material>("Material/" + skins[index] + "/Scar01_" + skins[index]);  
            mat.SetColor("_Color", new Color(168 / 255F, 168 / 255F, 168 / 255F));
            obj.transform.Find("scar/scar").GetComponent<MeshRenderer>().material = mat; //scar
            mat = Resources.Load<Material>("Material/" + skins[index] + "/Zcar01_" + skins[index]);
            obj.transform.Find("zcar/zcar").GetComponent<MeshRenderer>().material = mat; //zcar
            mat = Resources.Load<Material>("Material/" + skins[index] + "/Bcar01_" + skins[index]);
            obj.transform.Find("bcar/bcar").GetComponent<MeshRenderer>().material = mat; //bcar
        }
    }
}
