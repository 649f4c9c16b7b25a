// Scene 1's player: GameInput with PlayerInputActions, and MedicalObject with its parents (Counter).
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void ERaisesInteractAndWasdMovementComesNormalized()
    {
        using var play = new Play(1);
        int raised = 0;
        Play.The<GameInput>().OnInteractAction += (sender, e) => raised++;
        play.Do("key E");
        Assert.Equal(1, raised);
        play.Do("key W D");
        // W and D together give (1, 1), which normalized is (√½, √½), about 0.70710677 each.
        Assert.Equal(new Vector2(0.70710677f, 0.70710677f), Play.The<GameInput>().GetMovementVectorNormalized());
        play.Do("key A");
        // Only A counts here, so keys from the previous action are no longer held.
        Assert.Equal(new Vector2(-1, 0), Play.The<GameInput>().GetMovementVectorNormalized());
        // Movement keys must not raise the interact event.
        Assert.Equal(1, raised);
        // Once the scene is reloaded, only the new GameInput raises the event.
        play.Do("click Restart", "wait 1.5");
        Play.The<GameInput>().OnInteractAction += (sender, e) => raised += 10;
        play.Do("key E");
        // 1 from before plus 10 from the new handler; a handler left on the destroyed instance
        // would make it 12.
        Assert.Equal(11, raised);
    }

    [Fact]
    public void AMedicalObjectMovesFromItsParentToTheNewFollowPoint()
    {
        using var play = new Play(1, null);
        var box = Play.Get<MedicalObject>("Medicine Box");
        var counter = Play.Get<Counter>("Counter");
        Assert.Same(counter, box.GetMedicalObjectParent());
        Assert.Equal(Play.Object("CounterTop").transform.position, box.transform.position);

        var top = new GameObject("Top2");
        top.transform.position = new Vector3(5, 1, 0);
        var other = new GameObject("Counter2").AddComponent<Counter>();
        // A Counter added by AddComponent has no top point, so the private field is set by
        // reflection; the name must match the field exactly.
        typeof(Counter).GetField("counterTopPoint", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(other, top.transform);
        box.SetMedicalObjectParent(other);
        Assert.False(counter.HasMedicalObject());
        Assert.True(other.HasMedicalObject());
        // Parenting to the new point, not to the Counter itself, is what moves the box to (5, 1,
        // 0).
        Assert.Same(top.transform, box.transform.parent);
        Assert.Equal(new Vector3(5, 1, 0), box.transform.position);
    }
}
