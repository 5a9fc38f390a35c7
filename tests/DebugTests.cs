/*
 * Checks that Debug's log calls reach the engine log, which Engine collects into Log, only while
 * the static Debug.Enable is set.
 */
using Xunit;

namespace Tests
{
    public class DebugTests : Engine
    {
        [Fact]
        public void GameLogReachesTheEngineOnlyWhileEnabled()
        {
            try
            {
                Debug.Enable = false;
                Debug.Log("hidden");
                Debug.LogError("hidden error");
                Assert.Empty(Log);

                Debug.Enable = true;
                Debug.Log("shown");
                Debug.LogWarning("careful");
                Assert.Equal(new[] { "shown", "careful" }, Log);
            }
            finally
            {
                // Enable is static, so it is turned back on even when an assert fails, and later
                // tests still log.
                Debug.Enable = true;
            }
        }
    }
}
