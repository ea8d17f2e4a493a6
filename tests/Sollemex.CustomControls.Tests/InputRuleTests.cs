using System.Windows.Input;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Universal.Parser;
using Xunit;

namespace Selsatia.Sollemex.CustomControls.Tests
{
    // The rules behind the IP box, the group address box and the password boxes. The controls themselves derive from
    // PresentationFramework types, which Mono lacks, so only these rules are run here.
    public class InputRuleTests
    {
        [Fact]
        public void PasswordRatesHighOnlyWithAllFourClassesAndSixteenCharacters()
        {
            Assert.Equal(PasswordSecurityInformation.noPassword, PasswordSecurity.GetPasswordSecurityLevel(""));
            Assert.Equal(PasswordSecurityInformation.low, PasswordSecurity.GetPasswordSecurityLevel("abcdefghijklmnopQ1"));
            Assert.Equal(PasswordSecurityInformation.middle, PasswordSecurity.GetPasswordSecurityLevel("Abc1!xyz"));
            Assert.Equal(PasswordSecurityInformation.high, PasswordSecurity.GetPasswordSecurityLevel("Abc1!xyzAbc1!xyz"));
        }

        [Fact]
        public void SubnetMaskMustBeContiguous()
        {
            var validator = new IpValidator { IsSubnetMask = true };

            Assert.True(validator.ValidateIpString("255.255.254.0"));
            Assert.False(validator.ValidateIpString("255.254.255.0"));
            Assert.False(validator.ValidateIpString("255.255.255.1"));
            Assert.True(new IpValidator().ValidateIpString("192.168.0.1"));
            Assert.False(new IpValidator().ValidateIpString("192.168.000.1"));
        }

        [Fact]
        public void IpBoxAddsADotAfterAThirdDigitAndTurnsSpacesIntoDots()
        {
            var typed = new IpBoxWorkflowController(Key.D2).ControlWorkflowAndChangeText("10.1.255", 8, 0);
            var spaced = new IpBoxWorkflowController(Key.Space).ControlWorkflowAndChangeText("10 1", 3, 0);
            var deleted = new IpBoxWorkflowController(Key.Back).ControlWorkflowAndChangeText("10.1.255", 7, 1);

            Assert.Equal("10.1.255.", typed.Text);
            Assert.Equal(9, typed.CursorPositionIndex);
            Assert.Equal("10.1", spaced.Text);
            Assert.Equal(7, deleted.CursorPositionIndex);
            Assert.Equal("10.1.255", deleted.Text);
        }

        [Fact]
        public void GroupAddressBoxReadsThreeAndTwoLevelFormsAndMarksTheRestInvalid()
        {
            GroupAddressValue.TryParse("23/4/28", out var threeLevel);
            GroupAddressValue.TryParse("1/5", out var twoLevel);
            GroupAddressValue.TryParse("32/0/1", out var outOfRange);

            Assert.Equal(48156, threeLevel.Address);
            Assert.Equal("23/4/28", threeLevel.ToString("G3"));
            Assert.Equal(2053, twoLevel.Address);
            Assert.Equal(0, outOfRange.Address);
        }
    }
}
