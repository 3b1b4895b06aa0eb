/*
 * Builds a default Play Games client configuration and activates that platform as Unity's Social
 * implementation on Start. It then starts local-user sign-in, with a callback that only logs a
 * message.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


public class GooglePlayGameManager : MonoBehaviour {

	void Start () {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
.Build();
        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = true;

        PlayGamesPlatform.Activate();
       Social.localUser.Authenticate((bool success) => {
            Debug.Log("Success!");
        });
    }
	
	void Update () {
	
	}
}
