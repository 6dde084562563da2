/*
 * Runs the built host in a child process with dotnet, one mode for each test. Stdout and stderr
 * are gathered into one string. The tests require a zero exit code and check that the log holds
 * the lines each start path should print.
 */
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
            // Finds host.dll by swapping the tests bin folder for the host one, so the host must
            // be built with the same configuration and target folders beneath bin.
            var dir = AppContext.BaseDirectory.Replace($"{sep}tests{sep}bin{sep}", $"{sep}host{sep}bin{sep}");
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(dir, "host.dll")}\" {mode}")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using var p = Process.Start(info);
            // Stderr is read asynchronously while stdout is read to its end, so the child cannot
            // block on a full pipe that nobody is reading.
            var err = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // Stderr is appended so the Contains checks, and the failure message, see both
            // streams.
            output += err.Result;
            Assert.True(p.ExitCode == 0, output);
            return output;
        }

        [Fact]
        public void Start_RunsFromGameStartToStartLogin()
        {
            var output = run_host("app");
            Assert.Contains("GameStart: AppAotLoader", output);
            Assert.Contains("GameStart: main.GameActivity", output);
            Assert.Contains("recv NativeForm_Start", output);
            Assert.Contains("Wrapper Bind Done", output);
            Assert.Contains("[BeginTask_RotateApp]", output);
            Assert.Contains("[LoginState_Step3]", output);
            Assert.Contains("LUA: Main.main:", output);
            Assert.Contains("LUA: Main: startLogin", output);
            // the served config turns hot assets off: the start asks the site for no version
            Assert.DoesNotContain("version.ver", output);
        }

        [Fact]
        public void HotUpdate_RotatesToTheHigherServedVersion()
        {
            var output = run_host("hot");
            // Hot mode must fetch the v2 bundle version and the hotfix assembly before login
            // reports version 2.
            Assert.Contains("GET /win64/res/v2/bundle.ver 200", output);
            Assert.Contains("GET /win64/res/asm/hotfix/mono.bytes.", output);
            Assert.Contains("[AppRotate_LoadAsset]", output);
            Assert.Contains("LUA: Main: startLogin, version 2", output);
        }

        /// <summary>
        /// Both web modes reach the web entry and the web login mediator, but only "web" starts
        /// through WebAotLoader.
        /// </summary>
        [Theory]
        [InlineData("web", "WebAotLoader")]
        [InlineData("localweb", "AppAotLoader")]
        public void WebStart_ReachesStartLogin(string mode, string loader)
        {
            var output = run_host(mode);
            Assert.Contains("GameStart: " + loader, output);
            Assert.Contains("[WebEntryStarter]", output);
            Assert.Contains("[LoginNode_InitMediatorWeb]", output);
            Assert.Contains("LUA: Main: startLogin", output);
        }
    }
}
