/*
 * Holds the nickname text, message text, time text and icon image for one chat message entry.
 */
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CCGKit
{
    public class ChatMessegePrefab : MonoBehaviour
    {
        public TextMeshProUGUI NickName;
        public TextMeshProUGUI Messege;
        public TextMeshProUGUI Time;
        public Image Icon;
    }
}
