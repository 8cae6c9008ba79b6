using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.Core.Utility;
using WelroLio.Tests.Licence;
using Xunit;

namespace WelroLio.Tests.ImportExport
{
    /// <summary>
    /// The user's ΔE tolerances in delta_e_tolerances.xml, through the reader/writer the container builds.
    /// </summary>
    public class DeltaEToleranceListTests
    {
        [Fact]
        public void CustomTolerancesAreStoredAndReadBackWithTheirWeights()
        {
            using (var files = new TempAppFileUtility())
            {
                var fileUtility = new FileUtility();
                var readerWriterType = typeof(IDeltaEToleranceReaderWriter).Assembly.GetType("WelroLio.Core.ImportExport.AppExport.DeltaEToleranceReaderWriter");
                var readerWriter = (IDeltaEToleranceReaderWriter)Activator.CreateInstance(readerWriterType,
                    new XmlSerializerWrapper<DeltaEToleranceList>(LogWrapper.CreateLogWrapper(), fileUtility), fileUtility, files);
                var printShop = new DeltaETolerance(DeltaECalculations.CMC, "Print shop", 1.5) { LConstant = 1.25, CConstant = 0.75 };
                printShop.BridgeGamutThreshold = 3;

                readerWriter.WriteDeltaETolerances(new List<IDeltaETolerance> { printShop, new DeltaETolerance(DeltaECalculations.CIE2000, "Strict", 0.5) });
                var readBack = readerWriter.ReadTolerances();

                Assert.Equal(2, readBack.Count);
                var first = (DeltaETolerance)readBack[0];
                Assert.Equal("Print shop", first.Name);
                Assert.Equal(printShop.ObjectId, first.ObjectId);
                Assert.Equal(1.25, first.LConstant);
                Assert.Equal(0.75, first.CConstant);
                Assert.Equal(3, first.BridgeGamutThreshold);
                Assert.True(first.IsCustomTolerance);
                Assert.Equal(DeltaECalculations.CIE2000, ((DeltaETolerance)readBack[1]).DeltaECalculation);
                Assert.Null(readerWriter.ReadTolerances(System.IO.Path.Combine(files.Root, "missing.xml")));
            }
        }
    }
}
