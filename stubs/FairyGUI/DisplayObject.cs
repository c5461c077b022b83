// Stand-in for FairyGUI's display list (no Unity here): the native object behind each UI object,
// nothing drawn. A GoWrapper holds a GameObject and destroys it when disposed.
using UnityEngine;

namespace FairyGUI
{
    public class DisplayObject
    {
        public bool perspective { get; set; }

        public bool isDisposed { get; private set; }

        public virtual void Dispose()
        {
            isDisposed = true;
        }
    }

    /// <summary>The blank shape a GGraph starts with.</summary>
    public class Shape : DisplayObject
    {
    }

    public class GoWrapper : DisplayObject
    {
        private GameObject _wrapTarget;

        public GoWrapper(GameObject go)
        {
            _wrapTarget = go;
        }

        public GameObject wrapTarget
        {
            get { return _wrapTarget; }
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            base.Dispose();
            if (_wrapTarget != null)
            {
                Object.Destroy(_wrapTarget);
            }
        }
    }
}
