/*
 * Checks that HashMap holds each item once, whether added by Add or AddRange, and that removing an
 * absent item changes nothing.
 */
using System.Linq;
using SelviVel.Core;
using Xunit;

namespace SelviVel.Tests
{
    public class HashMapTests
    {
        [Fact]
        public void IsASet()
        {
            var set = new HashMap<string>();
            set.Add("a");
            set.Add("a");
            set.AddRange(new[] { "b", "a", "c" });
            // Sorted first, since the test does not rely on the order of enumeration.
            Assert.Equal(new[] { "a", "b", "c" }, set.OrderBy(s => s));
            Assert.Equal(new[] { "a", "b", "c" }, set.Items.OrderBy(s => s));
            set.Remove("b");
            set.Remove("x");
            Assert.False(set.Contains("b"));
            Assert.True(set.Contains("c"));
            Assert.Equal(2, set.Count());
        }
    }
}
