/*
 * Tests saving and loading through Settings and ObjectXMLSerializer, each test in its own
 * temporary folder that Dispose deletes with its contents. Settings and SkinPiece are
 * round-tripped through XML files, including a SkinPiece without an image. A string list is
 * round-tripped in both formats, both to a file and to the current user's isolated storage for the
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.IsolatedStorage;
using Xunit;

namespace RalriLin.Tests
{
    public class SerializerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so every test
        /// gets its own empty folder.
        /// </summary>
        private string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SettingsAreSavedAndLoaded()
        {
            string path = Path.Combine(folder, "settings.xml");
            Settings s = new Settings();
            s.DefaultCaptureSize = new Size(640, 480);
            s.Position = new Point(10, 20);
            s.SkinFileName = "blue.skin";
            s.SkinMode = 2;
            s.SettingFilePath = "elsewhere";
            s.Save(path);

            Settings loaded = Settings.Load(path);
            Assert.Equal(new Size(640, 480), loaded.DefaultCaptureSize);
            Assert.Equal(new Point(10, 20), loaded.Position);
            Assert.Equal("blue.skin", loaded.SkinFileName);
            Assert.Equal(2, loaded.SkinMode);
            // SettingFilePath was set to another value before saving, yet it comes back equal to a
            // new instance's value, so it does not survive the round trip.
            Assert.Equal(new Settings().SettingFilePath, loaded.SettingFilePath);
            Assert.ThrowsAny<IOException>(() => Settings.Load(Path.Combine(folder, "missing.xml")));
        }

        [Fact]
        public void SkinPieceKeepsItsImage()
        {
            string path = Path.Combine(folder, "piece.xml");
            Bitmap image = new Bitmap(3, 2);
            image.SetPixel(2, 1, Color.FromArgb(255, 10, 20, 30));
            SkinPiece piece = new SkinPiece();
            piece.Name = "corner";
            piece.CaptureAreaOffset = new Point(4, 5);
            piece.SkinImage = image;
            ObjectXMLSerializer ser = new ObjectXMLSerializer();
            Assert.True(ser.Save(piece, path));

            SkinPiece loaded = (SkinPiece)ser.Load(new SkinPiece(), path);
            Assert.Equal("corner", loaded.Name);
            Assert.Equal(new Point(4, 5), loaded.CaptureAreaOffset);
            // SkinSize was never set on the saved piece; it comes back as the stored image's size
            // of 3 by 2.
            Assert.Equal(new Size(3, 2), loaded.SkinSize);
            Assert.Equal(Color.FromArgb(255, 10, 20, 30), loaded.SkinImage.GetPixel(2, 1));

            piece.SkinImage = null;
            ser.Save(piece, path);
            loaded = (SkinPiece)ser.Load(new SkinPiece(), path);
            Assert.Null(loaded.SkinImage);
            Assert.Equal(Size.Empty, loaded.SkinSize);
        }

        [Theory]
        [InlineData(SerializedFormatType.Document)]
        [InlineData(SerializedFormatType.Binary)]
        public void ObjectsRoundTripToFileAndIsolatedStorage(SerializedFormatType format)
        {
            List<string> list = new List<string> { "a", "b" };
            ObjectXMLSerializer ser = new ObjectXMLSerializer();
            string path = Path.Combine(folder, "list");
            Assert.True(ser.Save(list, path, format));
            // Only the Document format writes text that starts with an XML declaration, which
            // tells the two formats apart on disk.
            Assert.Equal(format == SerializedFormatType.Document, File.ReadAllText(path).StartsWith("<?xml"));
            // A new empty list is passed to Load, and the list returned must hold the same items
            // in the same order.
            Assert.Equal(list, ser.Load(new List<string>(), path, format));

            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                Assert.True(ser.Save(list, "list", format, store));
                Assert.Equal(list, ser.Load(new List<string>(), "list", format, store));
                // Deleting the file after the checks keeps the entry from staying in the user's
                // isolated store between runs.
                store.DeleteFile("list");
            }
        }
    }
}
