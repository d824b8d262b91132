/*
 * Holds the variable table and the command table for a script run, both keyed by name, and fills
 * the variable table with the reserved symbols on construction. Every lookup returns null for an
 * absent name instead of throwing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Minerel.Charageki
{
public class Environment
{
	/// <summary>
	/// These same VarClass instances go into every Environment's Symbols, so a value written
	/// through one table is seen by every table holding these entries.
	/// </summary>
	public static VarClass[] reservedSymbol =
	{
		new VarClass("RESOURCE_BASE_PATH", VarClass.eVARTYPE.STRING, "Charageki/Common/", true),
		new VarClass("_SELECTION", VarClass.eVARTYPE.INT, 0, true),
		new VarClass("_RANDOM_NUMBER", VarClass.eVARTYPE.INT, 0, true),
		new VarClass("_USERNAME", VarClass.eVARTYPE.STRING, "あかつき", true),
		new VarClass("_SCHOOLNAME", VarClass.eVARTYPE.STRING, "あかつき高校", true)
	};

	public Dictionary<string, VarClass> Symbols { get; set; }
	public Dictionary<string, CommandDelegate> Commands { get; set; }

	public Environment()
	{
				Symbols = new Dictionary<string, VarClass> ();
				Commands = new Dictionary<string, CommandDelegate>();

				InitiateReservedSymbol();
	}

	public object GetSymbol(string name)
	{
		VarClass symbolVal = null;
		Symbols.TryGetValue(name, out symbolVal);

				if(symbolVal != null) {
			return symbolVal.varValue;
				}
				return null;
	}

		public VarClass GetVarClass(string name)
		{
				VarClass symbolVal = null;
				Symbols.TryGetValue(name, out symbolVal);

				if(symbolVal != null) {
						return symbolVal;
				}
				return null;
		}

	public CommandDelegate GetCommand(string name)
	{
		CommandDelegate cmd = null;
		Commands.TryGetValue(name, out cmd);
		return cmd;
	}

	private void InitiateReservedSymbol()
	{
		string reservedSymbolList = string.Empty;
		for( int i=0; i<reservedSymbol.Length; ++i )
		{
			// Dictionary.Add throws on a repeated key, so each varName in reservedSymbol must be
			// unique.
			Symbols.Add( reservedSymbol[i].varName, reservedSymbol[i] );
			reservedSymbolList += "   " + reservedSymbol[i].varName + "\n";
		}
		CoreDebug.Log( "[Environment] Initiated Reserved Symbol:\n" + reservedSymbolList , "cyan");
	}
	
	public bool IsSymbolReserved(string symbolName)
	{
		VarClass symbolVal = null;
		Symbols.TryGetValue(symbolName, out symbolVal);
		// Unknown names give false; only entries flagged isReserved give true.
		return(symbolVal != null && symbolVal.isReserved == true);
	}
}
}
