/*
 * Tests GenericCommand: CanExecute returns true when no predicate is set and otherwise defers to
 * the predicate, and Execute hands its parameter to the callback without letting a throwing
 * callback escape.
 */
using System;
using EvdaZa;
using Xunit;

namespace EvdaZa.Tests
{
    public class GenericCommandTests
    {
        [Fact]
        public void CanExecuteAsksThePredicateOnlyWhenSet()
        {
            var command = new GenericCommand();
            Assert.True(command.CanExecute("any"));

            command.CanExecuteCallback = p => "yes".Equals(p);
            Assert.True(command.CanExecute("yes"));
            Assert.False(command.CanExecute("no"));
        }

        [Fact]
        public void ExecuteRunsTheCallbackAndKeepsItsExceptionFromTheCaller()
        {
            Object received = null;
            var command = new GenericCommand { ExecuteCallback = p => received = p };
            command.Execute("text");
            Assert.Equal("text", received);

            command.ExecuteCallback = p => { throw new InvalidOperationException(); };
            // There is no Assert.Throws here, so the test passes only if Execute returns normally
            // even though the callback throws.
            command.Execute("text");
        }
    }
}
