/*
 * Runs one client's side of a networked board race over Photon. The first allowed dice roll picks
 * a car, later rolls walk the piece along the child tiles of the object named Board, and the tile
 * it lands on can skip turns, move the piece again or fill item slots. Shared changes go out as
 * RPCs that each client applies to its own copy of the scene, while position, laps, skip count and
 * the turn counter are fields kept on each client. A turn passes when RollDice or a skipped turn
 * sends RPC_IncrementTurn, and weapon hits go through ApplyWeaponEffect, which only the target
 * piece's owner acts on before answering with ReplyToAttacker.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;

public class CarGameManager : MonoBehaviourPun
{
    /// <summary>
    /// This script determines everything game related.
    /// Player spawning
    /// Player Repositioning on board
    /// Player movement, manages playerdice roll and player win
    /// Manages weapon instantiating, manages instantiating of when players loot lootbox on tiles.
    /// </summary>

    private bool playerMoveAnimation = false;
    private bool assignedCar = false;

    /// <summary>
    /// Set on every client by RPC_AnnounceCarTaken so that AssignCar can turn down a car another
    /// player already holds.
    /// </summary>
    private bool car1taken = false;
    private bool car2taken = false;
    private bool car3taken = false;
    private bool car4taken = false;

    public bool isPlayerMoving = false;
    [Tooltip("The prefab to use for representing the player")]
    public GameObject playerPrefab;
    public GameObject bombPrefab;
    public GameObject targetlock;
    public GameObject myPiece;
    public Button rollDiceButton;
    public Text diceResult;
    public Text missedTurnText;

    /// <summary>
    /// Static, and it holds the car of this client; car N selects lap text child N-1 and item row
    /// N-1.
    /// </summary>
    public static int playerCarID;
    public string spawnedPlayerName;
    public string targetedPlayer;

    public Sprite redSprite;
    public Sprite blueSprite;
    public Sprite greenSprite;
    public Sprite orangeSprite;
    public Text playerText;
    public Text playerTurnText;
    
    public Sprite pistolSpr;
    public Sprite rocketSpr;
    public Sprite tntSpr;
    public Sprite nitroSpr;
    public Sprite redChemicalSpr;
    public Sprite greenChemicalSpr;
    public Sprite ultimateSpr;
    

    /// <summary>
    /// Tile count used to wrap positions, so unwrapped position 35 is tile 5 on lap 2.
    /// </summary>
    public int totalTiles = 30;
    /// <summary>
    /// A player wins once localplayerlaps goes above this, which means reaching lap 4.
    /// </summary>
    private int maxLaps = 3;



    private Sprite bombSpr;

    private int totalPlayers;

    public int myPlayerID;
    /// <summary>
    /// Unwrapped position: it counts every tile stepped since the start and goes negative if the
    /// piece is knocked back past tile 0.
    /// </summary>
    public int myPosition = 0;
    /// <summary>
    /// Whose turn it is, compared with myPlayerID; it only changes through RPC_IncrementTurn.
    /// </summary>
    public int turnNumber = 1;

    GameObject board;
    public Transform localPlayerTile;
    public int localplayerlaps = 1;
    public GameObject lapTexts;
    Transform myLaps;
    public bool localPlayerturnskipped = false;
    /// <summary>
    /// Turns still to be skipped; Update derives localPlayerturnskipped from it every frame and
    /// RollDice spends one per skipped turn.
    /// </summary>
    public int localPlayerTurnSkippedTotal = 0;

    List<string> localplayerweapons = new List<string>();
    
    public GameObject displayIcon;
    public GameObject items_Players;

    float offset;


    public int positionPlayer1;
    public int positionPlayer2;
    public int positionPlayer3;
    public int positionPlayer4;


    


    /// <summary>
    /// Seconds between single-tile steps, and the pause before the final position sync.
    /// </summary>
    private const float TIMEBETWEENMOVEMENT = 0.3f;

    void Start()
    {

        missedTurnText.text = "";

        board = GameObject.Find("Board");
         
        // myPosition is 0 here, so the piece first spawns on the Board's first child.
        localPlayerTile = board.gameObject.transform.GetChild(myPosition);

        // Drawn once per client and added to the y of every placement, so pieces on one tile sit
        // at slightly different heights.
        offset = Random.Range(-0.2f, 0.2f);

        if (playerPrefab == null)
        {
            Debug.LogError("<Color=Red><a>Missing</a></Color> playerPrefab Reference. Please set it up in GameObject 'Game Manager'", this);
        }
        else
        {
            Debug.LogFormat("We are Instantiating LocalPlayer from {0}", Application.loadedLevelName);
            myPlayerID = GetComponent<PhotonView>().Owner.ActorNumber;

            // The local ActorNumber replaces the value read just above, so turns follow actor
            // numbers 1, 2, 3 and so on.
            myPlayerID = PhotonNetwork.LocalPlayer.ActorNumber;
            Debug.Log("MYPLAYERID IS " + myPlayerID.ToString());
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
        // Re-reads the player count on each call before wrapping; with 3 players turnNumber goes
        // 1, 2, 3, 1.
        totalPlayers = PhotonNetwork.PlayerList.Length;
        turnNumber++;
        if(turnNumber > totalPlayers)
        {
            turnNumber = 1;
        }
    }

    [PunRPC]
    public void RPC_UpdateLocalPlayerLaps(int playerCarID,int localplayerlaps)
    {
        // Car IDs start at 1 and child indices at 0; an ID outside the lap text children is
        // ignored.
        if (!IsValidChildIndex(lapTexts.gameObject.transform, playerCarID - 1))
            return;
        lapTexts.gameObject.transform.GetChild(playerCarID-1).GetComponent<Text>().text = localplayerlaps.ToString() + "/"  + maxLaps.ToString();
        
    }

    [PunRPC]
    public void RPC_ActivateLapText(int playerCarID)
    {
        if (!IsValidChildIndex(lapTexts.gameObject.transform, playerCarID - 1))
            return;
        myLaps = lapTexts.gameObject.transform.GetChild(playerCarID-1);
        myLaps.gameObject.SetActive(true);

        // A newly shown lap text always starts at lap 1.
        myLaps.GetComponent<Text>().text = "1" + "/" + maxLaps.ToString();



    }

    [PunRPC]
    public void RPC_AnnounceCarTaken(int playerCarID)
    {
        // An ID outside 1 to 4 changes nothing.
        switch (playerCarID)
        {
            case 4:
                car4taken = true;
                break;
            case 3:
                car3taken = true;
                break;

            case 2:
                car2taken = true;
                break;

            case 1:
                car1taken = true;
                break;

            default:
                break;
        }
    }

    [PunRPC]
    public void RPC_ChangeColourAndName(int viewId1, int viewId2, string colour,int playerId)
    {
        PhotonView pv1;
        PhotonView pv2;
        pv1 = PhotonView.Find(viewId1);
        pv2 = PhotonView.Find(viewId2);


        // Every client gives the piece the same Player<id> name.
        pv1.gameObject.name = "Player" + playerId.ToString();
        


        // The colour has to be one of the four exact lowercase strings that AssignCar sends; any
        // other string leaves both sprites unchanged.
        if (colour == "green")
        {
            
            pv2.gameObject.GetComponent<SpriteRenderer>().sprite = greenSprite;
            pv1.gameObject.GetComponent<SpriteRenderer>().sprite = greenSprite;
        }

        if (colour == "red")
        {
            
            pv2.gameObject.GetComponent<SpriteRenderer>().sprite = redSprite;
            pv1.gameObject.GetComponent<SpriteRenderer>().sprite = redSprite;
        }

        if (colour == "blue")
        {
            
            pv2.gameObject.GetComponent<SpriteRenderer>().sprite = blueSprite;
            pv1.gameObject.GetComponent<SpriteRenderer>().sprite = blueSprite;
        }

        if (colour == "orange")
        {
            
            pv2.gameObject.GetComponent<SpriteRenderer>().sprite = orangeSprite;
            pv1.gameObject.GetComponent<SpriteRenderer>().sprite = orangeSprite;
        }
    }

    public void CheckWinningCondition()
    {
        
        // With 30 tiles and 3 laps, reaching position 90 gives 90/30+1 = 4 laps, which is above 3
        // and counts as the win.
        if (localplayerlaps > maxLaps)
        {
            // Other clients see the winner's ID, while this client shows its own win message.
            photonView.RPC("RPC_TriggerEndGame", RpcTarget.Others,myPlayerID);
            diceResult.text = "You Have Won";
            lapTexts.gameObject.transform.GetChild(playerCarID-1).GetComponent<Text>().text = "Finished";
            rollDiceButton.gameObject.SetActive(false);
            Debug.Log(myPosition.ToString() + " " + totalTiles.ToString());
            // Stops every coroutine on this component, including the movement loop that called
            // this, so the piece halts on the tile where it crossed.
            StopAllCoroutines();


        }
    }

    /// <summary>
    /// Spawns both networked objects for the chosen car, tells all clients the car is taken,
    /// colours and names them, then passes the turn, so picking a car uses up that turn.
    /// </summary>
    private void InitializeLocalPlayer(Vector3 vectorPosition, string colour, int playerCarID)
    {
        // The board piece; the last argument is network group 0.
        myPiece = PhotonNetwork.Instantiate(playerPrefab.name, localPlayerTile.position + new Vector3(0, offset, 0), playerPrefab.transform.rotation, 0);
        spawnedPlayerName = "Player" + myPlayerID.ToString();
        // Buffered via the server, so players who join later still parent this piece to its tile.
        photonView.RPC("SyncAllPlayerPositionOnBoard", RpcTarget.AllBufferedViaServer, myPiece.GetComponent<PhotonView>().ViewID, myPosition%totalTiles);
        playerText.text = "You are " + colour + " " + spawnedPlayerName;

        // A second instance of the same prefab, placed at the fixed position that AssignCar passes
        // for this car.
        displayIcon = PhotonNetwork.Instantiate(playerPrefab.name, vectorPosition, playerPrefab.transform.rotation, 0);

        photonView.RPC("RPC_AnnounceCarTaken", RpcTarget.All, playerCarID);
        photonView.RPC("RPC_ChangeColourAndName", RpcTarget.All, myPiece.GetComponent<PhotonView>().ViewID, displayIcon.GetComponent<PhotonView>().ViewID, colour,myPlayerID);
        assignedCar = true;

        photonView.RPC("RPC_IncrementTurn", RpcTarget.AllBuffered);
        localPlayerTile = board.gameObject.transform.GetChild(myPosition);

        Debug.Log("playerCarID is " + playerCarID.ToString());

        photonView.RPC("RPC_ActivateLapText", RpcTarget.All,playerCarID);


    }


    private void AssignCar()
    {
        // One roll from 1 to 6 picks the car: 1 gives car 4 red, 2 or 3 give car 3 blue, 4 or 5
        // give car 2 green, and 6 gives car 1 orange. If the car is taken, only a message is
        // shown, assignedCar stays false and the turn does not pass, so the same player rolls
        // again.
        int diceRoll = Random.Range(1, 7);

        diceResult.text = diceRoll.ToString() ;
        switch (diceRoll)
        {
            case 1:
                if (!car4taken)
                {
                    playerCarID = 4;
                    InitializeLocalPlayer(new Vector3(-7, -1.5f, 0), "red",playerCarID);
                }
                else
                {
                    diceResult.text = "Car already Taken, Roll Again";
                }

                
                break;

            case 2:
                if (!car3taken)
                {
                    playerCarID = 3;
                    
                    InitializeLocalPlayer(new Vector3(-7, -0.12f, 0), "blue",playerCarID);
                }

                else
                {
                    diceResult.text = "Car already Taken, Roll Again";
                }

                break;

            case 3:
                if (!car3taken)
                {
                    playerCarID = 3;

                    InitializeLocalPlayer(new Vector3(-7, -0.12f, 0), "blue",playerCarID);
                }

                else
                {
                    diceResult.text = "Car already Taken, Roll Again";
                }
                break;

            case 4:
                if (!car2taken)
                {
                    playerCarID = 2;

                    InitializeLocalPlayer(new Vector3(-7, 1f, 0), "green",playerCarID);
                }
                else { diceResult.text = "Car already Taken, Roll Again"; }

                break;

            case 5:
                if(!car2taken)
                {
                    playerCarID = 2;

                    InitializeLocalPlayer(new Vector3(-7, 1f, 0), "green",playerCarID);
                }
                else { diceResult.text = "Car already Taken, Roll Again"; }


                break;

            case 6:
                if (!car1taken)
                {
                    playerCarID = 1;

                    InitializeLocalPlayer(new Vector3(-7, 2.5f, 0), "orange",playerCarID);
                }
                else { diceResult.text = "Car already Taken, Roll Again"; }

                break;

        }

    }

    public void RollDice()
    {
        // Called from the dice button, and the checks run in order: not this client's turn, no car
        // yet, turn skipped, piece still moving, and only after those a movement roll.
        totalPlayers = PhotonNetwork.PlayerList.Length;
        Debug.Log("TurnNumber is " + turnNumber.ToString());
        Debug.Log("TotalPlayers is " + totalPlayers.ToString());
        Debug.Log("myPlayerId " + myPlayerID.ToString());





        // With turnNumber 2 and myPlayerID 1, this just reports whose turn it is.
        if(turnNumber != myPlayerID)
        {
            diceResult.text = "Its Player " + turnNumber.ToString() + " Turn";
            return;
        }


       

       
        // Controls assigning of cars (driven by dice roll)
        if (!assignedCar)
        {
            AssignCar();
            return;
        }

        if (localPlayerturnskipped)
        {


            // With a count of 2 this reports one more turn to skip, then spends one; the turn
            // still passes on.
            if(localPlayerTurnSkippedTotal>1)
                diceResult.text = "Turn Skipped Due to Effect " + (localPlayerTurnSkippedTotal-1).ToString() + " more turn left to be skipped";
            else
                diceResult.text = "Turn Skipped Due to Effect, turn will start next time";

            localPlayerTurnSkippedTotal--;
            photonView.RPC("RPC_IncrementTurn", RpcTarget.AllBuffered);
            return;
        }
        
        // A roll made while the piece is moving is refused, and the turn stays with this player.
        if (myPiece.GetComponent<PlayerProperties>().isPlayerMoving)
        {
            diceResult.text = "Cant roll while player moving";
            return;
        }
        // If all conditions are met then roll the dice and do a movement evaluation (determined by number rolled)

        photonView.RPC("RPC_IncrementTurn", RpcTarget.AllBuffered);
        int result = Random.Range(1, 7);
        diceResult.text = "Dice Roll is " + result.ToString();
        // The turn has already been passed, so the next player can roll while this piece is still
        // walking.
        StartCoroutine(PlayerMovement_TimerRoutine(myPosition,result));




    }

    /// <summary>
    /// Sends one RPC per unit, so amount 3 tries to fill three slots on every client, and zero or a
    /// negative amount sends nothing.
    /// </summary>
    void GiveWeaponToPlayer(string weapon,int amount)
    {
        while(amount > 0)
        {
            
            // Uses the static playerCarID, so the item goes to this client's own row.
            photonView.RPC("AddsWeaponToPlayer", RpcTarget.All, playerCarID, weapon);
            amount--;
        }

    }

    public void RemoveWeapon(int playerCarID, int index)
    {
        photonView.RPC("RPC_RemoveWeapon", RpcTarget.AllBufferedViaServer, playerCarID, index);
    }

    [PunRPC]
    void RPC_RemoveWeapon(int playerCarID, int index)
    {
        if (!IsValidChildIndex(items_Players.gameObject.transform, playerCarID - 1))
            return;
        TotalItems ti = items_Players.gameObject.transform.GetChild(playerCarID - 1).gameObject.GetComponent<TotalItems>();
        // An index outside the row's slot list, or a row with no TotalItems, leaves everything as
        // it is.
        if (ti == null || index < 0 || index >= ti.Weapons.Count())
            return;
        PlayerInventory pi = ti.Weapons[index].GetComponent<PlayerInventory>();
        // With the flag cleared, the slot can be found again by AddsWeaponToPlayer as a free one.
        pi.hasAnyWeapon = false;
        pi.weapon = "";
        pi.gameObject.GetComponent<SpriteRenderer>().enabled = false;
    }

    [PunRPC]
    void AddsWeaponToPlayer(int playerCarID, string weapon)
    {
        if (!IsValidChildIndex(items_Players.gameObject.transform, playerCarID - 1))
            return;
        TotalItems ti = items_Players.gameObject.transform.GetChild(playerCarID-1).gameObject.GetComponent<TotalItems>();
        

        
        // Fills the first slot that holds no weapon, scanning up to itemsCapacity; when every slot
        // is full, the item is not stored.
        for (int i = 0; i < ti.itemsCapacity ; i++)
        {

            
            if (!ti.Weapons[i].GetComponent<PlayerInventory>().hasAnyWeapon) {
                PlayerInventory pi = ti.Weapons[i].GetComponent<PlayerInventory>();
                pi.hasAnyWeapon = true;
                pi.weapon = weapon;

                pi.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                // Only these seven exact names choose a sprite for the slot.
                if(weapon == "Pistol")
                    pi.gameObject.GetComponent<SpriteRenderer>().sprite = pistolSpr;


                if (weapon == "Rocket")
                    pi.gameObject.GetComponent<SpriteRenderer>().sprite = rocketSpr;


                if (weapon == "TNT")
                    pi.gameObject.GetComponent<SpriteRenderer>().sprite = tntSpr;


                if (weapon == "Ultimate")
                    pi.gameObject.GetComponent<SpriteRenderer>().sprite = ultimateSpr;

                if (weapon == "GreenChemical")
                    pi.gameObject.GetComponent<SpriteRenderer>().sprite = greenChemicalSpr;


                if (weapon == "RedChemical")
                    pi.GetComponent<SpriteRenderer>().sprite = redChemicalSpr;


                if (weapon == "Nitro")
                    pi.GetComponent<SpriteRenderer>().sprite = nitroSpr;


                return;
            }
        }

    }

    void SendRequestForUsingWeapon(string weapon)
    {

    }
    /// <summary>
    /// Applies every effect of the landed tile in sequence, so a single tile can both skip a turn
    /// and hand out items.
    /// </summary>
    void CheckForBonusTile(Transform tile)
    {
        
        TileInformation ti = tile.GetComponent<TileInformation>();

        if (ti.makesPlayerMissTurn)
        {
            // Only the counter goes up here; Update turns it into the skipped flag on the next
            // frame.
            localPlayerTurnSkippedTotal++;
            
        }


        if(ti.makesPlayerMove!=0)
        {
            // The moving flag was cleared before this call, so this move starts at once and ends
            // by applying the next tile's effects in turn.
            StartCoroutine(PlayerMovement_TimerRoutine(myPosition, ti.makesPlayerMove));
        }


        if (ti.givesPlayerLootBox)
        {
            // Loot table: 1 Pistol, 2 GreenChemical, 3 RedChemical, 4 TNT, 5 Nitro plus Rocket in
            // two slots, 6 Ultimate.
            int val = UnityEngine.Random.RandomRange(1, 7);

            switch (val)
            {
                case 1:
                    GiveWeaponToPlayer("Pistol", 1);
                    break;

                case 2:
                    GiveWeaponToPlayer("GreenChemical", 1);
                    break;

                case 3:
                    GiveWeaponToPlayer("RedChemical", 1);
                    break;

                case 4:
                    GiveWeaponToPlayer("TNT", 1);
                    break;

                case 5:
                    GiveWeaponToPlayer("Nitro", 1);
                    GiveWeaponToPlayer("Rocket", 1);
                    break;

                case 6:
                    GiveWeaponToPlayer("Ultimate", 1);
                    break;


            }
            
        }


        if (ti.givesPlayerPistols != 0)
        {
            GiveWeaponToPlayer("Pistol", ti.givesPlayerPistols);
        }

        if (ti.givesPlayerRockets != 0)
        {
            GiveWeaponToPlayer("Rocket", ti.givesPlayerRockets);
        }

        if (ti.givesPlayerUltimate != 0)
        {
            GiveWeaponToPlayer("Ultimate", ti.givesPlayerUltimate);
        }


    }


    IEnumerator PlayerMovement_TimerRoutine(int myPosition,int diceRoll)
    {

        // A move that starts during another (a hit while walking) waits for it to end, then sets
        // off from there
        while (myPiece.GetComponent<PlayerProperties>().isPlayerMoving)
            yield return null;
        // The argument is replaced by the live position, so a move queued behind another starts
        // where that one ended; for example, a -4 queued at 10 behind a roll of 3 runs from 13
        // down to 9.
        myPosition = this.myPosition;
        //Stopping this will make player frozen on one tile, make dice stop working
        myPiece.GetComponent<PlayerProperties>().isPlayerMoving = true;
        




        // A negative diceRoll gives a lower target, and the loop then steps backwards;
        // finalPosition is unwrapped as well.
        int finalPosition = myPosition + diceRoll;
        int correctedMyPosition = 0;
        // Check if positive direction or negative Direction to find out Incrementation or decrementation
        while (this.myPosition != finalPosition)
        {
            
            CheckWinningCondition();
            //Waiting for seconds means player will move slowly
            yield return new WaitForSeconds(TIMEBETWEENMOVEMENT);
            
            if (finalPosition > myPosition)
                this.myPosition++;
            else
                this.myPosition--;

            // In C#, % keeps the sign of the left operand, so -1 % 30 is -1, and adding 30 maps it
            // to tile 29.
            if (this.myPosition % totalTiles < 0)
                correctedMyPosition = this.myPosition % totalTiles + totalTiles;
            else
                correctedMyPosition = this.myPosition % totalTiles;


            localPlayerTile = board.gameObject.transform.GetChild(correctedMyPosition);
            myPiece.transform.position = localPlayerTile.position + new Vector3(0, offset, 0);


            // Integer division happens before Ceil, so for positions of 0 or more the lap is
            // position/tiles+1: position 59 with 30 tiles is lap 2 and 60 is lap 3. Division
            // rounds toward zero, so positions from -29 to -1 also give lap 1.
            localplayerlaps = (int)Mathf.Ceil(this.myPosition / totalTiles) + 1;



            // Sent to all clients after every step, so each lap text changes as soon as a line is
            // crossed.
            photonView.RPC("RPC_UpdateLocalPlayerLaps", RpcTarget.All,playerCarID, localplayerlaps);
            CheckWinningCondition();
            
        }

        
        yield return new WaitForSeconds(TIMEBETWEENMOVEMENT);
        Debug.Log(this.myPosition.ToString() + " " + localPlayerTile.name);

        // Parents the piece to its end tile on every client, buffered for late joiners, using the
        // wrapped index (tile 29, not -1).
        photonView.RPC("SyncAllPlayerPositionOnBoard", RpcTarget.AllBufferedViaServer, myPiece.GetComponent<PhotonView>().ViewID, correctedMyPosition);
        // Cleared before the tile's effect, so a move that the tile starts keeps it set to its end
        myPiece.GetComponent<PlayerProperties>().isPlayerMoving = false;
        CheckForBonusTile(localPlayerTile);


    }


    [PunRPC]
    void SyncAllPlayerPositionOnBoard(int viewId, int tilenumber)
    {


        // An unknown view ID or a tile index outside the board is ignored; otherwise the piece
        // becomes a child of the tile and keeps its world position.
        PhotonView pv = PhotonView.Find(viewId);
        if (pv == null || !IsValidChildIndex(board.gameObject.transform, tilenumber))
            return;
        Transform tile = board.gameObject.transform.GetChild(tilenumber);
        pv.gameObject.transform.SetParent(tile);
        

    }


    public void TargetMethod(int photonViewId,string weapon, int attackerId)
    {
        


        // Every client receives this, and each one checks whether the target view is its own
        // piece.
        photonView.RPC("ApplyWeaponEffect", RpcTarget.All, photonViewId,weapon, attackerId);
    }

    //Sends result to the owner of the weapon
    [PunRPC]
    void ReplyToAttacker(int attackerId, bool dodged)
    {
        // The reply reaches all clients, but only the client whose ID matches the attacker shows
        // the result.
        if(attackerId == myPlayerID)
        {
            if (dodged)
            {
                diceResult.text = "Attack Failed, Enemy Dodged!" ;
            }

            else
            {
                diceResult.text = "Attack Hit!";
            }
            
            
        }

        


    }
    
    [PunRPC]
    void ApplyWeaponEffect(int photonViewId, string weapon, int attackerId)
    {
        int dicevalue = 0;
        bool dodged = false;
        PhotonView pv = myPiece.gameObject.GetComponent<PhotonView>();
        // Only the client that owns the hit piece applies the effect and replies.
        if (pv.ViewID == photonViewId)
        {
            

            // Only these three weapons can be dodged: the defender rolls 1 to 6 and dodges when
            // the roll is at least dicevalue, so Rocket and TNT are dodged on 5 or 6 and Ultimate
            // only on 6.
            if (weapon == "Rocket")
                dicevalue = 5;


            if (weapon == "Ultimate")
                dicevalue = 6;

            if (weapon == "TNT")
                dicevalue = 5;
            


            if (dicevalue > 0)
            {
                

                int chance = Random.Range(1, 7);
                if (chance >= dicevalue)
                {

                    
                    diceResult.text = ("Dice Roll is " + chance.ToString() + "You Dodged Attack!");
                    dodged = true;

                }
                else
                {

                    


                    diceResult.text = ("Dice Roll is " + chance.ToString()) + "Couldnt Dodge " + weapon;
                    // The Rocket push of 4 tiles back waits for any walk in progress to finish
                    // first.
                    if (weapon == "Rocket")
                        StartCoroutine(PlayerMovement_TimerRoutine(myPosition, -4));

                    if (weapon == "Ultimate")
                        localPlayerTurnSkippedTotal++;

                    if (weapon == "TNT")
                        localPlayerTurnSkippedTotal++;

                }
            }
            else
            {
                // These weapons act with no dodge roll: Pistol moves back 1, each chemical moves
                // back 2, and Nitro skips one turn. dodged stays false, so the attacker is told
                // the attack hit.
                if (weapon == "Pistol")
                {

                    StartCoroutine(PlayerMovement_TimerRoutine(myPosition, -1));
                    
                        
                }

                if (weapon == "RedChemical")
                    StartCoroutine(PlayerMovement_TimerRoutine(myPosition, -2));

                if (weapon == "GreenChemical")
                    StartCoroutine(PlayerMovement_TimerRoutine(myPosition, -2));

                if (weapon == "Nitro")
                    localPlayerTurnSkippedTotal++;


            }


           
            // Sent after the effect has started, carrying the attacker's player ID so only that
            // client reacts.
            photonView.RPC("ReplyToAttacker", RpcTarget.All, attackerId, dodged);

            Debug.Log("VIEWID is" + photonViewId.ToString());
            Debug.Log("Weapon is" + weapon);
        }



        


    }

    public void SetLapsUI()
    {
        if (playerCarID == 1)
        {
            
        }
        if (playerCarID == 2)
        {
            
        }
        if (playerCarID == 3)
        {
            
        }
        if (playerCarID == 4)
        {
            
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame from the counter, so any change to localPlayerTurnSkippedTotal
        // shows in the flag and the texts without further calls.
        if (localPlayerTurnSkippedTotal > 0)
            localPlayerturnskipped = true;
        else
            localPlayerturnskipped = false;


        if(turnNumber == myPlayerID)
        {
            playerTurnText.text = "Its Your Turn";


        }

        else
        {
            playerTurnText.text = "Player " + turnNumber.ToString() + " turn";
        }

        if (!localPlayerturnskipped)
        {
            missedTurnText.text = "";
        }
        else
        {
            missedTurnText.text = "your turn is skipped " + localPlayerTurnSkippedTotal.ToString() + " time";
        }
    }



    public void InstantiateBomb(int fault, int effect,bool missTurn,int position ,string weapon, string spawnedByPlayerString,int AttackerID)
    {

        
        // Buffered via the server, so clients that join later still create the bomb.
        photonView.RPC("RPC_InstantiateBomb", RpcTarget.AllBufferedViaServer, fault, effect, missTurn, position, weapon, spawnedByPlayerString,AttackerID);



    }


    [PunRPC]
    public void RPC_InstantiateBomb(int fault, int effect, bool missTurn, int position, string weapon, string spawnedByPlayerString, int AttackerID)
    {
        if (!IsValidChildIndex(board.transform, position))
            return;

        // The sprite is chosen by name, and only the four thrown weapons are mapped.
        if(weapon == "TNT")
        {
            bombSpr = tntSpr;
        }

        if(weapon =="Nitro")
        {
            bombSpr = nitroSpr;
        }

        if(weapon == "RedChemical")
        {
            bombSpr = redChemicalSpr;
        }

        if(weapon == "GreenChemical")
        {
            bombSpr = greenChemicalSpr;
        }



        // Uses plain Instantiate rather than PhotonNetwork, so each client builds its own local
        // copy from the same RPC arguments.
        GameObject bombgo = Instantiate(bombPrefab, board.transform.GetChild(position).transform.position, bombPrefab.transform.rotation);
        bombgo.GetComponent<SpriteRenderer>().sprite = bombSpr;
        bombgo.GetComponent<WeaponInformation>().fault = fault;
        bombgo.GetComponent<WeaponInformation>().effect = effect;
        bombgo.GetComponent<WeaponInformation>().causesMissTurn = missTurn;
        bombgo.GetComponent<WeaponInformation>().weapon = weapon;
        bombgo.GetComponent<WeaponInformation>().attackerID = AttackerID;
        bombgo.GetComponent<WeaponInformation>().spawnedByPlayerName = spawnedByPlayerString;
        bombgo.GetComponent<WeaponInformation>().position = position;

        


    }



    /// <summary>
    /// Bounds check run before a car ID or tile position is used as a child index.
    /// </summary>
    private static bool IsValidChildIndex(Transform parent, int index)
    {
        return parent != null && index >= 0 && index < parent.childCount;
    }

    public void DestroyBomb(string name)
    {
        // Removal goes by object name on every client and is buffered for late joiners;
        // GameObject.Find returns one active object with that name, so each call removes at most
        // one match.
        photonView.RPC("RPC_DestroyBomb", RpcTarget.AllBufferedViaServer, name);

    }



    [PunRPC]
    public void RPC_DestroyBomb(string name)
    {
        Debug.Log("OBJECT TO FIND IS " + name);
        Destroy(GameObject.Find(name));
    }
    

    


}
