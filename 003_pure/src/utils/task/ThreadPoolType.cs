/*
 * Two pool layouts: Queue is 0 and the default, Array is 1.
 */
using System;
using System.Collections.Generic;
using pure.lua;
using pure.utils.memory;

namespace pure.utils.task
{
	public enum ThreadPoolType
	{
		Queue,
		Array
	}
}
