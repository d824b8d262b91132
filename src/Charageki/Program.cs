/*
 * Wraps one command; InvokeProgram stores the skip flag first, so the command can read it from the
 * Program passed back to it.
 */
using UnityEngine;
using System;

namespace Minerel.Charageki
{
public class Program
{

	public Action<VMState, Program> theCommand;
	public int sId = -1;
	public bool isSkip = false;

	public Program(Action<VMState, Program> pFunc)
	{
				theCommand = pFunc;
	}

	public void InvokeProgram(VMState state, bool bIsSkip)
	{
			isSkip = bIsSkip;
			if(theCommand != null) {
					theCommand(state, this);
			}
	}
}
}
