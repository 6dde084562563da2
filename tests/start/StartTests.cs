using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace tests.start
{
    /// <summary>
    /// The program's start, run as the README's start command runs it: the host (built beside this
    /// project) in its own process, with the config server stand-in on loopback.
    /// </summary>
    public class StartTests
    {
        private static string run_host(string mode)
        {
            var sep = Path.DirectorySeparatorChar;
            var dir = AppContext.BaseDirectory.Replace($"{sep}tests{sep}bin{sep}", $"{sep}host{sep}bin{sep}");
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(dir, "host.dll")}\" {mode}")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using var p = Process.Start(info);
            var err = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output + err.Result;
        }

        [Fact]
        public void HotUpdate_LoadsTheHigherServedVersion()
        {
            var output = run_host("hot");
            Assert.Contains("Pause: Before AppAot_LoadVersion", output);
            Assert.Contains("GET /win64/res/v2/bundle.ver 200", output);
            Assert.Contains("GET /win64/res/asm/hotfix/mono.bytes.", output);
        }

        [Fact]
        public void WebStart_LoadsItsHotAssembliesFromTheSite()
        {
            var output = run_host("web");
            Assert.Contains("GameStart: WebAotLoader", output);
            Assert.Contains("GET /win64/res/asm/hotfix/game.bytes.", output);
            Assert.Contains("hotfix loaded", output);
        }
    }
}
