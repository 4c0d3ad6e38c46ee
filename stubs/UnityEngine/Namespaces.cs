// Stand-in for the namespaces UnityEngine.UI and UnityEngine.SceneManagement: the scripts import them and use no type of them.
namespace UnityEngine.UI
{
	internal static class Namespace
	{
	}
}

namespace UnityEngine.SceneManagement
{
	internal static class Namespace
	{
	}
}
