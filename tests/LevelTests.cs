/*
 * Builds single levels from map strings and checks how the cube starts, rolls, falls, reaches the
 * goal and reacts to each kind of unit. The checks run frame by frame or after set times. Maps are
 * read as in Scenes.Level: S in the bottom row is the origin, and each row up adds 1 to z.
 */
using UnityEngine;
using Xunit;

public class LevelTests : World
{
    /// <summary>
    /// E sits three rows above S, so the goal is at z 3 with two plain tiles between them.
    /// </summary>
    const string Plain = "E\no\no\nS";

    [Fact]
    public void LevelStartFliesTheUnitsInThenDropsTheCubeOntoTheStart()
    {
        var cube = Scenes.Level(Plain);
        Engine.Frame();
        Assert.Null(Find("cube"));
        Assert.True(GameObject.FindGameObjectsWithTag("groundUnit").Length < 2);
        Engine.Run(0.1f);
        Assert.InRange(GameObject.FindGameObjectsWithTag("groundUnit").Length, 2, 3);
        for (int i = 0; i < 200 && !GroundManager.instance.isFinMapStart; i++) Engine.Frame();
        Assert.Equal("(0, 1.5, 0)", At(cube));
        Assert.Equal("(0, -0.1, 3)", At(Find("endUnit")));
        Engine.Run(1);
        Assert.Equal("(0, 1, 0)", At(cube));
        Roll("w");
        // A standing 1×2×1 cube at (0, 1, 0) that rolls forward comes to lie along z over cells 1
        // and 2, with its centre at (0, 0.5, 1.5).
        Assert.Equal("(0, 0.5, 1.5)", At(cube));
    }

    [Fact]
    public void LaterLevelKeepsTheCubeStandingWithTheLastLevelsRotation()
    {
        MapStart.isBigChapter = false;
        MapStart.preQuaternion = Quaternion.Euler(0, 90, 90);
        var cube = Scenes.Level(Plain);
        Engine.Frame();
        Assert.NotNull(Find("cube"));
        Assert.NotNull(Find("startUnit"));
        Assert.Equal(MapStart.preQuaternion.eulerAngles.ToString(), cube.transform.rotation.eulerAngles.ToString());
        Engine.Run(2);
        Roll("w");
        Assert.Equal("(0, 0.5, 1.5)", At(cube));
    }

    [Fact]
    public void RollingTurnsTheCubeOverItsBottomEdgeAndCountsSteps()
    {
        var cube = Play("ooooE\nooooo\nooSoo\nooooo\nooooo");
        Roll("w");
        Assert.Equal("(0, 0.5, 1.5)", At(cube));
        Assert.Equal("(1, 1, 2)", Size(cube));
        Roll("d");
        Assert.Equal("(1, 0.5, 1.5)", At(cube));
        // The cube lies along z at x 1. Rolling back stands it up on z 0 with its centre at y 1,
        // and rolling left then lays it along x over cells -1 and 0.
        Roll("s");
        Assert.Equal("(1, 1, 0)", At(cube));
        Assert.Equal("(1, 2, 1)", Size(cube));
        Roll("a");
        Assert.Equal("(-0.5, 0.5, 0)", At(cube));
        Assert.Equal("(2, 1, 1)", Size(cube));
        Assert.Equal(4, GameDefine.getRoleStep());
    }

    [Fact]
    public void RollingOffTheTilesCountsAFailureAndPutsTheCubeBackOnTheStart()
    {
        var cube = Play(Plain);
        // Rolling left from the start leaves the tiles. Both the total and the chapter failure
        // counts rise, and 3 s later the cube stands on the start again.
        Roll("a", 1);
        Assert.True(cube.transform.position.y < 0);
        Assert.Equal(1, PlayerPrefs.GetInt(GameDefine.KEY_FAIL_CNT));
        Assert.Equal(1, PlayerPrefs.GetInt(GameDefine.KEY_CHAPTER_FAIL));
        Engine.Run(3);
        Assert.Equal("(0, 1, 0)", At(cube));
        Assert.Equal("(1, 2, 1)", Size(cube));
        Roll("a", 4);
        Assert.Equal(2, PlayerPrefs.GetInt(GameDefine.KEY_FAIL_CNT));
        Assert.Equal(2, PlayerPrefs.GetInt(GameDefine.KEY_CHAPTER_FAIL));
    }

    [Fact]
    public void ABlockStopsTheRoll()
    {
        var cube = Play("S#oE");
        Roll("d");
        Assert.Equal("(0, 1, 0)", At(cube));
        Assert.Equal(0, GameDefine.getRoleStep());
    }

    [Fact]
    public void GoalSavesTheRecordsSendsTheTilesAwayAndLoadsTheNextLevel()
    {
        var cube = Play(Plain);
        // Two rolls reach the goal at z 3, yet the saved step total is 1.
        Roll("ww");
        Assert.Equal(1, PlayerPrefs.GetInt(GameDefine.KEY_GAME_CHAPTER));
        Assert.Equal(1, PlayerPrefs.GetInt(GameDefine.ROLE_STEP));
        Assert.Equal(0, Alpha(Find("goalArrow")));
        Assert.Null(Find("groundUint_1"));
        Assert.Null(Find("goalCube"));
        Engine.Run(0.5f);
        float z = cube.transform.position.z;
        Assert.InRange(z, 0.1f, 2.9f);
        Assert.Equal(z, Find("endUnit").transform.position.z, 3);
        Engine.Run(1.5f);
        Assert.Equal("chapter1_2 chapterUI", Loaded);
        Assert.Equal("chapter1_2", GameDefine.getChapterName());
    }

    [Fact]
    public void SwitchSendsTheCubeToItsPair()
    {
        // Switch 1 at x 3 pairs with switch 2 at (0, 2). The cube shrinks on the first switch,
        // then stands on its pair.
        var cube = Play("2...\n....\nSoo1E");
        Roll("d");
        Program.Press('d');
        Engine.Run(0.5f);
        Assert.True(cube.transform.localScale.x < 1);
        Engine.Run(1.5f);
        Assert.Equal("(0, 1, 2)", At(cube));
        Assert.Equal("(1, 2, 1)", Size(cube));
    }

    [Fact]
    public void LandingOnTheSecondFloorMovesTheChecksUpAndLiftsTheCamera()
    {
        var cube = Play(Scenes.Maps[2]);
        // Standing on switch 1 sends the cube to switch 2 on the second floor, 3.9 higher than on
        // the first. The camera rises by the same amount, from 9 to 12.9.
        Roll("dd");
        Assert.Equal("(3, 4.9, 0)", At(cube));
        Assert.True(SwitchManager.inc.isSecGround);
        Assert.Equal(12.9f, GameObject.FindGameObjectWithTag("MainCamera").transform.position.y, 3);
        Roll("w");
        Assert.Equal("(3, 4.4, 1.5)", At(cube));
    }

    [Fact]
    public void ThroughUnitDropsTheCubeOntoTheResetUnitAndLightsTheShineAround()
    {
        var cube = Play(Scenes.Maps[3]);
        var shine = GameObject.FindGameObjectsWithTag("shineUnit");
        // dd takes the cube up to the second floor. ww stands it on the through unit at z 3, which
        // drops it onto the reset unit below, and the shine units at z 4 and 5 light up.
        Roll("ddww");
        Assert.Equal("(3, 1, 3)", At(cube));
        Assert.False(SwitchManager.inc.isSecGround);
        Assert.Contains(shine, u => u.name == "shineUnit" && Alpha(u) > 0.1f);
        Roll("w");
        Assert.Equal("(3, 0.5, 4.5)", At(cube));
    }

    [Fact]
    public void ShineUnitsStartInvisibleAndTheTriggerSweepsAFlashAcrossThem()
    {
        // The trigger is at x 3 and the shine units at x 4 and 5. The first lights after 1 s, the
        // second half a second later.
        Play(Scenes.Maps[4]);
        var shine = GameObject.FindGameObjectsWithTag("shineUnit");
        Assert.All(shine, u => Assert.Equal(0, Alpha(u)));
        Roll("dd", 0.5f);
        Engine.Run(1);
        Assert.True(Alpha(shine[0]) > 0.5f);
        Assert.Equal(0, Alpha(shine[1]));
        Engine.Run(0.5f);
        Assert.True(Alpha(shine[1]) > 0.5f);
    }

    [Fact]
    public void MoveBlockMovesOneCellAlongTheTilesEachRoll()
    {
        Play(Scenes.Maps[1]);
        var block = Find("moveUnit");
        Roll("w");
        Assert.Equal("(0, 0.5, 0)", At(block));
        Roll("w");
        Assert.Equal("(0, 0.5, 1)", At(block));
    }

    [Fact]
    public void StandingOnAPlateWhileTheMoveBlockStandsOnItsPairLowersTheGear()
    {
        var cube = Play(Scenes.Maps[5]);
        // The raised gear at z 2 stops the first roll. dd then stands the cube on plate p1 while
        // the move block stands on b1; this lowers gear 1 and leaves its opposite gear at 1.
        Roll("w");
        Assert.Equal("(0, 1, 0)", At(cube));
        Roll("dd");
        Assert.Equal(GameDefine.gearScaleY, Find("gearUnit1").transform.localScale.y, 3);
        Assert.Equal(1, Find("oppositeGearUnit1").transform.localScale.y, 3);
        Roll("aaw");
        Assert.Equal("(0, 0.5, 1.5)", At(cube));
    }

    [Fact]
    public void TwoToThreeUnitMakesTheCubeThreeLongAndTwoLongOnTheNextVisit()
    {
        var cube = Play(Scenes.Maps[6]);
        // dd stands the cube on the unit at x 3, three long. Lying it to the left spans x 0 to 2,
        // and rolling back onto the unit stands it up two long again.
        Roll("dd");
        Assert.Equal("(1, 3, 1)", Size(cube));
        Roll("a");
        Assert.Equal("(1, 0.5, 0)", At(cube));
        Roll("d");
        Assert.Equal("(3, 1, 0)", At(cube));
        Assert.Equal("(1, 2, 1)", Size(cube));
    }

    [Fact]
    public void ResetPutsTheCubeBackStandingOnTheStart()
    {
        var cube = Play(Plain);
        Roll("w");
        cube.GetComponent<RollCubeNew>().resetPos();
        Engine.Run(1);
        Assert.Equal("(0, 1, 0)", At(cube));
        Assert.Equal("(1, 2, 1)", Size(cube));
    }

    [Fact]
    public void CameraFollowsTheCubeOverXAndZ()
    {
        Play("SoooE");
        // The camera moves by the cube's 1.5 in x and keeps its height and z.
        Roll("d");
        Assert.Equal("(1.5, 9, -7)", At(GameObject.FindGameObjectWithTag("MainCamera")));
    }
}
