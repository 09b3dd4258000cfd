/*
 * Opens the title scene and checks its start: the music and its switch, and the continue toggle,
 * shown only when a chapter is saved. It also checks the setting panel and where the new-game and
 * continue toggles lead. Each test enters through Title, which loads the scene and lets 1.5 s
 * pass.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : World
{
    static void Title()
    {
        ChangeSceneManager.inc.gotoScene(GameStartView.SCENE_NAME);
        Engine.Run(1.5f);
    }

    static AudioSource Music => AudioManager.Instance.adSource;

    [Fact]
    public void OpeningPlaysTheMusicFadesTheMaskAndHidesContinueWithNothingSaved()
    {
        Title();
        Assert.Equal("GameStartScene", Loaded);
        Assert.True(Music.isPlaying);
        Assert.Equal("music/littleChapterBg", Music.clip.name);
        // After 1.5 s the fade mask and message panel are gone, and with nothing saved, so is the
        // continue toggle.
        Assert.Null(Find("fadeMask"));
        Assert.Null(Find("messagePanel"));
        Assert.Null(Find("toggleContinueGame"));
        Assert.NotNull(Find("toggleStartGame"));
    }

    [Fact]
    public void OpeningKeepsTheMusicOffWhenSwitchedOffAndShowsContinueWhenSaved()
    {
        PlayerPrefs.SetInt(GameDefine.KEY_BGM_OPEN, 0);
        PlayerPrefs.SetInt(GameDefine.KEY_GAME_CHAPTER, 2);
        Title();
        Assert.False(Music.isPlaying);
        Assert.False(Find("BGMBtn").GetComponent<Toggle>().isOn);
        Assert.NotNull(Find("toggleContinueGame"));
    }

    [Fact]
    public void MusicSwitchStopsAndRestartsTheMusicAndSavesIt()
    {
        Title();
        // Each click flips the toggle, which fires its onValueChanged; the saved setting follows,
        // 0 for off and 1 for on.
        Program.Click("BGMBtn");
        Assert.False(Music.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt(GameDefine.KEY_BGM_OPEN));
        Program.Click("BGMBtn");
        Assert.True(Music.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt(GameDefine.KEY_BGM_OPEN));
    }

    [Fact]
    public void SettingOpensTheMessagePanelAndAClickClosesIt()
    {
        Title();
        Program.Click("settingBtn");
        var image = Find("messageImg");
        // The panel image starts 20 up and transparent; 0.4 s later it sits at the origin, fully
        // opaque.
        Assert.Equal("(0, 20, 0)", At(image));
        Assert.Equal(0, image.GetComponent<Image>().color.a);
        Engine.Run(0.4f);
        Assert.Equal("(0, 0, 0)", At(image));
        Assert.Equal(1, image.GetComponent<Image>().color.a);
        Program.Click("messagePanel");
        Engine.Run(0.4f);
        Assert.Null(Find("messagePanel"));
    }

    [Fact]
    public void NewGameResetsTheRecordsAndGoesThroughTheTitleToTheFirstLevel()
    {
        // Every record starts at 7 so the reset shows: the saved chapter becomes -1 and the others
        // 0.
        foreach (var key in new[] { "step", "fail_cnt", "game_chapter", "KEY_CHAPTER_STEP", "KEY_CHAPTER_FAIL" }) PlayerPrefs.SetInt(key, 7);
        Title();
        Program.Click("toggleStartGame");
        Assert.Equal(-1, PlayerPrefs.GetInt("game_chapter"));
        foreach (var key in new[] { "step", "fail_cnt", "KEY_CHAPTER_STEP", "KEY_CHAPTER_FAIL" }) Assert.Equal(0, PlayerPrefs.GetInt(key));
        Engine.Run(2);
        Assert.Equal("tramiScene", Loaded);
        Assert.Equal("img/chapter1_title", Find("titlePic").GetComponent<Image>().sprite.name);
        Engine.Run(7);
        Assert.Equal("chapter1_1 chapterUI", Loaded);
        Assert.NotNull(Find("cube"));
    }

    [Fact]
    public void ContinueGoesToTheSavedLevelAndDoesNothingWithNothingSaved()
    {
        PlayerPrefs.SetInt("game_chapter", 6);
        Title();
        // A chapter saved when the title opens makes the continue toggle show. With -1 saved at
        // the click, the toggle does nothing for 8 s; with 6 it leads to chapter2_3.
        PlayerPrefs.SetInt("game_chapter", -1);
        Program.Click("toggleContinueGame");
        Engine.Run(8);
        Assert.Equal("GameStartScene", Loaded);
        PlayerPrefs.SetInt("game_chapter", 6);
        Program.Click("toggleContinueGame");
        Engine.Run(8);
        Assert.Equal("chapter2_3 chapterUI", Loaded);
    }
}
