/*
 * Holds one state machine layer loaded from bytes. Loading reads an id, a name and an array of
 * states, each created through CpxMachineFactory from its type code, and picks out the default,
 * enter, any and exit states as they are read. GetStateByName searches that array linearly and
 * returns null when no state matches.
 */
using System.Collections.Generic;
using pure.refactor.serialize;
using pure.utils.debug;

namespace pure.stateMachine.machine
{
    public class CpxMachine : CpxCore
    {
		public CpxState[] states;
		public CpxState_Machine parent;
		
    	public CpxState defaultState;
    	public CpxState enterState;
    	public CpxState_Any anyState;
    	public CpxState_Exit exitState;
    	public string name;

    	public CpxState GetStateByName(string n)
    	{
    		for (int j = 0; j < states.Length; j++)
    		{
    			if (states[j].stateName == n)
    				return states[j];
    		}
    		return null;
    	}
    	
		internal void ReadByte(IByteReader bytes, IList<string> stringPool, string file)
		{
			srcFile = file;
			uuid = bytes.ReadLong();
			name = ByteArrayTools.ReadString(bytes, stringPool);
			states = new CpxState[bytes.ReadInt()];
			for (int i = 0, c = states.Length; i < c; i++)
			{
				IByteReader ba = bytes.ReadChild();
				// Each state block starts with its type code. An unregistered code logs an error
				// and stops the load, so this slot and every later slot in states stay null.
				int code = ba.ReadInt();
				CpxState state = CpxMachineFactory.GetState(code);
				if (state == null)
				{
					GlobalLogger.Error(new System.Exception("Machine state " + CpxMachineFactory.GetName(code) + " not register!"));
					return;
				}
				state.ReadByte(ba, stringPool, file);
				
				if (state.isDefault)
				{
					defaultState = state;
				}

				if (state.isEnter)
				{
					enterState = state;
				}

				// If several states carry the same flag or kind, the last one read wins.
				switch (state)
				{
					case CpxState_Any any:
						anyState = any;
						break;
					case CpxState_Exit exit:
						exitState = exit;
						break;
				}
				states[i] = state;
			}

			// When no state is flagged as enter, the default state is used instead, and it may
			// itself be null.
			if (enterState == null)
			{
				enterState = defaultState;
			}
		}
    }
}
