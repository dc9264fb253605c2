using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootReachesLoginThroughTheSdkAndTheServer()
    {
        using (Session s = new Session())
        {
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Login"));
            Assert.True(s.WaitFor(() => Window<LoginWnd>.instance != null && Window<LoginWnd>.instance.label_user.text == "player1"));
        }
    }
}
