/*
 * Tests a background worker that runs one job at a time and reports cancellation, and the bridge
 * gamut check against a tolerance's bridge threshold. The constructor puts a container holding a
 * colour value key provider and dictionary into the process-wide InjectionContainerHolder. Dispose
 * puts the earlier container back.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Utility;
using Xunit;

namespace WelroLio.Tests.Bridging
{
    // Shares the collection of the other tests that set the program's container, so they do not run at the same time.
    [Collection("SimulatedDevice")]
    public class BackgroundWorkAndGamutTests : IDisposable
    {
        /// <summary>
        /// Read when xUnit creates the instance, which it does once for each test, so every test
        /// restores the container that was current just before it.
        /// </summary>
        private readonly IInjectionContainer _previousContainer = InjectionContainerHolder.Container;

        public BackgroundWorkAndGamutTests()
        {
            // A colour takes its value dictionary from the container, as in the program.
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            container.RegisterType<IColorValueKeyProvider, ColorValueKeyProvider>(true);
            container.RegisterType<IColorValueDictionary, ColorValueDictionary>(false);
            InjectionContainerHolder.Container = container;
        }

        public void Dispose()
        {
            InjectionContainerHolder.Container = _previousContainer;
        }

        /// <summary>
        /// Native entry point that the gamut test calls with 1 before any delta E work through
        /// PrismWrapper.
        /// </summary>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PrismStandInSetLicensedForTests(int licensed);

        [Fact]
        public void AWorkerRunsOneJobAtATimeAndTellsItsListenersWhetherItWasCancelled()
        {
            var worker = new WaitingWorker(new DelegateHelper(new LogWrapper(new ConsoleLogImplementation())));
            var completed = new AutoResetEvent(false);
            worker.WorkComplete += w => completed.Set();

            // The first run waits on Release, which is still unset, so it is still running when
            // the second BeginRun throws ApplicationException. BeginCancel then makes
            // CheckCancellation true, and DoWork returns with UnitsDone still 0.
            worker.BeginRun();
            Assert.Throws<ApplicationException>(() => worker.BeginRun());
            worker.BeginCancel();
            Assert.True(completed.WaitOne(5000));
            Assert.True(worker.WasCancelled);
            Assert.Equal(0, worker.UnitsDone);

            // Listeners may be told before the worker has marked itself idle.
            Assert.True(SpinWait.SpinUntil(() => !worker.IsRunning, 5000));
            // Release is a manual-reset event and stays set, so the second run's first Wait
            // returns true at once, counts one unit and ends uncancelled. CompletedRuns is 2
            // because CompleteWork also ran after the cancelled run.
            worker.Release.Set();
            worker.BeginRun();
            Assert.True(completed.WaitOne(5000));
            Assert.False(worker.WasCancelled);
            Assert.Equal(1, worker.UnitsDone);
            Assert.Equal(2, worker.CompletedRuns);
        }

        [Fact]
        public void ABridgedColourIsOutOfGamutOnlyBeyondTheBridgeThresholdOfTheTolerance()
        {
            PrismStandInSetLicensedForTests(1);
            var keyProvider = new ColorValueKeyProvider();
            var gamut = new BridgeGamutUtility(new DeltaEUtility(new PrismWrapper(), new ColorValueProvider(keyProvider, null)));
            var color = LabColor(keyProvider, 50, 0, 0);
            var bridgeColor = LabColor(keyProvider, 53, 4, 0);
            // The two Lab points lie 3 apart in L and 4 apart in a, a distance of 5. The test
            // expects a threshold of 5.0 to keep the bridge colour in gamut and 4.9 to put it out.
            var tolerance = new DeltaETolerance(DeltaECalculations.LabCH) { BridgeGamutThreshold = 5.0 };
            var d50 = new ColorSpec(IlluminantTypes.D50, ObserverTypes.Two);

            Assert.False(gamut.IsBridgeColorOutOfGamut(color, bridgeColor, new BridgeConditionsSet(null, tolerance, d50)));
            // The same tolerance object is changed and then passed straight to the overload that
            // takes a tolerance and a colour spec instead of a conditions set.
            tolerance.BridgeGamutThreshold = 4.9;
            Assert.True(gamut.IsBridgeColorOutOfGamut(color, bridgeColor, tolerance, d50));
        }

        /// <summary>
        /// Builds a colour with one Lab value for D50 and the 2° observer, stored under the key the
        /// provider generates for that value.
        /// </summary>
        private static Color LabColor(ColorValueKeyProvider keyProvider, double l, double a, double b)
        {
            var lab = new ColorValueLab(ColorValueGenerated.No, new ColorSpec(IlluminantTypes.D50, ObserverTypes.Two), l, a, b);
            lab.DefaultKey = keyProvider.GenerateKey(lab);
            var color = new Color();
            color.ColorValues.Add(lab);
            return color;
        }

        private class WaitingWorker : BackgroundWorkerBase
        {
            public readonly ManualResetEventSlim Release = new ManualResetEventSlim();
            public int UnitsDone;
            public int CompletedRuns;

            public WaitingWorker(IDelegateHelper delegateHelper) : base(delegateHelper)
            {
            }

            /// <summary>
            /// Polls for cancellation between 10 ms waits on Release. It counts one unit and
            /// returns as soon as Release is set, or returns with nothing counted once cancellation
            /// is seen.
            /// </summary>
            protected override void DoWork(DoWorkEventArgs e)
            {
                while (!CheckCancellation(e))
                {
                    if (Release.Wait(10))
                    {
                        UnitsDone++;
                        return;
                    }
                }
            }

            /// <summary>
            /// Runs after every run, cancelled or not, which the test sees through CompletedRuns.
            /// </summary>
            protected override void CompleteWork()
            {
                CompletedRuns++;
            }
        }
    }
}
