/*
 * Runs small scripts on the shared ScriptVM and checks what they did through the "rec" command,
 * which appends its first argument to a log. Each test gets a freshly emptied VM from NewVM, loads
 * its script, creates a state at a label and calls Exec until the state ends, stops for input or
 * fails. The tests cover command order, gosub, return and goto, if and else on variables, var
 * declarations, and the error text for each failure.
 */
using System.Collections.Generic;
using System.IO;
using Minerel.Charageki;
using UnityEngine;
using Xunit;

namespace Minerel.Tests
{
    public class StoryScriptTests
    {
        /// <summary>
        /// Collects each "rec" argument in the order run; xUnit makes a new instance per test, so
        /// each test starts with an empty log.
        /// </summary>
        readonly List<string> log = new List<string>();

        // The shared VM as CharagekiManager uses it: emptied, then its commands registered before loading.
        ScriptVM NewVM()
        {
            EngineLoop.Reset();
            var vm = ScriptVM.GetInstance();
            vm.CleanUp();
            // Every assertion on order rests on this command: "rec one" appends "one".
            vm.AddCommand("rec", (args, prog) => log.Add(args[0]));
            // An unknown command is an error (see ErrorStopsTheScript), so all commands the
            // scripts name must be registered before Load.
            new CommandParameter().Register(vm);
            return vm;
        }

        /// <summary>
        /// The label parameter lets a test start from a label the script lacks.
        /// </summary>
        VMState Run(ScriptVM vm, string script, string label = "main")
        {
            vm.Load(new StringReader(script));
            var state = vm.CreateState(label);
            state.Exec(false);
            return state;
        }

        [Fact]
        public void ScriptRunsItsCommandsInOrderToItsEnd()
        {
            var vm = NewVM();
            VMState state = null;
            // The lambda captures the variable, so it sees the state assigned further down;
            // setting Input makes Exec stop after this line.
            vm.AddCommand("input", (args, prog) => state.Input = true);
            // "#include common" is resolved by name through the delegate, which supplies the greet
            // label; any other name gets null.
            vm.LoadWithDependency(new StringReader("#include common\n*main\nrec one\ninput\ngosub greet\nrec three\n"),
                name => name == "common" ? new StringReader("*greet\nrec two\nreturn\n") : null);
            state = vm.CreateState("main");

            // The first Exec stops at "input", so only "one" has run.
            state.Exec(false);
            Assert.Equal(new[] { "one" }, log);
            // Clearing Input lets the next Exec carry on from the line after "input".
            state.Input = false;
            state.Exec(false);

            Assert.Equal(new[] { "one", "two", "three" }, log);
            Assert.True(state.End);
            Assert.False(state.Error);
        }

        [Fact]
        public void NestedGosubsReturnInOrderAndGotoSkips()
        {
            // Trace: gosub outer records 1, gosub inner records 2, two returns come back to main,
            // 3 is recorded, and goto done jumps over "rec skipped" to the script's end.
            var state = Run(NewVM(), "*main\ngosub outer\nrec 3\ngoto done\nrec skipped\n*outer\nrec 1\ngosub inner\nreturn\n*inner\nrec 2\nreturn\n*done\n");

            Assert.Equal(new[] { "1", "2", "3" }, log);
            Assert.True(state.End);
        }

        // varSet stores the text "9"; an int variable is still compared as a number (9 < 10).
        [Theory]
        [InlineData("n==9", "then")]
        [InlineData("n==1", "else")]
        [InlineData("n<10", "then")]
        public void IfTakesTheBranchTheVariableSelects(string condition, string branch)
        {
            Run(NewVM(), "*main\nvar int n=1\nvarSet n=9\nif " + condition + "\nrec then\nelse\nrec else\nendif\nrec end\n");

            Assert.Equal(new[] { branch, "end" }, log);
        }

        [Fact]
        public void VarDeclaresOnceTakingTheManagersInitialValue()
        {
            var vm = NewVM();
            // VariableInit gives speed 2 on the manager, and the script's "=1" does not replace
            // it.
            new GameObject().AddComponent<CharagekiManager>();
            CharagekiManager.VariableInit("speed", 2);

            // The second "var int count" leaves count at its first value, 1; the quoted string
            // keeps its comma.
            Run(vm, "*main\nvar int speed=1\nvar int count=1\nvar int count=5\nvar string name=\"A, B\"\n");

            Assert.Equal(2f, vm.InternalGetInt("speed"));
            Assert.Equal(1f, vm.InternalGetInt("count"));
            Assert.Equal("A, B", vm.InternalGetString("name"));
        }

        [Theory]
        [InlineData("bogus 1", "main", "COMMAND not found. 'bogus'")]
        [InlineData("goto nowhere", "main", "LABEL not found. 'nowhere'")]
        [InlineData("return", "main", "return point stack is empty.")]
        [InlineData("if m==1", "main", "VARIABLE not declared. 'm'")]
        [InlineData("rec 1", "start", "LABEL not found. 'start'")]
        public void ErrorStopsTheScript(string line, string label, string detail)
        {
            // The failing line comes first, so "rec after" never runs; with label "start", nothing
            // runs at all.
            var state = Run(NewVM(), "*main\n" + line + "\nrec after\n", label);

            Assert.True(state.Error);
            // ErrorDetail ends with a newline.
            Assert.Equal(detail + "\n", state.ErrorDetail);
            Assert.Empty(log);
        }
    }
}
