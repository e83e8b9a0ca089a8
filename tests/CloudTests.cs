/*
 * Tests syncing between the local player file and the per-gamer key store of CloudServer. Each
 * test starts from GameTest's fresh run and anonymous gamer. Progress advances local map 1 through
 * PlayerInfoManager, FacebookLogin signs in with a named host account, and Server reads a stored
 * key as JSON, or null. The constants are the map JSON expected for a new map and after one or two
 * levels completed with three stars. The tests cover pushing changes after progress, creating,
 * resuming and logging out gamers, a server that no longer knows the stored credentials, copying
 * offline changes, rebuilding wrong server maps, and the sync option at Facebook sign-in.
 */
using System.IO;
using System.Text.RegularExpressions;
using CotcSdk;
using UnityEngine;
using Xunit;

/// <summary>Cloud backend, logins and sync against the server stand-in.</summary>
public class CloudTests : GameTest
{
    const string NewMap = "{\"LevelsOpened\":{\"Level_1\":1}}";
    /// <summary>
    /// The map after Progress(1): level 2 open, level 1 done, with "1_3" as its stars entry.
    /// </summary>
    const string TwoOpen = "{\"LevelsOpened\":{\"Level_1\":1,\"Level_2\":2},\"LevelsCompleted\":{\"Level_1\":1},\"LevelsStars\":{\"Level_1\":\"1_3\"}}";
    const string ThreeOpen = "{\"LevelsOpened\":{\"Level_1\":1,\"Level_2\":2,\"Level_3\":3},\"LevelsCompleted\":{\"Level_1\":1,\"Level_2\":2},\"LevelsStars\":{\"Level_1\":\"1_3\",\"Level_2\":\"2_3\"}}";

    static string Id { get { return XLCloudFeatures.gamer.GamerId; } }

    /// <summary>
    /// Defaults to the current gamer; passing an id still reads a gamer's store after the current
    /// gamer has changed, or while none is signed in.
    /// </summary>
    static string Server(string key, string id = null)
    {
        return CloudServer.Store(id ?? Id).TryGetValue(key, out Bundle value) ? value.ToString() : null;
    }

    static Maps Map1 { get { return PlayerInfoManager.ins.playerInfo.info.maps[0]; } }

    /// <summary>Completes levels 1..n of map 1 with 3 stars, opening the next each time.</summary>
    static void Progress(int levels)
    {
        for (int level = 1; level <= levels; level++)
        {
            PlayerInfoManager.ins.AddCompletedAndUpdateStarLevel(1, level, 3);
            // Each completed level opens the next one, so Progress(2) leaves levels 1 to 3 open
            // and gives ThreeOpen.
            PlayerInfoManager.ins.AddNewOpenLevel(1, level + 1);
        }
    }

    void FacebookLogin(string account)
    {
        // The "facebook" command picks the account the login button will use; "cancel" leaves the
        // gamer as it was.
        Do("facebook " + account, "click FacebookLoginButton Button.onClick", "frames 3");
    }

    [Fact]
    public void ProgressChangesArePushedToTheCloudMap()
    {
        Progress(1);
        // Completing level 1 again with 2 stars lowers its entry from "1_3" to "1_2", and
        // AddNewMap adds a Map_2 key.
        PlayerInfoManager.ins.AddCompletedAndUpdateStarLevel(1, 1, 2);
        PlayerInfoManager.ins.AddNewMap(1);
        // Two frames give the pushes time to reach the store.
        Do("frames 2");
        Assert.Equal(TwoOpen.Replace("1_3", "1_2"), Server("Map_1"));
        Assert.Equal("{\"LevelsOpened\":{\"Level_1\":6}}", Server("Map_2"));
    }

    [Fact]
    public void ResumedStartChecksTheServerRebuildsAnEditedMapAndWritesStatus()
    {
        string id = Id;
        // The server map is changed to differ from the local file, so the check at the next start
        // replaces it and writes a Status entry.
        CloudServer.Store(id)["Map_1"] = Bundle.FromJson("{\"LevelsOpened\":{\"Level_1\":2}}");
        Restart();
        Assert.Equal(id, Id);
        Assert.Equal(NewMap, Server("Map_1"));
        Assert.StartsWith("Map_1 Wrong", Bundle.FromJson(Server("Status"))["ServerMapData"].AsString());
    }

    [Fact]
    public void AnonymousGamerIsCreatedResumedLoggedOutAndLoggedInWithCredentials()
    {
        string id = Id, secret = PlayerPrefs.GetString("GamerSecret");
        Assert.Equal(id, PlayerPrefs.GetString("GamerID"));
        Assert.Equal(NewMap, Server("Map_1"));
        Assert.Equal("{\"MapId\":1,\"LevelId\":0}", Server("LastPlay"));
        Assert.NotNull(Server("ZZLevelData"));
        // A restart resumes the same gamer from the ID and secret saved in PlayerPrefs.
        Restart();
        Assert.Equal(id, Id);
        XLLoginFeatures.LogoutGamer();
        Do("frames 1");
        Assert.Null(XLCloudFeatures.gamer);
        Assert.False(PlayerPrefs.HasKey("GamerID") || PlayerPrefs.HasKey("GamerSecret"));
        XLLoginFeatures.LoginWithCredentials(id, secret);
        Do("frames 1");
        Assert.Equal(id, Id);
        Assert.Equal(secret, PlayerPrefs.GetString("GamerSecret"));
    }

    [Fact]
    public void CredentialsUnknownToTheServerFallBackToANewAnonymousGamer()
    {
        string id = Id;
        // Clearing the server makes the saved credentials unknown, so the start logs the rejection
        // and creates a new gamer with a new map.
        CloudServer.Reset();
        Restart();
        Assert.Contains("Invalid user credentials", Log);
        Assert.NotEqual(id, Id);
        Assert.Equal(Id, PlayerPrefs.GetString("GamerID"));
        Assert.Equal(NewMap, Server("Map_1"));
    }

    [Fact]
    public void FacebookButtonSignsInLinksResumesAndLogsOut()
    {
        string anonymous = Id;
        FacebookLogin("cancel");
        Assert.Equal(anonymous, Id);
        Assert.False(PlayerPrefs.HasKey("IsFacebookLogged") || PlayerPrefs.HasKey("IsLinkedToFacebook"));
        FacebookLogin("bob");
        string bob = Id;
        Assert.NotEqual(anonymous, bob);
        Assert.Equal("biz_bob", PlayerPrefs.GetString("IsLinkedToFacebook"));
        Assert.Equal(NewMap, Server("Map_1"));
        Assert.True(Commands.Find("FacebookLogoutButton").activeSelf);
        Restart();
        Assert.Equal(bob, Id);
        Assert.False(Commands.Find("FacebookLoginButton").activeSelf);
        Do("click FacebookLogoutButton Button.onClick");
        Assert.False(PlayerPrefs.HasKey("IsFacebookLogged"));
        Assert.True(Commands.Find("FacebookLoginButton").activeSelf);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void OfflineChangesAreCopiedUpOnceWhenBackOnline(bool startedOffline)
    {
        string id = Id;
        if (startedOffline)
        {
            // For an offline first start, the engine is reset with no internet and without the
            // local fileData, so the cloud stays uninitialised and CopyData is set.
            EngineHost.Reset();
            XLCloudFeatures.gamer = null;
            Scenes.Register();
            EngineHost.SetInternetReachability(NetworkReachability.NotReachable);
            File.Delete(Path.Combine(data, "fileData"));
            Start();
            Assert.True(XLManager.ins.xtraLifeNotInit);
            Assert.Equal(1, PlayerPrefs.GetInt("CopyData"));
        }
        else
            Do("offline");
        Progress(1);
        // The change made offline must not reach the old gamer's map, and CopyMap records that a
        // copy is still owed.
        Assert.Equal(NewMap, Server("Map_1", id));
        Assert.Equal(1, PlayerPrefs.GetInt("CopyMap"));
        // Going online twice, with a drop in between, must copy the data once only, which the
        // single CopyDataFunction log line checks.
        Do("online", "frames 3", "offline", "online", "frames 3");
        Assert.Equal(id, Id);
        Assert.Equal(TwoOpen, Server("Map_1"));
        Assert.Single(Regex.Matches(Log, "XLManager CopyDataFunction"));
        // All three flags must be back to 0 once the copy is done.
        Assert.Equal(0, PlayerPrefs.GetInt("CopyMap") + PlayerPrefs.GetInt("CopyData") + PlayerPrefs.GetInt("WasOffline"));
        Assert.False(XLManager.ins.xtraLifeNotInit);
    }

    [Theory]
    [InlineData(null, "Map_1 NotExist")]
    [InlineData("{\"LevelsOpened\":{\"Level_1\":1,\"Level_2\":2}}", "Map_1 Wrong")]
    [InlineData("{\"LevelsOpened\":{\"Level_1\":1,\"Level_2\":2,\"Level_3\":3},\"LevelsCompleted\":{\"Level_1\":1,\"Level_2\":2},\"LevelsStars\":{\"Level_1\":\"2_3\",\"Level_2\":\"1_3\"}}", "Map_1 Wrong")]
    [InlineData("{\"LevelsOpened\":{\"Level_1\":1,\"Level_2\":2,\"Level_3\":3}}", "Map_1 Wrong")]
    [InlineData(ThreeOpen, null)]
    public void ServerCheck_RebuildsAMissingOrWrongMapFromLocalAndReportsIt(string serverMap, string status)
    {
        Progress(2);
        // The frames push ThreeOpen before the server map is removed or replaced.
        Do("frames 2");
        if (serverMap == null)
            CloudServer.Store(Id).Remove("Map_1");
        else
            CloudServer.Store(Id)["Map_1"] = Bundle.FromJson(serverMap);
        XLCheckData.ins.CheckServerDatabase(0);
        Do("frames 3");
        Assert.Equal(ThreeOpen, Server("Map_1"));
        // Only a server map that already matches gets no Status entry; a missing or different one
        // is rewritten from the local file and reported.
        if (status == null)
            Assert.Null(Server("Status"));
        else
            Assert.StartsWith(status, Bundle.FromJson(Server("Status"))["ServerMapData"].AsString());
    }

    [Theory]
    [InlineData(-1, true)]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void SyncChoice_FacebookSignInPullsTheCloudUnlessThisDeviceIsKept(int option, bool pulled)
    {
        FacebookLogin("bob");
        // Bob's cloud map is set ahead of this device's local map.
        CloudServer.Store(Id)["Map_1"] = Bundle.FromJson(TwoOpen);
        Do("click FacebookLogoutButton Button.onClick");
        // -1 leaves SyncOption unset, which pulls the same as 0.
        if (option >= 0)
            PlayerPrefs.SetInt("SyncOption", option);
        FacebookLogin("bob");
        Assert.Equal(pulled ? TwoOpen : NewMap, Server("Map_1"));
        PlayerInfoManager.ins.LoadLocalFile();
        // LoadLocalFile rereads the local file, so the open levels show whether the cloud map was
        // pulled ({1, 2}) or the device's map kept ({1}).
        Assert.Equal(pulled ? new[] { 1, 2 } : new[] { 1 }, Map1.open);
    }
}
