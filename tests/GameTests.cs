using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs, through the example's scenes and the taps it sends.
public class Jobs
{
    /// <summary>
    /// Catches everything the game prints, so a test can look for the clips that AudioSource
    /// announced and in what order.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public Jobs()
    {
        // xUnit builds a fresh instance for each test, so each test gets its own empty prefs file
        // and no saved progress carries over between tests.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Console.SetOut(output);
    }

    // Starts the game as a player with this progress, "key=value" each.
    string Start(params string[] progress)
    {
        // Splits on '=' only, so a key may hold a comma: "C1,4=1" becomes key "C1,4" with value 1.
        foreach (string[] pair in progress.Select(p => p.Split('=')))
            PlayerPrefs.SetInt(pair[0], int.Parse(pair[1]));
        // ParameterHolder's statics outlive each test, so they are set back before the game starts
        // again.
        ParameterHolder.loaded = false;
        ParameterHolder.Field = 0; // as in a new process
        Host.Start();
        return Host.Screen();
    }

    static string Tap(params string[] taps)
    {
        // ToArray sends every tap in order before Last picks the screen after the final one; an
        // empty list makes Last throw.
        return taps.Select(Host.Tap).ToArray().Last();
    }

    static string[] Cleared(int stage, int fields)
    {
        // Marks fields 0 to fields-1 as cleared; Cleared(0, 8) gives "C0,0=1" through "C0,7=1",
        // which leaves field 8, the ninth, still open.
        return Enumerable.Range(0, fields).Select(f => "C" + stage + "," + f + "=1").ToArray();
    }

    [Fact]
    public void TitleStartSlidesInTheTitlePadWithoutEditAndPlaysTheMusic()
    {
        Assert.Equal("[Title]\n  Title\n    OriginalButton\n    HowToPlayButton\n", Start());
        // The precision argument compares after rounding to one decimal place, so the camera only
        // has to be close to x = 0.
        Assert.Equal(0, GameObject.Find("Main Camera").transform.position.x, 1);
        Assert.Contains("♪ level2", output.ToString());
    }

    [Fact]
    public void OriginalSendsANewPlayerToHowToPlayAndOthersToTheHighestStageWithItsClearedMarks()
    {
        Start();
        Assert.StartsWith("[HowToPlay]", Tap("OriginalButtonOnTap"));
        Start("Story=2", "MaxStage=1", "C1,4=1", "C0,5=1");
        Assert.Equal("[Title]\n  StageA\n    StageText: STAGE2\n    Cleared4\n", Tap("OriginalButtonOnTap"));
    }

    [Fact]
    public void LeftAndRightBrowseUpToTheHighestStageAndLeftAtStage1GoesBackToTheTitle()
    {
        Start("Story=2", "MaxStage=1");
        Assert.Contains("STAGE2", Tap("OriginalButtonOnTap", "RightButtonOnTap"));
        MenuManager menu = Object.FindObjectsOfType<MenuManager>().Single();
        menu.LeftButtonOnTap();
        menu.LeftButtonOnTap(); // while the pad slides: nothing
        Assert.Contains("STAGE1", Tap("wait 0"));
        Assert.Contains("STAGE2", Tap("RightButtonOnTap"));
        Assert.StartsWith("[Title]\n  Title\n", Tap("LeftButtonOnTap", "LeftButtonOnTap"));
    }

    [Fact]
    public void ReturnGoesBackToTheTitlePad()
    {
        Start("Story=0");
        Tap("OriginalButtonOnTap");
        Assert.Equal("[Title]\n  Title\n    OriginalButton\n    HowToPlayButton\n", Tap("ReturnButtonOnTap"));
        Assert.EndsWith("♪ cancel\n", output.ToString());
    }

    [Fact]
    public void AFieldButtonFadesTheMusicAndOpensThePuzzleOrTheUnseenStory()
    {
        Start("Story=0", "MaxStage=1");
        Assert.StartsWith("[Puzzle]", Tap("OriginalButtonOnTap", "LeftButtonOnTap", "StageButtonOnTap 3"));
        Assert.Contains("♪ decide\n♪ lifehurt\n", output.ToString());
        // Exactly one SoundManager may exist here, and its music must be stopped once a field has
        // been picked.
        Assert.False(Object.FindObjectsOfType<SoundManager>().Single().BGMSource.isPlaying);
        Assert.StartsWith("[Story]", Tap("wait 1", "BackToMenuOnTap", "OriginalButtonOnTap", "StageButtonOnTap 0"));
    }

    [Fact]
    public void EditShowsStage1AndRightStaysThere()
    {
        Start("Story=2", "MaxStage=1");
        Assert.Contains("STAGE1", Tap("EditButtonOnTap", "RightButtonOnTap"));
    }

    [Fact]
    public void HowToPlayOpensTheSlideshowAndGoGoesBackToTheTitle()
    {
        Start("Story=0");
        Assert.Contains("Page1", Tap("HowToPlayOnTap"));
        Assert.StartsWith("[Title]", Tap("GoButtonOnTap"));
    }

    [Fact]
    public void NextAndBackTurnThePagesWithinTheEndsAndTheSampleStagesShoot()
    {
        Start("Story=0");
        Assert.Contains("Page1", Tap("HowToPlayOnTap", "BackButtonOnTap"));
        Assert.Contains("Page4\n  bullets in flight: 1", Tap("NextButtonOnTap", "NextButtonOnTap", "NextButtonOnTap"));
        Assert.Contains("Page5\n  bullets in flight", Tap("NextButtonOnTap", "NextButtonOnTap"));
        Object.FindObjectsOfType<HowToPlayManager>().Single().BackButtonOnTap();
        // Going back from page 5 has to remove every object tagged "Bullet" that the sample stage
        // had fired.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bullet"));
        Assert.Contains("Page4", Host.Screen());
    }

    [Fact]
    public void ANewPlayersGoOpensTheStoryWhoseTapLeadsToStage1Field1()
    {
        Start();
        Assert.StartsWith("[Story]", Tap("OriginalButtonOnTap", "GoButtonOnTap"));
        Assert.True(ParameterHolder.BallEyeLeft);
        Assert.Contains("[Puzzle]\n  StageText: STAGE 1-1\n  Buttons\n", Tap("NextButtonOnTap"));
        Assert.False(ParameterHolder.BallEyeLeft);
        Assert.Equal(0, ParameterHolder.Story);
    }

    [Fact]
    public void AFieldTakesItsFlagAndABulletOnTheTargetClearsIt()
    {
        Start("Story=0");
        Assert.Contains("STAGE 1-2\n  Buttons\n    MenuButton\n  target: standing", Tap("OriginalButtonOnTap", "StageButtonOnTap 1"));
        Assert.True(ParameterHolder.BallEyeLeft);
        string screen = Tap("wait 2");
        Assert.Contains("ClearMenu\n    NextStageButton\n", screen);
        Assert.Contains("target: broken", screen);
        // Progress is saved to the prefs file as "key=value" text, so the cleared flag for stage
        // 0, field 1 shows up as "C0,1=1".
        Assert.Contains("C0,1=1", File.ReadAllText(PlayerPrefs.path));
    }

    [Fact]
    public void TheNinthFieldsClearMenuHasNoNext()
    {
        Start("Story=0");
        Assert.Contains("ClearMenu\n    ResetButton\n", Tap("OriginalButtonOnTap", "StageButtonOnTap 8", "wait 5"));
    }

    [Fact]
    public void MenuAndContinueSlideThePauseMenuInAndOut()
    {
        Start("Story=0");
        Assert.Contains("  PauseMenu\n", Tap("OriginalButtonOnTap", "StageButtonOnTap 0", "wait 1", "MenuButtonOnTap"));
        Assert.Contains("  Buttons\n", Tap("ContinueOnTap"));
        Assert.EndsWith("♪ pauseopen\n♪ pauseclose\n", output.ToString());
    }

    [Fact]
    public void ResetNextStageAndBackToMenu()
    {
        Start("Story=0");
        Assert.Contains("STAGE 1-5\n", Tap("OriginalButtonOnTap", "StageButtonOnTap 4", "wait 2", "ResetOnTap"));
        Assert.Contains("target: standing", Host.Screen());
        Assert.Contains("STAGE 1-6\n", Tap("NextStageOnTap"));
        Assert.StartsWith("[Title]", Tap("wait 1", "BackToMenuOnTap"));
        // After several scene loads, a single SoundManager still has to be present.
        Assert.Single(Object.FindObjectsOfType<SoundManager>());
    }

    [Fact]
    public void ClearingTheLastFieldUnlocksTheNextStageThenOKAndTheStorysTapGoToTheTitle()
    {
        // Every field but the ninth of stage 0 is already cleared, so clearing field 8 completes
        // the stage.
        Start(Cleared(0, 8).Append("Story=0").ToArray());
        string screen = Tap("OriginalButtonOnTap", "StageButtonOnTap 8", "wait 5");
        Assert.Contains("StageClear\n    OKButton\n    All: ALL MACHINES / IN STAGE 1 /  BROKEN! /  / STAGE 1 CLEARED!\n    And: AND... / STAGE 2 UNLOCKED!\n", screen);
        Assert.Equal(1, ParameterHolder.MaxStage);
        Assert.StartsWith("[Story]", Tap("OKButtonOnTap"));
        Assert.StartsWith("[Title]", Tap("NextButtonOnTap"));
        Assert.Contains("Story=1", File.ReadAllText(PlayerPrefs.path));
    }

    [Fact]
    public void ClearingTheLastStageSaysAllStagesAreCleared()
    {
        Start(Cleared(1, 8).Concat(new[] { "Story=2", "MaxStage=1" }).ToArray());
        Assert.Contains("ALL STAGE CLEARED!", Tap("OriginalButtonOnTap", "StageButtonOnTap 8", "wait 5"));
    }

    [Fact]
    public void ProgressIsReadAtTheNextStart()
    {
        Start("Story=0");
        Tap("OriginalButtonOnTap", "StageButtonOnTap 2", "wait 3");
        // The values are saved first and then overwritten in memory, so the asserts after the
        // second Start only pass if progress is read back from the file.
        ParameterHolder.OnReview();
        ParameterHolder.Reviewed = false;
        ParameterHolder.Story = -1;
        Start();
        Assert.Contains("Cleared2", Tap("OriginalButtonOnTap"));
        Assert.True(ParameterHolder.Reviewed);
    }

    [Fact]
    public void TheFadeInPanelHidesWhenItsClipEnds()
    {
        Start();
        // LoadScene only sets the pending scene; the builder runs at the end of the next Frame, so
        // the fade panel is on screen right after it.
        SceneManager.LoadScene("Story");
        Engine.Frame();
        Assert.Contains("FadeIn", Host.Screen());
        Assert.DoesNotContain("FadeIn", Tap("wait 0"));
    }
}

// The rules that the jobs rest on, through the scripts alone.
public class Rules
{
    public Rules()
    {
        // Destroys every object, clears the coroutines and drops any pending scene left over from
        // earlier tests, since these tests build scenes by hand.
        Engine.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    }

    [Fact]
    public void ParameterHolderReadsTheStageText()
    {
        ParameterHolder.loaded = false;
        // The asset text has three lines, but the expected grid holds only the second and third,
        // with empty cells read as 0.
        new GameObject("ParameterHolder").AddComponent<ParameterHolder>().StageAssets = new[] { new TextAsset("3,2,1\n4,,1\n,5,\n") };
        Engine.Frame();
        Assert.Equal(new[,] { { 4, 0, 1 }, { 0, 5, 0 } }, ParameterHolder.stages[0, 0]);
        Assert.True(ParameterHolder.BallEyeLeftData[0, 0]);
        // A field with no stage asset is left as null.
        Assert.Null(ParameterHolder.stages[0, 1]);
    }

    [Fact]
    public void ClearUnlocksOnlyOnTheNinthClearedFieldOfTheHighestStage()
    {
        ParameterHolder.NumStage = 2;
        ParameterHolder.Cleared = new bool[2, 9];
        ParameterHolder.MaxStage = ParameterHolder.Stage = 0;
        // Fields 8 down to 1 each clear without unlocking, because field 0 of the highest stage is
        // still open.
        for (ParameterHolder.Field = 8; ParameterHolder.Field > 0; ParameterHolder.Field--)
            Assert.False(ParameterHolder.Clear());
        // Field 0 is the ninth field cleared, so this call unlocks stage 1; clearing it again
        // returns false.
        Assert.True(ParameterHolder.Clear());
        Assert.False(ParameterHolder.Clear());
        Assert.Equal(1, ParameterHolder.MaxStage);
    }

    [Theory]
    [InlineData("BallEyeFront(Clone)", "Puzzle", false, -1, -1)]
    [InlineData("BallEyeRight(Clone)", "Puzzle", true, 1, 1)]
    [InlineData("BallEyeRight(Clone)", "Title", true, 1, -1)]
    [InlineData("BallEyeBack(Clone)", "HowToPlay", false, -1, 1)]
    public void BallEyeShootsByItsNameTheFlagAndTheScene(string name, string scene, bool left, int x, int y)
    {
        // An empty builder is registered so that Load has something to call, and after this Frame
        // the active scene is the one given.
        Engine.Scenes[scene] = () => { };
        SceneManager.LoadScene(scene);
        Engine.Frame();
        ParameterHolder.BallEyeLeft = left;
        GameObject prefabs = new GameObject("Prefabs");
        // The inactive parent keeps the bullet template out of Frame's active components, so only
        // the shot bullet is expected to be found.
        prefabs.SetActive(false);
        BallEye eye = new GameObject(name).AddComponent<BallEye>();
        eye.Bullet = new GameObject("Bullet");
        eye.Bullet.transform.SetParent(prefabs.transform);
        eye.Bullet.AddComponent<Rigidbody2D>();
        eye.speed = 2;
        eye.shotFrequency = 1;
        // This frame runs the eye's Awake, Start and Update, which fire one bullet.
        Engine.Frame();
        Vector2 velocity = Object.FindObjectsOfType<Rigidbody2D>().Single().velocity;
        // The velocity is speed times a unit direction; for "BallEyeRight(Clone)" in Puzzle with
        // the flag set, that is (1, 1) * 2 = (2, 2).
        Assert.Equal((2f * x, 2f * y), (velocity.x, velocity.y));
    }

    [Theory]
    [InlineData("ReflectX", -1, 1)]
    [InlineData("ReflectY", 1, -1)]
    [InlineData("NoReflect", 0, 0)]
    public void BulletBouncesOffReflectWallsAndVanishesInNoReflect(string wall, int x, int y)
    {
        GameObject obj = new GameObject(wall) { tag = wall };
        obj.AddComponent<Collider2D>();
        // The wall's 1x1 box sits at (1, 1), and the bullet's 0.2 box starts at the origin moving
        // at (1, 1). The boxes overlap once the gap per axis is under (1 + 0.2) / 2 = 0.6, which
        // first happens at frame 25, where x = 25/60 ≈ 0.417. Rigidbody2D then sends
        // OnTriggerEnter2D once.
        obj.transform.position = new Vector3(1, 1, 0);
        GameObject bullet = new GameObject("Bullet");
        bullet.AddComponent<Bullet>();
        bullet.AddComponent<Collider2D>().size = new Vector2(0.2f, 0.2f);
        Rigidbody2D body = bullet.AddComponent<Rigidbody2D>();
        body.velocity = new Vector2(1, 1);
        Engine.Run(1);
        // The check relies on a destroyed bullet comparing equal to null.
        Assert.Equal(x == 0, bullet == null);
        // The casts truncate, which is enough here because a bounce only flips the sign of an
        // exact 1.
        Assert.Equal((x, y), x == 0 ? (0, 0) : ((int)body.velocity.x, (int)body.velocity.y));
    }
}
