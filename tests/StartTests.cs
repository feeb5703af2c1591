/*
 * Boots the game with TestGame.Start and checks the lobby, the singletons and the launch count. A
 * second start on the same data folder shows that the count is saved. Slot mode boots straight
 * into the first local game.
 */
using Offers;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTheLobbyWithTheSingletonsAndCountsLaunches()
    {
        string data = TestGame.NewDataFolder();
        TestGame.Start(data);

        Assert.Equal("Lobby", Application.loadedLevelName);
        Assert.NotNull(ApplicationManager.Instance);
        Assert.NotNull(PopupsManager.Instance);
        Assert.True(OffersManager.Instance.Initialized);
        Assert.True(ResourcesManager.Instance.IsTagConfigReady);
        Assert.Equal(1, ApplicationManager.Instance.LaunchNumber);
        Assert.Equal(1, ApplicationManager.Instance.Day);
        Assert.Contains(AppsFlyer.Events, e => e.Key == "launch_day_1");
        // The start scene's controller no longer exists once the lobby is loaded.
        Assert.Null(Object.FindObjectOfType<StartSceneController>());

        TestGame.Start(data);
        // The launch count was saved in the data folder and read back on the second start.
        Assert.Equal(2, ApplicationManager.Instance.LaunchNumber);
    }

    [Fact]
    public void SlotModeStartsTheFirstLocalGame()
    {
        TestGame.Start(TestGame.NewDataFolder(), true);
        Assert.Equal("MythicMaiden", Application.loadedLevelName);
    }
}
