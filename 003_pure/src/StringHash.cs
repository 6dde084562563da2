/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 code units, and a null string returns 0.
 */
using UnityEngine;

internal sealed class StringHash {
	internal static uint ComputeStringHash(string s) {
		uint hash = default(uint);
		if(s != null) {
			hash = 2166136261U;
			for(int i = 0; i < s.Length; i++) {
				hash = ((uint)s[i] ^ hash) * 16777619;
			}
		}
		return hash;
	}
}
