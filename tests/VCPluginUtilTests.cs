/*
 * Checks that VCPluginUtil prints a usage error for five arguments and rejects an unknown
 * operation given as the sixth.
 */
using Xunit;

namespace Tests
{
    public class VCPluginUtilTests
    {
        [Fact]
        public void UsageAndOperationAreChecked()
        {
            Assert.Contains("Invalid Usage!", Program.Run("VCPluginUtil", "ha", "vc", "443", "user", "pwd"));

            var output = Program.Run("VCPluginUtil", "ha", "vc", "443", "user", "pwd", "Register");
            Assert.Contains("UnSupported Operation: Register", output);
            Assert.Contains("ErrorCode = 0", output);
        }
    }
}
