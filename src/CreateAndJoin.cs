/*
 * Drives the lobby screen: creating and joining rooms use the names typed into two input fields,
 * and the status text reports connection and players arriving or leaving. Only the room's creator
 * gets the start button, which loads the CarGame scene for everyone.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using Photon.Realtime;

public class CreateAndJoin : MonoBehaviourPunCallbacks
{
    public InputField createInput;
    public InputField joinInput;
    public Text statusText;
    public Button startButton;
    
    
    // Start is called before the first frame update
    void Start()
    {
        startButton.gameObject.SetActive(false);
        // With this set, LoadLevel called by the master client moves every player in the room into
        // the same scene.
        PhotonNetwork.AutomaticallySyncScene = true;
    }




    public void CreateRoom()
    {
   

        PhotonNetwork.CreateRoom(createInput.text);

    }

    public override void OnCreatedRoom()
    {
        // OnCreatedRoom is raised only on the client that made the room, so the start button
        // appears only there.
        if (PhotonNetwork.IsMasterClient)
        {
            startButton.gameObject.SetActive(true);
            statusText.text = "Master Is connected and Ready";
        }

    }

    public void LoadArena()
    {

            PhotonNetwork.LoadLevel("CarGame");

    

    }

   
    public void JoinRoom()
    {
        PhotonNetwork.JoinRoom(joinInput.text);
    }

    public override void OnJoinedRoom()
    {
        statusText.text = "You Are Connected";
      
    }


    public override void OnPlayerEnteredRoom(Player other)
    {

        statusText.text = "Player " + other.ActorNumber.ToString() + " has JOINED" + "Total Players = " + PhotonNetwork.CurrentRoom.PlayerCount.ToString();
    }


    public override void OnPlayerLeftRoom(Player other)
    {
        statusText.text = "Player " + other.ActorNumber.ToString() + " has LEFT"+ "Total Players = " + PhotonNetwork.CurrentRoom.PlayerCount.ToString();

        if (PhotonNetwork.IsMasterClient)
        {
            Debug.LogFormat("OnPlayerLeftRoom IsMasterClient {0}", PhotonNetwork.IsMasterClient);
        }
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
