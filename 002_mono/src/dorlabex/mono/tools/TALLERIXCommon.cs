/*
 * Component with one static helper that returns the sum of two integers.
 */
using UnityEngine;

namespace dorlabex.mono.tools
{
	// ============================================
	public class TALLERIXCommon : MonoBehaviour
	{
        // ------------------------------------
        public static int testAdd(int a, int b)
        {
            return a + b;
        }
	}
}
