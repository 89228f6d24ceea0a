// Stands in for the game server: a loopback TCP server that answers from a script file.
// Script: sections, each a header line then the lines to send, ended by a blank line.
//   connect              lines sent to each client when it connects
//   on <request line>    lines sent each time exactly this request line arrives
// In header and lines, \t (backslash t) stands for a tab; lines starting with # are comments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServerStandIn : IDisposable
{
    readonly List<string> mConnect = new List<string>();
    readonly Dictionary<string, List<string>> mReplies = new Dictionary<string, List<string>>();
    readonly List<string> mReceived = new List<string>();
    readonly List<TcpClient> mClients = new List<TcpClient>();
    readonly int mWantedPort;
    TcpListener mListener;
    int mConnections;

    public GameServerStandIn(string scriptFile, int port = 0)
    {
        mWantedPort = port;
        Load(File.ReadAllLines(scriptFile));
    }

    public int Port { get; private set; }
    public int Connections { get { return mConnections; } }
    public string[] Received { get { lock (mReceived) return mReceived.ToArray(); } }

    void Load(string[] lines)
    {
        List<string> section = null;
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r').Replace("\\t", "\t");
            if (line.StartsWith("#")) continue;
            if (line.Trim().Length == 0) { section = null; continue; }
            if (section != null) { section.Add(line); continue; }
            if (line == "connect") section = mConnect;
            else if (line.StartsWith("on "))
            {
                string req = line.Substring(3);
                if (!mReplies.TryGetValue(req, out section)) mReplies[req] = section = new List<string>();
            }
            else throw new FormatException("script line " + (i + 1) + ": expected 'connect' or 'on <request>': " + line);
        }
    }

    public void Start()
    {
        mListener = new TcpListener(IPAddress.Loopback, mWantedPort);
        mListener.Start();
        Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
        new Thread(AcceptLoop) { IsBackground = true, Name = "server stand-in" }.Start();
    }

    void AcceptLoop()
    {
        try
        {
            while (true)
            {
                TcpClient c = mListener.AcceptTcpClient();
                lock (mClients) mClients.Add(c);
                Interlocked.Increment(ref mConnections);
                new Thread(() => Serve(c)) { IsBackground = true }.Start();
            }
        }
        catch (Exception) { }
    }

    void Serve(TcpClient c)
    {
        try
        {
            StreamReader reader = new StreamReader(c.GetStream(), new UTF8Encoding(false));
            Write(c, mConnect);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                lock (mReceived) mReceived.Add(line);
                List<string> reply;
                if (mReplies.TryGetValue(line, out reply)) Write(c, reply);
            }
        }
        catch (Exception) { }
        lock (mClients) mClients.Remove(c);
        c.Close();
    }

    static void Write(TcpClient c, List<string> lines)
    {
        if (lines.Count == 0) return;
        byte[] data = new UTF8Encoding(false).GetBytes(string.Join("\n", lines) + "\n");
        try { lock (c) c.GetStream().Write(data, 0, data.Length); }
        catch (Exception) { }
    }

    // Pushes one line (\t escapes allowed) to every connected client.
    public void Send(string line)
    {
        List<string> one = new List<string> { line.Replace("\\t", "\t") };
        foreach (TcpClient c in Clients()) Write(c, one);
    }

    // Closes the open connections but keeps listening, as a server dropping its clients.
    public void DropClients()
    {
        foreach (TcpClient c in Clients()) c.Close();
    }

    TcpClient[] Clients() { lock (mClients) return mClients.ToArray(); }

    public void Stop()
    {
        if (mListener != null) mListener.Stop();
        DropClients();
    }

    public void Dispose() { Stop(); }
}
