/*
 * Holds one script variable as a name, a declared type and a boxed value, with a flag for reserved
 * symbols; MatchType checks a runtime value against the declared type.
 */
namespace Minerel.Charageki
{
public class VarClass
{
	public enum eVARTYPE
	{
	    FLOAT,
	    BOOL,
	    STRING,
	    INT,
	    UNKNOWN
	}


	public bool isReserved = false;
    public eVARTYPE varType;
    public object varValue;
    public string varName;
    
    
    public VarClass()
    {
        varType = eVARTYPE.UNKNOWN;
        // A default instance holds a boxed int 0 even though its type is UNKNOWN.
        varValue = 0;
        varName = string.Empty;
    }

    public VarClass(string name, eVARTYPE eType, object val, bool reservedVar = false)
    {
        varName = name;
        varType = eType;
        varValue = val;
        isReserved = reservedVar;
    }
	
    public VarClass Copy()
    {
        VarClass gonnaBeCopy = new VarClass(this.varName, this.varType, this.varValue, this.isReserved);
        return(gonnaBeCopy);
    }

    public override string ToString()
    {
        string classString = "VarClass(varName=" + this.varName + ", varValue=" + this.varValue.ToString() + ", varType=" + this.varType.ToString()  + ", isReserved=" + this.isReserved + ")";
        return(classString);
    }

    public static bool MatchType(VarClass theVar, object value)
    {
        // Only int, float, bool and string map to a type; anything else, such as the double 1.5 or
        // null, stays UNKNOWN and matches only an UNKNOWN variable.
        VarClass.eVARTYPE type = VarClass.eVARTYPE.UNKNOWN;
        
        if(value is int) {
            type = VarClass.eVARTYPE.INT;
            }    
        else if(value is float) {
            type = VarClass.eVARTYPE.FLOAT;
            }    
        else if(value is bool) {
            type = VarClass.eVARTYPE.BOOL;
            }    
        else if(value is string) {
            type = VarClass.eVARTYPE.STRING;
            }    
        
        return(theVar.varType == type);
    }    
}
}
