/*
 * Tests the shared utility library: hashing and RSA text encryption, XmlConfig persistence, NIP,
 * PESEL and e-mail validators, Polish number and month wording, a PHP-to-.NET date format
 * converter, SortableBindingList with per-object comparers, and JPEG image conversion. Each test
 * calls the helper directly and checks its output, and only the config test touches disk, in a
 * throwaway temp folder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AlraRel.Tools.Collections;
using AlraRel.Tools.Configuration;
using AlraRel.Tools.Drukowanie;
using AlraRel.Tools.Extensions;
using AlraRel.Tools.Images;
using AlraRel.Tools.Security;
using AlraRel.Tools.Validators;
using Xunit;

namespace Tests.Part006
{
    public class ToolsTests
    {
        [Theory]
        [InlineData("", "d41d8cd98f00b204e9800998ecf8427e")]
        [InlineData("abc", "900150983cd24fb0d6963f7d28e17f72")]
        public void Md5IsLowercaseHex(string input, string expected)
        {
            // The expected values are lowercase hexadecimal digests of the UTF-8 bytes, so the
            // empty string still produces a full-length hash.
            Assert.Equal(expected, MD5ServiceProvider.Compute(input, Encoding.UTF8));
        }

        [Fact]
        public void RsaEncryptedTextDecrypts()
        {
            string key;
            // A fresh 1024-bit key is exported with its private parameters, so the one assigned
            // key both encrypts and decrypts.
            using (var rsa = new RSACryptoServiceProvider(1024))
                key = rsa.ToXmlString(true);
            RSA_Encryption.AssignParameter(key);
            string secret = RSA_Encryption.EncryptData("tajne");
            Assert.NotEqual("tajne", secret);
            Assert.Equal("tajne", RSA_Encryption.DecryptData(secret, false));
            // Bytes that were never encrypted with this key decrypt to an empty string when the
            // second argument is true, rather than failing the test.
            Assert.Equal("", RSA_Encryption.DecryptData(Convert.ToBase64String(new byte[300]), true));
        }

        [Fact]
        public void XmlConfigSavesAndReadsBack()
        {
            // A unique folder per run means the file does not exist at first. Constructing with
            // true starts without it, and after the folder is deleted, constructing with false
            // throws FileNotFoundException, as the last assert shows.
            string file = Path.Combine(Path.GetTempPath(), "p006_" + Guid.NewGuid().ToString("N"), "AppSettings.xml");
            try
            {
                var config = new XmlConfig(file, true);
                // Indexers reach nested settings by name, and IsSet tells whether a value exists
                // there.
                Assert.False(config.Settings["Database"]["Server"].IsSet);
                config.Settings["Database"]["Server"].Value = "127.0.0.1";
                config.Settings["Database"]["Port"].intValue = 5432;
                config.Settings["Settings"]["IsPraworeczny"].boolValue = false;
                config.Settings["Views"]["grid"]["kol1"]["width"].Value = "80";
                config.Save(file);

                var read = new XmlConfig(file, false);
                Assert.Equal("127.0.0.1", read.Settings["Database"]["Server"].Value);
                // GetIntValue, GetBoolValue and GetStringValue return their argument only when the
                // setting is absent, so the 1 and true here must be overridden by the saved
                // values.
                Assert.Equal(5432, read.Settings["Database"]["Port"].GetIntValue(1));
                Assert.False(read.Settings["Settings"]["IsPraworeczny"].GetBoolValue(true));
                Assert.True(read.Settings["Brak"]["Pole"].GetBoolValue(true));
                Assert.Equal("domyslna", read.Settings["Database"]["Login"].GetStringValue("domyslna"));
                Assert.Equal("80", read.GetXml().SelectSingleNode("/xml/Views/grid/kol1/width").InnerText);
                // Reading an absent setting through the indexer returns its default without adding
                // a node, so Login never appears in the saved XML.
                Assert.Null(read.GetXml().SelectSingleNode("/xml/Database/Login"));

                // Remove deletes one setting and RemoveChildren empties grid. After the reload,
                // Server and kol1 are gone while Port survives.
                read.Settings["Database"]["Server"].Remove();
                read.Settings["Views"]["grid"].RemoveChildren();
                read.Save(file);
                var again = new XmlConfig(file, false);
                Assert.False(again.Settings["Database"]["Server"].IsSet);
                Assert.True(again.Settings["Database"]["Port"].IsSet);
                Assert.False(again.Settings["Views"]["grid"]["kol1"].IsSet);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
            Assert.Throws<FileNotFoundException>(() => new XmlConfig(file, false));
        }

        [Theory]
        [InlineData("5260250274", true)]
        [InlineData("PL 526-025-02-74", true)]
        [InlineData("1234563218", true)]
        [InlineData("5260250275", false)]
        [InlineData("526025027", false)]
        public void NipChecksum(string nip, bool valid)
        {
            // The checksum check accepts a PL prefix, spaces and dashes around the digits.
            // Changing only the check digit, or dropping to nine digits, fails.
            Assert.Equal(valid, NIPValidator.ValidateSumaKontrolna(nip));
        }

        [Theory]
        [InlineData("5260250274", true)]
        [InlineData("PL5260250274", true)]
        [InlineData("X5260250274", false)]
        [InlineData("52602502741", false)]
        public void NipMatchesWholeCountryPattern(string nip, bool valid)
        {
            // The pattern has no anchors, yet an extra digit or a prefix other than PL fails, so
            // ValidateNIP matches the pattern against the whole input.
            Assert.Equal(valid, NIPValidator.ValidateNIP(nip, "(\\d{10})|(PL\\d{10})"));
        }

        [Theory]
        [InlineData("44051401359", true)]
        [InlineData("44051401358", false)]
        [InlineData("4405140135", false)]
        [InlineData("4405140135a", false)]
        public void PeselChecksum(string pesel, bool valid)
        {
            // Only eleven digits with a matching check digit pass. A changed check digit, ten
            // digits or a letter fail.
            Assert.Equal(valid, PeselValidator.ValidatePesel(pesel));
        }

        [Theory]
        [InlineData("jan.kowalski@example.pl", true)]
        [InlineData("jan@localhost", false)]
        [InlineData("jan kowalski@example.pl", false)]
        [InlineData("jan@@example.pl", false)]
        public void Email(string email, bool valid)
        {
            // A domain without a dot, a space in the local part and a doubled @ are all rejected.
            Assert.Equal(valid, EmailValidator.IsValidEmail(email));
        }

        [Theory]
        [InlineData(0, "zero")]
        [InlineData(12, "dwanaście")]
        [InlineData(21, "dwadzieścia jeden")]
        [InlineData(115, "sto piętnaście")]
        [InlineData(1000, "tysiąc")]
        [InlineData(2002, "dwa tysiące dwa")]
        [InlineData(5000, "pięć tysięcy")]
        [InlineData(12345, "dwanaście tysięcy trzysta czterdzieści pięć")]
        [InlineData(22000, "dwadzieścia dwa tysiące")]
        [InlineData(1234567, "milion dwieście trzydzieści cztery tysiące pięćset sześćdziesiąt siedem")]
        [InlineData(3000000000, "trzy miliardy")]
        public void AmountInPolishWords(long value, string words)
        {
            // The Polish plural follows the count: tysiąc alone for 1000, tysiące after 2 and 22,
            // and tysięcy after 5 and 12. The leading one is dropped before tysiąc and milion, and
            // long input reaches miliardy.
            Assert.Equal(words, SlownieZlotych.ToWords(value));
        }

        [Fact]
        public void MonthNameInGenitive()
        {
            // GetDopelniacz takes the month number from 1 and returns the genitive form used after
            // a day number.
            Assert.Equal("5 maja 2024", "5 " + MiesiacSlownie.GetDopelniacz(5) + " 2024");
            Assert.Equal("grudnia", MiesiacSlownie.GetDopelniacz(12));
        }

        [Theory]
        [InlineData("d.m.Y H:i", "dd.MM.yyyy HH:mm")]
        [InlineData("j.n.y G:i:s", "d.M.yy H:mm:ss")]
        public void PhpDateFormat(string php, string net)
        {
            // Letters map as d to dd, m to MM, Y to yyyy, H to HH, i to mm, j to d, n to M, y to
            // yy, G to H and s to ss, while separators are kept.
            Assert.Equal(net, php.FromPHPtoCSharp());
        }

        /// <summary>
        /// Test item whose Compare reverses numeric order, and which claims a specific comparer
        /// only for Numer, so the test can see when the list used it.
        /// </summary>
        class Dok : ISortableObject
        {
            public int Numer { get; set; }
            public string Nazwa { get; set; }
            public bool HasSpecificComparer(string propertyName) { return propertyName == "Numer"; }
            public int Compare(ISortableObject y, string propertyName, ListSortDirection sortDirection)
            {
                // Odwrotnie do liczb, aby było widać, że użyto tego porównania.
                int r = ((Dok)y).Numer.CompareTo(Numer);
                return sortDirection == ListSortDirection.Ascending ? r : -r;
            }
        }

        [Fact]
        public void SortableListUsesObjectsOwnComparer()
        {
            var list = new SortableBindingList<Dok>();
            list.Add(new Dok { Numer = 1, Nazwa = "b" });
            list.Add(new Dok { Numer = 3, Nazwa = null });
            list.Add(new Dok { Numer = 2, Nazwa = "a" });
            var props = TypeDescriptor.GetProperties(typeof(Dok));
            IBindingList bl = list;

            // Ascending by Numer gives 3, 2, 1, which proves the object's own reversed comparer
            // was used.
            bl.ApplySort(props["Numer"], ListSortDirection.Ascending);
            Assert.Equal(new[] { 3, 2, 1 }, list.Select(d => d.Numer));
            // Nazwa has no specific comparer, so the default order applies with null first: 3
            // (null), 2 (a), 1 (b), and descending reverses it.
            bl.ApplySort(props["Nazwa"], ListSortDirection.Ascending);
            Assert.Equal(new[] { 3, 2, 1 }, list.Select(d => d.Numer));
            bl.ApplySort(props["Nazwa"], ListSortDirection.Descending);
            Assert.Equal(new[] { 1, 2, 3 }, list.Select(d => d.Numer));
            Assert.True(bl.IsSorted);
        }
    }

    /// <summary>
    /// The WinForms collection keeps the image test from running in parallel with other tests in
    /// that collection.
    /// </summary>
    [Collection("WinForms")]
    public class ImageHelperTests
    {
        [Fact]
        public void PhotoRoundTripsThroughBytes()
        {
            using (var bmp = new Bitmap(30, 20))
            {
                // The output starts with the JPEG signature bytes, and decoding it gives back the
                // same 30 by 20 size.
                byte[] jpeg = ImageHelper.ImageToByteArray(bmp);
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2).ToArray());
                Image back = ImageHelper.ByteArrayToImage(jpeg);
                Assert.Equal(new Size(30, 20), back.Size);
            }
            // An empty array gives null rather than an exception.
            Assert.Null(ImageHelper.ByteArrayToImage(new byte[0]));
        }
    }
}
