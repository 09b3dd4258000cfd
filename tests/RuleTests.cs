/*
 * Calls the level managers directly on small maps to pin down their rules. These cover
 * lieMapArea's return codes, what counts as a block, where switches send the cube, how gear plates
 * pair and how move blocks pick their next cell. Other tests cover the records GameDefine keeps
 * and the scenes ChangeSceneManager loads and unloads. Most tests pass the cells the cube would
 * cover instead of rolling it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RuleTests : World
{
    static HashSet<Vector3> Cells(params Vector3[] cells) => new HashSet<Vector3>(cells);

    [Fact]
    public void LieMapAreaTellsGroundFallGoalThroughAndEdgeFallAndIsToBlockTellsBlocks()
    {
        // The cells: E at (0, 2), a gear at (1, 2), a block at (2, 2), a move block at (1, 1), and
        // the through unit upstairs at (1, 0).
        Play("Eg#\nom.\nSo.\n^\n...\n...\n.T.");
        var ground = GroundManager.instance;
        // The codes as checked here: 0 means both cells are on tiles, 1 both are off the map, 2
        // the goal, 3 the through unit, and 4 one of two cells is over the edge. Codes 1 and 4
        // also give the roll axis.
        Assert.Equal(0, ground.lieMapArea(Cells(Cell(0, 0), Cell(0, 1)), out _, KeyCode.S, 2, 0, 0));
        Assert.Equal(1, ground.lieMapArea(Cells(Cell(-1, 0), Cell(-2, 0)), out var axis, KeyCode.A, 2, 0, 2));
        Assert.Equal(Vector3.forward, axis);
        Assert.Equal(2, ground.lieMapArea(Cells(Cell(0, 2)), out _, KeyCode.W, 1, 0, 0));
        Assert.Equal(3, ground.lieMapArea(Cells(Cell(1, 0, 3.8f)), out _, KeyCode.D, 1, 1, 2));
        Assert.Equal(4, ground.lieMapArea(Cells(Cell(0, 1), Cell(-1, 1)), out axis, KeyCode.W, 1, -0.5f, 0));
        Assert.Equal(Vector3.forward, axis);
        // The block, the gear and the move block each count as a block on their own; two plain
        // tiles do not.
        Assert.True(ground.isToBlock(Cells(Cell(2, 2))));
        Assert.True(ground.isToBlock(Cells(Cell(1, 2))));
        Assert.True(ground.isToBlock(Cells(Cell(1, 1))));
        Assert.False(ground.isToBlock(Cells(Cell(0, 1), Cell(1, 0))));
    }

    [Fact]
    public void SwitchesJumpToTheirPairAndOrderedOnesMustBeSteppedOnInTheirOrder()
    {
        UnityEngine.Random.InitState(5);
        var cube = Play("S123456E", "order1", "order2", "order3", "order4", "end5", "s6").GetComponent<RollCubeNew>();
        string Jump(int x) => (SwitchManager.inc.jumpCheck(cube, Cells(Cell(x, 0))) - new Vector3(0, 1.5f, 0)).ToString();
        Assert.Equal("(5, -0.1, 0)", Jump(6));
        Assert.Equal("(6, -0.1, 0)", Jump(5));
        // With Random.InitState(5) the order comes out as order1, order3, order4, order2; a wrong step goes back to the first.
        Assert.Equal("(1, -0.1, 0)", Jump(4));
        // Stepping on order3 after the return to order1 sends the cube to order4, next in the
        // order. Stepping on order3 again out of turn sends it back to order1. order2, the last,
        // leads to end5.
        Assert.Equal("(4, -0.1, 0)", Jump(3));
        Assert.Equal("(1, -0.1, 0)", Jump(3));
        Assert.Equal("(4, -0.1, 0)", Jump(3));
        Assert.Equal("(5, -0.1, 0)", Jump(2));
    }

    [Fact]
    public void GearPlatesPairByTheirLastDigitAndOppositeGearsDoTheReverse()
    {
        Play("E.g.G\nB.P.Q\nS.p.p");
        var ground = GroundManager.instance;
        // Plate p1 at (2, 0) pairs with p1 at (4, 0). That plate carries no move block, so gear 1
        // at (2, 2) stays as it is.
        GearManager.inc.checkGear(Cells(Cell(2, 0)));
        Assert.False(ground.isGear(Cell(2, 2)));
        Assert.False(ground.isGear(Cell(4, 2)));
        // Plate P2 at (2, 1) pairs with B2 at (0, 1), where the move block stands. Gear 2 at (4,
        // 2) turns and opposite gear 2 at (4, 1) does not; a second check on the same plate swaps
        // the two.
        GearManager.inc.checkGear(Cells(Cell(2, 1)));
        Assert.False(ground.isGear(Cell(2, 2)));
        Assert.True(ground.isGear(Cell(4, 2)));
        Assert.False(ground.isGear(Cell(4, 1)));
        GearManager.inc.checkGear(Cells(Cell(2, 1)));
        Assert.False(ground.isGear(Cell(4, 2)));
        Assert.True(ground.isGear(Cell(4, 1)));
    }

    [Fact]
    public void MoveBlockGoesAheadFirstThenTurnsAndNeverOntoTheCube()
    {
        Play("oooE\nomoo\nSooo");
        var block = Find("moveUnit");
        void Move(Vector3 cube) { BlockMoveAi.inc.checkBlockMove(Cells(cube)); Engine.Run(0.4f); }
        // The block at (1, 1) goes ahead to (2, 1), then (3, 1). With the cube on (3, 0) it waits
        // instead of turning onto it, and turns there once the cube is elsewhere.
        Move(Cell(0, 2));
        Assert.Equal("(2, 0.5, 1)", At(block));
        Move(Cell(0, 2));
        Assert.Equal("(3, 0.5, 1)", At(block));
        Move(Cell(3, 0));
        Assert.Equal("(3, 0.5, 1)", At(block));
        Move(Cell(0, 2));
        Assert.Equal("(3, 0.5, 0)", At(block));
    }

    [Fact]
    public void EveryMoveBlockOnTheFloorMovesEachStepFromItsOwnHeading()
    {
        Play("o.ooE\nm.mo.\n....S");
        var blocks = GameObject.FindGameObjectsWithTag("moveUnit");
        string Move(Vector3 cube) { BlockMoveAi.inc.checkBlockMove(Cells(cube)); Engine.Run(0.4f); return string.Join(" ", blocks.Select(At)); }
        // With the cube on (-1, 1), only the first block moves, up to (-4, 2). With the cube on
        // (-4, 1), only the second moves, to (-1, 1). With the cube at the start, both move back.
        Assert.Equal("(-4, 0.5, 2) (-2, 0.5, 1)", Move(Cell(-1, 1)));
        Assert.Equal("(-4, 0.5, 2) (-1, 0.5, 1)", Move(Cell(-4, 1)));
        Assert.Equal("(-4, 0.5, 1) (-2, 0.5, 1)", Move(Cell(0, 0)));
    }

    [Fact]
    public void GameDefineSavesAndAddsUpTheRecordsAndKnowsTheChapterOrder()
    {
        // initChapter(1, 3) makes the next level chapter3_2 and the next big chapter chapter3_1:
        // there is no next scene but there is a next big one. Saving the chapter stores 10.
        GameDefine.initChapter(1, 3);
        Assert.False(GameDefine.isHasNextScene());
        Assert.True(GameDefine.isHasNextBigScene());
        Assert.Equal("chapter3_1", GameDefine.getNextBigChapterName());
        Assert.Equal("chapter3_2", GameDefine.getNextChapterName());
        GameDefine.saveGameChapter();
        Assert.Equal(10, PlayerPrefs.GetInt("game_chapter"));
        GameDefine.addRoleStep();
        GameDefine.addRoleStep();
        GameDefine.saveStepData();
        // Saving twice still leaves 2 steps, so a second save does not add the count again.
        GameDefine.saveStepData();
        Assert.Equal(2, PlayerPrefs.GetInt("step"));
        Assert.Equal(2, GameDefine.getTempStep());
        GameDefine.addAndSaveFailCnt();
        GameDefine.addAndSaveFailCnt();
        Assert.Equal(2, PlayerPrefs.GetInt("fail_cnt"));
        Assert.Equal(2, GameDefine.getTempFail());
        // An unset BGM key reads -1; getBgmSet treats that as on and stores 1.
        Assert.Equal(-1, GameDefine.getRoleData(GameDefine.KEY_BGM_OPEN));
        Assert.True(GameDefine.getBgmSet());
        Assert.Equal(1, PlayerPrefs.GetInt(GameDefine.KEY_BGM_OPEN));
        GameDefine.initChapter(4, 0);
        Assert.False(GameDefine.isHasNextScene());
        Assert.False(GameDefine.isHasNextBigScene());
    }

    [Fact]
    public void ChapterPasswordsMapToTheirIndex()
    {
        GameDefine.initChapter(1, 2);
        // This chapter's password maps back to index 6; an unknown password gives -1.
        Assert.Equal("qmo1z1", GameDefine.getChapterPw());
        Assert.Equal(6, GameDefine.getChapterIdByPW("qmo1z1"));
        Assert.Equal(-1, GameDefine.getChapterIdByPW("nope"));
    }

    [Fact]
    public void SceneHelpersAddTheUISceneOnceRemoveTheTransitionAndTellTheNextScene()
    {
        var scenes = ChangeSceneManager.inc;
        SceneManager.LoadScene("chapter1_1");
        scenes.addUIScene();
        Engine.Frame();
        scenes.addUIScene();
        Engine.Frame();
        Assert.Equal("chapter1_1 chapterUI", Loaded);
        // The fade loads tramiScene on top and records chapter1_2 as the next scene.
        scenes.gotoSceneByFade("chapter1_2");
        Engine.Frame();
        Assert.Equal("chapter1_2", scenes.getNextSceneName());
        Assert.Equal("chapter1_1 chapterUI tramiScene", Loaded);
        scenes.removeTramiScene();
        Engine.Frame();
        Assert.Equal("chapter1_1 chapterUI", Loaded);
    }

    [Fact]
    public void SceneChangesLoadAndUnloadTheRightScenes()
    {
        var scenes = ChangeSceneManager.inc;
        scenes.gotoScene("chapter1_1");
        Engine.Frame();
        Assert.Equal("chapter1_1 chapterUI", Loaded);
        scenes.gotoSceneByFade("chapter1_2");
        Engine.Run(1.1f);
        Assert.Equal("tramiScene", Loaded);
        // A null name goes to the recorded next scene, chapter1_2, together with its UI scene.
        scenes.gotoScene(null);
        Engine.Frame();
        Assert.Equal("chapter1_2 chapterUI", Loaded);
        scenes.removeUIScene();
        Engine.Frame();
        Assert.Equal("chapter1_2", Loaded);
        scenes.gotoScene(GameStartView.SCENE_NAME);
        Engine.Frame();
        Assert.Equal("GameStartScene", Loaded);
        scenes.gotoSceneByFade(GameStartView.SCENE_NAME);
        Engine.Run(7);
        Assert.Equal("GameStartScene", Loaded);
    }

    [Fact]
    public void ShowFpsCountsTheFramesOfEachSecond()
    {
        new GameObject("fps").AddComponent<ShowFps>();
        // The loop runs for 1.1 s of wall-clock time. Exactly one label is expected: fps followed
        // by a positive count.
        for (var until = DateTime.Now.AddSeconds(1.1); DateTime.Now < until;) Engine.Frame();
        Assert.Matches(@"^fps: [1-9]\d*$", Engine.labels.Single());
    }
}
