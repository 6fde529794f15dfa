/*
 * Serializable messages for chat. ChatData carries only an Action string, and
 * ChatShowSingleChannnelHistory adds a channel name to it. ChatLoginData declares its own Action
 * field instead of inheriting one. ChatResponce has room for an incoming message's sender,
 * graphic, colours, channel, text and time, plus a list of channel names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CCGKit
{
    [Serializable]
    public class ChatData
    {
        public string Action;
    }

    [Serializable]
    public class ChatLoginData
    {
        public string Action;
        public string deviceID;
        public string passHash;
        public string email;
        public string playerID;
    }

    [Serializable]
    public class ChatShowSingleChannnelHistory : ChatData
    {
        public string ChannelName;
    }

    [Serializable]
    public class ChatMessage
    {
        public string Message;
        public string Channel;
    }
    [Serializable]
    public class ChatResponce
    {
        public string Action;
        public string FromPlayer;
        public string Graphic;
        public string GraphicPath;
        public string color;
        public string color_html;
        public string Channel;
        public string Message;
        public string Time;
        public List<string> Channels;
    }
    [Serializable]
    public class ChatChannel
    {
        public string Name;
    }
}
