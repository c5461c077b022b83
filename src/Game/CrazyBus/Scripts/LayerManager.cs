using System.Collections.Generic;
using FairyGUI;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// The UI's layers under GRoot: "UI" for screens, "Guide" for the tutorial above them and
    /// "Top" for dialogs above everything.
    /// </summary>
    public class LayerManager
    {
        private static LayerManager _instance;

        private Dictionary<string, GComponent> layers = new Dictionary<string, GComponent>();

        public LayerManager()
        {
            // Made in this order, each added above the one before.
            addLayer("UI");
            addLayer("Guide");
            addLayer("Top");
        }

        public static LayerManager getInst()
        {
            if (_instance == null)
            {
                _instance = new LayerManager();
            }
            return _instance;
        }

        /// <summary>
        /// Returns null for a name that is not one of the three layers.
        /// </summary>
        public GComponent getLayer(string name)
        {
            GComponent layer;
            layers.TryGetValue(name, out layer);
            return layer;
        }

        private void addLayer(string name)
        {
            GComponent layer = new GComponent();
            layer.name = name;
            GRoot.inst.AddChild(layer);
            layers.Add(name, layer);
        }
    }
}
