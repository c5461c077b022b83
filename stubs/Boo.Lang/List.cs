// Stand-in for Boo.Lang.List<T>, the list class of Unity's Boo runtime (NuGet serves no Boo.Lang):
// the game uses it as a plain list, so it is System.Collections.Generic.List<T>.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}
