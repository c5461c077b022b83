// Stand-in for Unity UI's Toggle (no Unity here): a check box's on state, nothing drawn.
namespace UnityEngine.UI
{
    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }
}
