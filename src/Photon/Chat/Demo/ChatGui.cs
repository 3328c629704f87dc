/*
 * Keeps and shows the channel name passed to ShowChannel, leaving both the field and the label as
 * they were when the name is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Photon.Chat.Demo
{
    /// <summary>
    /// Shows the channel that a ChannelSelector picks.
    /// </summary>
    public class ChatGui : MonoBehaviour
    {
        public Text CurrentChannelText;
        public string selectedChannelName;

        public void ShowChannel(string channelName)
        {
            if (string.IsNullOrEmpty(channelName))
            {
                return;
            }

            this.selectedChannelName = channelName;
            this.CurrentChannelText.text = channelName;
        }
    }
}
