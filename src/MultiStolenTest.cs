/*
 * Runs a connection menu on Unity's legacy Network API through immediate-mode GUI windows. Start
 * loads the saved server and player names from PlayerPrefs, falling back to defaults. OnGUI
 * chooses a window by peer type. When disconnected, it shows the centred menu drawn by
 * ConnectWindow. On the server, it shows a status window at the top left. On a client, it shows a
 * disconnect window that Escape toggles. ConnectWindow switches between the main menu, server
 * setup and client connect using the two iWantTo flags. Network callbacks spawn players on
 * connection, clean up after departures and reload the level on disconnect.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class MultiStolenTest : MonoBehaviour
{
    public GameObject PlayerServer, PlayerClient;
    private bool useNAT = false;

    private string ipAddress;
    private string port;
    public string playerName;   // player name
    public string serverName;
    public string serverNameForClient;

    private string titleMessage = "Block'n'Roll";
    private string connectToIP = "127.0.0.1";
    private int connectionPort = 26500;
    private int numberOfPlayers = 10;
    /// <summary>
    /// While both flags are false the main menu shows. Each button sets one flag, and Go Back
    /// clears it.
    /// </summary>
    private bool iWantToSetupAServer;
    private bool iWantToConnectToAServer;
    private Rect connectionWindowRect;
    private int connectionWindowWidth = 400;
    private int connectionWindowHeight = 280;
    private int buttonHeight = 60;
    private int leftIndent;
    private int topIndent;
    private Rect serverDisWindowRect;
    private Rect clientDisWindowRect;
    private int serverDisWindowWidth = 300;
    private int serverDisWindowHeight = 150;
    private int serverDisWindowLeftIndent = 10;
    private int serverDisWindowTopIndent = 10 ;
    private int clientDisWindowWidth = 300;
    private int clientDisWIndowHeight = 170;

    private bool showDisconnectWindow;
    

    void Start(){
        // Return the stored last server name
        serverName = PlayerPrefs.GetString("serverName");
        // If there was no saved name then name the server Server
        if(serverName == string.Empty){
            serverName = "Server";
        }
        // Return the stored previous name the player typed in
        playerName = PlayerPrefs.GetString("playerName");
        // If there was no name saved then name the player Player
        if(playerName == string.Empty){
            playerName = "Player";
        }
    }

    void Update(){
        // Only the client branch of OnGUI reads this flag.
        if(Input.GetKeyDown(KeyCode.Escape)){
            showDisconnectWindow = !showDisconnectWindow;
        }
    }

    void ConnectWindow(int windowID) {
        GUILayout.Space(15);
        if(!iWantToSetupAServer && !iWantToConnectToAServer){
            if(GUILayout.Button("Setup a server", GUILayout.Height(buttonHeight))){
                iWantToSetupAServer = true;
            }
            GUILayout.Space(10);

            if(GUILayout.Button("Connect to a server", GUILayout.Height(buttonHeight))){
                iWantToConnectToAServer = true;
            }
            GUILayout.Space(10);

            if(!Application.isWebPlayer && !Application.isEditor){
                if(GUILayout.Button("Exit Prototype", GUILayout.Height(buttonHeight))){
                    Application.Quit();
                }
            }
        }

        int parsedPort;

        if(iWantToSetupAServer){
            GUILayout.Label("Enter a name for your server");
            serverName = GUILayout.TextField(serverName);
            GUILayout.Space(5);
            GUILayout.Label("Server Port");
            // The field is redrawn from connectionPort each frame. Text that fails to parse, such
            // as a letter, leaves the port unchanged and disappears on the next draw.
            if(int.TryParse(GUILayout.TextField(connectionPort.ToString()), out parsedPort)){
                connectionPort = parsedPort;
            }
            GUILayout.Space(10);

            if(GUILayout.Button("Start my own server", GUILayout.Height(30))){
                // Accepts up to numberOfPlayers (10) connections on the chosen port, with NAT off.
                // Once this succeeds, peerType becomes Server and OnGUI shows the status window
                // instead.
                Network.InitializeServer(numberOfPlayers, connectionPort, useNAT);
                // The host's own player spawns at (0, 5, 0) in network group 0.
                Network.Instantiate(PlayerServer, new Vector3(0, 5, 0), Quaternion.identity, 0);
                PlayerPrefs.SetString("serverName", serverName);
                iWantToSetupAServer = false;
            }

            if(GUILayout.Button("Go Back", GUILayout.Height(30))){
                iWantToSetupAServer = false;
            }
        }

        if(iWantToConnectToAServer){
            GUILayout.Label("Enter your player name");
            playerName = GUILayout.TextField(playerName);
            GUILayout.Space(5);
            GUILayout.Label("Type in Server IP");
            connectToIP = GUILayout.TextField(connectToIP);
            GUILayout.Space(5);
            GUILayout.Label("Server Port");
            if(int.TryParse(GUILayout.TextField(connectionPort.ToString()), out parsedPort)){
                connectionPort = parsedPort;
            }
            GUILayout.Space(5);

            if(GUILayout.Button("Connect", GUILayout.Height(25))){
                // An empty name falls back to Player before connecting, so a name is always saved.
                if(playerName == string.Empty){
                    playerName = "Player";
                }
                if(playerName != string.Empty){
                    // The client's player is made in OnConnectedToServer, once the connection exists;
                    // the server's player is the server's own.
                    Network.Connect(connectToIP, connectionPort);   
                                   
                    PlayerPrefs.SetString("playerName", playerName);
                }
            }
            GUILayout.Space(5);
            if(GUILayout.Button("Go Back", GUILayout.Height(25))){
                iWantToConnectToAServer = false;
            }
        }
    }

    /// <summary>
    /// On the client, once connected, its own PlayerClient at (1,5,1).
    /// </summary>
    void OnConnectedToServer(){
        Network.Instantiate(PlayerClient, new Vector3(1, 5, 1), Quaternion.identity, 0);
    }

    /// <summary>
    /// On the server, each new client connection also spawns a PlayerClient at (1, 5, 1).
    /// </summary>
    void OnPlayerConnected(NetworkPlayer player){
        Network.Instantiate(PlayerClient, new Vector3(1, 5, 1), Quaternion.identity, 0);
    }

    void ServerDisconnectWindow(int windowID){
        GUILayout.Label("Server name: " + serverName);
        GUILayout.Label("Numner of players connected: " + Network.connections.Length);
        if(Network.connections.Length >= 1){
            // Ping is shown only for the first connection, and only once at least one exists.
            GUILayout.Label("Ping: " + Network.GetAveragePing(Network.connections[0]));
        }
		if(GUILayout.Button("Shutdown server")){
			Network.Disconnect();
		}
	}
	
	void ClientDisconnectWindow(int windowID){
        GUILayout.Label("Connected to server: " + serverName);
        // On a client, the connection list holds the link to the server.
        GUILayout.Label("Ping; " + Network.GetAveragePing(Network.connections[0]));

    	GUILayout.Space(7);
		if(GUILayout.Button("Disconnect", GUILayout.Height(25))){
			Network.Disconnect();
		}
		GUILayout.Space(5);
		if(GUILayout.Button("Return To Game", GUILayout.Height(25))){
			showDisconnectWindow = false;
		}
	}

	void OnDisconnectedFromServer(){
		// Reloading the current level resets the scene after leaving the server.
		Application.LoadLevel(Application.loadedLevel);
    }

    void OnPlayerDisconnected(NetworkPlayer networkPlayer){
        // Clears that player's buffered RPCs and network-instantiated objects, so they do not
        // linger for the players who remain.
        Network.RemoveRPCs(networkPlayer);
        Network.DestroyPlayerObjects(networkPlayer);
    }

    void OnGUI() {
        if(Network.peerType == NetworkPeerType.Disconnected){
            // The rect is rebuilt each frame, keeping the window centred as the screen size
            // changes; a 1920×1080 screen gives left 760 and top 400.
            leftIndent = Screen.width/2 - connectionWindowWidth/2;
            topIndent = Screen.height/2 - connectionWindowHeight/2;
            connectionWindowRect = new Rect(leftIndent, topIndent, connectionWindowWidth, connectionWindowHeight);
            connectionWindowRect = GUILayout.Window(0, connectionWindowRect, ConnectWindow, titleMessage);
        }
		if(Network.peerType == NetworkPeerType.Server){
            serverDisWindowRect = new Rect(serverDisWindowLeftIndent, serverDisWindowTopIndent, serverDisWindowWidth, serverDisWindowHeight);
            // Both the server and client windows use ID 1, but peerType lets only one of them draw
            // per frame.
            serverDisWindowRect = GUILayout.Window(1, serverDisWindowRect, ServerDisconnectWindow, string.Empty);
        }
		if(Network.peerType == NetworkPeerType.Client && showDisconnectWindow){
            clientDisWindowRect = new Rect(Screen.width/2 - clientDisWindowWidth/2, Screen.height/2 - clientDisWIndowHeight/2, clientDisWindowWidth, clientDisWIndowHeight);
            clientDisWindowRect = GUILayout.Window(1, clientDisWindowRect, ClientDisconnectWindow, string.Empty);           
		}

    }

    /// <summary>
    /// Sets the name shown by the client window.
    /// </summary>
    void TellPlayerServerName(string servername){
        serverName = servername;
    }
}
