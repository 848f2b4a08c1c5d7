/*
 * Checks the exit codes and the resulting source state when the command-line program runs with a
 * frequency, a power and two boolean arguments. Most tests call the entry point in-process and
 * then read values back through Source.Ask; one starts a separate mono process. Test
 * parallelization is off for the assembly, so the tests run one after another against the one
 * source they query.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ixteVo.Tests
{
    public class CmdLineTests
    {
        static int Run(params string[] args)
        {
            // Reflection calls Main with the whole string array as its single argument, and the
            // int cast means the program's exit code comes back as the return value.
            return (int)typeof(CmdLine).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        [Fact]
        public void RfOnSetsOutputFrequencyPowerAndReference()
        {
            Assert.Equal(1, Run("2400000000", "-10.5", "true", "true"));
            Assert.Equal("1", Source.Ask("EXREF?"));
            // The second run writes the power with a comma under a de-DE culture; the next line
            // expects the stored power to read back as -10.5.
            Source.UnderCommaCulture(() => Assert.Equal(1, Run("2400000000", "-10,5", "true", "true")));
            Assert.Equal("-10.5", Source.Ask("POWR?"));
        }

        [Fact]
        public void SourceErrorGivesMinusSeventeen()
        {
            // The 'err 3' command puts the source into an error state, and the finally block sends
            // 'err 0' so the state is reset even when the assertion fails.
            Source.Ask("err 3");
            try
            {
                Assert.Equal(-17, Run("2400000000", "-10", "false", "true"));
            }
            finally
            {
                Source.Ask("err 0");
            }
        }

        [Fact]
        public void RfOffSetsDefaultFrequencyAndReference()
        {
            Assert.Equal(1, Run("2400000000", "-10.5", "false", "false"));
            Assert.Equal("100000000", Source.Ask("FREQ?"));
            Assert.Equal("4095", Source.Ask("vca1?"));
            Assert.Equal("0", Source.Ask("EXREF?"));
        }

        /// <summary>
        /// The expected codes are 0 for three arguments and -1 for a frequency written as 1.5e9.
        /// They are -2 for a non-numeric power, and -3 or -4 for a third or fourth argument that is
        /// not true or false.
        /// </summary>
        [Theory]
        [InlineData(0, "1", "0", "true")]
        [InlineData(-1, "1.5e9", "0", "true", "true")]
        [InlineData(-2, "1", "high", "true", "true")]
        [InlineData(-3, "1", "0", "ext", "true")]
        [InlineData(-4, "1", "0", "true", "on")]
        public void BadArgumentsGiveTheirCode(int code, params string[] args)
        {
            Assert.Equal(code, Run(args));
        }

        [Fact]
        public void NoSourceGivesMinusEleven()
        {
            // The child runs under mono with MONO_REGISTRY_PATH pointed at a fresh empty
            // directory, which is the case this test expects to end with code -11.
            string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(CmdLine).Assembly.Location + "\" 1 0 true true");
            start.UseShellExecute = false;
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = empty;
            using (Process program = Process.Start(start))
            {
                program.WaitForExit();
                // The process exit code comes back as an unsigned byte, so -11 reads as 245; the
                // unchecked sbyte cast turns 245 back into -11.
                Assert.Equal(-11, unchecked((sbyte)program.ExitCode));
            }
            Directory.Delete(empty, true);
        }
    }
}
