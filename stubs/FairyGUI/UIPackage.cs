// Stand-in for FairyGUI's UIPackage (no Unity here): reads a package from a plain XML file
// (Resources/<path>.xml next to the program) and builds UI object trees from it; nothing drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FairyGUI
{
    /// <summary>
    /// The file: &lt;package name="..."&gt; holding one &lt;component name="..." width height&gt;
    /// per resource. Inside a component, in display order (later on top), one element per child:
    /// component, button (mode="check"), text, input, graph, progress (value, max) or list
    /// (item="resource", layout="row" or the default column), each with name, x, y, width,
    /// height, visible, touchable and text where given; a component or button may hold children
    /// of its own, or name a resource with src="...". Also &lt;controller name pages="count or
    /// a,b,c" selected touchable="per page"/&gt; (touchable sets the owning component's touchable
    /// on each page), &lt;transition name time/&gt;, and inside a child &lt;gearDisplay
    /// controller pages="1,2"/&gt; (the child is visible only on those pages of its parent's
    /// controller).
    /// </summary>
    public class UIPackage
    {
        private static readonly Dictionary<string, UIPackage> _packages = new Dictionary<string, UIPackage>();

        private readonly Dictionary<string, XElement> _components = new Dictionary<string, XElement>();

        public string name { get; private set; }

        internal static void Reset()
        {
            _packages.Clear();
        }

        /// <summary>Loads Resources/&lt;assetPath&gt;.xml once; adding it again gives the package already loaded.</summary>
        public static UIPackage AddPackage(string assetPath)
        {
            UIPackage pkg;
            if (_packages.TryGetValue("path:" + assetPath, out pkg))
            {
                return pkg;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", assetPath + ".xml");
            if (!File.Exists(file))
            {
                throw new Exception("FairyGUI: Cannot load ui package in '" + assetPath + "'");
            }
            XElement root = XDocument.Load(file).Root;
            string pkgName = (string)root.Attribute("name") ?? Path.GetFileName(assetPath);
            if (!_packages.TryGetValue(pkgName, out pkg))
            {
                pkg = new UIPackage();
                pkg.name = pkgName;
                foreach (XElement e in root.Elements("component"))
                {
                    pkg._components[(string)e.Attribute("name")] = e;
                }
                _packages[pkgName] = pkg;
            }
            _packages["path:" + assetPath] = pkg;
            return pkg;
        }

        /// <summary>A new tree of that component, named after it; null (with a log line) when the package or resource is not there.</summary>
        public static GObject CreateObject(string pkgName, string resName)
        {
            UIPackage pkg;
            GObject obj = null;
            if (_packages.TryGetValue(pkgName, out pkg))
            {
                obj = pkg.CreateItem(resName);
            }
            if (obj == null)
            {
                UnityEngine.Debug.Log("FairyGUI: resource not found - " + resName + " in " + pkgName);
            }
            return obj;
        }

        internal GObject CreateItem(string resName)
        {
            XElement def;
            if (resName == null || !_components.TryGetValue(resName, out def))
            {
                return null;
            }
            // Every resource becomes a plain GComponent in this stub, whatever kind of component
            // it is, and that includes list items and children made with src. FairyGUI instead
            // builds the class the package gives the component, such as a GButton for a button.
            GComponent com = new GComponent();
            Fill(com, def);
            com.name = resName;
            return com;
        }

        private void Fill(GComponent com, XElement e)
        {
            com.width = Float(e, "width", com.width);
            com.height = Float(e, "height", com.height);
            foreach (XElement c in e.Elements("controller"))
            {
                string pages = (string)c.Attribute("pages") ?? "0";
                int count;
                List<string> names = int.TryParse(pages, out count)
                    ? Enumerable.Range(0, count).Select(i => i.ToString()).ToList()
                    : pages.Split(',').Select(s => s.Trim()).ToList();
                string touchable = (string)c.Attribute("touchable");
                bool[] perPage = touchable == null ? null : touchable.Split(',').Select(s => bool.Parse(s.Trim())).ToArray();
                if (perPage != null && perPage.Length != names.Count)
                {
                    throw new InvalidDataException("controller " + c.Attribute("name") + ": touchable needs one value per page");
                }
                Controller controller = new Controller((string)c.Attribute("name"), names, perPage);
                com.AddController(controller);
                controller.selectedIndex = (int)Float(c, "selected", 0);
            }
            foreach (XElement child in e.Elements())
            {
                string kind = child.Name.LocalName;
                if (kind != "controller" && kind != "transition" && kind != "gearDisplay")
                {
                    com.AddChild(Build(child, com));
                }
            }
            foreach (XElement t in e.Elements("transition"))
            {
                com._transitions.Add(new Transition((string)t.Attribute("name"), Float(t, "time", 0)));
            }
            foreach (Controller controller in com.Controllers)
            {
                controller.Apply();
            }
        }

        private GObject Build(XElement e, GComponent parent)
        {
            GObject obj;
            string src = (string)e.Attribute("src");
            switch (e.Name.LocalName)
            {
                case "component":
                    if (src != null)
                    {
                        obj = CreateItem(src);
                        if (obj == null)
                        {
                            throw new InvalidDataException("no component " + src + " in package " + name);
                        }
                    }
                    else
                    {
                        obj = new GComponent();
                        Fill((GComponent)obj, e);
                    }
                    break;
                case "button":
                    GButton button = new GButton();
                    button.checkMode = (string)e.Attribute("mode") == "check";
                    Fill(button, e);
                    button.selected = (string)e.Attribute("selected") == "true";
                    obj = button;
                    break;
                case "text":
                    obj = new GTextField();
                    break;
                case "input":
                    obj = new GTextInput();
                    break;
                case "graph":
                    obj = new GGraph();
                    break;
                case "progress":
                    GProgressBar bar = new GProgressBar();
                    bar.max = Float(e, "max", 100);
                    bar.value = Float(e, "value", 0);
                    obj = bar;
                    break;
                case "list":
                    GList list = new GList();
                    list.package = this;
                    list.defaultItem = (string)e.Attribute("item");
                    XElement item;
                    if (list.defaultItem == null || !_components.TryGetValue(list.defaultItem, out item))
                    {
                        throw new InvalidDataException("list " + e.Attribute("name") + ": no item component " + list.defaultItem);
                    }
                    list.itemWidth = Float(item, "width", 0);
                    list.itemHeight = Float(item, "height", 0);
                    list.horizontal = (string)e.Attribute("layout") == "row";
                    obj = list;
                    break;
                default:
                    throw new InvalidDataException("unknown kind of child: " + e.Name.LocalName);
            }
            obj.name = (string)e.Attribute("name") ?? string.Empty;
            obj.SetXY(Float(e, "x", 0), Float(e, "y", 0));
            obj.width = Float(e, "width", obj.width);
            obj.height = Float(e, "height", obj.height);
            if (e.Attribute("visible") != null)
            {
                obj.visible = (string)e.Attribute("visible") == "true";
            }
            if (e.Attribute("touchable") != null)
            {
                obj.touchable = (string)e.Attribute("touchable") == "true";
            }
            if (e.Attribute("text") != null)
            {
                obj.text = (string)e.Attribute("text");
            }
            XElement gear = e.Element("gearDisplay");
            if (gear != null)
            {
                GearDisplay gearDisplay = new GearDisplay();
                gearDisplay.controller = parent.GetController((string)gear.Attribute("controller"));
                if (gearDisplay.controller == null)
                {
                    throw new InvalidDataException(obj.name + ": no controller " + gear.Attribute("controller") + " in its parent");
                }
                gearDisplay.pages = ((string)gear.Attribute("pages")).Split(',').Select(s => int.Parse(s.Trim())).ToArray();
                obj.gearDisplay = gearDisplay;
            }
            return obj;
        }

        private static float Float(XElement e, string attribute, float defaultValue)
        {
            string s = (string)e.Attribute(attribute);
            return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
