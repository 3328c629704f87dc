/*
 * A chat channel entry. SetChannel stores a name and shows it in the child Text, and a click finds
 * the scene's ChatGui and tells it to show that channel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Photon.Chat.Demo
{
    public class ChannelSelector : MonoBehaviour, IPointerClickHandler
    {
        public string Channel;

        public void SetChannel(string channel)
        {
            this.Channel = channel;
            Text t = this.GetComponentInChildren<Text>();
            t.text = this.Channel;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var chatGui = FindObjectOfType<ChatGui>();
            chatGui.ShowChannel(this.Channel);
        }
    }
}
