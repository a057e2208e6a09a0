/*
 * Joins, leaves and posts to one multi-user chat room over a shared XmppClient. Entering creates a
 * MucManager on first use and joins roomUri under playerId. Messages go straight through the
 * client as groupchat stanzas addressed to the room.
 */
using System;
using UnityEngine;
using Matrix;
using Matrix.Xmpp;
using Matrix.Xml;
using Matrix.Xmpp.Client;

namespace Toad.XMPP
{
    public class XMPPRoom
    {
        XmppClient xmppClient;
        MucManager mucManager;

        string roomUri = "dummy";
        string playerId = string.Empty;

        public XMPPRoom(XmppClient _xmppClient, string _roomUri, string _playerId)
        {
            xmppClient = _xmppClient;
            roomUri = _roomUri;
            playerId = _playerId;
        }

        public void EnterRoom()
        {
            // Created once and reused, so later enter and exit calls go through the same manager.
            if (mucManager == null) {
                mucManager = new MucManager(xmppClient);
            }

            mucManager.EnterRoom(new Jid(roomUri), playerId);
        }

        public void ExitRoom()
        {
            // Calling this before EnterRoom does nothing.
            if (mucManager != null) {
                mucManager.ExitRoom(roomUri, playerId);
            }
        }

        public void SendMessage(string _message, string _link = null)
        {
            Message im = new Message()
            {
                To = roomUri,
                Type = MessageType.groupchat,
                Body = _message,
            };

            // The link is stored as an attribute on the body element that setting Body produced.
            if (! string.IsNullOrEmpty(_link)) {
                var body = im.GetTagXElement("body");
                body.SetAttributeValue("link", _link);
            }

            xmppClient.Send(im);
        }
    }
}
