/*
 * Runs the example's entry point on l;ylfu and checks the printed text and layout.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace SelviVel.Tests
{
    public class ExampleTests
    {
        [Fact]
        public void ExampleTypesAndShowsTheLayout()
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Assembly.Load("SelviVel.Example").EntryPoint.Invoke(null, new object[] { new[] { "l;ylfu" } });
            // Carriage returns are dropped so either newline style passes.
            Assert.Equal("สวัสดี\nThai\n", output.ToString().Replace("\r", ""));
        }
    }
}
