/*
 * Tests ActivationLogic, the licence gate, over a TempAppFileUtility, so each test gets its own
 * empty licence and trial files. The trial file holds a start time in Unix seconds and a length in
 * days. One test rewrites it after the gate exists and the new value is seen, so the gate reads
 * the file when queried.
 */
using System;
using System.IO;
using WelroLio.Core.Activation;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Core.Web;
using Xunit;

namespace WelroLio.Tests.Licence
{
    public class LicenceGateTests
    {
        private static ActivationLogic CreateGate(TempAppFileUtility files)
        {
            // The gate reaches the licence and trial files only through the temp utility passed in
            // here.
            return new ActivationLogic(new ActivationProcessorWrapper(new FileUtility(), files));
        }

        [Fact]
        public void AnUnregisteredComputerRunsOnAFreshThirtyDayTrial()
        {
            using (var files = new TempAppFileUtility())
            {
                var gate = CreateGate(files);

                Assert.False(gate.IsActivated);
                Assert.True(gate.CanRunApplication);
                Assert.Equal(30, gate.TrialDaysRemaining);
                // Creating and querying the gate on an empty folder leaves a trial file behind.
                Assert.True(File.Exists(files.GetTrialDataFilePath()));
            }
        }

        [Fact]
        public void TheTrialCountsDownFromTheStartItRecorded()
        {
            using (var files = new TempAppFileUtility())
            {
                var gate = CreateGate(files);
                Assert.Equal(30, gate.TrialDaysRemaining);

                // The trial began twelve days ago.
                var start = DateTimeOffset.UtcNow.AddDays(-12).ToUnixTimeSeconds();
                // Written after the gate was created. Twelve days into a 30-day trial, the next
                // read gives 30 - 12 = 18.
                File.WriteAllText(files.GetTrialDataFilePath(), start + " 30\n");

                Assert.Equal(18, gate.TrialDaysRemaining);
                Assert.True(gate.CanRunApplication);
            }
        }

        [Fact]
        public void AfterTheTrialAnUnregisteredComputerIsRefusedEvenWithALicenceFile()
        {
            using (var files = new TempAppFileUtility())
            {
                // 31 days into a 30-day trial: the remaining days are reported as 0, not -1.
                var start = DateTimeOffset.UtcNow.AddDays(-31).ToUnixTimeSeconds();
                File.WriteAllText(files.GetTrialDataFilePath(), start + " 30\n");
                File.WriteAllText(files.GetLicenseFilePath(), "any licence text");
                // The gate is created only after both files exist, so it sees them from the start.
                var gate = CreateGate(files);

                Assert.Equal(0, gate.TrialDaysRemaining);
                Assert.False(gate.IsActivated);
                Assert.False(gate.CanRunApplication);
                // With the trial over and no activation, no activation code is stored, even though
                // a licence file is present.
                Assert.False(gate.StoreComputerActivationCode());
            }
        }

        [Fact]
        public void AnAnswerClaimingSuccessOrWrappingToItDecodesAsAFailure()
        {
            using (var files = new TempAppFileUtility())
            {
                var gate = CreateGate(files);

                // 4294967296 wraps to 0 (success) when read into an int.
                foreach (var answer in new[] { "0", "4294967296" })
                {
                    int webResult;
                    // The boolean result is ignored here. Only the decoded registration result in
                    // webResult is checked.
                    gate.DecodeResponse(answer, "SERIAL-1", gate.ComputerActivationCode, out webResult);
                    Assert.NotEqual(ERegistrationResult.SUCCESS, (ERegistrationResult)webResult);
                }
            }
        }
    }
}
