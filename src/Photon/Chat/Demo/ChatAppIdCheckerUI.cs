/*
 * Every frame, shows a red warning in Description when PhotonServerSettings have no Chat AppId and
 * clears it otherwise. ExecuteInEditMode makes this run in the editor too, and without a
 * Description assigned nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;


namespace Photon.Chat.Demo
{
    [ExecuteInEditMode]
    public class ChatAppIdCheckerUI : MonoBehaviour
    {
        public Text Description;


        public void Update()
        {
            if (string.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat))
            {
                if (this.Description != null)
                {
                    this.Description.text = "<Color=Red>WARNING:</Color>\nPlease setup a Chat AppId in the PhotonServerSettings file.";
                }
            }
            else
            {
                if (this.Description != null)
                {
                    this.Description.text = string.Empty;
                }
            }
        }
    }
}
