/*
 * Picks a storage location. Persist is the zero default and Stream is 1.
 */
using System.IO;
using UnityEngine;

namespace pure.utils.fileTools
{
	public enum StoragePath
	{
		Persist = 0,
		Stream = 1
	}
}
