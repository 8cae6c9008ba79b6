using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Serialization;
using WelroLio.Core.Utility;
using Xunit;
using Cxf2 = com.colorexchangeformat.v2;
using Cxf3 = com.colorexchangeformat.v3;

namespace WelroLio.Tests.ImportExport
{
    /// <summary>
    /// The CxF and CGATS readers and writers at the level Mono runs: Palette holds WPF image fields, so Mono
    /// cannot load it and the converters' palette paths run only on Windows. These go through the converters'
    /// parts that do not build palettes, and the CGATS.17 document model with the converter's serializer.
    /// </summary>
    public class CxfAndCgatsFileTests : PaletteFileContext
    {
        [Fact]
        public void ACxf3ColourSpecificationWrittenToAFileReadsBackAsTheSameIlluminant()
        {
            var specConverter = new Cxf3ColorSpecConverter();
            var resources = new Cxf3.Resources();
            var specs = new Cxf3.ColorSpecificationCollection();
            // The slot is inserted first; assigning to index 0 needs it in place.
            specs.insert_ColorSpecification(0);
            specs.assign_ColorSpecification(0, specConverter.ConvertToCxfColorSpecification(new IlluminantColor("CS1", IlluminantTypes.D65, ObserverTypes.Ten)));
            resources.assign_ColorSpecificationCollection(specs);
            var filePath = Path.Combine(Folder, "specs.cxf");
            using (var doc = new Cxf3.CxF())
            {
                doc.assign_Resources(resources);
                Assert.Equal(Cxf3.elmx_error.elmx_error_noError, doc.writeFile(filePath));
            }

            using (var doc = new Cxf3.CxF())
            {
                Assert.Equal(Cxf3.elmx_error.elmx_error_noError, doc.loadFile(filePath));
                var illuminant = Assert.Single(specConverter.ConvertToIlluminantDictionary(doc.Resources)).Value;
                Assert.Equal("CS1", illuminant.Name);
                Assert.Equal(IlluminantTypes.D65, illuminant.IlluminantType);
                Assert.Equal(ObserverTypes.Ten, illuminant.Observer);
            }
        }

        [Fact]
        public void UpdatingACxf2FilesBridgePaletteNamesReplacesTheNamesItHeld()
        {
            var filePath = Path.Combine(Folder, "bridged.cxf");
            using (var doc = new Cxf2.CxF())
            {
                // One empty palette is enough for the bridge names to be attached to.
                doc.append_Palette();
                Assert.Equal(Cxf2.elmx_error.LMX_ok, doc.writeFile(filePath));
            }
            // Only the file path checker is given; updating bridge names is expected to need
            // nothing else.
            var converter = new Cxf2PaletteConverter(null, null, null, null, null, null, new FilePathChecker(), null, null, null, null, null);

            converter.UpdateFileWithBridgePaletteNames(filePath, new[] { "Print Bridge", "Web Bridge" });
            // A second update must replace the first names, leaving one bridgepalettes attribute
            // with only the last list.
            converter.UpdateFileWithBridgePaletteNames(filePath, new[] { "Coated Bridge" });

            using (var doc = new Cxf2.CxF())
            {
                Assert.Equal(Cxf2.elmx_error.LMX_ok, doc.loadFile(filePath));
                var palette = doc.get_Palette(0);
                var attributes = Enumerable.Range(0, (int)palette.size_CustomAttribute()).Select(i => palette.get_CustomAttribute((uint)i)).ToList();
                var bridgePalettes = Assert.Single(attributes, attribute => attribute.Name == "bridgepalettes");
                Assert.Equal("Coated Bridge", bridgePalettes.ValueChoice.StringValue);
            }
        }

        [Fact]
        public void ACgatsDocumentIsWrittenWithItsDoctypeAndReadsBack()
        {
            // Both version attributes are filled in before the document is written.
            var doc = new cgats17 { std_version = "1.0", dtd_version = "1.0" };
            doc.cgats17_preamble.standard.Value = "CGATS.17";
            doc.cgats17_preamble.file_descriptor.Value = "Quark Lab";
            var section = new cgats17_data_section();
            doc.cgats17_data_sectionCollection.Add(section);
            // The trailing space in "LAB " is expected back unchanged.
            section.cgats17_data_section_header.quark_format.default_color_space.Value = "LAB ";
            var data = new cgats17_data_section_data();
            section.cgats17_data_section_dataCollection.Add(data);
            data.data_format.field_infoCollection.Add(new field_info { pos = "1", name = "SAMPLE_ID" });
            data.data_format.field_infoCollection.Add(new field_info { pos = "2", name = "LAB_L" });
            var row = new tr();
            data.table.trCollection.Add(row);
            row.tdCollection.Add(new td { Value = "Warm Grey" });
            // Cell values are strings, so "61.250000" must come back with the same digits.
            row.tdCollection.Add(new td { Value = "61.250000" });
            var serializer = new PaletteSerializer<cgats17>(new CgatsPaletteWriter());
            var filePath = Path.Combine(Folder, "quark.txt");

            serializer.WriteDocument(doc, filePath);
            var read = serializer.ReadDocument(filePath);

            // The writer adds the DOCTYPE naming cgats_data.dtd.
            Assert.Contains("<!DOCTYPE cgats17 SYSTEM \"cgats_data.dtd\">", File.ReadAllText(filePath));
            Assert.Equal("Quark Lab", read.cgats17_preamble.file_descriptor.Value);
            var readSection = Assert.Single(read.cgats17_data_sectionCollection.Cast<cgats17_data_section>());
            Assert.Equal("LAB ", readSection.cgats17_data_section_header.quark_format.default_color_space.Value);
            var readData = Assert.Single(readSection.cgats17_data_section_dataCollection.Cast<cgats17_data_section_data>());
            Assert.Equal(new[] { "SAMPLE_ID", "LAB_L" }, readData.data_format.field_infoCollection.Cast<field_info>().Select(f => f.name));
            var readRow = Assert.Single(readData.table.trCollection.Cast<tr>());
            Assert.Equal(new[] { "Warm Grey", "61.250000" }, readRow.tdCollection.Cast<td>().Select(td => td.Value));
        }

        [Fact]
        public void AMalformedCxf3FileIsReportedWithTheReadersError()
        {
            var filePath = Path.Combine(Folder, "broken.cxf");
            // Unclosed elements make the XML not well formed.
            File.WriteAllText(filePath, "<cc:CxF xmlns:cc=\"http://colorexchangeformat.com/CxF3-core\"><cc:Resources>");
            var converter = new Cxf3PaletteConverter(null, null, null, new FileUtility(), new FilePathChecker(), null, null, null, null, null, null,
                new List<ICxf3CustomResourceConverter>());

            var error = Assert.Throws<ApplicationException>(() => converter.ReadFromFile(filePath, PaletteTypes.User));

            // The message carries the reader's own error name after a fixed prefix.
            Assert.Equal("The CxF file could not be read: elmx_error_notWellFormed", error.Message);
        }

        [Fact]
        public void MalformedCxf2TextReadsAsNoPalettes()
        {
            var converter = new Cxf2PaletteConverter(null, null, null, null, null, null, new FilePathChecker(), null, null, null, null, null);

            // Malformed CxF2 text gives null rather than an exception.
            Assert.Null(converter.ReadFromString("<CxF><Palette", PaletteTypes.User));
        }
    }
}
