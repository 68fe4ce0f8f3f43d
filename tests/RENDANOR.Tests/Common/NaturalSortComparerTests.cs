using System.Linq;
using RENDANOR.Common;
using Xunit;

namespace RENDANOR.Tests.Common
{
    public class NaturalSortComparerTests
    {
        [Fact]
        public void NumbersInsideNamesSortByValue_AndDescendingReverses()
        {
            var names = new[] { "DUT10", "dut2", "DUT1", "Cable", "DUT02a" };
            // Case is ignored and digit runs compare by value: dut2 and DUT02a both hold 2, and
            // DUT02a follows because of its extra "a".
            Assert.Equal(new[] { "Cable", "DUT1", "dut2", "DUT02a", "DUT10" },
                names.OrderBy(x => x, new NaturalSortComparer(true)).ToArray());
            // Passing false gives exactly the reverse of the ascending order.
            Assert.Equal(new[] { "DUT10", "DUT02a", "dut2", "DUT1", "Cable" },
                names.OrderBy(x => x, new NaturalSortComparer(false)).ToArray());
        }
    }
}
