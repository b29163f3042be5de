/*
 * Exercises GeneralManager through its public calls, using SceneTest's StartGeneralManager and its
 * captured log. The tests cover camera sizes by screen shape, click and restart flags, and the
 * save file with its PlayerPrefs fallback. They also cover car browsing, round stats, unlock rules
 * with their cloud saves, ad counter and achievement, and ghost recording. Before each fresh load,
 * GeneralManager.Instance is cleared.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class GeneralManagerTests : SceneTest
{
    [Fact]
    public void ScreenOrientationSetsTheCameraSizes()
    {
        // At 2000x1000 the aspect is 2 and the camera sizes are 22 and 23.625. Portrait 1000x2000
        // doubles both, to 44 and 47.25.
        Screen.SetResolution(2000, 1000, true);
        GeneralManager general = StartGeneralManager();
        Assert.Equal(2f, general.getAspectRatio());
        Assert.False(general.isPortrait());
        Assert.Equal(22f, general.currentOrtho());
        Assert.Equal(23.625f, general.currentPerspective());

        Screen.SetResolution(1000, 2000, true);
        // The test runs a frame between the resize and the asserts.
        Engine.Frame(0.1f);
        Assert.True(general.isPortrait());
        Assert.Equal(44f, general.currentOrtho());
        Assert.Equal(47.25f, general.currentPerspective());
    }

    [Fact]
    public void LockedClickLastsUntilAnUpdateAfterATenthOfASecond()
    {
        GeneralManager general = StartGeneralManager();
        general.ClickLocked();
        // That frame adds 0.1 s of game time and the flag still holds, so game time alone does not
        // clear it. Only after 150 ms of real time does the next frame clear it.
        Engine.Frame(0.1f);
        Assert.True(general.isLockedClicked());
        Thread.Sleep(150);
        Assert.True(general.isLockedClicked());
        Engine.Frame(0.1f);
        Assert.False(general.isLockedClicked());

        general.DoRestart(true);
        Assert.True(general.RestartInProgress());
        general.DoRestart(false);
        Assert.False(general.RestartInProgress());
    }

    [Fact]
    public void ProgressIsCreatedSavedLoadedAndDeleted()
    {
        GeneralManager general = StartGeneralManager();
        // On the first start the log reports a new save. There are 19 cars, only 先驱者 is unlocked,
        // and carInfo.dat is written under persistentDataPath.
        string file = Path.Combine(Application.persistentDataPath, "carInfo.dat");
        Assert.Contains("No save file found, creating new.", log.ToString());
        Assert.Equal(19, general.getTotalCarCount());
        Assert.Equal(new[] { "先驱者" }, general.cars.Values.Where(car => car.unlocked).Select(car => car.myName));
        Assert.True(File.Exists(file));

        general.Unlock("肌肉");
        general.setCurrentCarIndex(1);
        general.Save();
        GeneralManager.Instance = null;
        GeneralManager loaded = StartGeneralManager();
        Assert.Contains("Previously saved file found.", log.ToString());
        Assert.Equal(19, loaded.getTotalCarCount());
        Assert.True(loaded.isUnlocked("肌肉"));
        Assert.Equal(1, loaded.getCurrentCarIndex());

        // With the file deleted and cars cleared, LoadFromPrefs brings back the unlock but not the
        // index, which is 0 again. The file is written anew.
        File.Delete(file);
        loaded.cars = null;
        loaded.LoadFromPrefs();
        Assert.True(loaded.isUnlocked("肌肉"));
        Assert.Equal(0, loaded.getCurrentCarIndex());
        Assert.True(File.Exists(file));

        // An unreadable file gives fresh progress, so 肌肉 is locked again.
        File.WriteAllText(file, "not a save");
        GeneralManager.Instance = null;
        GeneralManager restarted = StartGeneralManager();
        Assert.Contains("Saved file can't be read, creating new.", log.ToString());
        Assert.False(restarted.isUnlocked("肌肉"));

        GeneralManager.Instance = null;
        // deleteSavedata is set in the fill, before Awake. It removes both the MySaves key and the
        // file.
        Engine.Spawn<GeneralManager>("GeneralManager", g => g.deleteSavedata = true);
        Assert.False(PlayerPrefs.HasKey("MySaves"));
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void ChoosingACar()
    {
        GeneralManager general = StartGeneralManager();
        // 柩车 is index 2 and locked, so its specs show only the unlock hint.
        general.selectCar("柩车");
        Assert.Equal(2, general.getCurrentCarIndex());
        Assert.Equal("柩车", general.getCurrentCarName());
        Assert.False(general.isCurrentUnlocked());
        Assert.Equal("未解锁\n\n存活30秒\n使用2辆车", general.getCurrentCarSpecs());

        general.CheckCurrentCarUnlockStatus();
        Assert.Equal(0, general.getCurrentCarIndex());
        Assert.True(general.isCurrentUnlocked());
        Assert.StartsWith("先驱者\n\n局数: 0", general.getCurrentCarSpecs());

        // Browsing wraps both ways: −1 from 0 gives the last car, 迷你飞机, and +1 returns to 0.
        general.browseCars(-1);
        Assert.Equal("迷你飞机", general.getCurrentCarName());
        general.browseCars(1);
        Assert.Equal(0, general.getCurrentCarIndex());

        general.setCurrentCarIndex(18);
        Assert.Equal(18, general.getCurrentCarIndex());
        // Index 19 is one past the last of 19 cars, so it wraps to 0.
        general.setCurrentCarIndex(19);
        Assert.Equal(0, general.getCurrentCarIndex());
    }

    [Fact]
    public void RoundResultsAddUpAndKeepTheBest()
    {
        GeneralManager general = StartGeneralManager();
        // Two rounds give 2 games, 30 + 20 = 50 s, best time 30, best distance 800, 4 + 2 = 6
        // items and one special. The odometer comes only from UpdateMileage: 700.
        general.UpdateCarSpecs(30f, 3, 500f, 4, true);
        general.UpdateCarSpecs(20f, 3, 800f, 2, false);
        general.UpdateMileage(700);

        CarData car = general.cars["先驱者"];
        Assert.Equal(2, general.GamesPlayedTotal());
        Assert.Equal(50f, general.TimePlayedTotal());
        Assert.Equal(30f, general.TimeRecord("先驱者"));
        Assert.Equal(800f, car.distanceRecord);
        Assert.Equal(6, car.itemsPicked);
        Assert.Equal(1, car.specialsFound);
        Assert.Equal(700, car.odometer);
    }

    [Fact]
    public void UnlockingByTheRules()
    {
        // The ad counter, GPManager and GameManager all exist before GeneralManager starts.
        MainosManager ads = Engine.Spawn<MainosManager>("MainosManager", m => m.gamesSinceAd = 3);
        Engine.Spawn<GPManager>("GPManager");
        SpawnGameManager(10);
        GeneralManager general = StartGeneralManager();

        // Each value is just below its threshold: nothing unlocks and the ad counter stays at 3.
        general.UpdateCarSpecs(19.9f, 149, 999f, 9, false);
        general.UnlockQuery(19.9f, 149, 999f, 9, false);
        Assert.Equal(1, general.unlockedCount());
        Assert.Equal(3, ads.gamesSinceAd);

        // At exactly 20, 150, 1000 and 10, four cars unlock. The log shows four SaveToCloud lines,
        // one for each newly unlocked car, the ad counter is rewound and the five-car achievement
        // is reported.
        general.UpdateCarSpecs(20f, 150, 1000f, 10, false);
        general.UnlockQuery(20f, 150, 1000f, 10, false);
        Assert.Equal(new[] { "先驱者", "肌肉", "巴士", "振作", "拾取" }, general.cars.Values.Where(car => car.unlocked).Select(car => car.myName));
        Assert.Equal(0, ads.gamesSinceAd);
        Assert.Equal(4, Regex.Matches(log.ToString(), "GPManager: SaveToCloud").Count);
        Assert.Contains("GPManager: ReportAchievement ACHIEVEMENT_5_CARS_ID", log.ToString());

        // An unknown name is logged and unlocks nothing, so the count stays at 5.
        general.Unlock("Ferrari");
        Assert.Contains("CAR MISSING FROM DICTIONARY: Ferrari", log.ToString());
        Assert.Equal(5, general.unlockedCount());
    }

    [Fact]
    public void GhostRecording()
    {
        GeneralManager general = StartGeneralManager();
        // Before any save, the count is 0 and sample 0 has position y −999.
        Assert.Equal(0, general.getSavedRecordFrameCount());
        Assert.Equal(-999f, general.getSavedRecord(0).position.y);

        general.ResetRecorder();
        general.Recorder(new Vector3(1, 0, 0), Quaternion.identity);
        general.Recorder(new Vector3(2, 0, 0), Quaternion.identity);
        // SaveRecord keeps the two samples. The later reset and the new sample at x 9 leave them
        // alone, and index 5, past the end, gives the last sample at x 2.
        general.SaveRecord();
        general.ResetRecorder();
        general.Recorder(new Vector3(9, 0, 0), Quaternion.identity);

        Assert.Equal(2, general.getSavedRecordFrameCount());
        Assert.Equal(1f, general.getSavedRecord(0).position.x);
        Assert.Equal(2f, general.getSavedRecord(5).position.x);
    }
}
