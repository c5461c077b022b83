// Namespaces of the game that files import and take nothing from. Declaring them is enough for
// their using directives to compile.

namespace BELMEZA
{
}

namespace Game.CrazyBus.Scripts.UI.Popup
{
}
