/*
 * Keeps one client TCP connection to a server, frames outgoing and incoming messages, and tracks
 * requests that still await a reply. The static Update is polled with an elapsed interval: it
 * creates or replaces the Tcp object, lets it connect and time out, and hands one received
 * Notifier per call to the entity. It also drives sign-in by sending the frame set through SetAuth
 * once SetEncript has moved the connection to Ready. Tracked requests stay in waitStreams and
 * waitIds until a frame with the same id and handle arrives, and OnAuthComplete(true) resends them
 * all. Receive and send callbacks run on socket threads and share the Tcp object's queues under
 * lock(this), while AES and GZip/Base64 helpers share one static cipher.
 */
using Engine.Framework;
using Engine.Framework.Attributes;
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using System.Threading;

namespace Galrolio
{
    public class Network
    {
        /// <summary>
        /// Used by Build and Deserialize; SetSerializer replaces it for every later call.
        /// </summary>
        static Engine.Framework.Module.Serializable serializer = new Engine.Framework.Module.DefaultSerializer();
        /// <summary>
        /// Receives each Notifier popped in Update and every module added through AddModule; Reset
        /// swaps in a fresh one.
        /// </summary>
        static Entity entity = new Entity();
        /// <summary>
        /// Shared cipher for all AES helpers; SetEncript replaces it with a configured instance.
        /// </summary>
        static Rijndael rijAlg = Rijndael.Create();
        /// <summary>
        /// Timeout threshold compared against the sum of intervals passed to Tcp.Update. With the
        /// default interval 0.03333 the sum first exceeds 10 on the 301st call (301 × 0.03333 ≈
        /// 10.03).
        /// </summary>
        public static int KeepWaiting = 10;

        /// <summary>
        /// Holds the IV last passed to SetEncript.
        /// </summary>
        public static byte[] IV { get; set; }



        /// <summary>
        /// Holds the key last passed to SetEncript.
        /// </summary>
        public static byte[] KEY { get; set; }

        /// <summary>
        /// Drops the pending sign-in frame, so the next Update in Ready or WaitInputAuth parks the
        /// connection in WaitInputAuth instead of sending credentials.
        /// </summary>
        public static void WithdrawAccount()
        {
            authStream = null;
        }

        /// <summary>
        /// Takes the server's sign-in verdict. On success the connection becomes Establish and
        /// every tracked request in waitStreams is written again, in dictionary order rather than
        /// necessarily the order of the Write calls. On failure the sign-in frame is dropped and
        /// the socket closed, and Update then discards the Tcp object.
        /// </summary>
        public static void OnAuthComplete(bool flag)
        {
            if (flag)
            {
                tcp.AuthComplete();
                foreach (var pair in waitStreams)
                {
                    tcp.Write(pair.Value);
                }
            }
            else
            {
                authStream = null;
                tcp.Disconnect();
            }
        }

        /// <summary>
        /// Also replaces the entity, so modules added through AddModule are lost.
        /// </summary>
        public static void Reset()
        {
            entity = new Entity();
            Clear();
        }

        /// <summary>
        /// Forgets all tracked requests and the sign-in frame and resets the failure counter. The
        /// fresh Tcp is installed before the old one is disconnected, so tcp never refers to the
        /// closing connection; the new one starts Idle and connects on the next Update if Address
        /// is set.
        /// </summary>
        public static void Clear()
        {
            waitStreams.Clear();
            waitIds.Clear();
            authStream = null;
            Tcp.Maintenance = 0;

            var old = tcp;
            tcp = new Tcp();

            if (old != null)
            {
                old.Disconnect();
            }
        }

        /// <summary>
        /// Reports Close while no Tcp object exists and otherwise the connection's current state.
        /// </summary>
        public static Tcp.State State
        {
            get 
            {
                if (tcp == null)
                {
                    return Tcp.State.Close;
                }else if (tcp.Now == Tcp.State.Establish && waitStreams.Count > 0)
                {
                    return tcp.Now;
                }
                else
                {
                    return tcp.Now;
                }
            }
        }

        /// <summary>
        /// Server address to connect to. While null, Update leaves an Idle connection alone; failed
        /// connect attempts set it back to null.
        /// </summary>
        public static IPAddress Address { get; internal set; }



        /// <summary>
        /// One socket connection: an async receive loop that splits bytes into framed messages, a
        /// write queue that keeps one send in flight, and a state machine whose timeouts are driven
        /// by Update(interval).
        /// </summary>
        public class Tcp : Notifier.Interactable
        {
            /// <summary>
            /// Frame header is a ushort total length, an int handle and a uint message id, 2 + 4 +
            /// 4 = 10 bytes; the length counts the header itself.
            /// </summary>
            private readonly static int headerSize = sizeof(ushort) + sizeof(int) + sizeof(int);

            /// <summary>
            /// Values are ordered by progress; Network.Write&lt;T&gt; and Network.Update compare
            /// them with &gt;= and &lt;=, so the numbering must keep this order.
            /// </summary>
            public enum State
            {
                Idle = 0,
                Connecting = 1,
                Wait = 2,
                Ready = 3,
                WaitInputAuth = 4,
                Auth = 5,
                Establish = 6,
                Close = 7,
            }

            /// <summary>
            /// Written from socket callbacks and from the polling thread; Network.Update also
            /// assigns it directly.
            /// </summary>
            public State Now;

            /// <summary>
            /// Sum of intervals since the last send or receive completion or sign-in; Ping reports
            /// it and Update compares it with KeepWaiting.
            /// </summary>
            internal float nowWating;

            /// <summary>
            /// Number of unparsed bytes carried at the start of recvstream from the previous
            /// receive; the next BeginReceive appends after them.
            /// </summary>
            private int offset = 0;
            /// <summary>
            /// Replaced by a new array after every receive, so streams already queued in messages,
            /// which wrap the old array without copying, keep their bytes.
            /// </summary>
            private byte[] recvstream = new byte[16384];
            /// <summary>
            /// Replaced in Connect by a socket of the address family of Network.Address.
            /// </summary>
            private Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            /// <summary>
            /// Filled by RecvComplete and drained by PopMessage, both under lock(this).
            /// </summary>
            private Queue<Notifier> messages = new Queue<Notifier>();
            /// <summary>
            /// Frames written while another send is in flight; SendComplete starts them one at a
            /// time in FIFO order.
            /// </summary>
            private Queue<MemoryStream> waitMessages = new Queue<MemoryStream>();

            /// <summary>
            /// The frame being sent; while non-null, Write queues instead of sending.
            /// </summary>
            private MemoryStream nowWrite;

            /// <summary>
            /// Counts failed connect and sign-in attempts (connect error, Connecting or Auth
            /// timeout); shared by all Tcp instances and reset by Clear and by Establish with
            /// nothing pending.
            /// </summary>
            public static int Maintenance = 0;

            /// <summary>
            /// Starts an async connect only from Idle; the endpoint is built from Network.Address
            /// and the port.
            /// </summary>
            public void Connect(string ip, int port)
            {
                if (Now != State.Idle)
                {
                    return;
                }
                var address = Network.Address;
                var point = new IPEndPoint(address, port);

                // The socket family must match the address, so an IPv6 address gets a new IPv6
                // socket.
                if (address.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
                }
                else
                {
                    socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }

                try
                {
                    // Same as the largest total a frame's ushort length field can hold.
                    socket.ReceiveBufferSize = UInt16.MaxValue;
                    Now = State.Connecting;
                    socket.BeginConnect(point, connectComplete, socket);
                    Network.Log("Try Connect");
                }
                catch (Exception ex)
                {
                    Now = State.Idle;
                    Network.Address = null;
                    Network.Log("Try Connect " + ex);
                }
            }

            void connectComplete(IAsyncResult ar)
            {
                try
                {
                    // Update may already have timed the attempt out and closed the socket; the
                    // result is then ignored.
                    if (Now == State.Close)
                    {
                        return;
                    }
                    socket.EndConnect(ar);
                    // Wait lasts until SetEncript calls Ready; Update closes the connection if
                    // that takes longer than KeepWaiting.
                    Now = State.Wait;
                    socket.BeginReceive(recvstream, 0, 16384, SocketFlags.None, RecvComplete, null);
                    Network.Log("connectComplete");
                }
                catch (Exception ex)
                {
                    Network.Address = null;
                    Now = State.Idle;
                    Network.Log("connectComplete " + ex);
                    Maintenance++;
                }
            }

            /// <summary>
            /// Appends new bytes after the carried-over ones, parses whole frames, moves the
            /// leftover to the front of a new buffer and receives again. The lock keeps messages
            /// and offset consistent with PopMessage and Disconnect.
            /// </summary>
            void RecvComplete(IAsyncResult ar)
            {
                lock (this)
                {
                    // Any received data resets the timeout in every state.
                    nowWating = 0;
                    Network.Log("RecvComplete");
                    if (socket == null)
                    {
                        return;
                    }

                    try
                    {
                        SocketError error;
                        var bytes_transferred = socket.EndReceive(ar, out error);

                        // Zero bytes means the peer closed the connection.
                        if (bytes_transferred == 0)
                        {
                            Disconnect();
                            return;
                        }

                        // Counts the carried-over bytes too, since they sit at the start of
                        // recvstream.
                        bytes_transferred = offset + bytes_transferred;

                        var transferred = new MemoryStream(recvstream, 0, bytes_transferred, true, true);
                        OnRead(transferred);

                        // Example: 25 bytes holding a 14-byte frame and the start of a 20-byte
                        // frame leave Position 14 and offset 11.
                        offset = (int)(bytes_transferred - transferred.Position);//읽지 못한 데이터를 offset에 저장
                        if (offset < 0)
                        {
                            Disconnect();
                            return;
                        }

                        int length = 16384;
                        // Without a whole frame parsed, or with leftover filling the default size,
                        // the new buffer is twice the bytes held: 5 unparsed bytes give 10 and
                        // 16384 give 32768, so the buffer doubles until a frame fits.
                        if (transferred.Position == 0 || offset >= length)
                        {
                            length = (int)(transferred.Length * 2);
                        }
                        var buffer = new byte[length];
                        Array.Copy(recvstream, transferred.Position, buffer, 0, offset); //읽지 못한 데이터를 recvstream앞 부분으로 이동시킴
                        recvstream = buffer;
                        socket.BeginReceive(recvstream, offset, length - offset, SocketFlags.None, RecvComplete, null);
                        return;
                    }
                    catch (Exception e)
                    {
                        string re = e.ToString();
                        Network.Log(re);
                    }
                }

                // Reached only when EndReceive or parsing threw; the success path returns inside
                // the try.
                Disconnect();
            }

            /// <summary>
            /// Queues a Notifier per complete frame and leaves Position at the first unparsed byte
            /// so RecvComplete can carry the rest over.
            /// </summary>
            void OnRead(MemoryStream transferred)
            {
                int read_size = 0;
                var buffer = transferred.GetBuffer();
                Network.Log("OnRead " + transferred.Length);
                while (transferred.Length - read_size > 2)//최소 크기가 2
                {
                    var total = BitConverter.ToUInt16(buffer, read_size);
                    // A frame longer than the bytes left is incomplete; parsing stops and its
                    // bytes are carried over.
                    if (total > transferred.Length - read_size)
                    {
                        break;
                    }
                    var handle = BitConverter.ToInt32(buffer, read_size + sizeof(ushort));
                    var pid = BitConverter.ToUInt32(buffer, read_size + sizeof(ushort) + sizeof(int));
                    // Keeps only the high 16 bits of the id, e.g. 0x00120034 gives 0x00120000.
                    var mid = pid & (uint.MaxValue << 16);
                    // The body excludes the 10-byte header; a total below 10 gives a negative
                    // count, which throws and makes RecvComplete disconnect.
                    var stream = new MemoryStream(buffer, read_size + headerSize, total - headerSize, true, true);
                    read_size += total;
                    Notifier notify = new Notifier();
                    notify.Handle = handle;
                    notify.PID = pid;
                    notify.MID = mid;
                    notify.Sender = this;
                    notify.Stream = stream;
                    messages.Enqueue(notify);
                }
                transferred.Seek(read_size, SeekOrigin.Begin);
            }

            /// <summary>
            /// Sends an untracked frame with handle 0.
            /// </summary>
            public void Notify<T>(T msg)
            {
                var stream = Build(0, msg);

                Write(stream);
            }

            /// <summary>
            /// Puts the caller's handle in the frame; nothing is added to waitStreams.
            /// </summary>
            public void Response<T>(int handle, T msg)
            {
                var stream = Build(handle, msg);

                Write(stream);
            }

            /// <summary>
            /// Sends a whole frame or queues it behind the one in flight. Returns true when sent or
            /// queued, and for an empty stream, which is skipped. Returns false when BeginSend
            /// throws or the state is neither Establish nor Auth, and the latter also closes the
            /// connection.
            /// </summary>
            public bool Write(MemoryStream stream)
            {
                if (stream.Length == 0)
                {
                    return true;
                }
                stream.Seek(0, SeekOrigin.Begin);
                lock (this)
                {
                    if (Now != State.Establish && Now != State.Auth)
                    {
                        Disconnect();
                        return false;
                    }

                    if (nowWrite == null)
                    {
                        nowWrite = stream;

                        try
                        {
                            var buffer = stream.ToArray();
                            socket.BeginSend(buffer, 0, buffer.Length, SocketFlags.None, SendComplete, null);
                            Network.Log("Write Buffer Size = " + buffer.Length);
                        }
                        catch (Exception e)
                        {
                            Network.Log("TCP Begin Send Exception " + e);
                            return false;
                        }
                    }
                    else
                    {
                        waitMessages.Enqueue(stream);
                    }
                }

                return true;
            }

            /// <summary>
            /// Clears the in-flight frame and starts the next queued one, so Write never has two
            /// sends outstanding. A state other than Establish or Auth, or an EndSend error, closes
            /// the connection.
            /// </summary>
            void SendComplete(IAsyncResult ar)
            {
                lock (this)
                {
                    nowWating = 0;
                    try
                    {
                        if (Now != State.Establish && Now != State.Auth)
                        {
                            Disconnect();
                            return;
                        }
                        var send_size = socket.EndSend(ar);

                        if (send_size == 0)
                        {
                            return;
                        }

                        nowWrite = null;
                        if (waitMessages.Count > 0)
                        {
                            var stream = waitMessages.Dequeue();
                            nowWrite = stream;
                            socket.BeginSend(stream.ToArray(), 0, (int)stream.Length, SocketFlags.None, SendComplete, null);
                        }
                    }
                    catch (Exception)
                    {
                        Disconnect();
                    }

                }
            }

            /// <summary>
            /// Moves to Close and drops the in-flight frame. Socket errors during shutdown are
            /// swallowed, so repeated calls from callbacks and Update do not throw.
            /// </summary>
            public void Disconnect()
            {
                lock (this)
                {
                    Network.Log("Disconnect");
                    Now = State.Close;
                    nowWrite = null;

                    try
                    {
                        socket.Disconnect(false);
                        socket.Close();
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Returns false with null when no parsed message is waiting.
            /// </summary>
            public bool PopMessage(out Notifier notify)
            {
                lock (this)
                {
                    if (messages.Count > 0)
                    {
                        notify = messages.Dequeue();
                        return true;
                    }

                    notify = null;
                    return false;
                }
            }

            /// <summary>
            /// Reached through OnAuthComplete(true); the reset lets the Establish timeout start
            /// fresh.
            /// </summary>
            internal void AuthComplete()
            {
                Now = Tcp.State.Establish;
                nowWating = 0;
            }

            /// <summary>
            /// Reached through SetEncript; Network.Update then sends the sign-in frame.
            /// </summary>
            internal void Ready()
            {
                Now = Tcp.State.Ready;
            }

            /// <summary>
            /// Sends the sign-in frame directly, outside the write queue. Returns false for an
            /// empty stream, any state but Ready, or a BeginSend error.
            /// </summary>
            internal bool Auth(MemoryStream stream)
            {
                if (stream.Length == 0)
                {
                    return false;
                }
                stream.Seek(0, SeekOrigin.Begin);

                lock (this)
                {
                    if (Now != Tcp.State.Ready)
                    {
                        return false;
                    }

                    // Set before BeginSend, because SendComplete closes the connection in any
                    // state other than Establish or Auth.
                    Now = Tcp.State.Auth;
                    var buffer = stream.ToArray();
                    try
                    {
                        socket.BeginSend(buffer, 0, (int)(stream.Length), SocketFlags.None, SendComplete, null);
                    }
                    catch
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// In Connecting, Wait and Auth the interval sum grows until it passes KeepWaiting and
            /// the connection closes; Connecting and Auth timeouts also count in Maintenance.
            /// </summary>
            internal void Update(float interval)
            {
                lock (this)
                {
                    if (Now == State.Connecting)
                    {
                        nowWating += interval;

                        if (nowWating > KeepWaiting)
                        {
                            Network.Log(Now + " nowWaiting( " + nowWating + " ) > KeepWaiting ( " + KeepWaiting + " )");
                            nowWating = 0;
                            ++Maintenance;
                            Disconnect();
                        }
                    }
                    else if (Now == State.Wait)
                    {
                        nowWating += interval;
                        if (nowWating > KeepWaiting)
                        {
                            Network.Log(Now + " nowWaiting( " + nowWating + " ) > KeepWaiting ( " + KeepWaiting + " )");
                            nowWating = 0;
                            Disconnect();
                        }
                    }
                    else if (Now == State.Auth)
                    {
                        nowWating += interval;
                        if (nowWating > KeepWaiting)
                        {
                            Network.Log(Now + " nowWaiting( " + nowWating + " ) > KeepWaiting ( " + KeepWaiting + " )");
                            nowWating = 0;
                            ++Maintenance;
                            Disconnect();
                        }
                    }
                    else if (Now == State.Establish)
                    {
                        // With no pending requests no timeout runs and the failure counter clears;
                        // with pending ones, silence longer than KeepWaiting closes the
                        // connection.
                        if (waitStreams.Count == 0)
                        {
                            nowWating = 0;
                            Maintenance = 0;
                            return;
                        }
                        nowWating += interval;

                        if (nowWating > KeepWaiting)
                        {
                            Network.Log(Now + " nowWaiting( " + nowWating + " ) > KeepWaiting ( " + KeepWaiting + " )");
                            nowWating = 0;
                            Disconnect();
                        }
                    }
                }
            }

            /// <summary>
            /// Sends a handle-0 frame in any state, bypassing nowWrite and waitMessages; GetBuffer
            /// avoids a copy and only Length bytes go out. Its completion still goes through
            /// SendComplete.
            /// </summary>
            internal bool HandShake<T>(T msg)
            {
                var stream = Network.Build<T>(0, msg);

                if (stream.Length == 0)
                {
                    return false;
                }
                stream.Seek(0, SeekOrigin.Begin);

                lock (this)
                {
                    var buffer = stream.GetBuffer();
                    try
                    {
                        socket.BeginSend(buffer, 0, (int)(stream.Length), SocketFlags.None, SendComplete, null);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public delegate void LogCallback(string message);

        /// <summary>
        /// Must run before anything logs, since Log is invoked without a null check and a null
        /// delegate throws; DefaultLog discards messages.
        /// </summary>
        public static void StartUp()
        {
            GenerateId.StartUp();
            Initialize.StartUp();
            Log = DefaultLog;
        }

        public static void DefaultLog(string message)
        {

        }

        /// <summary>
        /// The entity is the one Update posts incoming messages to.
        /// </summary>
        public static void AddModule<T>(T module) where T : Module
        {
            entity.AddModule<T>(module);
        }
        /// <summary>
        /// Last handle given to a tracked request; the first is 1, leaving 0 for untracked sends.
        /// </summary>
        static int Handle = 0;

        /// <summary>
        /// Tracked requests keyed by message id, so each message type has at most one pending
        /// request.
        /// </summary>
        private static Dictionary<uint, MemoryStream> waitStreams = new Dictionary<uint, MemoryStream>();

        /// <summary>
        /// The same requests keyed by handle, sorted so GetHandShakeList reports handles in
        /// ascending order.
        /// </summary>
        private static SortedDictionary<int, MemoryStream> waitIds = new SortedDictionary<int, MemoryStream>();
        private static Network instance = new Network();
        public static Network Instance { get { return instance; } }

        /// <summary>
        /// Update passes Ip and Port to Connect.
        /// </summary>
        public static string Ip = "127.0.0.1";
        public static short Port = 7772;
        /// <summary>
        /// Update creates it, replaces it after a timeout, or sets it to null once closed.
        /// </summary>
        static Tcp tcp = null;

        /// <summary>
        /// Appends the handles of all pending tracked requests, lowest first, without clearing ids.
        /// </summary>
        public static void GetHandShakeList(List<int> ids)
        {
            foreach (var i in waitIds)
            {
                ids.Add(i.Key);
            }
        }
        /// <summary>
        /// tcp must exist, or this throws NullReferenceException.
        /// </summary>
        public static bool HandShake<T>(T msg)
        {
            return tcp.HandShake(msg);
        }

        /// <summary>
        /// Stops tracking the pending request of type T and lets a new Write&lt;T&gt; of that type
        /// through. The handle is read at the offset OnRead uses, right after the 2-byte length.
        /// </summary>
        public static void Ignore<T>() where T : new()
        {
            MemoryStream stream = null;
            if (waitStreams.TryGetValue(Id<T>.Value, out stream))
            {
                waitStreams.Remove(Id<T>.Value);
                byte[] buffer = stream.GetBuffer();
                var handle = BitConverter.ToInt32(buffer, sizeof(ushort));
                waitIds.Remove(handle);
            }
        }

        /// <summary>
        /// With waitResponse false and a connection, the frame goes out at once with handle 0 and
        /// no tracking. Otherwise it is tracked under a new handle, unless a request of the same
        /// type is pending, which returns false. It also returns false when tcp is null.
        /// </summary>
        public static bool Write<T>(T msg, bool waitResponse = true) where T : new()
        {
            Network.Log("Write Message Id " + Id<T>.Value + " Response : " + waitResponse);
            if (waitResponse == false && tcp != null)
            {
                return tcp.Write(Build(0, msg));
            }

            if (waitStreams.ContainsKey(Id<T>.Value))
            {
                Network.Log("Skip Write Message Id " + Id<T>.Value);
                return false;
            }
            System.Threading.Interlocked.Increment(ref Handle);
            var handle = Handle;
            var stream = Build(handle, msg);
            waitStreams.Add(Id<T>.Value, stream);
            waitIds.Add(handle, stream);
            // While connecting or waiting to sign in, the message stays in waitStreams and
            // OnAuthComplete sends it.
            bool signingIn = tcp != null && tcp.Now >= Tcp.State.Connecting && tcp.Now <= Tcp.State.WaitInputAuth;
            if (tcp != null && !signingIn)
            {
                return tcp.Write(stream);
            }
            return false;
        }
        /// <summary>
        /// Log hook; StartUp sets a silent default.
        /// </summary>
        public static LogCallback Log { get; set; }

        public static T Deserialize<T>(MemoryStream stream) where T : new()
        {
            return serializer.Deserialize<T>(stream);
        }

        public static void SetSerializer(Engine.Framework.Module.Serializable value)
        {
            serializer = value;
        }

        /// <summary>
        /// Null clears the sign-in frame; otherwise the frame (handle 0) is built now and Update
        /// sends it once the connection reaches Ready.
        /// </summary>
        public static void SetAuth<T>(T msg)
        {
            if (msg == null)
            {
                authStream = null;
            }
            else
            {
                authStream = Build(0, msg);
            }
        }

        /// <summary>
        /// The stream holds a complete frame; Ignore reads the handle from it at offset 2.
        /// </summary>
        private static MemoryStream Build<T>(int handle, T msg)
        {
            return serializer.Serialize<T>(handle, msg);
        }


        /// <summary>
        /// Encrypts from value's current Position to the end. Disposing the CryptoStream writes the
        /// final PKCS7 block before ToArray, which still works on the closed MemoryStream; 20 bytes
        /// give 32, and exactly 16 give 32 as well (a full padding block).
        /// </summary>
        public static byte[] AesEncrypt(MemoryStream value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                rijAlg.Padding = PaddingMode.PKCS7;
                using (CryptoStream csEncrypt = new CryptoStream(stream, rijAlg.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    value.CopyTo(csEncrypt);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Copies until Read returns 0, through the static Extensions.buffer.
        /// </summary>
        public static void CopyStream(Stream input, Stream output)
        {
            int read = 0;

            while ((read = input.Read(Extensions.buffer, 0, Extensions.buffer.Length)) > 0)
            {
                output.Write(Extensions.buffer, 0, read);
            }
        }

        /// <summary>
        /// Serializes with the protobuf model, gzips and returns Base64; the GZipStream is disposed
        /// before ToArray so all compressed data is flushed.
        /// </summary>
        public static string Compress<T>(T msg)
        {
            var ms = new MemoryStream(256);
            ProtoBuf.Meta.TypeModel model;
            model = NetworkManager.iOSSerializer.serializer;
            model.Serialize(ms, msg);
            ms.Position = 0;

            MemoryStream target = new MemoryStream();

            using (GZipStream cs = new GZipStream(target, CompressionMode.Compress))
            {
                ms.CopyTo(cs);
            }

            return System.Convert.ToBase64String(target.ToArray());
        }


        /// <summary>
        /// Inverse of Compress. An empty string, bad Base64, bad gzip data or a protobuf error all
        /// return a new default T instead of throwing.
        /// </summary>
        public static T Decompress<T>(string base64) where T : new()
        {
            if (string.IsNullOrEmpty(base64)) return new T();
            try
            {
                var bytes = Convert.FromBase64String(base64);

                MemoryStream ms_data = new MemoryStream(bytes);
                MemoryStream ms = new MemoryStream();

                using (GZipStream unzip = new GZipStream(ms_data, CompressionMode.Decompress))
                {
                    unzip.CopyTo(ms);
                }

                MemoryStream mo = new MemoryStream(ms.ToArray());
                var news = new T();
                ProtoBuf.Meta.TypeModel model;
                model = NetworkManager.iOSSerializer.serializer;
                model.Deserialize(mo, (object)news, typeof(T));
                return news;
            }
            catch
            {
                return new T();
            }
        }


        /// <summary>
        /// Decrypts from value's current Position; null or empty input gives an empty stream.
        /// Disposing the CryptoStream also closes value, and the result is rewound to 0.
        /// </summary>
        public static MemoryStream AesDecrypt(MemoryStream value)
        {
            if (value == null)
            {
                return new MemoryStream();
            }
            if (value.Length == 0)
            {
                return new MemoryStream();
            }

            MemoryStream stream = new MemoryStream(256);
            rijAlg.Padding = PaddingMode.PKCS7;
            using (CryptoStream csEncrypt = new CryptoStream(value, rijAlg.CreateDecryptor(), CryptoStreamMode.Read))
            {
                csEncrypt.CopyTo(stream);
            }
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Encrypts the text as UTF-8 and returns Base64; null or empty gives an empty string.
        /// Disposing the writer flushes the last block before ToArray.
        /// </summary>
        public static string AesEncript(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            ICryptoTransform encryptor = rijAlg.CreateEncryptor();
            using (MemoryStream stream = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                {
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(value);
                    }
                    var buffer = stream.ToArray();
                    return System.Convert.ToBase64String(buffer);
                }
            }
        }

        /// <summary>
        /// Inverse of AesEncript; null or empty gives an empty string, while bad Base64 or a wrong
        /// key throws.
        /// </summary>
        public static string AesDecrypt(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var buffer = System.Convert.FromBase64String(value);
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                using (CryptoStream decryptoStream = new CryptoStream(stream, rijAlg.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    using (StreamReader reader = new StreamReader(decryptoStream))
                    {
                        string str = reader.ReadToEnd();
                        return str;
                    }
                }
            }
        }

        /// <summary>
        /// Stays 0 in Establish with nothing pending, since Tcp.Update resets it there; 0 without a
        /// connection.
        /// </summary>
        public static float Ping()
        {
            if (tcp != null)
                return tcp.nowWating;

            return 0;
        }
        public static void Update(float interval = 0.03333f)
        {
            if (tcp == null)
            {
                tcp = new Tcp();
            }

            // Idle waits for Address; once set, a connect starts and this call ends.
            if (tcp.Now == Tcp.State.Idle)
            {
                if (Address == null)
                {
                    return;
                }
                tcp.Connect(Ip, Port);
                return;
            }
            else if (tcp.Now == Tcp.State.Close)
            {
                tcp = null;
                return;
            }
            else if (tcp.Now >= Tcp.State.Connecting)
            {
                tcp.Update(interval);
                // A timeout in this call gets an Idle replacement at once, so reconnecting starts
                // on the next call.
                if (tcp.Now == Tcp.State.Close)
                {
                    tcp = new Tcp();
                    return;
                }
            }

            // One message per call: its tracked entries are removed by id and handle, then it is
            // posted to the entity.
            Notifier notify;
            if (tcp.PopMessage(out notify))
            {
                waitStreams.Remove(notify.PID);
                waitIds.Remove(notify.Handle);
                entity.PostMessage(notify);
            }

            if (tcp.Now == Tcp.State.Wait)
            {
                return;
            }
            else if (tcp.Now == Tcp.State.Ready || tcp.Now == Tcp.State.WaitInputAuth)
            {
                Log("[Network] Now : " + tcp.Now);
                if (authStream != null)
                {
                    tcp.Now = Tcp.State.Ready;
                    if (tcp.Auth(authStream) == false)
                    {
                        Log("[Network] tcp.Auth(authStream) == false ");
                        authStream = null;
                        tcp.Disconnect();
                    }
                }
                else
                {
                    Log("[Network] authStream == null ");
                    tcp.Now = Tcp.State.WaitInputAuth;
                }
                return;
            }
            else if (tcp.Now == Tcp.State.Auth)
            {
                return;
            }
        }

        /// <summary>
        /// Installs AES-256-CBC with a 128-bit block and PKCS7, so iv must be 16 bytes. Then moves
        /// the connection to Ready, so the next Update sends the sign-in frame; tcp must exist.
        /// </summary>
        public static void SetEncript(byte[] key, byte[] iv)
        {
            rijAlg = Rijndael.Create();
            IV = iv;
            KEY = key;

            rijAlg.BlockSize = 128;
            rijAlg.FeedbackSize = 128;
            rijAlg.KeySize = 256;
            rijAlg.Mode = CipherMode.CBC;
            rijAlg.Padding = PaddingMode.PKCS7;
            rijAlg.IV = iv;
            rijAlg.Key = key;

            tcp.Ready();
        }

        /// <summary>
        /// Set by SetAuth; cleared by WithdrawAccount, Clear, a rejected sign-in or a failed Auth
        /// send.
        /// </summary>
        static MemoryStream authStream = null;
    }
}
