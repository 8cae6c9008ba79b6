/*
 * Tests pack a small folder tree into one archive file with FolderCompressor, unpack it, and check
 * four things: the contents, the backup of a folder that is already there, the failure callback,
 * and the type check when the archive is read. Each test instance gets its own temporary root,
 * created in the constructor and deleted in Dispose. CreateCompressor wires up real collaborators.
 * A test can pass in its own delegate holder so that it can register a callback before it calls
 * the compressor.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using WelroLio.Core.Compression;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;
using Xunit;

namespace WelroLio.Tests.ImportExport
{
    /// <summary>
    /// A folder packed into one archive file (files gzipped unless already compressed) and unpacked
    /// again, with the compressor's own collaborators.
    /// </summary>
    public class FolderArchiveTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format gives every instance its own root. xUnit builds a new instance
        /// for each test, so tests never share files.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "FolderArchiveTests-" + Guid.NewGuid().ToString("N"));
        private readonly FolderCompressor _compressor = CreateCompressor();

        public FolderArchiveTests()
        {
            Directory.CreateDirectory(_root);
        }

        /// <summary>
        /// When delegateHolder is null, a new SimpleDelegateHolder is built. Passing one in lets a
        /// caller push a callback, keyed on the returned compressor, that the compressor will later
        /// invoke.
        /// </summary>
        internal static FolderCompressor CreateCompressor(ISimpleDelegateHolder delegateHolder = null)
        {
            var logger = LogWrapper.CreateLogWrapper();
            var fileUtility = new FileUtility();
            var delegateHelper = new DelegateHelper(logger);
            var fileDataCompressor = new FileDataCompressor(new Compressor(), logger);
            return new FolderCompressor(
                new FolderArchiveBuilder(fileUtility, fileDataCompressor),
                new BinarySerializerWrapper<FolderRecord>(logger, fileUtility),
                delegateHolder ?? new SimpleDelegateHolder(new DelegateHolder<string, object>(), delegateHelper),
                delegateHelper, fileUtility, new DateTimeUtility(), logger);
        }

        public void Dispose()
        {
            // The recursive delete removes everything under the root, including archives, restored
            // folders and backups.
            Directory.Delete(_root, true);
        }

        private string MakeSourceFolder()
        {
            // The folder is named "Palettes" under "source". The asserts look under
            // target/Palettes, which shows that the folder's own name is stored in the archive
            // along with its contents.
            var source = Path.Combine(_root, "source", "Palettes");
            Directory.CreateDirectory(Path.Combine(source, "User"));
            File.WriteAllText(Path.Combine(source, "order.txt"), "first\nsecond\n");
            // Binary content with the ".cxfz" extension that is passed to Compress. It must come
            // back byte for byte.
            File.WriteAllBytes(Path.Combine(source, "User", "red.cxfz"), new byte[] { 0x1f, 0x8b, 1, 2, 3 });
            return source;
        }

        [Fact]
        public void AFolderArchivedAndUnpackedGivesBackItsFilesAndSubfolders()
        {
            var source = MakeSourceFolder();
            var archive = Path.Combine(_root, "palettes.archive");
            var target = Path.Combine(_root, "restored");
            Directory.CreateDirectory(target);

            _compressor.Compress(source, archive, null, ".cxfz");
            _compressor.Decompress(archive, target);

            Assert.Equal("first\nsecond\n", File.ReadAllText(Path.Combine(target, "Palettes", "order.txt")));
            Assert.Equal(new byte[] { 0x1f, 0x8b, 1, 2, 3 }, File.ReadAllBytes(Path.Combine(target, "Palettes", "User", "red.cxfz")));
        }

        [Fact]
        public void UnpackingOverAnExistingFolderFirstMovesItAsideAsABackup()
        {
            var source = MakeSourceFolder();
            var archive = Path.Combine(_root, "palettes.archive");
            var target = Path.Combine(_root, "restored");
            // An existing target/Palettes holding old.txt, so that unpacking meets a folder of the
            // same name.
            Directory.CreateDirectory(Path.Combine(target, "Palettes"));
            File.WriteAllText(Path.Combine(target, "Palettes", "old.txt"), "old");

            _compressor.Compress(source, archive, null, ".cxfz");
            _compressor.Decompress(archive, target);

            Assert.False(File.Exists(Path.Combine(target, "Palettes", "old.txt")));
            // The wildcard accepts any suffix after "PalettesBackup". Exactly one match, still
            // holding old.txt, shows the old folder was moved aside whole, not merged with the new
            // files.
            var backups = Directory.GetDirectories(target, "PalettesBackup*");
            Assert.Single(backups);
            Assert.Equal("old", File.ReadAllText(Path.Combine(backups[0], "old.txt")));
        }

        [Fact]
        public void UnpackingAFileThatIsNoArchiveStillTellsTheCallerItFailed()
        {
            var notAnArchive = Path.Combine(_root, "notes.txt");
            File.WriteAllText(notAnArchive, "not an archive");
            var delegateHolder = new SimpleDelegateHolder(new DelegateHolder<string, object>(), new DelegateHelper(LogWrapper.CreateLogWrapper()));
            var compressor = CreateCompressor(delegateHolder);
            var ended = new ManualResetEvent(false);
            // It starts as true, so the later Assert.False proves the callback really delivered
            // false.
            var restored = true;
            // The callback is keyed on this compressor instance and receives whether the folder
            // was restored.
            delegateHolder.PushDelegate(compressor, new Action<bool>(isRestored => { restored = isRestored; ended.Set(); }));

            // Decompress must throw on a file that is not an archive, and the callback must still
            // fire.
            Assert.ThrowsAny<Exception>(() => compressor.Decompress(notAnArchive, _root));

            // The event wait allows the callback to be raised asynchronously. The 5000 ms limit
            // makes the test fail instead of hanging.
            Assert.True(ended.WaitOne(5000));
            Assert.False(restored);
        }

        [Fact]
        public void AnArchiveFileHoldingAnotherKindOfObjectIsRefusedBeforeItIsBuilt()
        {
            var notAnArchive = Path.Combine(_root, "version.archive");
            using (var stream = File.Create(notAnArchive))
            {
                // A valid BinaryFormatter stream, but it holds a Version instead of a
                // FolderRecord.
                new BinaryFormatter().Serialize(stream, new Version(1, 2));
            }
            var logger = LogWrapper.CreateLogWrapper();

            // Assert.Throws needs exactly SerializationException, so reading the wrong type must
            // fail with that exception and not some other one.
            Assert.Throws<SerializationException>(() => new BinarySerializerWrapper<FolderRecord>(logger, new FileUtility()).ReadFromFile(notAnArchive));
        }
    }
}
