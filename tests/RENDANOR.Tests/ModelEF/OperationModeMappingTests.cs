using System.Linq;
using RENDANOR.LTT.Model.EF;
using Xunit;

namespace RENDANOR.Tests.ModelEF
{
    public class OperationModeMappingTests
    {
        [Fact]
        public void TccBitsFollowTheGroupMask_AndTogglingWritesBackTheValue()
        {
            var mapping = new OperationModeMapping { TccValue = 5, TestGroup = new TestGroup { TccMask = 0x0B } };

            var bits = mapping.TccBits.ToList();
            Assert.Equal(new ushort[] { 0, 1, 3 }, bits.Select(b => b.Position).ToArray());
            Assert.Equal(new[] { true, false, false }, bits.Select(b => b.Value).ToArray());
            Assert.Equal("TCC4", bits[2].DisplayName);

            bits[2].Value = true;
            bits[0].Value = false;
            Assert.Equal(12, mapping.TccValue);
            Assert.True(mapping.TccBits.Single(b => b.Position == 3).Value);
        }

        [Fact]
        public void ToggleBitSetsAndClearsOnePosition()
        {
            Assert.Equal(0b1101, BitViewModel.ToggleBit(new BitViewModel(3, true, "TCC"), 0b0101));
            Assert.Equal(0b0001, BitViewModel.ToggleBit(new BitViewModel(2, false, "TCC"), 0b0101));
            Assert.Equal(7, BitViewModel.ToggleBit(null, 7));
        }

        [Fact]
        public void ParametersForAGroupIncludeThoseForEveryGroup()
        {
            var om = new OperationMode { CurrentTestGroup = new TestGroup { TestGroupId = 1 } };
            om.OperationModeParameters.Add(new OperationModeParameter { Name = "All" });
            om.OperationModeParameters.Add(new OperationModeParameter { Name = "Own", TestGroupId = 1 });
            om.OperationModeParameters.Add(new OperationModeParameter { Name = "Other", TestGroupId = 2 });

            Assert.Equal(new[] { "All", "Own" }, om.OperationModeParametersForGroup.Select(x => x.Name).ToArray());
        }
    }
}
