/*
 * Connects to Photon with the project's settings at start, joins the lobby once the master server
 * answers, then loads the Lobby scene, so the steps always happen in that order.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.SceneManagement;


public class ConnectToServer : MonoBehaviourPunCallbacks
{
   
    void Start()
    {
        PhotonNetwork.ConnectUsingSettings();
    }

    public override void OnConnectedToMaster()
    {
        
        PhotonNetwork.JoinLobby();
        Debug.Log("connectedtoMaster");

    }

    public override void OnJoinedLobby()
    {
        SceneManager.LoadScene("Lobby");
        Debug.Log("JoinedLobbyDidSceneLoad?");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
