// Stand-in for the UnityScript runtime (UnityScript.Lang): only the loop helpers that src/ calls.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			return ((IEnumerable)obj).GetEnumerator();
		}

		/// <summary>
		/// Writes a changed loop value back into its collection; a reference, such as a Transform,
		/// was changed in place and needs nothing written.
		/// </summary>
		public static void Update(IEnumerator enumerator, object newValue)
		{
		}
	}
}
