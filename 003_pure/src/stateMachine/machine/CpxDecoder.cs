/*
 * Turns a serialized byte block into loaded controller objects. Both entry points first read a
 * child block of strings into a pooled list, which is passed as stringPool to every later ReadByte
 * call. The second child block then holds either a sequence of controller blocks or a single one.
 * The pooled list is disposed when the call returns.
 */
using System;
using System.Collections.Generic;
using pure.refactor.serialize;
using pure.utils.memory;

namespace pure.stateMachine.machine
{
    public static class CpxDecoder
    {
		public static Dictionary<string, CpxController> DecodeGroup(byte[] bytes)
		{
			using (var rl = new RecycleListVO<string>())
			{
				IList<string> stringPool = rl.list;
				
				Dictionary<string, CpxController> dict = new Dictionary<string, CpxController>();
			
				IByteReader bf = new ByteReader(bytes);
				IByteReader child = bf.ReadChild();
				// Strings are read until the child block is exhausted, so their order in the pool
				// follows the order in which they were written.
				while (child.byteAvailable > 0)
				{
					stringPool.Add(child.ReadString());
				}

				IByteReader s = bf.ReadChild();
				while (s.byteAvailable > 0)
				{
					IByteReader sc = s.ReadChild();
					
					CpxController ctl = new CpxController();
					try {
						ctl.ReadByte(sc, stringPool);
					}
					catch (Exception e) {
						// The message uses whatever ctl.id held when reading failed, which may be
						// unset if the failure came before the id was read.
						throw new Exception(ctl.id + " parse error", e);
					}
					
					// A repeated id aborts the whole group instead of overwriting the earlier
					// controller.
					if (dict.ContainsKey(ctl.id))
					{
						throw new Exception(ctl.id + " is conflict");
					}
					
					dict.Add(ctl.id, ctl);
				}
			
				return dict;
			}
		}
		
		public static CpxController DecodeSingle(byte[] bytes)
		{
			using (var rl = new RecycleListVO<string>())
			{
				IList<string> stringPool = rl.list;
				
				IByteReader br = new ByteReader(bytes);
				
				IByteReader pb = br.ReadChild();
				while (pb.byteAvailable > 0)
				{
					stringPool.Add(pb.ReadString());
				}

				IByteReader ctl = br.ReadChild();
				CpxController ctl1 = new CpxController();
				ctl1.ReadByte(ctl, stringPool);
				return ctl1;
			}
		}
    }
}
