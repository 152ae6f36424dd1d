/*
 * Holding the arrow keys spins the wheel, and _MotionAmount follows in either direction, rising to
 * 0.1 after half a second and held at 0.25 or -0.25.
 */
using Xunit;

public class WheelTests : GameTest
{
    [Fact]
    public void ArrowsSpinTheWheelAndItsMotionAmountFollowsClamped()
    {
        Program.Start(Scenes.Wheel);

        Assert.Contains("/Wheel at (0.00, 0.00, 0.00): PostFX - Wheel Motion _MotionAmount=0.1", Run("hold UpArrow", "wait 0.5", "screen"));
        Assert.Contains("_MotionAmount=0.25", Run("wait 1", "screen"));
        // After the key is released, the amount stays at its last value.
        Assert.Contains("_MotionAmount=0.25", Run("release UpArrow", "wait 1", "screen"));
        Assert.Contains("_MotionAmount=-0.25", Run("hold DownArrow", "wait 4", "screen"));
    }
}
