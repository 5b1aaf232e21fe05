using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Engine.Framework;
using Galrolio;
using GameServer;
using Message.Module.Authentication;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The connection to the game server, the key exchange and version check, and the sign-in, from
    /// the start against the server stand-in.
    /// </summary>
    public class SignInTests
    {
        [Fact]
        public void ConnectsAndPassesTheKeyExchangeAndTheVersionCheck()
        {
            using (GameRun run = new GameRun())
            {
                string output = run.Play("until PatchScene\nwatch PatchScene/Progress\nuntil AssetBundleManager");
                Assert.Contains("[Version] Server : 1.0.0", output);
                Assert.Contains("[Version] Patch Passed = 1", output);
                Assert.Contains("~ PatchScene/Progress \"Initialize", output);
            }
        }

        [Fact]
        public void SignsInWithGoogleOrElseWithTheDevice()
        {
            using (GameRun run = new GameRun())
            {
                Accounts.NewAccountTutorialStep = 9999;
                string google = run.Play("until PortScene", new Dictionary<string, string> { { "GAME_GOOGLE_ID", "captain" } });
                Assert.Contains("[Login] Id : captain", google);
                Assert.Contains("loaded PortScene", google);
                Assert.Equal(1, Accounts.Find(Schema.Enums.Platform.Type.Google, "captain").UserNo);

                string device = run.Play("until PortScene", new Dictionary<string, string> { { "GAME_GOOGLE_ID", string.Empty }, { "GAME_DEVICE_ID", "phone-7" } });
                Assert.Contains("[Auth] OnAuthentication False", device);
                Assert.Contains("[Login] Id : phone-7", device);
                Assert.Contains("loaded PortScene", device);
                Assert.Equal(2, Accounts.Find(Schema.Enums.Platform.Type.Device, "phone-7").UserNo);
            }
        }

        [Fact]
        public void SignsInWithFacebookOnceLinkedInTheOptions()
        {
            using (GameRun run = new GameRun())
            {
                Accounts.NewAccountTutorialStep = 9999;
                run.Play("until InPortPanel\nclick InPortPanel/OnClickOption\nuntil OptionPanel\nclick OnTogleFacebookPlatformSignIn\nwait 10");
                Assert.Same(Accounts.Find(Schema.Enums.Platform.Type.Google, "local-google-player"), Accounts.Find(Schema.Enums.Platform.Type.Facebook, "Flocal-facebook-player"));

                string again = run.Play("until PortScene");
                Assert.Contains("[Login] Id : Flocal-facebook-player", again);
                Assert.Contains("[Login] UserNo : 1", again);
            }
        }

        [Fact]
        public void AServerOfANewerVersionStopsTheClientOrOffersTheUpdate()
        {
            using (GameRun run = new GameRun())
            {
                Accounts.NewAccountTutorialStep = 9999;
                try
                {
                    GameServer.Program.Version = "1.1.0";
                    string minor = run.Play("until PatchScene\ndialog ok\nwait 1");
                    Assert.Contains("[Dialog] Older Version: Update your game at the store [Ok]", minor);
                    Assert.Equal(1, System.Text.RegularExpressions.Regex.Matches(minor, "\\[Dialog\\] Older Version").Count);
                    Assert.Contains("[Application] OpenURL https://play.google.com/", minor);
                    Assert.DoesNotContain("[Login] Success", minor);

                    GameServer.Program.Version = "1.0.1";
                    string patch = run.Play("until PatchScene\ndialog no\nuntil PortScene");
                    Assert.Contains("[Dialog] Older Version: Update your game at the store. [Ok / Later]", patch);
                    Assert.Contains("loaded PortScene", patch);
                }
                finally
                {
                    GameServer.Program.Version = "1.0.0";
                }
            }
        }

        [Fact]
        public void ASignInElsewhereSignsThisOneOutToTheTitle()
        {
            using (GameRun first = new GameRun())
            using (GameRun second = new GameRun())
            {
                Accounts.NewAccountTutorialStep = 9999;
                Task<string> kicked = Task.Run(() => first.Play("until CommonOk\ndump\nclick CommonOk/Ok\nframes 3"));
                DateTime end = DateTime.Now.AddSeconds(60);
                while (DateTime.Now < end && !kicked.IsCompleted && Accounts.Find(Schema.Enums.Platform.Type.Google, "local-google-player")?.Connection == null)
                    Thread.Sleep(100);
                second.Play("until PortScene");

                string output = kicked.Result;
                Assert.Contains("Text \"Something went wrong. Please sign in again.\"", output);
                Assert.Contains("loaded AuthenticationScene", output.Substring(output.IndexOf("> click CommonOk/Ok")));
            }
        }
    }

    /// <summary>
    /// The client's frames and their AES payloads, and the states of its connection, on a socket of
    /// this test.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        const int Port = 7883;

        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
        readonly List<Socket> accepted = new List<Socket>();
        readonly byte[] key = new byte[32];
        readonly byte[] iv = new byte[16];

        public NetworkTests()
        {
            Message.Module.Authentication.Api.GenerateId();
            RandomNumberGenerator.Fill(key);
            RandomNumberGenerator.Fill(iv);
            listener.Start();
            Network.Reset();
            Network.Log = delegate { };
            Network.SetSerializer(new NetworkManager.iOSSerializer());
            typeof(Network).GetProperty("Address").SetValue(null, IPAddress.Loopback);
            Network.Port = Port;
        }

        public void Dispose()
        {
            Network.Reset();
            foreach (Socket socket in accepted)
                socket.Close();
            listener.Stop();
        }

        /// <summary>The next connection the client makes, once it waits for the key exchange.</summary>
        Socket Connect()
        {
            Network.Update(0);
            Socket socket = listener.AcceptSocket();
            accepted.Add(socket);
            Assert.True(Until(() => Network.State == Network.Tcp.State.Wait));
            return socket;
        }

        static bool Until(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Network.Update(0);
                Thread.Sleep(10);
            }
            return condition();
        }

        static byte[] ReadFrame(Socket socket)
        {
            byte[] length = new byte[2];
            Assert.Equal(2, socket.Receive(length));
            byte[] frame = new byte[BitConverter.ToUInt16(length, 0)];
            Array.Copy(length, frame, 2);
            for (int read = 2; read < frame.Length;)
                read += socket.Receive(frame, read, frame.Length - read, SocketFlags.None);
            return frame;
        }

        [Fact]
        public void AFrameIsItsLengthHandleAndIdThenTheMessageInAes()
        {
            Network.SetEncript(key, iv);
            Login login = new Login() { Id = "captain", Token = "t", Platform = Schema.Enums.Platform.Type.Google, UserNo = 3 };
            byte[] frame = new NetworkManager.iOSSerializer().Serialize(42, login).ToArray();

            Assert.Equal(frame.Length, BitConverter.ToUInt16(frame, 0));
            Assert.Equal(42, BitConverter.ToInt32(frame, 2));
            Assert.Equal(Id<Login>.Value, BitConverter.ToUInt32(frame, 6));
            Assert.NotEqual(0u, Id<Login>.Value);

            Aes aes = Aes.Create();
            aes.Key = key;
            byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(frame, 10, frame.Length - 10), iv);
            Login read = ProtoBuf.Serializer.Deserialize<Login>(new MemoryStream(plain));
            Assert.Equal("captain", read.Id);
            Assert.Equal(3, read.UserNo);

            Login back = new NetworkManager.iOSSerializer().Deserialize<Login>(new MemoryStream(frame, 10, frame.Length - 10));
            Assert.Equal("captain", back.Id);
            Assert.Equal(Schema.Enums.Platform.Type.Google, back.Platform);

            Encript encript = new Encript() { Key = key };
            MemoryStream open = new MemoryStream();
            ProtoBuf.Serializer.Serialize(open, encript);
            open.Position = 0;
            Assert.Equal(key, new NetworkManager.iOSSerializer().Deserialize<Encript>(open).Key);

            string version = Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes("2.3.4"), iv));
            Assert.Equal("2.3.4", Network.AesDecrypt(version));
            Assert.Equal("2.3.4", Network.AesDecrypt(Network.AesEncript("2.3.4")));
        }

        [Fact]
        public void FramesSplitAcrossReceivesReachTheirModuleWhole()
        {
            Probe probe = new Probe();
            Id<Probe>.Value = 0x7F000000;
            Network.AddModule(probe);
            Socket server = Connect();

            List<byte> bytes = new List<byte>();
            for (int i = 1; i <= 3; i++)
            {
                bytes.AddRange(BitConverter.GetBytes((ushort)(10 + i)));
                bytes.AddRange(BitConverter.GetBytes(100 + i));
                bytes.AddRange(BitConverter.GetBytes(0x7F000000u + (uint)i));
                bytes.AddRange(new byte[i]);
            }
            server.Send(bytes.GetRange(0, 30).ToArray());
            Assert.True(Until(() => probe.Got.Count == 2));
            server.Send(bytes.GetRange(30, bytes.Count - 30).ToArray());
            Assert.True(Until(() => probe.Got.Count == 3));

            for (int i = 1; i <= 3; i++)
            {
                Assert.Equal(100 + i, probe.Got[i - 1].Handle);
                Assert.Equal(0x7F000000u + (uint)i, probe.Got[i - 1].PID);
                Assert.Equal(i, probe.Got[i - 1].Stream.Length);
            }

            // a large frame, then one whose unread part outgrows the first receive buffer
            bytes.Clear();
            foreach (int size in new[] { 40000, 30000 })
            {
                bytes.AddRange(BitConverter.GetBytes((ushort)size));
                bytes.AddRange(BitConverter.GetBytes(size));
                bytes.AddRange(BitConverter.GetBytes(0x7F000004u));
                bytes.AddRange(new byte[size - 10]);
            }
            server.Send(bytes.ToArray());
            Assert.True(Until(() => probe.Got.Count == 5));
            Assert.Equal(29990, probe.Got[4].Stream.Length);
        }

        class Probe : Engine.Framework.Module
        {
            public readonly List<Notifier> Got = new List<Notifier>();

            public override void OnMessage(Notifier notifier)
            {
                Got.Add(notifier);
            }
        }

        [Fact]
        public void AConnectionWaitingPastKeepWaitingIsDroppedAndMadeAgain()
        {
            Connect();
            Network.Update(11);
            Assert.Equal(Network.Tcp.State.Idle, Network.State);

            Socket server = Connect();
            // A request made while the key exchange is awaited leaves the connection up.
            Assert.False(Network.Write(new UserInfo()));
            Assert.Equal(Network.Tcp.State.Wait, Network.State);
            Network.SetEncript(key, iv);
            Network.Update(0);
            Assert.Equal(Network.Tcp.State.WaitInputAuth, Network.State);

            Network.SetAuth(new Login() { Id = "captain" });
            Network.Update(0);
            Assert.Equal(Network.Tcp.State.Auth, Network.State);
            Assert.Equal(Id<Login>.Value, BitConverter.ToUInt32(ReadFrame(server), 6));
            Network.Update(11);
            Assert.Equal(Network.Tcp.State.Idle, Network.State);
            Assert.Equal(1, Network.Tcp.Maintenance);

            listener.Stop();
            Network.Update(0);
            Assert.True(Until(() => Network.Tcp.Maintenance == 2));
            Assert.Null(Network.Address);
        }

        [Fact]
        public void RequestsStillWaitingAreSentAgainOnceSignedInAgain()
        {
            Network.SetAuth(new Login() { Id = "captain" });
            Socket server = Connect();
            Network.SetEncript(key, iv);
            Network.Update(0);
            ReadFrame(server);
            Network.OnAuthComplete(true);
            Assert.Equal(Network.Tcp.State.Establish, Network.State);

            Assert.True(Network.Write(new UserInfo()));
            Assert.False(Network.Write(new UserInfo()));
            byte[] request = ReadFrame(server);
            Network.Update(11);
            Assert.Equal(Network.Tcp.State.Idle, Network.State);

            server = Connect();
            Network.SetEncript(key, iv);
            Network.Update(0);
            ReadFrame(server);
            Network.OnAuthComplete(true);
            Assert.Equal(request, ReadFrame(server));

            Probe probe = new Probe();
            Id<Probe>.Value = Id<UserInfo>.Value & 0xFFFF0000;
            Network.AddModule(probe);
            byte[] reply = new byte[10];
            Array.Copy(request, reply, 10);
            BitConverter.GetBytes((ushort)10).CopyTo(reply, 0);
            server.Send(reply);
            Assert.True(Until(() => probe.Got.Count == 1));
            Network.Update(11);
            Assert.Equal(Network.Tcp.State.Establish, Network.State);
        }
    }
}
