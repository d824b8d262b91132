/*
 * Adds the var and varSet script commands, which declare typed variables in the ScriptVM and later
 * assign to them. Both read the assignment from args[0] in name=value form, and string values also
 * pass through TextFormater with the last argument before they are stored.
 */
using System.Globalization;
using UnityEngine;

namespace Minerel.Charageki
{
    public class CommandParameter
    {
        public CommandParameter()
        {

        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("var", (args, prog) =>
            {
                ParseDeclare(vm, args);
            });

            vm.AddCommand("varSet", (args, prog) =>
            {
                ParseSet(vm, args);
            });
        }

        private void ParseDeclare(ScriptVM vm, string[] args)
        {
            // args[0] is expected as "type name=value", e.g. "int count=3" gives type "int", name
            // "count" and text "3"; a missing space or '=' throws on the index, and text after a
            // second '=' is dropped.
            string[] passSet = args[0].Split(' ');
            string type = passSet[0];
            string[] passVal = passSet[1].Split('=');

            bool ret = false;
            if (type == "float")
            {
                // Parse calls use the invariant culture and throw on malformed values, so a bad
                // literal aborts the command.
                ret = vm.InternalDeclareValue(passVal[0], float.Parse(passVal[1], CultureInfo.InvariantCulture), VarClass.eVARTYPE.FLOAT);
            }
            else if (type == "int")
            {
                ret = vm.InternalDeclareValue(passVal[0], int.Parse(passVal[1]), VarClass.eVARTYPE.INT);
            }
            else if (type == "bool")
            {
                ret = vm.InternalDeclareValue(passVal[0], bool.Parse(passVal[1]), VarClass.eVARTYPE.BOOL);
            }
            else if (type == "string")
            {
                string builder = TextFormater.ExtractFromQuotation(args[args.Length - 1], passVal[1], passVal[0]);
                string build = TextFormater.FormatText(builder);
                ret = vm.InternalDeclareValue(passVal[0], build, VarClass.eVARTYPE.STRING);
            }
            else
            {
                CoreDebug.LogError("[CommandParameter] Variable Type not Supported!! : " + passVal[0], "red");
            }

            // A true result from InternalDeclareValue is treated as a name that was already
            // declared, so redeclaring only logs a warning.
            if (ret)
            {
                CoreDebug.LogWarning("[CommandParameter] Variable(" + passVal[0] + ") was already declared! use varset command instead!!", "yellow");
            }
        }

        private void ParseSet(ScriptVM vm, string[] args)
        {
            string[] passSet = args[0].Split('=');
            string assign = passSet[1];

            // The stored type is looked up first because only string variables need quote
            // extraction and formatting; other types pass the raw text after '=' straight to
            // InternalSetValue.
            VarClass check = CharagekiManager.VariableGet(passSet[0], false);
            if (check != null)
            {
                if (check.varType == VarClass.eVARTYPE.STRING)
                {
                    string builder = TextFormater.ExtractFromQuotation(args[args.Length - 1], passSet[1], passSet[0]);
                    assign = TextFormater.FormatText(builder);
                }
            }

            bool ret = vm.InternalSetValue(passSet[0], assign);
            // A false result is reported as an undeclared name, e.g. varSet with "score=10" before
            // any var for score.
            if (!ret)
            {
                CoreDebug.LogError("[CommandParameter] Variable Not Declared! : " + passSet[0] + "\n call var command first!!", "red");
            }
        }
    }
}
