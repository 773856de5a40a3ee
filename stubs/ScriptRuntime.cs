// Stand-in of the engine's script runtime (not the runtime itself): its dynamic array, a plain list.
namespace UnityScript.Lang
{
	public class Array : System.Collections.ArrayList
	{
	}
}
