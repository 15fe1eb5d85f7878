/*
 * Xunit tests that each add one effect or prop component to a scene, run frames and check its
 * outcome. Frames step at 1/60 second, the rate the FPS test below reads back. The tests cover
 * blood strings, decals and flings, text popups and spurts. They also cover spinners, sliders,
 * look-at and spacing helpers, physics props in Level1-01 acting on free balls, and the FPS
 * counter, replacement shader and DontDestroyOnLoad components across a scene load.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The effects and props, each component on its own.</summary>
public class EffectsTests : GameTest
{
    /// <summary>
    /// Vectors count as equal when they lie less than 0.01 apart, which absorbs float error from
    /// the transform math.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + " but was " + actual);
    }

    /// <summary>
    /// Gravity is off, so only the props under test change the ball's velocity.
    /// </summary>
    static Rigidbody2D Ball(Vector3 at, Vector2 velocity)
    {
        GameObject ball = new GameObject("Ball");
        ball.transform.position = at;
        ball.AddComponent<CircleCollider2D>();
        Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
        body.gravityScale = 0f;
        body.velocity = velocity;
        return body;
    }

    [Fact]
    public void BloodAndPopupsFollowTheirPartsFadeAndGo()
    {
        Start("Level1-01");
        Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
        b.position = new Vector3(3f, 0f, 0f);
        BloodManager.instance.SpawnBloodString(a, b, Vector3.zero, Vector3.zero);
        BloodString blood = Find<BloodString>();
        Frames(2);
        // The string uses twelve points, running from a at index 0 to b at index 11.
        Assert.Equal(12, blood.lineRenderer.positionCount);
        Near(a.position, blood.lineRenderer.GetPosition(0));
        Near(b.position, blood.lineRenderer.GetPosition(11));
        Assert.Equal(0.9f, blood.lineRenderer.startWidth, 3);
        Object.Destroy(b.gameObject);
        Frames(2);
        // A destroyed object compares equal to null, so this shows the string removes itself once
        // one of its ends is gone.
        Assert.True(blood == null);

        BloodManager.instance.AttachBloodDecal(a, new Vector3(0.5f, 0f, 0f), 4);
        SpriteRenderer decal = a.GetComponentInChildren<SpriteRenderer>();
        // The decal is drawn one order above the value passed in, so 4 gives 5.
        Assert.Equal(5, decal.sortingOrder);
        Near(new Vector3(0.5f, 0f, 0f), decal.transform.localPosition);

        BloodManager.instance.SpawnBloodFling(Vector3.zero, new Vector3(0f, 2f, 0f));
        BloodFling fling = Find<BloodFling>();
        // A fling aimed straight up, along (0, 2, 0), has no z rotation.
        Assert.Equal(0f, fling.transform.eulerAngles.z, 3);
        Frames(15);
        Assert.True(fling.transform.position.y > 2f);
        // Fifteen frames in, the fling has moved past y 2 and is about half faded; sixteen frames
        // later it is gone.
        Assert.InRange(fling.GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        Frames(16);
        Assert.True(fling == null);

        CanvasHandler.instance.PopupText("HELLO");
        TextPopup popup = Find<TextPopup>();
        Assert.Equal("HELLO", popup.GetComponent<Text>().text);
        Frames(30);
        Assert.True(popup.transform.localPosition.y > 90f);
        // Until waits at most 20 frames for the popup to go.
        Until(() => popup == null, 20);

        GameObject spurt = (GameObject)Object.Instantiate(Assets.bloodSpurt);
        // The spurt still exists after 55 frames and is gone by 65.
        Frames(55);
        Assert.True(spurt != null);
        Frames(10);
        Assert.True(spurt == null);
    }

    [Fact]
    public void MoversTurnSlideLookAndSpaceTheirParts()
    {
        Start("LoadingScreen01");
        RotateAtSpeed spinner = new GameObject("Spinner").AddComponent<RotateAtSpeed>();
        spinner.rotateSpeed = new Vector3(0f, 0f, 90f);
        ModifyTransform slider = new GameObject("Slider").AddComponent<ModifyTransform>();
        slider.translation = new Vector3(3f, 0f, 0f);
        LookAtTransform looker = new GameObject("Looker").AddComponent<LookAtTransform>();
        looker.target = new GameObject("Target").transform;
        looker.target.position = new Vector3(0f, 0f, 5f);
        looker.worldUp = LookAtTransform.Vector3Directions.Up;
        looker.postRotate = new Vector3(0f, 90f, 0f);
        GameObject anchorA = new GameObject("AnchorA"), anchorB = new GameObject("AnchorB");
        anchorB.transform.position = new Vector3(4f, 0f, 0f);
        ScissorSpacing spacing = new GameObject("Spacing").AddComponent<ScissorSpacing>();
        spacing.anchorA = anchorA;
        spacing.anchorB = anchorB;
        spacing.elements = new[] { new GameObject("E0"), new GameObject("E1"), new GameObject("E2") };

        Frames(60);
        // At 90 degrees a second, 60 frames of 1/60 s turn the spinner 90 degrees. Likewise the
        // slider's 3 units work out per second.
        Assert.Equal(90f, spinner.transform.eulerAngles.z, 1);
        Assert.Equal(3f, slider.transform.position.x, 2);
        // The target sits straight ahead along +z, and the extra 90 degrees about y then turns
        // forward to +x.
        Near(Vector3.right, looker.transform.forward);
        anchorB.transform.position = new Vector3(8f, 2f, 0f);
        Frames(1);
        // The elements are spread evenly from A to B. With B at (8, 2, 0), E1 lands at the
        // midpoint (4, 1, 0) and E2 on B.
        Near(new Vector3(4f, 1f, 0f), spacing.elements[1].transform.position);
        Near(new Vector3(8f, 2f, 0f), spacing.elements[2].transform.position);
    }

    [Fact]
    public void PropsPushStickCarryAndTrigger()
    {
        Start("Level1-01");
        Rigidbody2D onBelt = Ball(new Vector3(22f, 0f, 0f), Vector2.zero);
        onBelt.gravityScale = 1f;
        Rigidbody2D fastFall = Ball(new Vector3(-14f, -7f, 0f), new Vector2(0f, -10f));
        Rigidbody2D slowFall = Ball(new Vector3(-13f, -7f, 0f), new Vector2(0f, -2f));
        Rigidbody2D onPlank = Ball(new Vector3(14f, 4f, 0f), Vector2.zero);
        Ball(new Vector3(-14f, 6f, 0f), new Vector2(0f, -3f));
        // A loose part of an animated object meets a wall with no body of its own.
        Ball(new Vector3(30f, 0f, 0f), Vector2.zero).transform.SetParent(new GameObject("Swing").AddComponent<PhysicsFromAnimation>().transform);
        new GameObject("Wall").AddComponent<BoxCollider2D>().transform.position = new Vector3(30f, 0f, 0f);
        // The platform slides right as well as turning: the ball resting on it is carried along.
        for (int frame = 0; frame < 10; frame++)
        {
            // Nudging the platform 0.01 units each frame gives it motion to pass on to the ball
            // resting on it.
            Named("SpinningPlatform").transform.position += new Vector3(0.01f, 0f, 0f);
            Frames(1);
        }

        Assert.Equal(-10f, onBelt.velocity.x);
        Assert.True(onBelt.velocity.y < 0f);
        // Only the ball hitting at speed 10 is held kinematic; the one at speed 2 is not.
        Assert.True(fastFall.isKinematic);
        Assert.False(slowFall.isKinematic);
        Assert.True(onPlank.velocity.x > 1f, "carried at " + onPlank.velocity.x);
        // The Animator here reports a name passed to SetTrigger through GetBool, so this shows the
        // trap door was triggered.
        Assert.True(Named("TrapDoor").GetComponent<Animator>().GetBool("Trigger"));
        Assert.NotNull(Named("Volume").GetComponent<ChildCollider>());
        NoExceptions();
    }

    [Fact]
    public void FpsCanvasRenderWithShaderAndDontDestroyOnLoadDoTheirPart()
    {
        Start("LoadingScreen01");
        FPSCanvas fps = new GameObject("FPS").AddComponent<FPSCanvas>();
        fps.fpsText = fps.gameObject.AddComponent<Text>();
        RenderWithShader shader = new GameObject("Shaded").AddComponent<RenderWithShader>();
        shader.cameraToRender = Camera.main;
        shader.replacementShader = Shader.Find("Hidden/Blood");
        GameObject kept = new GameObject("Kept");
        kept.AddComponent<DontDestroyOnLoad>();
        Frames(200);
        // After 200 frames at 1/60 s, the text reads 60 fps and 16.x ms, since 1000 / 60 = 16.67.
        Assert.StartsWith("FPS: 60.", fps.fpsText.text);
        Assert.Contains(" ms: 16.", fps.fpsText.text);

        UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
        Frames(1);
        // Loading Title destroys the FPS object but not the one carrying DontDestroyOnLoad.
        Assert.True(fps == null);
        Assert.True(kept != null);
        NoExceptions();
    }
}
