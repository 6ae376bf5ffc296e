using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Engine")]
public class EngineCollection { }

/// <summary>A fresh PlayerPrefs folder for each test, so no test sees another's save.</summary>
public static class TestSave
{
    public static string NewFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "hugheart-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>A fresh folder whose save holds the prefs that write sets, as the game saved them before.</summary>
    public static string With(Action write)
    {
        var dir = NewFolder();
        UnityEngine.PlayerPrefs.SetFolder(dir);
        write();
        UnityEngine.PlayerPrefs.Save();
        return dir;
    }

    /// <summary>A returning player's save (the tutorial seen) with those prefs.</summary>
    public static string Returning(Action write = null)
    {
        return With(() => { UnityEngine.PlayerPrefs.SetInt(DataController.FirstStart, 0); write?.Invoke(); });
    }
}
