using System.IO;
using Xunit;

// All tests share the engine's and the game's static state: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Server scripts for the tests: each test writes its own input.</summary>
static class Scripts
{
    /// <summary>On connect: a level 52 character at 11:30 (UTC) on a map.</summary>
    public const string Connect = "connect\nchar\tmName=a\tmLevel=52\tmJob=100\tmLoadtime=1767267000\nmap\tm1\n";

    /// <summary>Writes the script to a file and loads the scene with it.</summary>
    public static UIMsgReceive Load(string script)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, script);
        return Scene.Load(path);
    }
}
