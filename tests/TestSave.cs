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
}
