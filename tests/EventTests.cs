/*
 * Checks the static event hub: a listener set for one event hears only that event, a delayed
 * trigger fires after its delay, a stopped listener hears nothing, and a scene with no manager
 * leaves the instance null and logs a message.
 */
using UnityEngine;
using Xunit;

public class EventTests : GameTest
{
    [Fact]
    public void ListenersHearTheirEventUntilTheyStopAndDelayedEventsDieWithTheManager()
    {
        Start("Level1-01");
        int heard = 0;
        UnityEngine.Events.UnityAction listener = () => heard++;
        EventManager.StartListening(GameEvent.PurchaseComplete, listener);
        EventManager.TriggerEvent(GameEvent.PurchaseComplete);
        EventManager.TriggerEvent(GameEvent.PurchaserInitialized);
        Assert.Equal(1, heard);

        // Half a second outlasts 25 frames but not 35, so the count moves only at the second
        // check.
        EventManager.TriggerEventAfterTime(GameEvent.PurchaseComplete, 0.5f);
        Frames(25);
        Assert.Equal(1, heard);
        Frames(10);
        Assert.Equal(2, heard);

        EventManager.StopListening(GameEvent.PurchaseComplete, listener);
        EventManager.TriggerEvent(GameEvent.PurchaseComplete);
        Assert.Equal(2, heard);

        EventManager.StartListening(GameEvent.PurchaseComplete, listener);
        EventManager.TriggerEventAfterTime(GameEvent.PurchaseComplete, 0.5f);
        // Destroying the manager drops the pending delayed trigger, even though the listener was
        // added again.
        Object.Destroy(EventManager.instance.gameObject);
        Frames(40);
        Assert.Equal(2, heard);
    }

    [Fact]
    public void WithoutAManagerInTheSceneTheHubReportsIt()
    {
        Start("LoadingScreen01");
        Assert.Null(EventManager.instance);
        Assert.True(Logged("There needs to be one active EventManger script on a GameObject in your scene."));
    }
}
