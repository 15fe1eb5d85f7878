/*
 * Checks single game rules by setting objects directly: roasting progress and colour, scoring at
 * the Catomizer, the step to the next pack or back to Title, and the store's refusals. Each test
 * starts its scene alone, so no scene manager exists unless one is instantiated.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the level rests on: roasting, the goal's points, the next level, the store.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void RoastingTurnsAPartRedThenGreyAndAFullRoastDetachesIt()
    {
        Start("Level1-01");
        CatPart head = LevelManager.instance.catController.head.GetComponent<CatPart>();
        Material material = head.GetComponentInChildren<Renderer>().material;
        head.fullyRoasted = 100f;
        // With fullyRoasted at 100, fifty Roast calls reach 0.5, so each call adds 1.
        for (int i = 0; i < 50; i++) head.Roast();
        Frames(600);
        Assert.Equal(0.5f, head.GetRoastedPercent());
        // At half roast, red stays at 1 while green and blue fall together, and the hinge still
        // holds.
        Assert.Equal(1f, material.color.r);
        Assert.InRange(material.color.g, 0.5f, 0.95f);
        Assert.Equal(material.color.g, material.color.b);
        Assert.True(head.GetComponent<HingeJoint2D>().enabled);

        for (int i = 0; i < 50; i++) head.Roast();
        Frames(600);
        // At full roast, red falls to match green, and the hinge is disabled.
        Assert.InRange(material.color.r, 0.1f, 0.95f);
        Assert.Equal(material.color.r, material.color.g, 3);
        Assert.False(head.GetComponent<HingeJoint2D>().enabled);
        head.explode();
        NoExceptions();
    }

    [Fact]
    public void TheGoalScoresPartsByRoastAndOnlyTheBodyWins()
    {
        Start("Level1-01");
        Click("Play");
        CatController cat = LevelManager.instance.catController;
        Catomizer goal = Find<Catomizer>();
        // The first point, 2 units above the goal, pulls a part in. The second, 4 units further
        // along its right, turns the part into a burger.
        Vector3 firstRay = goal.transform.position + new Vector3(0f, 2f, 0f);
        Vector3 secondRay = firstRay + goal.transform.right * 4f;

        cat.tail.transform.position = firstRay;
        cat.tail.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Frames(1);
        Assert.False(cat.tail.GetComponent<HingeJoint2D>().enabled);
        // The first point detaches the tail and drives it down faster than 40 units a second.
        Assert.True(cat.tail.GetComponent<Rigidbody2D>().velocity.y < -40f);

        CatPart head = cat.head.GetComponent<CatPart>();
        head.fullyRoasted = 100f;
        for (int i = 0; i < 50; i++) head.Roast();
        cat.head.transform.position = secondRay;
        Frames(1);
        // A half-roasted head scores 150 and play continues. It makes a small burger on layer 11,
        // where the body's big burger uses layer 10.
        Assert.Equal(150, LevelManager.instance.GetPoints());
        Assert.Equal(GameStates.Playing, LevelManager.instance.state);
        GameObject small = Named("CatBurger(Clone)");
        Assert.Equal(11, small.layer);
        Assert.InRange(small.transform.localScale.x, 0.2f, 0.5f);

        cat.body.transform.position = secondRay;
        Frames(1);
        // Only the body wins, adding 250. Without a scene manager, the completion is logged but
        // not saved.
        Assert.Equal(150 + 250, LevelManager.instance.GetPoints());
        Assert.Equal(GameStates.Win, LevelManager.instance.state);
        Assert.True(Logged("No SceneManagerSingleton. Not saving level complete data."));
        NoExceptions();
    }

    [Fact]
    public void AfterAPacksLastLevelComesTheNextPackAndAfterTheLastTheIntro()
    {
        Start("Level1-01");
        Object.Instantiate(Assets.sceneManager);
        SceneManagerSingleton.SetPackAndLevel(1, 15);
        // Pack 1 has 15 levels, so its last level is followed by Level2-01. Pack 3 level 5 has no
        // next level, so Title loads.
        SceneManagerSingleton.AttemptToLoadNextScene();
        Loaded("Level2-01");
        Assert.Equal(2, SceneManagerSingleton.GetCurrentPackNumber());
        Assert.Equal(1, SceneManagerSingleton.GetCurrentLevelNumber());

        SceneManagerSingleton.SetPackAndLevel(3, 5);
        SceneManagerSingleton.AttemptToLoadNextScene();
        Assert.True(Logged("No next level. Returning to menu."));
        Loaded("Title");
    }

    [Fact]
    public void TheStoreRefusesPurchasesBeforeItIsReadyAndForUnknownPacks()
    {
        Start("MainMenu01");
        Purchaser.instance.BuyLevelPack(2);
        Assert.True(Logged("BuyProductID FAIL. Not initialized."));
        Purchaser.instance.RestorePurchases();
        Assert.True(Logged("RestorePurchases FAIL. Not initialized."));
        // The store is ready one frame after the scene starts. Before that, buy and restore fail
        // with a log.
        Frames(1);
        Assert.True(Logged("OnInitialized: PASS"));
        int before = log.Count;
        Purchaser.instance.BuyLevelPack(7);
        Frames(2);
        // Unknown pack 7 logs only its product lookup, with no purchase attempt, and an unknown
        // product id gives null.
        Assert.Equal(new[] { "Look up level pack 7 productID" }, log.Skip(before).ToArray());
        Assert.Null(Purchaser.instance.GetPurchaseableByID("no.such.product"));
    }
}
