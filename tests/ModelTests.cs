using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

// The save layer as the game drives it: GameDataController loads and saves Models.
public class ModelTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, so save files never leak between tests.
    /// </summary>
    readonly string m_szDir = Path.Combine(Path.GetTempPath(), "models_" + Guid.NewGuid().ToString("N"));
    readonly GameDataController m_save = GameDataController.GetInstance();

    public ModelTests()
    {
        Directory.CreateDirectory(m_szDir);
        Application.persistentDataPath = m_szDir;
        // Cleared so a change left by an earlier test can't make the first SaveToFile write.
        ModelInfoBase.Dirty = false;
    }

    public void Dispose()
    {
        Directory.Delete(m_szDir, true);
    }

    static UserInfo User()
    {
        return Models.GetInstance().GetUserInfo();
    }

    // A new player gets every configured planet and track; he is on the first planet's first track,
    // which is open; each planet holds its initial coins.
    [Fact]
    public void NewPlayerStartsFromDefaultSave()
    {
        Assert.True(m_save.LoadSave());
        JsonData planets = Configures.ParseConfigure("planet");
        Assert.Equal(planets.Count, User().GetBigMaps().Count);
        for (int i = 0; i < planets.Count; i++)
        {
            PlanetInfo planet = User().GetBigMapWithIndex((int)planets[i]["id"]);
            // The config holds initCoin as an int while gold is a double, hence the two casts.
            Assert.Equal((double)(int)planets[i]["initCoin"], planet.GetGold());
            for (int t = 0; t < planets[i]["trackId"].Count; t++)
                Assert.NotNull(planet.GetTrackWithId((int)planets[i]["trackId"][t]));
        }
        PlanetInfo first = User().GetBigMapWithIndex(User().GetCurPlanetId());
        Assert.Equal((int)planets[0]["id"], first.GetId());
        Assert.Equal((int)planets[0]["trackId"][0], User().GetCurTrackId());
        Assert.False(first.GetLockState());
        Assert.False(first.GetTrackWithId(User().GetCurTrackId()).GetLockState());
        Assert.False(string.IsNullOrEmpty(Models.GetInstance().GetSaveFileId()));
    }

    // Coins and a new vehicle go into the encoded save file and come back after a restart.
    [Fact]
    public void ChangeIsSavedEncodedAndLoadsBack()
    {
        m_save.LoadSave();
        User().GetBigMapWithIndex(1).SetGold(1234.5);
        AutomobileInfo auto = new AutomobileInfo();
        auto.SetId(1102);
        auto.SetPosIndex(3);
        User().GetBigMapWithIndex(1).GetTrackWithId(11).AddAutomobile(auto, AddAutomobileSrcType.Factory_Common);
        string szBefore = Models.GetInstance().GetJsonData().ToJson();

        Assert.True(m_save.SaveToFile(false));
        string szFile = File.ReadAllText(Path.Combine(m_szDir, "mt.d0"));
        // The file is encoded: the vehicle id is not in plain text and the file does not parse as
        // JSON.
        Assert.DoesNotContain("1102", szFile);
        Assert.ThrowsAny<Exception>(() => JsonMapper.ToObject(szFile));

        // The models are reset to the defaults, so the values below can only come from the file.
        Models.GetInstance().InitWithJson(Configures.ParseConfigure("config_default.json"));
        Assert.True(m_save.LoadSave());
        Assert.Equal(szBefore, Models.GetInstance().GetJsonData().ToJson());
        Assert.Equal(1234.5, User().GetBigMapWithIndex(1).GetGold());
        Assert.Single(User().GetBigMapWithIndex(1).GetTrackWithId(11).GetAutomobiles());
    }

    // Without the main file the game loads the backup, the save before the last one.
    [Fact]
    public void BackupIsLoadedWhenMainFileIsGone()
    {
        m_save.LoadSave();
        User().GetBigMapWithIndex(1).SetGold(100);
        m_save.SaveToFile(false);
        User().GetBigMapWithIndex(1).SetGold(200);
        // The second save keeps the first as the backup, so with the main file gone, 100 is
        // loaded, not 200.
        m_save.SaveToFile(false);

        File.Delete(Path.Combine(m_szDir, "mt.d0"));
        Assert.True(m_save.LoadSave());
        Assert.Equal(100, User().GetBigMapWithIndex(1).GetGold());
    }

    // The autosave writes only when something changed.
    [Fact]
    public void UnchangedStateIsNotWrittenAgain()
    {
        m_save.LoadSave();
        Assert.True(m_save.SaveToFile(false));
        string szPath = Path.Combine(m_szDir, "mt.d0");
        // The file is deleted first, so a false return with no file proves nothing was written,
        // not that an identical copy was.
        File.Delete(szPath);
        Assert.False(m_save.SaveToFile(false));
        Assert.False(File.Exists(szPath));

        // Any model change makes the next save write again.
        User().GetBigMapWithIndex(1).GetTrackWithId(11).SetLv(2);
        Assert.True(m_save.SaveToFile(false));
        Assert.True(File.Exists(szPath));
    }
}
