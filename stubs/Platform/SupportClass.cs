// Stands in for the Android Java support class com.brivania.library.SupportClass (local reminders,
// payment, session check) that the game reaches through AndroidJavaClass; answers go to "AF_Recieve".
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SupportClass
{
    public class Reminder
    {
        public int Hour, Minute, Secs;
        public string Title, Msg;
        public DateTime Due;
    }

    public const string JavaName = "com.brivania.library.SupportClass";
    public static readonly List<Reminder> Daily = new List<Reminder>();
    public static readonly List<Reminder> Once = new List<Reminder>();
    public static bool Enabled;
    public static bool SessionValid = true;
    static bool sPaid;

    // Registers the stand-in for the Java class and starts with an empty schedule, unpaid, session valid.
    public static void Install()
    {
        AndroidJavaClass.Register(JavaName, typeof(SupportClass));
        Daily.Clear();
        Once.Clear();
        Enabled = false;
        SessionValid = true;
        sPaid = false;
    }

    // Only a test may pretend that the player paid.
    public static void SetPaid(bool paid) { sPaid = paid; }

    public static void addNotifyAt(int hour, int minute, string title, string msg)
    {
        Daily.RemoveAll(r => r.Hour == hour && r.Minute == minute);
        Daily.Add(new Reminder { Hour = hour, Minute = minute, Title = title, Msg = msg });
    }

    public static void addNotifyAfter(string title, string msg, int secs)
    {
        Once.Add(new Reminder { Secs = secs, Title = title, Msg = msg, Due = DateTime.Now.AddSeconds(secs) });
    }

    public static void setNotifyEnabled(bool enabled) { Enabled = enabled; }

    public static void clearOnceTimeNotify() { Once.Clear(); }

    public static void chargeCoin(int yuanBao, int type, int param)
    {
        Answer("OnChargeResult", sPaid ? "1" : "未支付");
    }

    public static void isSessionValid()
    {
        Answer("OnSessionValid", SessionValid ? "1" : "0");
    }

    static void Answer(string method, string value)
    {
        GameObject go = GameObject.Find("AF_Recieve");
        if (go != null) go.SendMessage(method, value);
    }
}
