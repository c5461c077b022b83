// Stand-in for plug-ins whose namespaces the game imports and takes nothing from: SimpleJSON,
// ShareSDK (cn.sharesdk.unity3d), Unity's Standard Assets input (CrossPlatformInput) and the
// engine's navigation (UnityEngine.AI). Declaring them is enough for their using directives to
// compile.

namespace SimpleJSON
{
}

namespace cn.sharesdk.unity3d
{
}

namespace UnityStandardAssets.CrossPlatformInput
{
}

namespace UnityEngine.AI
{
}
