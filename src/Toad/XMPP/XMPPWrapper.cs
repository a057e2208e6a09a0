using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Matrix;
using Matrix.License;
using Matrix.Xml;
using Matrix.Xmpp;
using Matrix.Xmpp.Client;
using Matrix.Xmpp.Base;
using Matrix.Xmpp.Sasl;
using Matrix.Xmpp.Roster;
using Matrix.Xmpp.Vcard;

namespace Toad.XMPP
{
    /// <summary>
    /// xmpp protocol file.
    /// </summary>
    public class XMPPWrapper : System.IDisposable
    {
        public const string ROOM_PREFIX_WORLD   = "world_";
        public const string ROOM_PREFIX_GUILD   = "guild_";
        public const string PERSONAL_ROOM       = "";

        private const string roomPrefix         = "room.";

        public static string serverUri          = string.Empty;
        public static int port                  = 5222;

        private string domainName               = null;

        // The variable that is necessary when the user uses other functions
        private string fromId                   = null;
        private string password                 = null;

        // 받는 쪽 
        private string toId                     = null;

        private Matrix.Xmpp.Client.XmppClient xmppClient = null;
        public XMPPListener xmppClientListener   = null;

        private RosterManager rosterManager     = null;
        private List<string> rosterIds          = null;

        public delegate void GetVcardDelegate(string _name);
        private GetVcardDelegate getVcardCallback       = null;

        public enum IQ_WAIT_FACTOR
        {
            AVATOR,
            ROOM_LIST,
        }

        private List<IQ_WAIT_FACTOR> iqWaitFactorList   = new List<IQ_WAIT_FACTOR>();

        private Dictionary<string, XMPPRoom> roomList   = new Dictionary<string, XMPPRoom>();

        public XMPPWrapper()
        {
        }

        public string PlayerId { get; set; }

        public List<string> RosterIds
        {
            get { return rosterIds; }
        }

        public bool IsIqWaitFactor(IQ_WAIT_FACTOR _factor)
        {
            return iqWaitFactorList.Contains(_factor);
        }

        public void Dispose()
        {
            if (xmppClient != null)
            {
                foreach (KeyValuePair<string, XMPPRoom> room in roomList)
                    room.Value.ExitRoom();

                xmppClient.Close();
            }
        }

        public void Initialize(string _playerId, string _password)
        {
            if (_playerId == null)
                return;

            PlayerId = _playerId;

            fromId = PlayerId;

            if (string.IsNullOrEmpty(_password))
                password = PlayerId + "_sagaVcon";
            else
                password = _password;

            xmppClient = new Matrix.Xmpp.Client.XmppClient();

            xmppClient.XmppDomain   = serverUri;
            xmppClient.Port         = port;
            xmppClient.Username     = fromId;
            xmppClient.Password     = password;

            rosterIds               = new List<string>();

            xmppClient.OnLogin += delegate (object xmppSender, Matrix.EventArgs e)
            {
                rosterManager = new RosterManager(xmppClient);

                if (xmppClientListener != null)
                    xmppClientListener.OnConnect();
            };

            xmppClient.OnClose += delegate (object sender, Matrix.EventArgs e)
            {
                if (xmppClientListener != null)
                    xmppClientListener.OnClose();

                rosterManager   = null;
                xmppClient      = null;
            };

            xmppClient.OnError += delegate (object sender, Matrix.ExceptionEventArgs e)
            {
                if (xmppClientListener != null)
                    xmppClientListener.OnError();
            };

            xmppClient.OnAuthError += delegate(object sender, SaslEventArgs e)
            {
                xmppClient.Close();

                if (xmppClientListener != null)
                    xmppClientListener.OnAuthError();
            };

            xmppClient.OnStreamError += delegate(object sender, Matrix.StreamErrorEventArgs e)
            {
                xmppClient.Close();
            };

            xmppClient.OnBindStart += delegate(object sender, Matrix.Xmpp.Client.IqEventArgs e)
            {
            };

            xmppClient.OnBindError += delegate(object sender, Matrix.Xmpp.Client.IqEventArgs e)
            {
            };

            xmppClient.OnStreamHeader += delegate(object sender, Matrix.StanzaEventArgs e)
            {
                XmppXElementWithAddress stanza  = (XmppXElementWithAddress)e.Stanza;

                domainName                      = stanza.From;
                xmppClient.XmppDomain           = domainName;
            };

            xmppClient.OnRosterItem += delegate (object sender, RosterEventArgs rosterArg)
            {
                RosterItem item     = rosterArg.RosterItem;
                string userId       = item.Jid.User;

                if (!rosterIds.Contains(userId))
                    rosterIds.Add(userId);
            };

            xmppClient.OnMessage    += delegate(object sender, Matrix.Xmpp.Client.MessageEventArgs e)
            {
                // xep-0184, DeliveryReceipts 등의 메시지의 경우 body가 없으며,
                // 해당 메시지를 처리하려면 아래와 같이 코드를 작성해야 함.
                if (String.IsNullOrEmpty(e.Message.Body))
                    return;
                
                string fromId   = "0";

                if (e.Message.Type == MessageType.groupchat)
                    fromId      = e.Message.From.Resource;
                else
                    fromId      = JidExtensions.toNode(e.Message.From);

                long dateTime   = 0;

                if (e.Message.GetTag("dateLog") != null)
                {
                    long dateLog;
                    if (long.TryParse(e.Message.GetTag("dateLog"), out dateLog))
                        dateTime    = dateLog / 1000;
                }
                else if (e.Message.Delay != null)
                    dateTime    = XMPPUtil.GetUnixTime(e.Message.Delay.Stamp);

                long lastReadTime   = 0;

                if (e.Message.GetTag("lastReadTime") != null)
                    long.TryParse(e.Message.GetTag("lastReadTime"), out lastReadTime);

                int avatarIcon      = 0;
                int avatarFrame     = 0;

                if (!string.IsNullOrEmpty(e.Message.GetTag("avatar")))
                {
                    var msgAvator   = e.Message.GetTag("avatar");
                    var pstAvator   = msgAvator.Split(',');

                    if (0 < pstAvator.Length && pstAvator[0] != null)
                        int.TryParse(pstAvator[0], out avatarIcon);
                    if (1 < pstAvator.Length && pstAvator[1] != null)
                        int.TryParse(pstAvator[1], out avatarFrame);
                }

                int toIconIndex     = 0;
                int toFrameIndex    = 0;

                if (!string.IsNullOrEmpty(e.Message.GetTag("to_avatar")))
                {
                    var msgToAvator = e.Message.GetTag("to_avatar");
                    var pstToAvator = msgToAvator.Split(',');

                    if (0 < pstToAvator.Length && pstToAvator[0] != null)
                        int.TryParse(pstToAvator[0], out toIconIndex);
                    if (1 < pstToAvator.Length && pstToAvator[1] != null)
                        int.TryParse(pstToAvator[1], out toFrameIndex);
                }
                
                XMPPMessage xmppMessage = new XMPPMessage
                {
                    fromId          = fromId,
                    toId            = JidExtensions.toNode(e.Message.To),
                    roomId          = GetMessageRoom(e.Message),
                    name            = !string.IsNullOrEmpty(e.Message.GetTag("name")) ? e.Message.GetTag("name") : fromId,
                    toName          = !string.IsNullOrEmpty(e.Message.GetTag("to_name")) ? e.Message.GetTag("to_name") : JidExtensions.toNode(e.Message.To),
                    avatarIcon      = avatarIcon,
                    avatarFrame     = avatarFrame,
                    toAvatarIcon    = toIconIndex,
                    toAvatarFrame   = toFrameIndex,
                    message         = e.Message.Body,
                    dateTime        = dateTime,
                    lastReadTime    = lastReadTime
                };

                var linkAttr        = e.Message.GetTagXElement("body").Attribute("link");
                if (null != linkAttr)
                    xmppMessage.link = linkAttr.Value;

                if (xmppClientListener != null)
                    xmppClientListener.OnReceive(xmppMessage);
            };

            xmppClient_RegistIq();
            xmppClient.OnIq += new EventHandler<Matrix.Xmpp.Client.IqEventArgs>(xmppClient_OnIq);

            string licenseString = "YOUR_MATRIX_LICENSE_KEY";
            LicenseManager.SetLicense(licenseString);
            Connect();
        }

        public void Connect()
        {
            domainName = serverUri;
            xmppClient.Open();
        }

        /// <summary>
        /// 대화방 사용하지 않고 1:1로 메시지를 보낸다.
        /// </summary>
        public void SendDirectMessage(string _toId, string sendMsg, string _link = null)
        {
            Matrix.Xmpp.Client.Message msg = new Matrix.Xmpp.Client.Message()
            {
                To      = PlayerId2Jid(_toId),
                Type    = MessageType.chat, // 개인간 메시지는 chat으로 보낸다.
                Body    = sendMsg
            };

            if (!string.IsNullOrEmpty(_link))
                msg.GetTagXElement("body").SetAttributeValue("link", _link);

            xmppClient.Send(msg);
        }

        private string PlayerId2Jid(string _id)
        {
            return _id + "@" + domainName;
        }

        private string CreateRoomUri(string _roomId)
        {
            return _roomId + "@" + "room." + domainName;
        }

        /// <summary>
        /// 대화방에 참여한다.
        /// </summary>
        public bool EnterRoom(string _roomId)
        {
            if (roomList.ContainsKey(_roomId))
                return false;

            XMPPRoom xmppRoom   = new XMPPRoom(xmppClient, CreateRoomUri(_roomId), PlayerId);

            if (xmppRoom == null)
                return false;

            xmppRoom.EnterRoom();
            roomList.Add(_roomId, xmppRoom);

            return true;
        }

        /// <summary>
        /// 대화방 나가기
        /// </summary>
        public bool ExitRoom(string _roomId)
        {
            if (!roomList.ContainsKey(_roomId))
                return false;

            roomList[_roomId].ExitRoom();
            roomList.Remove(_roomId);

            return true;
        }

        /// <summary>
        /// 받은 메시지가 어떤 방에서 온것인지 알아내는 함수
        /// 그룹챗 메시지가 아닌경우 빈 문자열을 반환시킨다.
        /// </summary>
        public string GetMessageRoom(Matrix.Xmpp.Client.Message _message)
        {
            if (_message.Type != MessageType.groupchat)
                return string.Empty;

            return _message.From.User;
        }

        public XMPPRoom GetSendRoom(string _roomId)
        {
            XMPPRoom room = null;

            if (roomList.ContainsKey(_roomId))
                room      = roomList[_roomId];

            return room;
        }

        /// <summary>
        /// 방번호에 메시지를 보낸다.(해당 방에 들어간후에 사용해야 한다)
        /// </summary>
        public void SendRoomMessage(string _roomId, string message, string _link = null)
        {
            XMPPRoom xmppRoom   = GetSendRoom(_roomId);

            if (xmppRoom != null)
                xmppRoom.SendMessage(message, _link);
        }

        public void RequestOwnLog()
        {
            SagaLogIq iq    = new SagaLogIq
            {
            	Type        = IqType.get,
                To          = domainName,
                LogRequest  = new SagaLog()
            };
            xmppClient.Send(iq);
        }

        public void RequestOwnLog(string _toId)
        {
            SagaLogIq iq    = new SagaLogIq
            {
            	Type        = IqType.get,
                To          = domainName,
                LogRequest  = new SagaLog()
                {
                    Jid     = PlayerId2Jid(_toId)
                }
            };
            xmppClient.Send(iq);
        }
        
        /// <summary>
        /// 읽지 않은 신규 메시지 요청(친구)
        /// </summary>
        public void RequestUnreadOwn()
        {
            SagaUnreadIq iq = new SagaUnreadIq
            {
                Type        = IqType.get,
                To          = domainName,
                SagaUnread  = new SagaUnread()
                {
                    ToJid   = PlayerId2Jid(fromId)
                }
            };
            xmppClient.Send(iq);
        }

        /// <summary>
        /// 읽지 않은 신규 메시지 요청(대화방)
        /// </summary>
        public void RequestUnreadRoom(string _fromId)
        {
            SagaUnreadIq iq = new SagaUnreadIq
            {
                Type        = IqType.get,
                To          = domainName,
                SagaUnread  = new SagaUnread()
                {
                    FromJid = PlayerId2Jid(_fromId)
                }
            };
            xmppClient.Send(iq);
        }

        /// <summary>
        /// 읽은 시간 업데이트
        /// </summary>
        public void RequestUpdateReadTime(string _targetId, bool _isRoom = true)
        {
            string jid      = _targetId + "@" + (_isRoom ? roomPrefix : string.Empty) + domainName;

            SagaReadIq iq   = new SagaReadIq
            {
                Type        = IqType.set,
                To          = domainName,
                SagaRead    = new SagaRead()
                {
                    ToJid   = PlayerId2Jid(fromId),
                    FromJid = jid
                }
            };
            xmppClient.Send(iq);
        }

        /// <summary>
        /// 삭제 시간 업데이트
        /// </summary>
        public void RequestUpdateDeleteTime(string _targetId)
        {
            string jid      = PlayerId2Jid(_targetId);

            SagaDeleteIq iq = new SagaDeleteIq
            {
                Type        = IqType.set,
                To          = domainName,
                SagaDelete  = new SagaDelete()
                {
                    ToJid   = PlayerId2Jid(fromId),
                    FromJid = jid
                }
            };
            xmppClient.Send(iq);
        }

        private void xmppClient_RegistIq()
        {
            Factory.RegisterElement<SagaLog>            (SagaLog.NAMESPACE,         SagaLog.TAGNAME);
            Factory.RegisterElement<SagaUnread>         (SagaUnread.NAMESPACE,      SagaUnread.TAGNAME);
            Factory.RegisterElement<SagaRead>           (SagaRead.NAMESPACE,        SagaRead.TAGNAME);
            Factory.RegisterElement<SagaDelete>         (SagaDelete.NAMESPACE,      SagaDelete.TAGNAME);
    	}

        private void xmppClient_OnIq(object sender, Matrix.Xmpp.Client.IqEventArgs e)
        {
            if (e.Iq.Query is SagaLog)
            {
                SagaLog saga    = e.Iq.Query as SagaLog;

                if (e.Iq.Type   == IqType.result)
                {
                }
            }
            else if (e.Iq.Query is SagaUnread)
            {
                SagaUnread saga = e.Iq.Query as SagaUnread;

                if (e.Iq.Type   == IqType.result)
                {
                }
            }
            else if (e.Iq.Query is SagaRead)
            {
                SagaRead saga   = e.Iq.Query as SagaRead;

                if (e.Iq.Type   == IqType.result)
                {
                }
            }
            else if (e.Iq.Query is SagaDelete)
            {
                SagaDelete saga = e.Iq.Query as SagaDelete;

                if (e.Iq.Type   == IqType.result)
                {
                }
            }
            else if (IsResponseRoomlist(sender, e))
            {
                ResponseRoomlist(sender, e);
            }
        }

        public void SendOwnVcard(string _nickname, byte[] _photo, string _avatarId)
        {
            if (iqWaitFactorList.Contains(IQ_WAIT_FACTOR.AVATOR))
                return;

            VcardIq returnIq    = new VcardIq
            {
                Type            = IqType.set
            };

            if (!string.IsNullOrEmpty(_nickname))
                returnIq.Vcard.Nickname             = _nickname;

            if (_avatarId != null)
                returnIq.Vcard.Description          = _avatarId;
                
            if (_photo != null && _photo.Length > 0)
                returnIq.Vcard.Photo                = new Matrix.Xmpp.Vcard.Photo(_photo, ImageFormat.Jpeg);

            xmppClient.IqFilter.SendIq(returnIq,    VcardUpdateResponse);
            iqWaitFactorList.Add(IQ_WAIT_FACTOR.AVATOR);
        }

        private void VcardUpdateResponse(object sender, Matrix.Xmpp.Client.IqEventArgs e)
        {
            iqWaitFactorList.Remove(IQ_WAIT_FACTOR.AVATOR);

            if (e.Iq.Type == IqType.result)
            {
            }
            else if (e.Iq.Type == IqType.error)
            {
            }
        }

        public void GetPlayerVcard(string _id, GetVcardDelegate _cb)
        {
            if (string.IsNullOrEmpty(_id))
                return;

            getVcardCallback    = _cb;
            VcardIq returnIq    = new VcardIq
            {
                Type            = IqType.get,
                From            = PlayerId2Jid(fromId),
                To              = PlayerId2Jid(_id)
            };

            xmppClient.IqFilter.SendIq(returnIq, VcardGetResponse);
        }

        private void VcardGetResponse(object sender, Matrix.Xmpp.Client.IqEventArgs e)
        {
            if (e.Iq.Type == IqType.result)
            {
                string name = e.Iq.Query.GetTag("NICKNAME");

                if (getVcardCallback != null)
                    getVcardCallback(name);
            }
            else if (e.Iq.Type == IqType.error)
            {
            }

            getVcardCallback = null;
        }

        public void AddRoster(string _id)
        {
            if (rosterManager != null)
            {
                if (!rosterIds.Contains(_id))
                    rosterManager.Add(PlayerId2Jid(_id));
            }
        }

        public void RequestRoomlist()
        {
            if (iqWaitFactorList.Contains(IQ_WAIT_FACTOR.ROOM_LIST))
                return;

            SagaRoomlistIq iq   = new SagaRoomlistIq
            {
            	Type            = IqType.get,
                From            = PlayerId2Jid(fromId),
                SagaRoomlist    = new SagaRoomlist()
            };
            xmppClient.Send(iq);
            iqWaitFactorList.Add(IQ_WAIT_FACTOR.ROOM_LIST);
        }

        private bool IsResponseRoomlist(object sender, Matrix.Xmpp.Client.IqEventArgs e)
        {
            if (e.Iq.Type == IqType.result)
            {
                XmppXElement query = e.Iq.Query;

                if (query != null && query.Attribute("xmlns") != null && query.Attribute("xmlns").Value.Equals(SagaRoomlist.NAMESPACE))
                    return true;
            }
            return false;
        }

        private void ResponseRoomlist(object sender, Matrix.Xmpp.Client.IqEventArgs e)
        {
            if (e.Iq.Type == IqType.result)
            {
                XElement room = e.Iq.Query.GetTagXElement("room");

                if (room != null)
                {
                    XAttribute type = room.Attribute("type");

                    if (type != null && type.Value.Contains("sender"))
                    {
                        if (xmppClientListener != null)
                        {
                            if (room.Attribute("node") == null)
                                return;
                            
                            // 담은 말을 던지는 사람
                            string fromId               = room.Attribute("node").Value;
                            
                            // 이름
                            string name                 = string.Empty;
                            
                            if (room.Attribute("name") != null)
                                name                    = room.Attribute("name").Value;
                            
                            // 마지막 메세지
                            string message              = string.Empty;

                            if (room.Attribute("lastMessage") != null)
                                message                 = room.Attribute("lastMessage").Value;

                            XAttribute lastMessageDate  = room.Attribute("lastMessageDate");
                            XAttribute unreadCount      = room.Attribute("unreadCount");

                            XMPPMessage xmppMessage     = new XMPPMessage();

                            long dateTime       = 0L;
                            if (lastMessageDate != null)
                                long.TryParse(lastMessageDate.Value,    out dateTime);

                            long unreadCnt      = 0L;
                            if (unreadCount != null)
                                long.TryParse(unreadCount.Value,        out unreadCnt);

                            int avatarIcon      = 0;
                            int avatarFrame     = 0;
                            
                            if (room.Attribute("avatar") != null)
                            {
                                var avatarMsg   = room.Attribute("avatar").Value;
                                var pstAvator   = avatarMsg.Split(',');

                                if (0 < pstAvator.Length && pstAvator[0] != null)
                                    int.TryParse(pstAvator[0], out avatarIcon);
                                if (1 < pstAvator.Length && pstAvator[1] != null)
                                    int.TryParse(pstAvator[1], out avatarFrame);
                            }
                            
                            xmppMessage.fromId          = (fromId != null) ? fromId : string.Empty;
                            xmppMessage.name            = (name != null) ? name : string.Empty;
                            xmppMessage.toId            = PlayerId;
                            xmppMessage.roomId          = string.Empty;
                            xmppMessage.message         = message;
                            xmppMessage.lastReadTime    = (0 < unreadCnt) ? 0 : dateTime / 1000;
                            xmppMessage.dateTime        = dateTime / 1000;
                            xmppMessage.avatarFrame     = avatarFrame;
                            xmppMessage.avatarIcon      = avatarIcon;

                            xmppClientListener.OnReceive(xmppMessage);
                        }
                    }
                }
                else if (e.Iq.Query.GetTagXElement("summary") != null)
                {
                    iqWaitFactorList.Remove(IQ_WAIT_FACTOR.ROOM_LIST);
                }
            }
        }
    }
}
