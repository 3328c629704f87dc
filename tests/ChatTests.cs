/*
 * Two xUnit tests check the chat demo inside the test process rather than through child programs.
 * One builds the DemoChat scene from the host's registered builders, runs frames and reads texts
 * found by object name. The other reads the chat settings derived from the shipped server settings
 * and from a hand-built AppSettings. Both read the static PhotonNetwork.PhotonServerSettings, so a
 * value one test leaves there is seen by the other.
 */
using Photon.Chat;
using Photon.Chat.Demo;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 13 and 14, the chat parts, in this process: the host's DemoChat scene and the shipped settings.
public class ChatTests
{
    [Fact]
    public void ChannelSelectorsSelectTheirChannelAndTheCheckerWarnsUntilAChatAppIdIsSet()
    {
        // Registering first gives SceneManager a builder for the scene name loaded on the next
        // line.
        Host.Register(false);
        SceneManager.LoadScene("DemoChat");
        Engine.Frame(0.02f);
        Text description = GameObject.Find("Description").GetComponent<Text>();
        Assert.Contains("Please setup a Chat AppId", description.text);
        ChannelSelector guild = GameObject.Find("GuildChannel").GetComponent<ChannelSelector>();
        Assert.Equal("Guild", guild.GetComponentInChildren<Text>().text);
        guild.OnPointerClick(new PointerEventData());
        Assert.Equal("Guild", GameObject.Find("CurrentChannelText").GetComponent<Text>().text);

        // The id is set for just one frame and cleared before the assertion, so the empty
        // description must have been written during that frame; clearing it also leaves the shared
        // settings as shipped for the other test.
        PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "chat-app-id";
        Engine.Frame(0.02f);
        PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "";
        Assert.Equal("", description.text);
    }

    [Fact]
    public void ChatSettingsTakeTheRegionServerAndPortOfTheAppSettings()
    {
        ChatAppSettings shipped = PhotonNetwork.PhotonServerSettings.AppSettings.GetChatSettings();
        Assert.Null(shipped.FixedRegion);
        Assert.Equal("localhost", shipped.Server);
        Assert.Equal(5055, shipped.Port);

        // Server is set to an empty string to show that GetChatSettings turns it into null instead
        // of passing it through.
        ChatAppSettings chosen = new AppSettings { AppIdChat = "id", FixedRegion = "eu", Server = "", Port = 4530 }.GetChatSettings();
        Assert.Equal("id", chosen.AppIdChat);
        Assert.Equal("eu", chosen.FixedRegion);
        Assert.Null(chosen.Server);
        Assert.Equal(4530, chosen.Port);
    }
}
