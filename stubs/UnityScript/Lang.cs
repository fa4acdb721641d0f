// Stand-in for UnityScript, written for this project: the namespace UnityScript.Lang, which the scripts import and never use.
namespace UnityScript.Lang
{
	internal static class LangNamespaceAnchor
	{
	}
}
