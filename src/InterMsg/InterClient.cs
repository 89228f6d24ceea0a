/*
 * Keeps the client's copy of the character, the items and the item definitions in step with the
 * server. Connect opens the socket and starts a background reader. Requests leave through Send on
 * the caller's thread. The reader thread parses each line in Apply and writes shared objects under
 * locks on those objects. What the UI must act on is queued on Global.uiMsgReceive.queue instead
 * of being handled here. DestroyTheEnd marks the client destroyed before closing the socket, which
 * keeps the lost notice from being queued.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace InterMsg
{
    /// <summary>
    /// The game's network client: one TCP connection, one UTF-8 text line a message, fields split by tab.
    /// Requests go out as "Method\targ1\targ2...". A reader thread applies the server's lines:
    ///   char\tfield=value...            fields of mMainCharacter (by field name); UI queue: {"char", reborn level raised}
    ///   client\tfield=value...          fields of this client (mGemStoneMaxLevel, mWarState)
    ///   map\tmapid                      mMap.mMap_ID
    ///   item\tpos\tfield=value...       adds or updates mMainCharacter.mItems[pos]
    ///   itemdel\tpos                    removes mMainCharacter.mItems[pos]
    ///   itemdef\ttypeid\tfield=value... adds or updates mItemDesp2[typeid]
    ///   attackmode\tmode                mMainCharacter.mAttackMode
    ///   npctalk\twindowid\ttalkid\tmsg  UI queue: {"npctalk", {windowid, talkid, msg}}
    ///   lua\tname\tid\tmsg              UI queue: {"lua", name, id, msg}
    ///   window\tmenu\tsubmenu\tmethod\tparam    UI queue: {"window", menu, submenu, method, param string}
    ///   windowkv\tmenu\tsubmenu\tmethod\tk=v;k2=v2  same, param a Dictionary (numeric values as int)
    ///   closed\ttips                    UI queue: {"closed", tips}
    /// When the connection ends without DestroyTheEnd, {"lost"} is queued.
    /// </summary>
    public class InterClient
    {
        public InterGhost mMainCharacter = new InterGhost();
        public Dictionary<int, InterItemDef> mItemDesp2 = new Dictionary<int, InterItemDef>();
        public InterMap mMap = new InterMap();
        public int mGemStoneMaxLevel;
        public int mWarState;

        private TcpClient mTcp;
        private StreamWriter mWriter;
        /// <summary>
        /// Volatile because the reader thread reads it while DestroyTheEnd sets it on another
        /// thread.
        /// </summary>
        private volatile bool mDestroyed;

        public void Connect(string host, int port)
        {
            try
            {
                mTcp = new TcpClient();
                mTcp.Connect(host, port);
                NetworkStream s = mTcp.GetStream();
                // Without a byte order mark, so the first request the server reads starts with the
                // method name.
                UTF8Encoding utf8 = new UTF8Encoding(false);
                // "\n" ends each request with a bare line feed. AutoFlush pushes every line to the
                // socket at once instead of leaving it in the buffer.
                mWriter = new StreamWriter(s, utf8) { NewLine = "\n", AutoFlush = true };
                StreamReader reader = new StreamReader(s, utf8);
                Thread t = new Thread(() => ReadLoop(reader));
                t.IsBackground = true;
                t.Name = "InterClient reader";
                t.Start();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("InterClient: connect failed: " + e.Message);
                // A failed connect is reported to the UI as "lost", just like a dropped
                // connection.
                Lost();
            }
        }

        public void DestroyTheEnd()
        {
            // Set before Close, so the reader, woken by the closed socket, sees it and queues no
            // "lost".
            mDestroyed = true;
            if (mTcp != null) mTcp.Close();
        }

        public void IconTalk(string name, string submenu, string msg) { Send("IconTalk", name, submenu, msg); }
        public void SendLuaMsg(string name, int id, string msg) { Send("SendLuaMsg", name, id, msg); }
        public void GetItemDesp(int typeID, string name) { Send("GetItemDesp", typeID, name); }
        public void GetGift(int type) { Send("GetGift", type); }
        public void ChangeAttackMode(int mode) { Send("ChangeAttackMode", mode); }
        public void DoGemStoneInlay(int gem1, int gem2, int gem3, int gem4, int pos) { Send("DoGemStoneInlay", gem1, gem2, gem3, gem4, pos); }

        private void Send(string method, params object[] args)
        {
            // Requests made before a connection exists or after DestroyTheEnd are dropped without
            // notice.
            if (mWriter == null || mDestroyed) return;
            StringBuilder sb = new StringBuilder(method);
            // Each argument is appended through its ToString. DoGemStoneInlay(1,0,0,0,3), for
            // example, sends "DoGemStoneInlay\t1\t0\t0\t0\t3".
            foreach (object a in args) sb.Append('\t').Append(a);
            try
            {
                // The lock keeps lines from two threads from interleaving on the stream.
                lock (mWriter) mWriter.WriteLine(sb.ToString());
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("InterClient: send failed: " + e.Message);
            }
        }

        private void ReadLoop(StreamReader reader)
        {
            try
            {
                string line;
                while (!mDestroyed && (line = reader.ReadLine()) != null)
                {
                    // A bad line is logged and skipped, so one malformed record does not end the
                    // connection; "item\tx", for example, fails in int.Parse.
                    try { Apply(line.Split('\t')); }
                    catch (Exception e) { UnityEngine.Debug.Log("InterClient: bad line '" + line + "': " + e.Message); }
                }
            }
            catch (Exception) { }
            // Reached whichever way the loop ends, by null at end of stream or by an exception
            // from the closed socket.
            Lost();
        }

        private void Lost()
        {
            if (!mDestroyed) Queue(new object[] { "lost" });
        }

        private void Apply(string[] f)
        {
            switch (f[0])
            {
                case "char":
                    // Read before the update, so the queued flag is true only when this line
                    // raised the level: 2 to 3 gives true, 3 to 3 gives false.
                    int reborn = mMainCharacter.mRebornLevel;
                    lock (mMainCharacter) SetFields(mMainCharacter, f, 1);
                    Queue(new object[] { "char", mMainCharacter.mRebornLevel > reborn });
                    break;
                case "client":
                    lock (this) SetFields(this, f, 1);
                    break;
                case "map":
                    mMap.mMap_ID = f[1];
                    break;
                case "attackmode":
                    lock (mMainCharacter) mMainCharacter.mAttackMode = int.Parse(f[1]);
                    break;
                case "item":
                    lock (mMainCharacter.mItems)
                    {
                        int pos = int.Parse(f[1]);
                        object old;
                        // An existing item is updated in place and keeps the fields this line
                        // leaves out. mItems stores objects, hence the cast.
                        InterItem it = mMainCharacter.mItems.TryGetValue(pos, out old) ? (InterItem)old : new InterItem();
                        it.mPosition = pos;
                        SetFields(it, f, 2);
                        mMainCharacter.mItems[pos] = it;
                    }
                    break;
                case "itemdel":
                    lock (mMainCharacter.mItems) mMainCharacter.mItems.Remove(int.Parse(f[1]));
                    break;
                case "itemdef":
                    lock (mItemDesp2)
                    {
                        int id = int.Parse(f[1]);
                        InterItemDef def;
                        if (!mItemDesp2.TryGetValue(id, out def)) def = new InterItemDef();
                        def.mTypeID = id;
                        SetFields(def, f, 2);
                        mItemDesp2[id] = def;
                    }
                    break;
                case "npctalk":
                    Dictionary<object, object> talk = new Dictionary<object, object>();
                    talk["windowid"] = int.Parse(f[1]);
                    talk["talkid"] = int.Parse(f[2]);
                    // Missing trailing text defaults to empty, but the leading ids must be present
                    // or int.Parse throws.
                    talk["msg"] = f.Length > 3 ? f[3] : string.Empty;
                    Queue(new object[] { "npctalk", talk });
                    break;
                case "lua":
                    Queue(new object[] { "lua", f[1], int.Parse(f[2]), f.Length > 3 ? f[3] : string.Empty });
                    break;
                case "window":
                case "windowkv":
                    string p = f.Length > 4 ? f[4] : string.Empty;
                    // Both records queue under "window" and differ only in the param: text for
                    // window, a dictionary for windowkv, where "a=1;b=x" gives {a:1, b:"x"}.
                    Queue(new object[] { "window", f[1], f[2], f[3], f[0] == "window" ? (object)p : ParseKv(p) });
                    break;
                case "closed":
                    Queue(new object[] { "closed", f.Length > 1 ? f[1] : string.Empty });
                    break;
                default:
                    UnityEngine.Debug.Log("InterClient: unknown record " + f[0]);
                    break;
            }
        }

        private static Dictionary<object, object> ParseKv(string text)
        {
            Dictionary<object, object> d = new Dictionary<object, object>();
            foreach (string pair in text.Split(';'))
            {
                int eq = pair.IndexOf('=');
                // Pairs without '=' or with an empty key are skipped, and a repeated key
                // overwrites the earlier value.
                if (eq <= 0) continue;
                string v = pair.Substring(eq + 1);
                int n;
                d[pair.Substring(0, eq)] = int.TryParse(v, out n) ? (object)n : v;
            }
            return d;
        }

        private static void SetFields(object target, string[] f, int from)
        {
            for (int i = from; i < f.Length; i++)
            {
                int eq = f[i].IndexOf('=');
                if (eq <= 0) continue;
                FieldInfo fi = target.GetType().GetField(f[i].Substring(0, eq), BindingFlags.Public | BindingFlags.Instance);
                // Names that are no public instance field are ignored, so extra fields from the
                // server do no harm.
                if (fi == null) continue;
                // Converted with the invariant culture to the field's type, so "mLevel=35" becomes
                // an int. A value that fails to convert throws, leaving the earlier fields of the
                // line set and the later ones skipped.
                fi.SetValue(target, Convert.ChangeType(f[i].Substring(eq + 1), fi.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        private void Queue(object[] msg)
        {
            UIMsgReceive ui = Global.uiMsgReceive;
            // Messages that arrive before the UI receiver exists or after destruction are dropped.
            if (mDestroyed || ui == null) return;
            // Locked because this runs on the reader thread while the queue belongs to the UI
            // object.
            lock (ui.queue) ui.queue.Enqueue(msg);
        }
    }
}
