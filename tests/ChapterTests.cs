/*
 * Plays the last level of a chapter through to the transition scene and checks the message shown
 * there. The tests then follow what comes next: the next chapter's title and first level, or the
 * return to the title after chapter four and after the last chapter's ending. Two of the tests
 * check the step and failure totals that the message prints.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChapterTests : World
{
    static string Message => Find("messageTxt").GetComponent<Text>().text;

    [Fact]
    public void ChapterEndShowsItsStepsAndFailuresThenTheNextChaptersTitleAndFirstLevel()
    {
        var cube = Enter("chapter1_4", 0, 3);
        Roll("ddwww");
        // The last move is pressed without waiting, so at 0.5 s the level is still loaded while
        // the cube rises and a ground unit already sinks.
        Program.Press('w');
        Engine.Run(0.5f);
        Assert.Equal("chapter1_4", Loaded);
        Assert.Null(Find("moveTip"));
        Assert.True(cube.transform.position.y > 1.05f);
        Assert.Contains(GameObject.FindGameObjectsWithTag("groundUnit"), u => u.transform.position.y < -0.15f);
        Engine.Run(2.5f);
        Assert.Equal("tramiScene", Loaded);
        Assert.Contains("<color=red>5次</color>翻滚和<color=red>0次</color>失败，终于征服了本关", Message);
        Program.Click("nextBtn");
        Engine.Run(2);
        Assert.Equal("img/chapter2_title", Find("titlePic").GetComponent<Image>().sprite.name);
        Engine.Run(5);
        Assert.Equal("chapter2_1 chapterUI", Loaded);
    }

    [Fact]
    public void AfterChapterFourTheSummaryGivesTheTotalsAndNextReturnsToTheTitle()
    {
        PlayerPrefs.SetInt(GameDefine.ROLE_STEP, 100);
        PlayerPrefs.SetInt(GameDefine.KEY_FAIL_CNT, 7);
        // The message then shows 103 steps, three over the preset 100 after four rolls, along with
        // the preset 7 failures.
        Enter("chapter4_4", 3, 3);
        Roll("wwdd");
        Engine.Run(2);
        Assert.Equal(16, PlayerPrefs.GetInt(GameDefine.KEY_GAME_CHAPTER));
        Assert.Equal("tramiScene", Loaded);
        Assert.Contains("<color=red>103次</color>翻滚和<color=red>7次</color>失败，达成了通关成就", Message);
        Program.Click("nextBtn");
        Engine.Run(1.5f);
        Assert.Equal("GameStartScene", Loaded);
    }

    [Fact]
    public void LastChapterPlaysTheEndingThenTheSummaryAndReturnsToTheTitle()
    {
        // chapter5_1 runs the ending: the gongxi copy appears after 1 s, the camera reaches its
        // fixed point after 7 s, the ending picture shows after 14 s and the summary follows by 44
        // s.
        Enter("chapter5_1", 4, 0);
        Roll("ddwwdd");
        Engine.Run(1);
        Assert.NotNull(Find("gongxi(Clone)"));
        Engine.Run(6);
        Assert.Equal("(2.77, 3.72, 5.5)", At(GameObject.FindGameObjectWithTag("MainCamera")));
        Engine.Run(7);
        Assert.Equal("img/end_1", Find("ending").GetComponent<RawImage>().texture.name);
        Engine.Run(30);
        Assert.Equal("tramiScene", Loaded);
        Assert.Contains("达成了通关成就", Message);
        Program.Click("nextBtn");
        Engine.Run(1.5f);
        Assert.Equal("GameStartScene", Loaded);
    }
}
