/*
 * Play-mode tests for tools placed from their buttons and for the cat's body. Each test places a
 * tool at a world position, presses Play and steps frames. It then checks component state, objects
 * spawned by name or the popup lines in the log. The last test turns the body by hand and compares
 * the exact sequence of flip popups.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The tools and the cat in play mode.</summary>
public class ToolTests : GameTest
{
    [Fact]
    public void TheScissorFistPunchesAtAPartInItsLineAndResets()
    {
        Start("Level1-01");
        ScissorFist fist = Place("ScissorFistButton", new Vector3(-8f, 5f, 0f)).GetComponent<ScissorFist>();
        Frames(70);
        // Through 70 frames before Play the fist stays kinematic with its spring contracted.
        Assert.True(fist.fistRigidbody.isKinematic);
        Assert.Equal(fist.contractedDistance, fist.spring.distance);

        Click("Play");
        Frames(2);
        Assert.False(fist.fistRigidbody.isKinematic);
        // Within two frames of Play the spring extends; 60 frames later it is back at the
        // contracted distance, which is the reset.
        Assert.Equal(fist.extendDistance, fist.spring.distance);
        Frames(60);
        Assert.Equal(fist.contractedDistance, fist.spring.distance);
        NoExceptions();
    }

    [Fact]
    public void TheChainsawRunsAndSoundsWhenSomethingHitsIt()
    {
        Start("Level1-01");
        Chainsaw saw = Place("ChainsawButton", new Vector3(0f, 2f, 0f)).GetComponent<Chainsaw>();
        Sprite before = saw.chainsawSprite.sprite;
        Frames(2);
        // The sprite changes within two frames even before Play, so the saw animates while idle.
        Assert.NotSame(before, saw.chainsawSprite.sprite);

        Click("Play");
        // Waits up to 120 frames for a one-shot audio object and expects it to play the chainsaw
        // clip.
        Until(() => Named("One shot audio") != null, 120);
        Assert.Same(Assets.chainsawSound, Named("One shot audio").GetComponent<AudioSource>().clip);
        NoExceptions();
    }

    [Fact]
    public void PartsFollowTheDraggingPointerAndHardHitsBleed()
    {
        Start("Level1-01");
        Place("FlamethrowerButton", new Vector3(0f, -2f, 0f));
        Click("Play");
        Rigidbody2D body = LevelManager.instance.catController.body.GetComponent<Rigidbody2D>();
        // Pressing on the body and moving the pointer 5 units right must give the body more than 1
        // unit per second of rightward velocity.
        Point(body.transform.position);
        Input.SetMouseButton(0, true);
        Frames(1);
        Point(body.transform.position + new Vector3(5f, 0f, 0f));
        Frames(5);
        Assert.True(body.velocity.x > 1f);
        Input.SetMouseButton(0, false);
        Frames(1);

        // A drop at 60 units per second onto the flamethrower below counts as a hard hit. It must
        // give exactly two spurts, a decal parented to the body, a fling and a string.
        body.velocity = new Vector2(0f, -60f);
        body.transform.position = new Vector3(0f, 0f, 0f);
        Frames(3);
        GameObject[] all = Object.FindObjectsOfType<GameObject>();
        Assert.Equal(2, all.Count(go => go.name == "BloodSpurt(Clone)"));
        Assert.Contains(all, go => go.name == "BloodDecal(Clone)" && go.transform.parent == body.transform);
        Assert.Contains(all, go => go.name == "BloodFling(Clone)");
        Assert.Contains(all, go => go.name == "BloodString(Clone)");
        NoExceptions();
    }

    [Fact]
    public void FlipsPopUpInARowAndFiveEarnTheAchievementOnce()
    {
        Start("Level1-01");
        Click("Play");
        Transform body = LevelManager.instance.catController.body.transform;
        float z = 0f;
        // Rotates the body by a fixed number of degrees each frame, so 12 steps of 30 degrees make
        // one full turn.
        System.Action<int, float> turn = (steps, by) =>
        {
            for (int i = 0; i < steps; i++)
            {
                z += by;
                body.rotation = Quaternion.Euler(0f, 0f, z);
                Frames(1);
            }
        };
        // Two positive turns give BACKFLIP, then BACKFLIP x 2. Four negative turns count FRONTFLIP
        // up to x 4. The achievement comes after the fifth flip overall (two back plus three
        // front) and does not repeat on the sixth.
        turn(12, 30f);
        turn(12, 30f);
        turn(12, -30f);
        turn(12, -30f);
        turn(12, -30f);
        turn(12, -30f);
        string[] popups = log.Where(line => line.StartsWith("Popup: ", System.StringComparison.Ordinal)).ToArray();
        Assert.Equal(new[] { "Popup: BACKFLIP", "Popup: BACKFLIP x 2", "Popup: FRONTFLIP", "Popup: FRONTFLIP x 2", "Popup: FRONTFLIP x 3", "Popup: ACHIEVEMENT: 5 FLIPS", "Popup: FRONTFLIP x 4" }, popups);
        Assert.Contains(Object.FindObjectsOfType<TextPopup>(), p => p.GetComponent<UnityEngine.UI.Text>().text == "ACHIEVEMENT: 5 FLIPS");
        NoExceptions();
    }
}
