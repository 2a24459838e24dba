using System.Runtime.CompilerServices;
using FenroTo.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenroTo.Tests;

/// <summary>
/// Installs the platform stand-ins once, with preferences in a fresh folder of their own.
/// </summary>
internal static class TestPlatform
{
    [ModuleInitializer]
    internal static void Install()
    {
        Environment.SetEnvironmentVariable("FENROTO_HOME", Directory.CreateTempSubdirectory("fenroto-tests").FullName);
        HostPlatform.Install();
    }
}
