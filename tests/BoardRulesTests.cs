using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Weapon ranges on the 30-tile board wrap round its end, in this process on the host's race scene.
public class BoardRulesTests
{
    [Fact]
    public void AimedAndBombRangesWrapRoundTheBoard()
    {
        Host.Register(false);
        SceneManager.LoadScene("CarGame");
        Engine.Frame(0.02f);
        CarGameManager game = GameObject.Find("GameManager").GetComponent<CarGameManager>();
        Text diceResult = GameObject.Find("DiceResult").GetComponent<Text>();
        Transform board = GameObject.Find("Board").transform;
        PlayerInventory slot = GameObject.Find("Car1Slot1").GetComponent<PlayerInventory>();
        CarGameManager.playerCarID = 1;
        game.myPlayerID = 1;
        game.myPiece = new GameObject("Player1");
        GameObject rival = new GameObject("Player2");
        rival.AddComponent<PhotonView>();

        // Second lap, tile 29: a rocket reaches three tiles either side, 26 to 2.
        game.myPosition = 59;
        rival.transform.SetParent(board.GetChild(2));
        slot.weapon = "Rocket";
        slot.OnMouseUpAsButton();
        Assert.Equal("Target Exists , pick player", diceResult.text);
        rival.transform.SetParent(board.GetChild(3));
        slot.OnMouseUpAsButton();
        Assert.Equal("No Available Target", diceResult.text);

        // Tile 0: a red chemical marks tiles 29, 0 and 1.
        game.myPosition = 0;
        slot.weapon = "RedChemical";
        slot.OnMouseUpAsButton();
        Assert.Equal(new[] { 29, 0, 1 }, Engine.Active<Target>().Where(t => t.targetIsBomb).Select(t => t.position));
    }
}
