/*
 * Drives the network menus through frames, clicks and typing on Host, then checks what Host
 * records as shown, hosted and joined. Each test first builds a fresh world, adds the menu
 * component and runs one frame so its controls are listed. Clicks and typed text are checked only
 * after the frames that follow them. Server covers the plain host-or-connect menu on port 25000.
 * MultiStolenTest covers setup, connecting, the status windows, remembered names and the reload on
 * shutdown.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class NetworkMenuTests
{
    /// <summary>
    /// Checks only that each entry is present, in any order and among other controls; tests that
    /// need the full list use Assert.Equal instead.
    /// </summary>
    static void Shows(params string[] entries)
    {
        foreach (string entry in entries) Assert.Contains(entry, Host.Shown);
    }

    [Fact]
    public void ServerHostsOrConnectsOnPort25000ThenHidesItsControls()
    {
        World("Menu");
        Level.Make("Server").AddComponent<Server>();
        Host.Frame(1);
        // The exact order of the three controls is part of what is checked.
        Assert.Equal(new[] { "button:Host a server", "field:Enter IP here", "button:Connect to a server" }, Host.Shown);
        Host.Click("Host a server");
        Host.Frame(2);
        Assert.Equal(NetworkPeerType.Server, Network.peerType);
        // Host.Hosted holds the pair passed when hosting started: 32 and port 25000.
        Assert.Equal((32, 25000), Host.Hosted);
        Assert.Empty(Host.Shown);

        // A new world drops the hosted server, so the connect path starts from a disconnected
        // menu.
        World("Menu");
        Level.Make("Server").AddComponent<Server>();
        Host.Frame(1);
        Host.Type("Enter IP here", "localhost");
        Host.Click("Connect to a server");
        Host.Frame(2);
        Assert.Equal(NetworkPeerType.Client, Network.peerType);
        Assert.Equal(("localhost", 25000), Host.Joined);
        Assert.Empty(Host.Shown);
    }

    /// <summary>A scene with the connection window, its two player prefabs and nothing remembered.</summary>
    static MultiStolenTest Window()
    {
        // Blank remembered names so a name stored by an earlier test does not fill in the fields;
        // the defaults "Server" and "Player" are then expected.
        PlayerPrefs.SetString("serverName", "");
        PlayerPrefs.SetString("playerName", "");
        World("Lobby");
        // Making "Reloaded" on every scene load is how the shutdown check sees that the scene was
        // reloaded.
        SceneManager.sceneLoaded += (s, m) => Level.Make("Reloaded");
        MultiStolenTest window = Level.Make("Network").AddComponent<MultiStolenTest>();
        window.PlayerServer = Level.Make("PlayerServer");
        window.PlayerClient = Level.Make("PlayerClient");
        // Both players are registered as prefabs so network instantiation yields the "(Clone)"
        // objects found later.
        Host.Prefab(window.PlayerServer);
        Host.Prefab(window.PlayerClient);
        Host.Frame(1);
        return window;
    }

    /// <summary>
    /// titleMessage is private, so it is read by reflection; if the field is renamed, GetField
    /// returns null and this throws.
    /// </summary>
    static string Title(MultiStolenTest window) =>
        (string)typeof(MultiStolenTest).GetField("titleMessage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);

    [Fact]
    public void SetupStartsAServerWhoseStatusWindowCountsPlayersAndShutsDown()
    {
        MultiStolenTest window = Window();
        Shows("window:" + Title(window), "button:Setup a server", "button:Connect to a server", "button:Exit Prototype");
        Host.Click("Setup a server");
        Host.Frame(2);
        Shows("field:Server", "field:26500", "button:Start my own server", "button:Go Back");
        Host.Type("Server", "Cellar");
        Host.Frame(1);
        Host.Click("Start my own server");
        Host.Frame(2);
        // Setup hosts with 10 connections on the default port 26500.
        Assert.Equal((10, 26500), Host.Hosted);
        At(new Vector3(0, 5, 0), GameObject.Find("PlayerServer(Clone)"));
        Assert.Equal("Cellar", PlayerPrefs.GetString("serverName"));
        // Once hosting, only the status window remains, with an empty title and this exact list.
        Assert.Equal(new[] { "window:", "label:Server name: Cellar", "label:Numner of players connected: 0", "button:Shutdown server" }, Host.Shown);

        // A simulated guest with a ping of 42, which the status window must show.
        NetworkPlayer guest = Host.Join(42);
        GameObject theirs = Level.Make("Guest's cube");
        Host.Remote(theirs, guest);
        Host.Frame(1);
        At(new Vector3(1, 5, 1), GameObject.Find("PlayerClient(Clone)"));
        Shows("label:Numner of players connected: 1", "label:Ping: 42");
        // When the guest leaves, the object it owns is removed and the count drops back to 0.
        Host.Leave(guest);
        Host.Frame(1);
        Assert.Null(GameObject.Find("Guest's cube"));
        Shows("label:Numner of players connected: 0");

        Host.Click("Shutdown server");
        Host.Frame(2);
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        Assert.NotNull(GameObject.Find("Reloaded"));
    }

    [Fact]
    public void ConnectJoinsTheServerAndEscapeTogglesTheClientWindow()
    {
        MultiStolenTest window = Window();
        Host.Click("Connect to a server");
        Host.Frame(2);
        Shows("field:Player", "field:127.0.0.1", "field:26500", "button:Connect", "button:Go Back");
        // An empty name falls back to "Player", which is what gets stored.
        Host.Type("Player", "");
        Host.Frame(1);
        Host.Click("Connect");
        Host.Frame(2);
        Assert.Equal(("127.0.0.1", 26500), Host.Joined);
        Assert.Equal("Player", PlayerPrefs.GetString("playerName"));
        // A client spawns only its own prefab.
        At(new Vector3(1, 5, 1), GameObject.Find("PlayerClient(Clone)"));
        Assert.Null(GameObject.Find("PlayerServer(Clone)"));
        Assert.Empty(Host.Errors);
        Assert.Empty(Host.Shown);
        // The bare Hold(1) frames release Escape, so each later press starts a fresh key-down that
        // toggles the window.
        Hold(1, KeyCode.Escape);
        Shows("label:Connected to server: Server", "label:Ping; 0", "button:Disconnect", "button:Return To Game");
        Hold(1);
        Hold(1, KeyCode.Escape);
        Assert.Empty(Host.Shown);
        Hold(1);
        Hold(1, KeyCode.Escape);
        // The third Escape opened the window, and Return To Game closes it.
        Host.Click("Return To Game");
        Host.Frame(2);
        Assert.Empty(Host.Shown);

        window = Window();
        Host.Click("Setup a server");
        Host.Frame(2);
        Host.Click("Go Back");
        Host.Frame(2);
        Shows("button:Setup a server");
        Host.Click("Exit Prototype");
        // Frame returning false shows that Exit Prototype stopped the run.
        Assert.False(Host.Frame(2));
    }

    [Fact]
    public void ThePortFieldTakesOnlyNumbersAndTheNamesAreRememberedForTheNextStart()
    {
        Window();
        Host.Click("Connect to a server");
        Host.Frame(2);
        // "26x" is rejected and the field keeps 26500.
        Host.Type("26500", "26x");
        Host.Frame(2);
        Shows("field:26500");
        Host.Type("26500", "27015");
        Host.Type("Player", "Ada");
        Host.Frame(2);
        Shows("field:27015", "field:Ada");
        Host.Click("Connect");
        Host.Frame(1);
        Assert.Equal(("127.0.0.1", 27015), Host.Joined);

        // Restarting without World keeps PlayerPrefs, so "Ada" from the connect above survives.
        // The server name set before the first frame is also read.
        Host.Start("Lobby");
        MultiStolenTest again = Level.Make("Network").AddComponent<MultiStolenTest>();
        PlayerPrefs.SetString("serverName", "Attic");
        Host.Frame(1);
        Assert.Equal(("Ada", "Attic"), (again.playerName, again.serverName));
    }
}
