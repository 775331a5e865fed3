/*
 * Tests for the authentication wrapper: the external status should become true only after
 * challenges 1 then 2 and clear on unset, and Dispose should null the native pointer and allow a
 * second call.
 */
using SoftAuthentWrapper;
using Xunit;

namespace Security.Tests
{
    public class SoftAuthentTests
    {
        [Fact]
        public void TwoStepsInOrderAuthenticate()
        {
            using (MSoftwareAuthentication authentication = new MSoftwareAuthentication())
            {
                authentication.StepChallenge(1);
                authentication.StepChallenge(2);
                Assert.True(authentication.GetExternalAuthenticationStatus());
                authentication.UnsetExternalAuthenticationStatus();
                Assert.False(authentication.GetExternalAuthenticationStatus());
                // Step 2 alone, with no step 1 just before it, must not authenticate.
                authentication.StepChallenge(2);
                Assert.False(authentication.GetExternalAuthenticationStatus());
                authentication.StepChallenge(1);
                // Step 3 after step 1 must leave the status false.
                authentication.StepChallenge(3);
                Assert.False(authentication.GetExternalAuthenticationStatus());
            }
        }

        [Fact]
        public unsafe void DisposeFreesTheNativeObjectOnce()
        {
            MSoftwareAuthentication authentication = new MSoftwareAuthentication();
            Assert.True(authentication.m_CSoftwareAuthentication != null);
            authentication.Dispose();
            Assert.True(authentication.m_CSoftwareAuthentication == null);
            // A second Dispose must return without throwing, since any exception fails the test.
            authentication.Dispose();
        }
    }
}
