/*
 * Spawns the local player's piece over the network and runs its turns on a path made of the
 * children of the "Route" object. Start places the piece on the tile for myPosition with a random
 * vertical offset and color, and keeps the owner's actor number as the player ID. RollDice acts
 * only when the shared turn number equals that ID. It advances the turn on every client by RPC,
 * rolls 1 to 6 and starts a coroutine that steps the piece one tile at a time. Reaching index 68
 * ends the game for everyone, and after the last step bonus tiles jump the piece forward or back.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using System;

using Photon.Realtime;
using UnityEngine;


public class GameManager : MonoBehaviourPun
{
    [Tooltip("The prefab to use for representing the player")]
    public GameObject playerPrefab;
    private GameObject myPiece;
    public UnityEngine.UI.Button rollDiceButton;
    public UnityEngine.UI.Text diceResult;


    private GameObject route;
    private Transform tile;
 
    private float offset;
    private bool playerMoveAnimation = false;
    public int myPosition = 0;
    /// <summary>
    /// Win index: CheckWinningCondition needs myPosition to equal it exactly, and the step onto it
    /// reads Route child 68.
    /// </summary>
    private int totalTiles = 68;
     
    /// <summary>
    /// Turns run from 1 to the player count and are compared with actor numbers, so a client acts
    /// only when the count reaches its own actor number.
    /// </summary>
    private int turnNumber = 1;
    private int myPlayerID;
    private int totalPlayers;



    private const float TIMEBETWEENMOVEMENT = 0.1f;

    public GameObject displayIcon;

    void Start()
    {
        

    
       

        route = GameObject.Find("Route");
        tile = route.gameObject.transform.GetChild(myPosition);


        

        // Drawn once between -0.2 and 0.2 and added to every step's position, so this client's
        // piece sits above or below tile centers for the whole game.
        offset = UnityEngine.Random.Range(-0.2f, 0.2f);

        Color randomColor = UnityEngine.Random.ColorHSV();


        if (playerPrefab == null)
        { 
            Debug.LogError("<Color=Red><a>Missing</a></Color> playerPrefab Reference. Please set it up in GameObject 'Game Manager'", this);
        }
        else
        {

           
            {
              

                Debug.LogFormat("We are Instantiating LocalPlayer from {0}", Application.loadedLevelName);
                // PhotonNetwork.Instantiate looks the prefab up by its name, so the prefab has to
                // be loadable under that name.
                myPiece = PhotonNetwork.Instantiate(this.playerPrefab.name, tile.position + new Vector3(0f, offset, 0f), Quaternion.identity, 0);
                myPiece.GetComponent<CharacterBehaviour>().inHeritedColor = randomColor;

                displayIcon.GetComponent<SpriteRenderer>().color = randomColor;

              // The owner's actor number is both this client's turn number in RollDice and the
              // winner number sent to the others.
              myPlayerID =  myPiece.GetComponent<Photon.Pun.PhotonView>().Owner.ActorNumber;
                Debug.Log("MYPLAYERID IS " + myPlayerID.ToString());
             


            }



           
        }

        totalPlayers = PhotonNetwork.PlayerList.Length;

    }




    [PunRPC]
    public void RPC_TriggerEndGame(int myPlayerID)
    {
        diceResult.text = "Player " + myPlayerID.ToString() + " has won";
        rollDiceButton.gameObject.SetActive(false);

    }

    [PunRPC]
    public void RPC_IncrementTurn()
    {
        // With 3 players, turn 3 becomes 4 and then wraps to 1.
        // Each client counts the players at every increment, so one who joined or left wraps alike.
        totalPlayers = PhotonNetwork.PlayerList.Length;
        turnNumber++;
       

        if(turnNumber > totalPlayers)
        {
            turnNumber = 1;
        }

    }



    public void CheckWinningCondition()
    {
        if(myPosition == totalTiles)
        {
            // The RPC skips the sender, so other clients show this ID as the winner while the
            // local client shows its own message below.
            photonView.RPC("RPC_TriggerEndGame", RpcTarget.Others , myPlayerID);
            diceResult.text = "You Have Won";
            rollDiceButton.gameObject.SetActive(false);

            Debug.Log(myPosition.ToString() + " " + totalTiles.ToString());



            // Stops the movement coroutine, so no further steps or bonus jump run after the win.
            StopAllCoroutines();
         
        }
    }


    public void RollDice()
    {
        totalPlayers = PhotonNetwork.PlayerList.Length;

        Debug.Log("TurnNumber is " + turnNumber.ToString());
        Debug.Log("TotalPlayers is " + totalPlayers.ToString());
        Debug.Log("myPlayerId " + myPlayerID.ToString());

        // A player not on turn only sees whose turn it is; nothing else changes.
        if (turnNumber != myPlayerID)
        {
            diceResult.text = "Its Player " + turnNumber.ToString() + " Turn";
            return;
        }
    
        // AllBuffered runs the increment on every client, the sender included, and replays it for
        // clients that join later, so all hold the same turn number. With 2 players, turn 1
        // becomes 2 before this piece even moves.
        photonView.RPC("RPC_IncrementTurn", RpcTarget.AllBuffered);

        // Integer Random.Range excludes its upper bound, so the roll is 1 to 6.
        int diceRoll = UnityEngine.Random.Range(1, 7);
        diceResult.text = "Dice Roll is " + diceRoll.ToString();       
        StartCoroutine(PlayerMovement_TimerRoutine(myPosition, diceRoll));

    }




    /// <summary>
    /// The four checks run in order on the tile they may just have reassigned, so a jump landing on
    /// a later-listed bonus square triggers that one as well. Jumps place the piece without the
    /// per-client offset.
    /// </summary>
    private void CheckForBonusTile(Transform tile)
    {
        if (tile.gameObject.name == "Square (10)")
        {
            myPosition += 8;
            tile = route.gameObject.transform.GetChild(myPosition);
            myPiece.transform.position = tile.position;
        }

        if (tile.gameObject.name == "Square (38)")
        {
            myPosition += 7;
            tile = route.gameObject.transform.GetChild(myPosition);
            myPiece.transform.position = tile.position;
        }

        if (tile.gameObject.name == "Square (51)")
        {
            myPosition -= 22;
            tile = route.gameObject.transform.GetChild(myPosition);
            myPiece.transform.position = tile.position;
        }
        if (tile.gameObject.name == "Square (64)")
        {
            myPosition -= 16;
            tile = route.gameObject.transform.GetChild(myPosition);
            myPiece.transform.position = tile.position;
        }
    }

    /// <summary>
    /// The parameter shadows the field: finalPosition comes from the starting value while the loop
    /// advances this.myPosition. Starting at 5 with a roll of 3, the target is 8 and three steps
    /// run 0.1 s apart.
    /// </summary>
    IEnumerator PlayerMovement_TimerRoutine(int myPosition, int diceRoll)
    {
  
        int finalPosition = myPosition + diceRoll;
       
        while (this.myPosition < finalPosition)
        {
           
            CheckWinningCondition();
            Debug.Log(myPosition);

            yield return new WaitForSeconds(TIMEBETWEENMOVEMENT);

            this.myPosition++;
            tile = route.gameObject.transform.GetChild(this.myPosition);
            myPiece.transform.position = tile.position;
            myPiece.transform.position = myPiece.transform.position + new Vector3(0f, offset, 0f);
             CheckWinningCondition();

        }

        yield return new WaitForSeconds(TIMEBETWEENMOVEMENT);
        // Bonus tiles count only for the tile where the roll ends, after one more pause.
        CheckForBonusTile(tile);



    }
    private void Update()
    {
       
    }




}
