using UnityEngine;

namespace mono.fbx
{
	/// <summary>
	/// Initializes the tree and property wraps on awake
	/// </summary>
	public class TreeStarter : MonoBehaviour
	{
		/// <summary>
		/// Both wraps are initialised on Awake, in this order: the tree wrap first, then the
		/// property wrap.
		/// </summary>
		protected void Awake()
		{
			registerWrap.TreeWrap.Init();
			registerWrap.PropertyWrap.Init();
		}
	}
}
